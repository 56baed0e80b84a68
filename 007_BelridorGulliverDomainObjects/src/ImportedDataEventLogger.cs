/*
 * Collects one exception message for each imported-data node that failed to import, keyed by the
 * node. GetReport returns the first message stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
  internal class ImportedDataEventLogger
  {
    private Dictionary<ImportedData, string> importedDataErrorMsgMap;

    internal ImportedDataEventLogger()
    {
      importedDataErrorMsgMap = new Dictionary<ImportedData, string>();
    }

    internal void Log(ImportedData importedData, System.Exception exception)
    {
      // Dictionary.Add throws if the same node is logged a second time.
      importedDataErrorMsgMap.Add(importedData, exception.Message);
    }

    internal string GetReport()
    {
      // First throws when nothing has been logged.
      return importedDataErrorMsgMap.Values.First();
    }
  }
}
