/*
 * Gives the rest of the program static entry points for SQL Server enquiries: whether a server or
 * database exists, can be reached and is valid, how many tables a database has, backup and file
 * paths, the NetBIOS name, and database status. Each call builds a new
 * DatabaseOperationsManager.SQLServerEnquirer, forwards its arguments through IDBServerEnquirer
 * and returns that result unchanged, so no object outlives a call. The only shared state is a
 * static flag that callers set and read themselves.
 */
using DatabaseOperationsManager;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer
{
    public class SQLServerEnquirer
    {

        #region Private members

        /// <summary>
        /// Backing field for DoesServerContainsDatabase. Because it is static, one value starting
        /// at false is shared by every caller in the process.
        /// </summary>
        static bool doesServerContainsDatabase = false;
        #endregion

        #region public members

        /// <summary>
        /// All enquiries follow this pattern: a fresh enquirer per call, with any exception it
        /// throws passed straight to the caller.
        /// </summary>
        public static bool IsDatabasePresent(string connectionString, string databaseName)
        {
            return ((IDBServerEnquirer)new DatabaseOperationsManager.SQLServerEnquirer()).IsDatabasePresent(connectionString, databaseName);
        }
        public static bool IsDatabaseAccessible(string connectionString, string databaseName)
        {
            return ((IDBServerEnquirer)new DatabaseOperationsManager.SQLServerEnquirer()).IsDatabaseAccessible(connectionString, databaseName);
        }
        public static bool IsServerValid(string connectionString)
        {
            return ((IDBServerEnquirer)new DatabaseOperationsManager.SQLServerEnquirer()).IsServerValid(connectionString);
        }
        public static bool IsDBValid(string connectionString, string databaseName)
        {
            return ((IDBServerEnquirer)new DatabaseOperationsManager.SQLServerEnquirer()).IsDBValid(connectionString, databaseName);
        }
        public static int GetTableCount(string connectionString, string databaseName)
        {
            return ((IDBServerEnquirer)new DatabaseOperationsManager.SQLServerEnquirer()).GetTableCount(connectionString, databaseName);
        }
        public static string GetSqlServerBackupDirectory(string connectionString)
        {
            return ((IDBServerEnquirer)new DatabaseOperationsManager.SQLServerEnquirer()).GetSqlServerBackupDirectory(connectionString);
        }
        public static string GetNetBIOSName(string connectionString)
        {
            return ((IDBServerEnquirer)new DatabaseOperationsManager.SQLServerEnquirer()).GetNetBIOSName(connectionString);
        }
        public static string GetMasterDBPath(string connectionString)
        {
            return ((IDBServerEnquirer)new DatabaseOperationsManager.SQLServerEnquirer()).GetMasterDBPath(connectionString);
        }
        public static string GetPrimaryFilePath(string connectionString, string databaseName)
        {
            return ((IDBServerEnquirer)new DatabaseOperationsManager.SQLServerEnquirer()).GetPrimaryFilePath(connectionString, databaseName);
        }
        public static string GetDBStatus(string connectionString, string databaseName)
        {
            return ((IDBServerEnquirer)new DatabaseOperationsManager.SQLServerEnquirer()).GetDBStatus(connectionString, databaseName);
        }
        /// <summary>
        /// Because it returns void, the outcome of the underlying CheckConnection can only show
        /// through its side effects or an exception.
        /// </summary>
        public static void CheckConnection(string connectionString)
        {
            ((IDBServerEnquirer)new DatabaseOperationsManager.SQLServerEnquirer()).CheckConnection(connectionString);
        }

        /// <summary>
        /// No enquiry method here reads or writes this flag, so it holds only what callers last
        /// assigned. Writing only on change leaves the field as an unconditional write would.
        /// </summary>
        public static bool DoesServerContainsDatabase
        {
            get
            {
                return doesServerContainsDatabase;

            }
            set
            {
                if (doesServerContainsDatabase != value)
                {
                    doesServerContainsDatabase = value;
                }
            }
        }
        #endregion
    }
}
