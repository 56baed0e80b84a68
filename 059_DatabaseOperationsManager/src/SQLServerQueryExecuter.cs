/*
 * Runs scripts and queries on a server through SMO, from either a connection string or an existing
 * SqlConnection. The connection-string overloads connect, run the script in the named database and
 * disconnect. The SqlConnection variants wrap the caller's connection in a ServerConnection. The
 * rollback variant and the query method return errors through out parameters instead of throwing.
 */
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Data;

namespace DatabaseOperationsManager
{
    public class SQLServerQueryExecuter : IQueryExecuter
    {
        private static Server GetServer(string connectionString)
        {
            ServerConnection serverConnection = new ServerConnection();
            serverConnection.ConnectionString = connectionString;
            return new Server(serverConnection);
        }

        public void ExecuteNonQuery(string connectionString, string databaseName, string script)
        {
            Server server = GetServer(connectionString);
            try
            {
                server.Databases[databaseName].ExecuteNonQuery(script);
            }
            finally
            {
                server.ConnectionContext.Disconnect();
            }
        }

        public void ExecuteNonQuery(string connectionString, string databaseName, string script, int timeOut)
        {
            Server server = GetServer(connectionString);
            // Same as the overload above, but applies timeOut to this connection's statements
            // first.
            try
            {
                server.ConnectionContext.StatementTimeout = timeOut;
                server.Databases[databaseName].ExecuteNonQuery(script);
            }
            finally
            {
                server.ConnectionContext.Disconnect();
            }
        }

        /// <summary>
        /// Runs the script in the database that sqlConn currently names, through an SMO connection
        /// built on top of it.
        /// </summary>
        public void ExecuteNonQuery(SqlConnection sqlConn, string script)
        {
            ServerConnection serverConnection = new ServerConnection(sqlConn);
            Server server = new Server(serverConnection);
            server.Databases[sqlConn.Database].ExecuteNonQuery(script);
            serverConnection.Disconnect();
        }

        /// <summary>
        /// Runs the script on the caller's connection and then commits. It returns true only when
        /// both steps succeed. On any exception it stores the exception in errorException, rolls
        /// back, disconnects and returns false.
        /// </summary>
        public bool ExecuteNonQueryUsingSQLConnWithRollBack(SqlConnection sqlConn, string script, out Exception errorException)
        {
            Server server = null;
            bool result = false;
            errorException = null;
            try
            {
                server = new Server(new ServerConnection(sqlConn));
                server.ConnectionContext.BeginTransaction();
                server.ConnectionContext.ExecuteNonQuery(script);
                // The commit is inside the try, so a failing commit also leads to the rollback
                // path.
                server.ConnectionContext.CommitTransaction();
                result = true;
            }
            catch (Exception ex)
            {
                errorException = ex;
                // server stays null only when building the SMO connection itself failed. In that
                // case there is nothing to roll back or disconnect.
                if (server != null)
                {
                    server.ConnectionContext.RollBackTransaction();
                    server.ConnectionContext.Disconnect();
                }
                return result;
            }
            server.ConnectionContext.Disconnect();
            return result;
        }

        /// <summary>
        /// Returns the script's result tables in a new DataSet. On failure it returns the tables
        /// copied so far, often none, and sets errorException instead of throwing. The finally
        /// block disconnects in both cases.
        /// </summary>
        public DataSet ExecuteQuery(string connectionString, string databaseName, string script, out Exception errorException)
        {
            DataSet ds = new DataSet();
            Server server = null;
            errorException = null;
            try
            {
                server = GetServer(connectionString);

                DataSet ds_nw = server.Databases[databaseName].ExecuteWithResults(script);
                foreach (DataTable dt in ds_nw.Tables)
                {
                    // Each table is copied because a DataTable that already belongs to one DataSet
                    // cannot be added to another.
                    ds.Tables.Add(dt.Copy());
                }
            }
            catch (Exception ex)
            {
                errorException = ex;
            }
            finally
            {
                if (server != null)
                {
                    server.ConnectionContext.Disconnect();
                }
            }
            return ds;
        }

    }
}
