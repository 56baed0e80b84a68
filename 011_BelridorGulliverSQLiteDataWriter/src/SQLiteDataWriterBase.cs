/*
 * Drives per-system writing for writers whose data comes from an IDataProvider. For each requested
 * system it turns the provider's objects into rows with the subclass's GetDataDictionary and hands
 * them to SQLiteWriterBase.Write together with that system's data file.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// DataWriterBase
    /// </summary>
    public abstract class SQLiteDataWriterBase : SQLiteWriterBase
    {
        /// <summary>
        /// GetDataDictionary
        /// </summary>
        /// <param name="dataObject">IDataObject</param>
        /// <returns>Dictionary<string, object></returns>
        protected abstract Dictionary<string, object> GetDataDictionary(IDataObject dataObject);

        /// <summary>
        /// Write Enumerable Attributes To Sqlite
        /// </summary>
        /// <param name="dataProvider">IDataProvider</param>
        /// <param name="processorSystemFileManager">ProcessorSystemFileManager</param>
        public virtual void Write(IEnumerable<uint> systemIds, IDataProvider dataProvider, ProcessorSystemFileManager<SQLiteProcessorSystemDataFile> processorSystemFileManager)
        {
            foreach (uint currentSystemID in systemIds)
            {
                // System IDs absent from SystemDataObjects are skipped without opening their data
                // file. A repeated ID is written again.
                if (dataProvider.SystemDataObjects.ContainsKey(currentSystemID))
                {
                    var tableRows = new List<Dictionary<string, object>>();

                    foreach (var dataObject in GetDataObjectsToWrite(currentSystemID, dataProvider))
                    {
                        var dataDictionary = GetDataDictionary(dataObject);
                        // Empty dictionaries mark objects the subclass does not map, so only real
                        // rows reach the statement.
                        if (dataDictionary.Any()) tableRows.Add(dataDictionary);
                    }

                    // Called even when no rows were kept; the inherited Write returns without
                    // doing anything on an empty list.
                    Write(tableRows, processorSystemFileManager.GetProcessorSystemDataFile(currentSystemID));
                }
            }
        }

        /// <summary>
        /// Returns every object of the system by default; subclasses may override this to narrow
        /// the set before mapping.
        /// </summary>
        protected virtual IEnumerable<IDataObject> GetDataObjectsToWrite(uint systemID, IDataProvider dataProvider)
        {
            return dataProvider.SystemDataObjects[systemID];
        }
    }
}
