/*
 * Maps an object type to an empty imported-data node that can parse and import it. It covers
 * integration commands, command sets, processors and the project root, and any other type gives
 * null.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
  internal static class ImportedDataObjectFactory
  {
    internal static ImportedData CreateImportedDataObject(ObjectType objectType)
    {
      ImportedData importedData = null;

      switch (objectType)
      {
        case ObjectType.IntegrationCommand:
          importedData = new IntegrationCommandImportedData();
          break;

        case ObjectType.IntegrationCommandSet:
          importedData = new IntegrationCommandSetImportedData();
          break;
        case ObjectType.Processor:
          importedData = new ProcessorSystemImportedData();
          break;
        // PROJECT yields the root node, which ImportCsvFile builds from the import parent's type.
        case ObjectType.Project:
          importedData = new DomainImportedData();
          break;
      }

      return importedData;
    }
  }
}
