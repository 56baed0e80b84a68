/*
 * Answers questions about a server and its databases through SMO: whether a database exists or can
 * be opened, whether the server or a database looks valid, table counts, server paths and names,
 * and database status. Each method opens its own connection and disconnects before returning.
 * IsDBValid turns any exception into false, and CheckConnection reports failure only by throwing.
 * The other methods pass errors on to the caller.
 */
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System;

namespace DatabaseOperationsManager
{
    public class SQLServerEnquirer : IDBServerEnquirer
    {
        static Server GetServer(string connectionString)
        {
            ServerConnection serverConnection = new ServerConnection();
            serverConnection.ConnectionString = connectionString;
            return new Server(serverConnection);
        }

        /// <summary>
        /// Returns the result of the name lookup, after disconnecting.
        /// </summary>
        public bool IsDatabasePresent(string connectionString, string databaseName)
        {
            Server server = GetServer(connectionString);
            bool isPresent = server.Databases.Contains(databaseName);
            server.ConnectionContext.Disconnect();
            return isPresent;
        }

        public bool IsDatabaseAccessible(string connectionString, string databaseName)
        {
            Server server = GetServer(connectionString);
            // The Contains check comes first, so the indexer is never used for a missing name. A
            // missing database yields false.
            bool isAccessible = server.Databases.Contains(databaseName) && server.Databases[databaseName].IsAccessible;
            server.ConnectionContext.Disconnect();
            return isAccessible;
        }

        /// <summary>
        /// Returns false for a null or empty connection string without connecting. A failure to
        /// connect is thrown by Connect and is not turned into false.
        /// </summary>
        public bool IsServerValid(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString)) return false;
            Server sqlDirectoryServer = null;
            ServerConnection serverConnection = new ServerConnection();
            serverConnection.MultipleActiveResultSets = true;
            serverConnection.ConnectionString = connectionString;
            // Connects explicitly, so connection errors surface here before any Server object
            // exists.
            serverConnection.Connect();

            sqlDirectoryServer = new Server(serverConnection);

            // A false result from Initialize is reported as an invalid server.
            try
            {
                if (!sqlDirectoryServer.Initialize())
                {
                    serverConnection.Disconnect();
                    return false;
                }
            }
            catch
            {
                serverConnection.Disconnect();
                throw;
            }

            if (sqlDirectoryServer == null)
            {
                serverConnection.Disconnect();
                return false;
            }

            serverConnection.Disconnect();
            return true;
        }

        /// <summary>
        /// A database counts as valid only when the server connects and initializes, the database
        /// exists and it holds at least one table. Every exception, including connection failures,
        /// becomes false.
        /// </summary>
        public bool IsDBValid(string connectionString, string databaseName)
        {
            if (string.IsNullOrEmpty(connectionString)) return false;
            ServerConnection serverConnection = new ServerConnection();
            try
            {
                Server sqlDirectoryServer = null;
                serverConnection.MultipleActiveResultSets = true;
                serverConnection.ConnectionString = connectionString;
                serverConnection.Connect();

                sqlDirectoryServer = new Server(serverConnection);

                if (!sqlDirectoryServer.Initialize())
                {
                    serverConnection.Disconnect();
                    return false;
                }

                // The null check covers a name that is not on the server. An existing database
                // with zero tables is also rejected.
                if (sqlDirectoryServer.Databases[databaseName] == null || sqlDirectoryServer.Databases[databaseName].Tables.Count == 0)
                {
                    serverConnection.Disconnect();
                    return false;
                }

                serverConnection.Disconnect();
            }
            catch (Exception)
            {
                if (serverConnection.IsOpen) serverConnection.Disconnect();
                return false;
            }
            return true;
        }

        public int GetTableCount(string connectionString, string databaseName)
        {
            Server server = GetServer(connectionString);
            try
            {
                // Counts the tables that SMO lists for the database.
                var count = server.Databases[databaseName].Tables.Count;
                return count;
            }
            finally
            {
                server.ConnectionContext.Disconnect();
            }
        }

        public string GetSqlServerBackupDirectory(string connectionString)
        {
            Server server = GetServer(connectionString);
            var backupDirectory = server.Settings.BackupDirectory;
            server.ConnectionContext.Disconnect();
            return backupDirectory;
        }

        public string GetNetBIOSName(string connectionString)
        {
            Server server = GetServer(connectionString);
            var netName = server.Information.NetName;
            server.ConnectionContext.Disconnect();
            return netName;
        }

        public string GetMasterDBPath(string connectionString)
        {
            Server server = GetServer(connectionString);
            var masterDBPath = server.Information.MasterDBPath;
            server.ConnectionContext.Disconnect();
            return masterDBPath;
        }

        public string GetPrimaryFilePath(string connectionString, string databaseName)
        {
            Server server = GetServer(connectionString);
            try
            {
                var primaryFilePath = server.Databases[databaseName].PrimaryFilePath;
                return primaryFilePath;
            }
            finally
            {
                server.ConnectionContext.Disconnect();
            }
        }

        public string GetDBStatus(string connectionString, string databaseName)
        {
            Server server = GetServer(connectionString);
            try
            {
                // Returns the SMO DatabaseStatus value as its enum name in text.
                var dbStatus = server.Databases[databaseName].Status.ToString();
                return dbStatus;
            }
            finally
            {
                server.ConnectionContext.Disconnect();
            }
        }

        /// <summary>
        /// Returns normally when a connection can be opened and throws otherwise. The connection is
        /// closed straight away.
        /// </summary>
        public void CheckConnection(string connectionString)
        {
            ServerConnection serverConnection = new ServerConnection();
            serverConnection.ConnectionString = connectionString;
            serverConnection.Connect();
            serverConnection.Disconnect();
        }
    }
}
