/*
 * Locates a fixed SQLite database file in the application's read-only folder and creates
 * connections to it from the configured connection-string format. Each CreateConnection call
 * returns a new, unopened connection that belongs to the caller. SQLiteDataReaderBase opens the
 * one it gets and later disposes it.
 */
using System;
using System.Data.SQLite;
using System.IO;

using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;

namespace Belridor.Gulliver.SQLiteDataReaders
{
    class SQLiteDatabaseFile : Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite.ISQLiteDataFile
    {
        #region Private Fields

        private bool isDisposed;

        #endregion Private Fields

        #region Private Constants
        private const string DBFileName = "belridor-athena-db-skeleton.sqlite";
        #endregion Private Constants

        #region Public Properties

        /// <summary>
        /// Path of the database skeleton file in the read-only application folder.
        /// </summary>
        public string FileName
        {
            get
            {
                // The path is rebuilt from configuration on every read, so a changed folder
                // setting takes effect on the next call.
                return Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, DBFileName);
            }
        }

        /// <summary>
        /// The configured format receives the file path in its {0} placeholder.
        /// </summary>
        public string ConnectionString => string.Format(GulliverConfiguration.Instance.SQLiteDatabaseConnectionString, FileName);

        #endregion Public Properties

        #region Public Methods

        public SQLiteConnection CreateConnection()
        {
            return new SQLiteConnection(ConnectionString);
        }

        #endregion Public Methods

        #region IDisposable Implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Disposal only records the flag, since this class keeps no connection of its own.
            if (!isDisposed)
            {
                isDisposed = true;
            }
        }

        #endregion IDisposable Implementation
    }
}
