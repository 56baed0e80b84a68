/*
 * Writes fixed rows supplied by the subclass through GetData into the data file of every listed
 * system, with no data provider involved.
 */
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// DataWriterBase
    /// </summary>
    public abstract class SQLiteStaticDataWriterBase : SQLiteWriterBase
    {
        protected static readonly object objectLock = new object();

        /// <summary>
        /// GetData
        /// </summary>
        /// <returns>List<Dictionary<string, object>></returns>
        protected abstract List<Dictionary<string, object>> GetData();

        /// <summary>
        /// Write Enumerable Attributes To Sqlite
        /// </summary>
        /// <param name="processorSystemFileManager">ProcessorSystemFileManager</param>
        public void Write(IEnumerable<uint> systemIds, ProcessorSystemFileManager<SQLiteProcessorSystemDataFile> processorSystemFileManager)
        {
            foreach (uint currentSystemID in systemIds)
            {
                var sqliteProcessorSystemDataFile = processorSystemFileManager.GetProcessorSystemDataFile(currentSystemID);
                // GetData runs once per system, so each file gets a freshly built list. It must
                // return a list, because a null value would make the base Write throw on Any.
                var data = GetData();

                // An empty list writes nothing.
                base.Write(data, sqliteProcessorSystemDataFile);
            }
        }
    }
}
