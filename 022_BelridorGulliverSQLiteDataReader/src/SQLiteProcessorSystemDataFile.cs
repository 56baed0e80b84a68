/*
 * Points SQLite connections at the extracted data file of one processor system, whose path comes
 * from SftpFileManager for the given system ID. The path and ID are fixed at construction. Each
 * CreateConnection call returns a new, unopened connection owned by the caller.
 */
using System;
using System.Data.SQLite;

using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;

namespace Belridor.Gulliver.SQLiteDataReaders
{
    public class SQLiteProcessorSystemDataFile : IProcessorSystemDataFile, ISQLiteDataFile
    {
        private bool isDisposed;

        public SQLiteProcessorSystemDataFile(uint systemObjectID)
        {
            SystemId = systemObjectID;
            // Resolved once here, so later changes to the extraction location do not affect this
            // instance.
            FileName = SftpFileManager.Instance.GetExtractionFilePath(systemObjectID);
        }

        public string FileName { get; private set; }

        public uint SystemId { get; private set; }

        /// <summary>
        /// Uses the same connection-string format as SQLiteDatabaseFile, filled with this system's
        /// file path instead.
        /// </summary>
        public string ConnectionString => string.Format(GulliverConfiguration.Instance.SQLiteDatabaseConnectionString, FileName);
        public SQLiteConnection CreateConnection()
        {
            return new SQLiteConnection(ConnectionString);
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                isDisposed = true;
            }
        }
        #endregion IDisposable
    }
}
