/*
 * Runs one SQL Server stored procedure over its own connection. CreateConnection must be called
 * first to build the connection and command from the stored connection string. One of the execute
 * or load calls then runs the command, and Dispose releases both objects.
 */
namespace Belridor.Core.DataAccess {
    using System;
    using System.Data;

    using Microsoft.Data.SqlClient;

    public class SqlServerDriver : IDbProvider, IDisposable {
        public SqlCommand Command { get; set; }
        public SqlConnection Connection { get; set; }
        private readonly string runtimeConnectionString = string.Empty;

        public SqlServerDriver(string connectionString) {
            runtimeConnectionString = connectionString;
        }

        /// <summary>
        /// The finalizer releases no managed objects; the command and connection are released
        /// through Dispose.
        /// </summary>
        ~SqlServerDriver() {
            Dispose(false);
        }

        /// <summary>
        /// Each member is set to null after it is disposed, so a second Dispose call skips it.
        /// </summary>
        public void Dispose() {
            Dispose(true);
        }

        private void Dispose(bool disposing) {
            if (!disposing) {
                return;
            }
            if (Command != null) {
                Command.Dispose();
                Command = null;
            }
            if (Connection != null) {
                Connection.Dispose();
                Connection = null;
            }
            System.GC.SuppressFinalize(this);
        }

        public void ExecuteNonQuery() {
            OpenConnection();
            Command.ExecuteNonQuery();
        }

        public object ExecuteScalar() {
            OpenConnection();
            return Command.ExecuteScalar();
        }

        public SqlDataReader ExecuteReader(int timeOut) {
            OpenConnection();
            Command.CommandTimeout = timeOut;
            SqlDataReader returnValue = Command.ExecuteReader();
            return returnValue;
        }

        public DataTable LoadDataTable() {
            // The adapter opens the connection itself if it is closed and leaves it in that state
            // after Fill.
            using (SqlDataAdapter da = new SqlDataAdapter(Command)) {
                DataTable dt = new DataTable();
                da.Fill(dt);
                return dt;
            }
        }

        /// <summary>
        /// CommandText is treated as a stored-procedure name, and any parameters are added to
        /// Command by the caller before it executes.
        /// </summary>
        public void CreateConnection(string commandText) {
            Connection = new SqlConnection(runtimeConnectionString);
            Command = Connection.CreateCommand();
            Command.CommandType = CommandType.StoredProcedure;
            Command.CommandText = commandText;
        }

        /// <summary>
        /// The execute calls open the connection themselves when it is closed, as the adapter in
        /// LoadDataTable does.
        /// </summary>
        private void OpenConnection() {
            if (Connection.State == ConnectionState.Closed) {
                Connection.Open();
            }
        }
    }
}
