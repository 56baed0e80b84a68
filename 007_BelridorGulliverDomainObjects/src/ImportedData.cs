/*
 * Defines the base node of the imported-data tree. Each node tracks whether it was valid when read
 * and whether it reached the domain objects. ImportTo runs a node's own import and then its
 * children's, and records any exception in the shared event logger. When the import fails, it
 * clears IsImportedToDO on the node and all its descendants. MarkInvalid spreads invalidity down
 * the tree in the same way.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
  /// <summary>
  /// Represents Imported Data of a Single LP Object
  /// Composite Design Pattern is used here
  /// </summary>
  internal abstract class ImportedData
  {
    /// <summary>
    /// One logger is shared by every node; it is created in the static constructor, so errors from
    /// all imports collect in the same place.
    /// </summary>
    protected static ImportedDataEventLogger EventLogger;

    //If the Object is Imported Successfully into DO
    internal bool IsImportedToDO { get; private set; }
    internal string Name { get; set; }
    //If the Object is Valid while reading the data file
    internal bool IsValid { get; private set; }

    internal abstract void Validate();
    internal abstract ObjectType ObjectType { get; }
    internal abstract void InitializeFromCsvFile(Dictionary<string, string> row);
    internal abstract List<ImportedData> AddChildren(List<ImportedData> importedDataList);

    /// <summary>Removes the Invalid children of the Imported Data. Returns the list of Invalid Children
    /// </summary>
    internal abstract List<ImportedData> RemoveInvalidData();

    /// <summary>Imports the Data into the target
    /// </summary>
    protected abstract bool ImportToInternal(ProjectDomainObjectBase target);

    /// <summary>Imports the Children Data into the target
    /// </summary>
    protected abstract bool ImportToChildrenInternal(ProjectDomainObjectBase target);

    internal abstract List<ImportedData> GetAllChildren();

    static ImportedData()
    {
      EventLogger = new ImportedDataEventLogger();
    }

    /// <summary>
    /// Both flags start true, so a node counts as valid and imported until it is explicitly marked
    /// otherwise.
    /// </summary>
    internal ImportedData()
    {
      IsImportedToDO = true;
      IsValid = true;
    }

    internal bool ImportTo(ProjectDomainObjectBase target)
    {
      bool isImportSuccessful = false;
      try
      {
        // Children are imported only after the node's own import succeeds. An exception at either
        // step leaves the result false, so the node is still marked as not imported.
        isImportSuccessful = ImportToInternal(target);
        if (isImportSuccessful)
        {
          isImportSuccessful = ImportToChildrenInternal(target);
        }
      }
      catch (Exception ex)
      {
        EventLogger.Log(this, ex);
      }

      if (!isImportSuccessful)
      {
        MarkNotImported();
      }

      return isImportSuccessful;
    }

    internal void MarkNotImported()
    {
      IsImportedToDO = false;
      GetAllChildren().ForEach(importedData => importedData.MarkNotImported());
    }

    internal void MarkInvalid()
    {
      IsValid = false;
      GetAllChildren().ForEach(importedData => importedData.MarkInvalid());
    }
  }
}
