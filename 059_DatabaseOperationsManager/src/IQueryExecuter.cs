/*
 * Contract for running scripts and queries from a connection string or an existing SqlConnection.
 * Two members return errors through out parameters instead of throwing.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace DatabaseOperationsManager
{
    public interface IQueryExecuter
    {
        DataSet ExecuteQuery(string connectionString, string databaseName, string script, out Exception errorException);
        void ExecuteNonQuery(string connectionString, string databaseName, string script);
        void ExecuteNonQuery(string connectionString, string databaseName, string script, int timeOut);
        void ExecuteNonQuery(SqlConnection sqlConn, string script);
        bool ExecuteNonQueryUsingSQLConnWithRollBack(SqlConnection sqlConn, string script, out Exception errorException);
    }
}
