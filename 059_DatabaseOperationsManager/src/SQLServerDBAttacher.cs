/*
 * Attaches existing database files to a server through SMO, either as they are or with the
 * transaction log rebuilt. Each call builds its own connection from the connection string,
 * performs one attach and then disconnects, so no state is shared between calls.
 */
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System.Collections.Specialized;

namespace DatabaseOperationsManager
{
    public class SQLServerDBAttacher : IDBAttacher
    {
        private static Server GetServer(string connectionString)
        {
            ServerConnection serverConnection = new ServerConnection();
            serverConnection.ConnectionString = connectionString;
            return new Server(serverConnection);
        }

        /// <summary>
        /// strcoll holds the paths of the database files to attach under databaseName.
        /// </summary>
        public void AttachDatabase(string connectionString, string databaseName, StringCollection strcoll)
        {
            Server server = GetServer(connectionString);
            try
            {
                server.AttachDatabase(databaseName, strcoll);
            }
            finally
            {
                server.ConnectionContext.Disconnect();
            }
        }

        public void AttachDatabaseAndRebuildLogs(string connectionString, string databaseName, StringCollection strcoll)
        {
            Server server = GetServer(connectionString);
            // Same as AttachDatabase, but passes RebuildLog so that the server creates a new
            // transaction log during the attach.
            try
            {
                server.AttachDatabase(databaseName, strcoll, AttachOptions.RebuildLog);
            }
            finally
            {
                server.ConnectionContext.Disconnect();
            }
        }
    }
}
