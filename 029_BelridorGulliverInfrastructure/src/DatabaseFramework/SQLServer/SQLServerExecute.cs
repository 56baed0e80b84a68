/*
 * Offers static entry points that send a query or script to SQL Server through
 * SQLServerQueryExecuter. Each call builds a fresh executer and passes its arguments on unchanged
 * through the IQueryExecuter interface, so nothing is kept between calls. The executer alone
 * decides how connections, timeouts and errors are handled. The overloads differ only in what the
 * caller supplies: a connection string and database name, an explicit timeout as well, or an
 * existing SqlConnection.
 */
using DatabaseOperationsManager;
using Microsoft.Data.SqlClient;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer
{
    public class SQLServerExecute
    {
        #region Static method declarations

        /// <summary>
        /// Overriding method to execute the script.
        /// </summary>
        /// <param name="connectionString">Connection string.</param>
        /// <param name="databaseName">Database Name.</param>
        /// <param name="script">Script to execute.</param>
        /// <param name="errorException">Exception object in case of error.</param>
        /// <returns>Data set object.</returns>
        public static System.Data.DataSet ExecuteQuery(string connectionString, string databaseName, string script, out System.Exception errorException)
        {
            // The DataSet and errorException both come straight from the executer, and this
            // wrapper adds no checks of its own.
            return ((IQueryExecuter)new SQLServerQueryExecuter()).ExecuteQuery(connectionString, databaseName, script, out errorException);
        }

        /// <summary>
        /// Execute the Query.
        /// </summary>
        /// <param name="connectionString">Connection string.</param>
        /// <param name="databaseName">Database Name.</param>
        /// <param name="script">Script to execute.</param>
        public static void ExecuteNonQuery(string connectionString, string databaseName, string script)
        {
            ((IQueryExecuter)new SQLServerQueryExecuter()).ExecuteNonQuery(connectionString, databaseName, script);
        }

        /// <summary>
        /// Execute the Query.
        /// </summary>
        /// <param name="connectionString">Connection string.</param>
        /// <param name="databaseName">Database Name.</param>
        /// <param name="script">Script to execute.</param>
        /// <param name="timeOut">TimeOut.</param>
        public static void ExecuteNonQuery(string connectionString, string databaseName, string script, int timeOut)
        {
            ((IQueryExecuter)new SQLServerQueryExecuter()).ExecuteNonQuery(connectionString, databaseName, script, timeOut);
        }

        /// <summary>
        /// Execute the Query.
        /// </summary>
        /// <param name="sqlConn">SQL connection.</param>
        /// <param name="script">Script to execute.</param>
        public static void ExecuteNonQuery(SqlConnection sqlConn, string script)
        {
            ((IQueryExecuter)new SQLServerQueryExecuter()).ExecuteNonQuery(sqlConn, script);
        }

        /// <summary>
        /// Execute the Query using same sql connection and rollback the transaction if error occured
        /// </summary>
        /// <param name="sqlConn">SQL Connection.</param>
        /// <param name="script">SQL script.</param>
        /// <param name="errorException">Error exception.</param>
        /// <returns>true/false: true indicate successfully executed</returns>
        public static bool ExecuteNonQueryUsingSQLConnWithRollBack(SqlConnection sqlConn, string script, out System.Exception errorException)
        {
            // The executer assigns the out parameter: null on success, the failure otherwise.
            return ((IQueryExecuter)new SQLServerQueryExecuter()).ExecuteNonQueryUsingSQLConnWithRollBack(sqlConn, script, out errorException);
        }

        #endregion // Static method declarations
    }
}
