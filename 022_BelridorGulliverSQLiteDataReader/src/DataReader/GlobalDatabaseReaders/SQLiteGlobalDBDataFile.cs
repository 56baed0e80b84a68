/*
 * Supplies the file path and connection string of the shared global reference database that the
 * global readers open. The path is built once per instance from the configured global reference
 * folder. The connection string puts that path into a configured format.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader.GlobalDatabaseReaders
{
    /// <summary>
    /// This is the helper class to create and connect to the SQLite GlobalPreferenceInfo.sqlite database
    /// Usage is something like this
    /// 
    /// ISQLiteDataFile sqlitedatafile = new SQLiteGlobalDBDataFile();
    /// 
    /// //Connect...
    /// 
    /// using ( sqlitedatafile )
    /// {
    ///  //do something
    /// }
    /// </summary>
    public class SQLiteGlobalDBDataFile : ISQLiteDataFile
    {
        #region Member Variables

        /// <summary>
        /// Initialised when an instance is constructed, so each construction reads the configured
        /// global reference folder.
        /// </summary>
        readonly string SQLiteDBPath = System.IO.Path.Combine(GulliverConfiguration.Instance.GetFolderPathForGlobalReferenceDB(), "GlobalPreferenceInfo.sqlite");

        /// <summary>
        /// Only the FileName getter assigns this field, so it either stays null or holds
        /// SQLiteDBPath.
        /// </summary>
        private string fileName;

        private bool isDisposed;

        #endregion

        #region Constructor

        public SQLiteGlobalDBDataFile()
        {
        }

        #endregion

        #region ISQLiteDataFile Members

        public string FileName
        {
            get
            {
                // Because nothing else sets fileName, FileName always returns SQLiteDBPath.
                if (string.IsNullOrEmpty(this.fileName))
                {
                    this.fileName = SQLiteDBPath;
                }

                return this.fileName;
            }
        }

        public string ConnectionString
        {
            get
            {
                // The configured connection string format receives FileName as its {0} argument.
                return string.Format(GulliverConfiguration.Instance.GlobalReferenceDataSQLiteConnectionString, FileName);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Only the disposed flag is set; the instance owns no connection or file handle, because
        /// the readers own their SQLiteConnection.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                this.isDisposed = true;
            }
        }
        #endregion


    }
}
