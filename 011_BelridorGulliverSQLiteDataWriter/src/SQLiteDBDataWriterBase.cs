/*
 * Writes rows built from an IDBDataProvider's DBDataObjects into processor-system data files,
 * using the subclass's GetDataDictionary to turn each DBDataBase into a row.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;
using System.Linq;
namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// DataWriterBase
    /// </summary>
    public abstract class SQLiteDBDataWriterBase : SQLiteWriterBase
    {
        protected static readonly object objectLock = new object();

        /// <summary>
        /// GetDataDictionary
        /// </summary>
        /// <param name="dataObject">DBDataBase</param>
        /// <returns>Dictionary<string, object></returns>
        protected abstract Dictionary<string, object> GetDataDictionary(DBDataBase dataObject);

        /// <summary>
        /// Maps each object, keeps only the non-empty rows and passes the list to the base writer,
        /// which skips an empty list.
        /// </summary>
        protected void Write(IEnumerable<DBDataBase> dataObjects, SQLiteProcessorSystemDataFile sqliteProcessorSystemDataFile)
        {
            var dataList = new List<Dictionary<string, object>>();

            foreach (var dataObject in dataObjects)
            {
                var tableRow = GetDataDictionary(dataObject);
                if (tableRow.Any()) dataList.Add(tableRow);
            }

            base.Write(dataList, sqliteProcessorSystemDataFile);
        }

        public void Write(IEnumerable<uint> systemIds, Belridor.Gulliver.DBDataProviders.IDBDataProvider dbDataProvider, ProcessorSystemFileManager<SQLiteProcessorSystemDataFile> processorSystemFileManager)
        {
            foreach (var each in systemIds)
            {
                // The full DBDataObjects collection is written to every listed system's file, not
                // a per-system subset. For IDs 1 and 2, the same rows land in both files.
                Write(dbDataProvider.DBDataObjects, processorSystemFileManager.GetProcessorSystemDataFile(each));
            }
        }
    }
}
