/*
 * Names the global preference SQLite file, GlobalPreferenceInfo.sqlite in the configured global
 * reference folder, and builds its connection string for providers, readers and writers.
 */
using System;
using System.IO;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;

namespace Belridor.Gulliver.DomainObjects.GlobalData
{
    public class SQLiteGlobalDBDataFile : ISQLiteDataFile
    {
        private string fileName;
        /// <summary>
        /// The path is computed when the object is created, so FileName always yields this value.
        /// </summary>
        private readonly string SQLiteDBPath = Path.Combine(GulliverConfiguration.Instance.GetFolderPathForGlobalReferenceDB(), "GlobalPreferenceInfo.sqlite");
        public string FileName
        {
            get
            {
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
                // The configured connection string template receives the file path in its {0}
                // slot.
                return string.Format(GulliverConfiguration.Instance.GlobalReferenceDataSQLiteConnectionString, this.FileName);
            }
        }

        #region IDisposable Members

        bool isDisposed;

        /// <summary>
        /// Only records disposal; no resources are held.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
