/*
 * Serves the global preference SQLite database. It hands out readers for device toolboxes,
 * location cities and preferences, reserves blocks of global object IDs, and gives a writer for
 * the same file. CopyGlobalDB prepares the database before use: it creates the folder, seeds a
 * blank database from the read-only application copy, migrates data from an older SQL Server file
 * when one is found, and then always runs the SQLite schema converter. Connections and writers
 * target the GlobalPreferenceInfo.sqlite file named by SQLiteGlobalDBDataFile, which is the file
 * set up here.
 */
using System;
using System.IO;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using Belridor.Gulliver.SQLiteDataReaders;
using Belridor.Gulliver.SQLiteDataReaders.DataReader.GlobalDatabaseReaders;
using Belridor.Gulliver.SQLiteDataWriterService;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Conversion.SQLite;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.DomainObjects.GlobalData
{
    internal class SQLiteGlobalDBDataManager : IGlobalDBDataManager
    {
        /// <summary>
        /// Holds the most recently created reader; each reader method replaces it, and Dispose
        /// releases whichever one is held.
        /// </summary>
        SQLiteGlobalDBDataReaderBase sqliteDataReader;
        private const string OldSQLGlobalPreferenceDBFileName = "SqlGlobalReferenceData.mdf";
        #region IGlobalDBDataManager Members

        /// <summary>
        /// This method Gets the DeviceToolBox reader from the sqlite DB
        /// </summary>
        /// <param name="productTypeId">The Id to use to select the right ones from the sqlite DB</param>
        /// <returns>A reader pointing to the appropriate thing</returns>
        public IBelridorDataReader GetDeviceToolboxesForProduct(uint productTypeId)
        {
            var reader = new DeviceToolboxSQLiteDataReader();
            sqliteDataReader = reader;
            return reader.GetReader(DeviceToolboxColumns.ProductTypeID, productTypeId);
        }

        /// <summary>
        /// This method Gets the DeviceToolBox reader from the sqlite DB
        /// </summary>
        /// <param name="id">The Id to use to select the right one from the sqlite DB</param>
        /// <returns>A reader pointing to the appropriate thing</returns>
        public IBelridorDataReader GetDeviceToolboxReader(uint id)
        {
            var reader = new DeviceToolboxSQLiteDataReader();
            sqliteDataReader = reader;
            return reader.GetReader(DeviceToolboxColumns.GlobalDeviceToolBoxID, id);
        }

        /// <summary>
        /// This method Gets the LocationCity reader from the sqlite DB
        /// </summary>
        /// <param name="id">The Id to use to select the right one from the sqlite DB</param>
        /// <returns>A reader pointing to the appropriate thing</returns>
        public IBelridorDataReader GetLocationCityReader(uint id)
        {
            var reader = new LocationCitySQLiteDataReader();
            sqliteDataReader = reader;
            return reader.GetReader(LocationCityColumns.GlobalLocationCityID, id);
        }

        /// <summary>
        /// This method Gets the LocationCity reader from the sqlite DB
        /// </summary>
        /// <param name="locationStateID">The Id to use to select the right one from the sqlite DB</param>
        /// <returns>A reader pointing to the appropriate thing</returns>
        public IBelridorDataReader GetLocationCityReaderForLocationState(uint locationStateID)
        {
            var reader = new LocationCitySQLiteDataReader();
            sqliteDataReader = reader;
            return reader.GetReader(LocationCityColumns.GlobalLocationStateID, locationStateID);
        }

        /// <summary>
        /// This method Gets a New ID 
        /// </summary>
        /// <param name="numberOfIdsToReserve">Number of ids to reserve</param>
        /// <returns>The id for creating the object</returns>
        public int GetNextObjectID(int numberOfIdsToReserve)
        {
            int id;
            string queryText = GetNextObjectIDQuery;
            using (var connection = new SQLiteDatabaseConnectionProvider(new SQLiteGlobalDBDataFile()).GetConnection())
            {
                connection.Open();
                // The counter is read and advanced inside one transaction on one connection, so
                // both steps commit together. Example: a stored value of 500 with
                // numberOfIdsToReserve 10 returns 500 and leaves 510, giving the caller 500
                // through 509.
                using (var transaction = connection.BeginTransaction())
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = queryText;
                        id = Convert.ToInt32(command.ExecuteScalar());
                    }
                    // Both integers are formatted into the statement and summed by SQLite; the
                    // UPDATE has no WHERE clause, so every row of the table gets the new value.
                    queryText = string.Format(UpdateNextobjectIdQuery, id, numberOfIdsToReserve);
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = queryText;
                        command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
            return id;
        }

        /// <summary>
        /// Gets the Global Preference object based on the sqlite Db
        /// </summary>
        /// <returns>The Global Preference object</returns>
        public IBelridorDataReader GetAllPreferences()
        {
            var reader = new PreferenceSQLiteDataReader();
            sqliteDataReader = reader;
            return reader.GetReader();
        }

        /// <summary>
        /// Gets the Global Preference object based on the sqlite Db
        /// </summary>
        /// <param name="id">The id of the preference needed</param>
        /// <returns>The Global Preference object</returns>
        public IBelridorDataReader GetPreference(uint id)
        {
            var reader = new PreferenceSQLiteDataReader();
            sqliteDataReader = reader;
            return reader.GetReader(id);
            }

        /// <summary>
        /// This method Copies the Global DB
        /// </summary>
        public void CopyGlobalDB()
        {
            
            // The folder comes from configuration and is created if missing, because the file
            // copies below need it to exist.
            string globalReferenceDirectoryPath = GulliverConfiguration.Instance.GetFolderPathForGlobalReferenceDB();
            if (!Directory.Exists(globalReferenceDirectoryPath))
            {
                Directory.CreateDirectory(globalReferenceDirectoryPath);
            }
            MoveGlobalPreferenceDBToAppDataAndCopyOldPreferenceData(globalReferenceDirectoryPath);
        }

        /// <summary>
        /// Each call returns a new writer bound to the global SQLite file.
        /// </summary>
        public IWriter GetDBWriter()
        {
            return new SQLiteDBWriter(new SQLiteGlobalDBDataFile());
        }

        #endregion

        #region Private methods

        private void MoveGlobalPreferenceDBToAppDataAndCopyOldPreferenceData(string globalReferenceDirectoryPath)
        {
            // Same folder and file name that SQLiteGlobalDBDataFile points at, so the migration
            // below writes into the database seeded here.
            string targetGlobalPreferenceSQLiteDBPath = Path.Combine(globalReferenceDirectoryPath, "GlobalPreferenceInfo.sqlite");
            // Seeding and migration run only when no SQLite database exists yet; an existing one
            // is kept and gets only the schema update at the end.
            if (!File.Exists(targetGlobalPreferenceSQLiteDBPath))
            {
                GetBlankGlobalDBSchema(targetGlobalPreferenceSQLiteDBPath);
                string sourcewPreferenceGlobalDBPath = GetExistingSQLGlobalDBPath(globalReferenceDirectoryPath);
                if (File.Exists(sourcewPreferenceGlobalDBPath))
                {
                    // The older SQL Server file is first brought to the current SQL Server schema,
                    // then its rows are copied into SQLite over a connection string that attaches
                    // that file.
                    UpdateSQLGlobalDatabaseSchema(sourcewPreferenceGlobalDBPath);
                    var sqlToSQLiteMigration = new SQLToSQLiteMigration(GulliverConfiguration.Instance.CommonGlobalReferenceDataSQLConnectionString + ";AttachDBFileName=" + sourcewPreferenceGlobalDBPath, new SQLiteGlobalDBDataFile());
                    sqlToSQLiteMigration.Migrate();
                }
            }
            // Runs on every call, so a database created or migrated earlier is upgraded to the
            // current SQLite schema.
            UpdateSQLiteGlobalDatabaseSchema(targetGlobalPreferenceSQLiteDBPath);
        }
        private string GetExistingSQLGlobalDBPath(string globalReferenceDirectoryPath)
        {
            // Returns this path whether or not the file exists, and the caller checks. When only
            // the file with the older name is present, it is copied to this name first and the
            // original stays in place.
            var sqlGlobalPreferenceDBPath = Path.Combine(globalReferenceDirectoryPath, "SqlGlobalPreferenceInfoData.mdf");
            if (!File.Exists(sqlGlobalPreferenceDBPath))
            {
                string oldGlobalPreferenceSQLDBPath = Path.Combine(globalReferenceDirectoryPath, OldSQLGlobalPreferenceDBFileName);
                if (File.Exists(oldGlobalPreferenceSQLDBPath))
                {
                    FileManager.Copy(oldGlobalPreferenceSQLDBPath, sqlGlobalPreferenceDBPath);
                }
            }
            return sqlGlobalPreferenceDBPath;
        }
        /// <summary>
        /// Copies the template database shipped in the read-only application folder; when the
        /// template is missing, this does nothing and no file is created.
        /// </summary>
        private static void GetBlankGlobalDBSchema(string globalDBFilePath)
        {
            var sqliteGlobalDBInFolder = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, "GlobalPreferenceInfo.sqlite");
            if (File.Exists(sqliteGlobalDBInFolder))
            {
                FileManager.Copy(sqliteGlobalDBInFolder, globalDBFilePath);
            }
        }
        private void UpdateSQLGlobalDatabaseSchema(string sqlGlobalDBFilePath)
        {
            // When configuration reports the logged-in user name as not valid, the file is given
            // full permission for everyone before the converter runs.
            if (!GulliverCoreConfiguration.Instance.VerifyIfLoggedInUserNameIsValid())
            {
                DomainUtilityFunctions.SetFullPermissionOfDatabaseToEveryone(sqlGlobalDBFilePath);
            }
            new SQLServerGlobalDatabaseConverter().Convert();
        }
        private void UpdateSQLiteGlobalDatabaseSchema(string sqliteGlobalDBFilePath)
        {
            if (!GulliverCoreConfiguration.Instance.VerifyIfLoggedInUserNameIsValid())
            {
                DomainUtilityFunctions.SetFullPermissionOfDatabaseToEveryone(sqliteGlobalDBFilePath);
            }
            new SQLiteGlobalDatabaseConverter().Convert();
        }
        #endregion

        /// <summary>
        /// MAX over the table gives the next free global ID, which GetNextObjectID returns as the
        /// first reserved value.
        /// </summary>
        private readonly string GetNextObjectIDQuery = "SELECT MAX(NEXTGLOBALOBJECTID) FROM TBLNEXTGLOBALOBJECTID";
        private readonly string UpdateNextobjectIdQuery = "UPDATE tblNextGlobalObjectID SET NextGlobalObjectID = {0} + {1}";

        #region IDisposable Members

        bool isDisposed;

        /// <summary>
        /// Releases the held reader only once; later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    sqliteDataReader?.Dispose();
                }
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
