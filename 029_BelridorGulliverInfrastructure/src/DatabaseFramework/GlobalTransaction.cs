/*
 * A transaction over every database that the providers of this thread open while it is active.
 * The first commit names it (DataAccessManager.StartGlobalTransaction, ProjectStatusFlags, the
 * project save) but holds no declaration. BeginGlobalTransaction makes it current for the thread;
 * each SQL Server provider then runs its commands on one open connection per connection string,
 * inside one transaction per connection. CommitOpenTransactionsOnAllDatabases commits them all;
 * Dispose rolls back whatever was not committed, closes the connections and ends the scope.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    public sealed class GlobalTransaction : IDisposable
    {
        [ThreadStatic]
        private static GlobalTransaction current;

        private readonly GlobalTransaction outer;
        private readonly Dictionary<string, (SqlConnection Connection, SqlTransaction Transaction)> openTransactions = new();

        private GlobalTransaction(GlobalTransaction outer)
        {
            this.outer = outer;
        }

        /// <summary>
        /// Gets the global transaction of this thread, or null when none is active.
        /// </summary>
        public static GlobalTransaction Current => current;

        /// <summary>
        /// Starts a global transaction on this thread; a nested one keeps its own connections.
        /// </summary>
        public static GlobalTransaction BeginGlobalTransaction()
        {
            current = new GlobalTransaction(current);
            return current;
        }

        /// <summary>
        /// Gets the open connection and transaction for a connection string, opening them on first use.
        /// </summary>
        internal (SqlConnection Connection, SqlTransaction Transaction) Enlist(string connectionString)
        {
            if (!this.openTransactions.TryGetValue(connectionString, out var entry))
            {
                var connection = new SqlConnection(connectionString);
                connection.Open();
                entry = (connection, connection.BeginTransaction(IsolationLevel.ReadCommitted));
                this.openTransactions.Add(connectionString, entry);
            }

            return entry;
        }

        /// <summary>
        /// Commits the transaction on every database used since the global transaction began.
        /// </summary>
        public void CommitOpenTransactionsOnAllDatabases()
        {
            foreach (var entry in this.openTransactions.Values)
            {
                entry.Transaction.Commit();
                entry.Connection.Close();
            }

            this.openTransactions.Clear();
        }

        public void Dispose()
        {
            foreach (var entry in this.openTransactions.Values)
            {
                try
                {
                    entry.Transaction.Rollback();
                }
                finally
                {
                    entry.Connection.Dispose();
                }
            }

            this.openTransactions.Clear();
            if (current == this)
            {
                current = this.outer;
            }
        }
    }
}
