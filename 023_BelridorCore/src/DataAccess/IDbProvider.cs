/*
 * Contract for SQL Server access through Microsoft.Data.SqlClient: callers can read or replace the
 * exposed connection and command, run them as non-query, scalar, reader or DataTable, and dispose
 * the provider afterwards.
 */
using System.Data;
using System;
using Microsoft.Data.SqlClient;

namespace Belridor.Core.DataAccess
{
    /// <summary>
    /// Interface for DB operations
    /// </summary>
    public interface IDbProvider : IDisposable
    {
        SqlCommand Command
        {
            get;
            set;
        }

        SqlConnection Connection
        {
            get;
            set;
        }

        void ExecuteNonQuery();

        object ExecuteScalar();

        SqlDataReader ExecuteReader(int timeOut);

        DataTable LoadDataTable();

        void CreateConnection(string commandText);
    }
}
