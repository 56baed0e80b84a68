/*
 * Creates SQLite connections from the connection string of an ISQLiteDataFile, and disposes the
 * connection it created last when the provider itself is disposed.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;

namespace Belridor.Gulliver.SQLiteDataWriterService
{
    public class SQLiteDatabaseConnectionProvider : IDisposable
    {
        private SQLiteConnection sqliteConnection;
        private readonly ISQLiteDataFile sqliteFile;
        private bool isDisposed;

        public SQLiteDatabaseConnectionProvider(ISQLiteDataFile sqliteFile)
        {
            this.sqliteFile = sqliteFile;
        }

        public IDbConnection GetConnection()
        {          
            // Each call builds a new connection that is not yet open and keeps only the latest one
            // in the field, so Dispose releases only that one; callers open the connection
            // themselves.
            sqliteConnection = new SQLiteConnection(sqliteFile.ConnectionString);
            return sqliteConnection;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes any Dispose call after the first do nothing.
            if (!isDisposed)
            {
                if (disposing)
                {
                    sqliteConnection?.Dispose();
                }

                isDisposed = true;
            }
        }
    }
}
