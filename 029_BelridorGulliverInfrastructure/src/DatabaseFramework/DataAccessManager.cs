/*
 * Acts as the single entry point that hands out IDBProvider command objects, choosing the SQL
 * Server implementation whenever the configured or given storage type is SQLServer. Most factories
 * read the project or runtime storage type from GulliverConfiguration.Instance and return null for
 * any other type, so callers must check the result. The global, model-info and reference-info
 * factories skip that check and always go to SQLServerDBProvider. Besides creating providers, it
 * reports the open-connection count and server availability, formats stored-procedure calls, runs
 * conversion scripts through a provider and starts a global transaction. The class holds no state
 * of its own; all state lives in the configuration singleton and in SQLServerDBProvider.
 */
using System;
using System.Data;
using System.Text;

using Belridor.PCDesigner.DatabaseAccessServices;

using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    public static class DataAccessManager
    {
        #region static properties
        /// <summary>
        /// Reports the SQL Server provider's live connection count only when project data is stored
        /// in SQL Server; for any other project storage type it reports 0.
        /// </summary>
        public static int NumberOfCurrentlyOpenConnections
        {
            get
            {
                int numberOfConnections = 0;

                if (GulliverConfiguration.Instance.ProjectDatabaseStorageType == DataStorageType.SQLServer)
                {
                    numberOfConnections = SQLServerDBProvider.NumberOfCurrentlyOpenConnections;
                }

                return numberOfConnections;
            }
        }
        #endregion static properties

        #region New Provider functions

        /// <summary>
        /// Always creates an SQL Server provider for global reference data; unlike the project
        /// factories, it does not consult the configured storage type and never returns null on
        /// that account.
        /// </summary>
        public static IDBProvider NewGlobalReferenceDataProvider(string storedProcedure)
        {
            return SQLServerDBProvider.NewGlobalReferenceDataProvider(storedProcedure);
        }

        /// <summary>
        /// Returns null unless the configured project storage type is SQLServer, so callers must
        /// check the result before use.
        /// </summary>
        public static IDBProvider NewProjectProvider(string storedProcedure)
        {
            IDBProvider dbProvider = null;

            if (GulliverConfiguration.Instance.ProjectDatabaseStorageType == DataStorageType.SQLServer)
            {
                dbProvider = SQLServerDBProvider.NewProjectProvider(storedProcedure);
            }

            return dbProvider;
        }

        /// <summary>
        /// Uses the caller's connection string instead of the configured project one, but the gate
        /// is still the configured project storage type, not the target of that connection string.
        /// </summary>
        public static IDBProvider NewProjectProvider(string storedProcedure, string connectionString)
        {
            IDBProvider dbProvider = null;

            if (GulliverConfiguration.Instance.ProjectDatabaseStorageType == DataStorageType.SQLServer)
            {
                dbProvider = SQLServerDBProvider.NewProvider(storedProcedure, connectionString, false);
            }

            return dbProvider;
        }

        /// <summary>
        /// Gated on the storageType argument rather than on configuration, and takes only a command
        /// type, with no command text or procedure name.
        /// </summary>
        public static IDBProvider NewProjectProvider(DataStorageType dataStorageType, CommandType cmdType)
        {
            IDBProvider dbProvider = null;

            if (dataStorageType == DataStorageType.SQLServer)
            {
                dbProvider = SQLServerDBProvider.NewProjectProvider(cmdType);
            }

            return dbProvider;
        }

        /// <summary>
        /// Builds the connection string by combining the database file path with the configured
        /// common project connection string, so a project database can be reached by its file
        /// location.
        /// </summary>
        public static IDBProvider NewProjectProviderForFilePath(string storedProcedure, string filePath)
        {
            IDBProvider dbProvider = null;

            if (GulliverConfiguration.Instance.ProjectDatabaseStorageType == DataStorageType.SQLServer)
            {
                dbProvider = SQLServerDBProvider.NewProvider(storedProcedure, SQLServerHelper.CreateSQLConnectionString(filePath, GulliverConfiguration.Instance.CommonProjectConnectionString), false);
            }

            return dbProvider;
        }

        /// <summary>
        /// Gated on the runtime storage type, which is configured separately from the project
        /// storage type, so this can return null even when project providers are available.
        /// </summary>
        public static IDBProvider NewRuntimeProjectProvider(string storedProcedure)
        {
            IDBProvider dbProvider = null;

            if (GulliverConfiguration.Instance.RuntimeDatabaseStorageType == DataStorageType.SQLServer)
            {
                dbProvider = SQLServerDBProvider.NewRuntimeProjectProvider(storedProcedure);
            }

            return dbProvider;
        }

        /// <summary>
        /// Same gate as NewRuntimeProjectProvider, but connects through the configured actual
        /// runtime project connection string instead of the default runtime one.
        /// </summary>
        public static IDBProvider NewActualRuntimeProjectProvider(string storedProcedure)
        {
            IDBProvider dbProvider = null;

            if (GulliverConfiguration.Instance.RuntimeDatabaseStorageType == DataStorageType.SQLServer)
            {
                dbProvider = SQLServerDBProvider.NewProvider(storedProcedure, GulliverConfiguration.Instance.ActualRuntimeProjectConnectionString, false);
            }

            return dbProvider;
        }


        /// <summary>
        /// Generic factory in which the caller supplies both the connection string and the storage
        /// type; it returns null for any storage type other than SQLServer.
        /// </summary>
        public static IDBProvider NewProvider(string storedProcedure, string connectionString, DataStorageType storageType)
        {
            IDBProvider dbProvider = null;

            if (storageType == DataStorageType.SQLServer)
            {
                dbProvider = SQLServerDBProvider.NewProvider(storedProcedure, connectionString, false);
            }

            return dbProvider;
        }


        /// <summary>
        /// Forwards the alternateConnectionString callback to SQLServerDBProvider in place of the
        /// boolean flag that the other overloads pass.
        /// </summary>
        public static IDBProvider NewProvider(string storedProcedure, string connectionString, DataStorageType storageType, Func<string, string> alternateConnectionString)
        {
            IDBProvider dbProvider = null;

            if (storageType == DataStorageType.SQLServer)
            {
                dbProvider = SQLServerDBProvider.NewProvider(storedProcedure, connectionString, alternateConnectionString);
            }

            return dbProvider;
        }


        /// <summary>
        /// Maps a logical database name to the matching factory; any DatabaseName value not listed
        /// in the switch leaves the result null.
        /// </summary>
        public static IDBProvider NewProvider(string storedProcedureName, DatabaseName databaseName)
        {
            IDBProvider dbProvider = null;

            switch(databaseName)
            {
                case DatabaseName.Project:
                    dbProvider = NewProjectProvider(storedProcedureName);
                    break;

                case DatabaseName.Global:
                    dbProvider = NewGlobalReferenceDataProvider(storedProcedureName);
                    break;
                // The User case calls SQLServerDBProvider directly and so ignores the configured
                // storage type, whereas Project goes through the gated NewProjectProvider.
                case DatabaseName.User:
                    dbProvider = SQLServerDBProvider.NewUserProvider(storedProcedureName);
                    break;
            }

            return dbProvider;
        }

        /// <summary>
        /// repairInstance defaults to true and is forwarded unchanged; this factory and the
        /// reference, SQL-text and model DataSet factories below always target SQL Server.
        /// </summary>
        public static IDBProvider NewModelInfoProvider(string storedProcedure, bool repairInstance = true)
        {
            return SQLServerDBProvider.NewModelInfoProvider(storedProcedure, repairInstance);
        }

        public static IDBProvider NewReferenceInfoProvider(string storedProcedure, bool repairInstance = true)
        {
            return SQLServerDBProvider.NewReferenceInfoProvider(storedProcedure, repairInstance);
        }

        public static IDBProvider NewReferenceInfoSQLTextProvider(string sqlText)
        {
            return SQLServerDBProvider.NewReferenceInfoSQLTextProvider(sqlText);
        }

        public static IDBProvider NewModelInfoSQLTextProvider(string sqlText)
        {
            return SQLServerDBProvider.NewModelInfoSQlTextProvider(sqlText);
        }

        /// <summary>
        /// Always builds an SQL Server provider with CommandType.Text from the given SQL and
        /// connection string; storageType does not affect the result.
        /// </summary>
        public static IDBProvider NewSQLTextProvider(string sqlText, string connectionString, DataStorageType storageType)
        {
            return SQLServerDBProvider.NewProvider(sqlText, connectionString, CommandType.Text, false, null);
        }

        #endregion New Provider functions

        #region DataReader function

        /// <summary>
        /// Wraps an existing ADO.NET IDataReader, together with a name, in the SQL Server reader
        /// type; other storage types get null.
        /// </summary>
        public static IBelridorDataReader NewDataReader(IDataReader reader, string name, DataStorageType storageType)
        {
            IBelridorDataReader dataReader = null;

            if (storageType == DataStorageType.SQLServer)
            {
                dataReader = new SQLServerDataReader(reader, name, null);
            }

            return dataReader;
        }

        #endregion DataReader function

        #region DataSet function

        /// <summary>
        /// The four procedure names supply the delete, insert, select and update commands of a
        /// DataSet provider; the result is null unless project storage is SQLServer.
        /// </summary>
        public static IDBProvider NewProjectDataSetProvider(string deleteStoredProcedureName, string insertStoredProcedureName, string selectStoredProcedureName, string updateStoredProcedureName)
        {
            IDBProvider dbProvider = null;

            if (GulliverConfiguration.Instance.ProjectDatabaseStorageType == DataStorageType.SQLServer)
            {
                dbProvider = SQLServerDBProvider.NewProjectDataSetProvider(deleteStoredProcedureName, insertStoredProcedureName, selectStoredProcedureName, updateStoredProcedureName);
            }
            return dbProvider;
        }

        public static IDBProvider NewModelInfoDataSetProvider(string selectStoredProcedureName)
        {
            return SQLServerDBProvider.NewModelInfoDataSetProvider(selectStoredProcedureName);
        }

        /// <summary>
        /// Same gate and arguments as NewProjectDataSetProvider, but goes through
        /// SQLServerDBProvider's transaction-enabled DataSet factory.
        /// </summary>
        public static IDBProvider NewProjectDataSetProviderWithTransaction(string deleteStoredProcedureName, string insertStoredProcedureName, string selectStoredProcedureName, string updateStoredProcedureName)
        {
            IDBProvider dbProvider = null;

            if (GulliverConfiguration.Instance.ProjectDatabaseStorageType == DataStorageType.SQLServer)
            {
                dbProvider = SQLServerDBProvider.NewProjectDataSetProviderWithTransaction(deleteStoredProcedureName, insertStoredProcedureName, selectStoredProcedureName, updateStoredProcedureName);
            }

            return dbProvider;
        }

        /// <summary>
        /// DataSet counterpart of NewProvider, with an explicit connection string and storage type;
        /// it returns null for storage types other than SQLServer.
        /// </summary>
        public static IDBProvider NewDataSetProvider(string deleteStoredProcedureName,
                                                     string insertStoredProcedureName,
                                                     string selectStoredProcedureName,
                                                     string updateStoredProcedureName,
                                                     string connectionString,
                                                     DataStorageType storageType)
        {
            IDBProvider dbProvider = null;

            if (storageType == DataStorageType.SQLServer)
            {
                dbProvider = SQLServerDBProvider.NewDataSetProvider(deleteStoredProcedureName,
                                                                    insertStoredProcedureName,
                                                                    selectStoredProcedureName,
                                                                    updateStoredProcedureName,
                                                                    connectionString, false);
            }
            return dbProvider;
        }

        #endregion DataSet function

        #region Static Functions

        public static bool CheckConnectionWithoutDBName(string connectionString, DataStorageType storageType)
        {
            // Starts as true, so any storage type other than SQLServer is reported as reachable
            // without any check being made.
            bool isValid = true;

            if (storageType == DataStorageType.SQLServer)
            {
                isValid = SQLServerDBProvider.CheckConnectionWithoutDBName(connectionString);
            }
            return isValid;
        }

        /// <summary>
        /// Verifies if the server is available
        /// </summary>
        /// <returns></returns>
        public static bool IsServerAvailable()
        {
            // Starts as true so that project storage other than SQL Server counts as available;
            // only SQL Server storage reads the provider's availability flag.
            bool isServerAvailable = true;

            if (GulliverConfiguration.Instance.ProjectDatabaseStorageType == DataStorageType.SQLServer)
            {
                isServerAvailable = SQLServerDBProvider.IsServerAvailable;
            }

            return isServerAvailable;
        }

        #endregion Static Functions

        #region Format Stored Procedure names

        /// <summary>
        /// For SQL Server storage, "GetProjects" becomes " EXECUTE GetProjects" with the leading
        /// space kept; any other storage type yields an empty string.
        /// </summary>
        public static string FormatProjectStoredProcedure(string storedProcedureName)
        {
            if (GulliverConfiguration.Instance.ProjectDatabaseStorageType == DataStorageType.SQLServer)
            {
                return string.Format(" EXECUTE {0}", storedProcedureName);
            }

            return string.Empty;
        }


        #endregion Format Stored Procedure names

        #region Common methods for running DB conversion scripts

        /// <summary>
        /// Executes the script.
        /// </summary>
        /// <param name="dbProvider">The db provider.</param>
        /// <param name="script">The script.</param>
        public static void ExecuteScript(IDBProvider dbProvider, StringBuilder script)
        {
            // Does nothing unless project storage is SQLServer; in that case dbProvider must be
            // non-null because it is dereferenced.
            if (GulliverConfiguration.Instance.ProjectDatabaseStorageType == DataStorageType.SQLServer)
            {
                // The whole StringBuilder is flattened into one command text, so the entire script
                // goes to the server in a single execution.
                dbProvider.SetCommandText(script.ToString());
                // Uses the configured project conversion timeout instead of the provider's default
                // command timeout.
                dbProvider.ExecuteNonQuery(GulliverConfiguration.Instance.ProjectConversionCommandTimeout);
            }
        }

        #endregion Common methods for running DB conversion scripts

        #region Global Transaction methods

        /// <summary>
        /// Exposes GlobalTransaction.BeginGlobalTransaction through this class and returns its
        /// result unchanged.
        /// </summary>
        public static GlobalTransaction StartGlobalTransaction()
        {
            return GlobalTransaction.BeginGlobalTransaction();
        }

        #endregion Global Transaction methods
    }
}
