/*
 * Gives table readers their shared plumbing: a subclass names a table and its columns, and this
 * base builds a Select text from them. It runs that text over one lazily opened SQLite connection,
 * which the reader owns until it is disposed. A failed query logs the error, drops the connection
 * so the next query reopens it, and rethrows as BelridorSQLiteException.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.SQLiteDataReaders
{
    /// <summary>
    /// This class is a generic reader for fetching data readers from the SQLite database.
    /// </summary>
    [BelridorLogging]
    public abstract class SQLiteDataReaderBase: IDisposable
    {
        #region Protected Fields

        protected bool isDisposed;
        /// <summary>
        /// Stays open between queries and is closed only by Dispose or after a failed query.
        /// </summary>
        protected SQLiteConnection sqliteConnection;
        /// <summary>
        /// Set when the connection is created, so the error log can name the file; it stays empty
        /// before the first query.
        /// </summary>
        protected string databaseFileName = string.Empty;
        #endregion

        #region Protected and Public Properties

        public abstract SQLiteTables SQLiteTable { get; }
        public abstract IList<string> TableColumns { get; }
         
        /// <summary>
        /// Connects to SQLite database.
        /// </summary>
        protected virtual SQLiteConnection SQLiteConnection
        {
            get
            {
                // The first access creates and opens the connection; later accesses reuse it until
                // it is disposed and set back to null.
                if (sqliteConnection == null)
                {
                    var sqliteDatabaseFile = new SQLiteDatabaseFile();
                    databaseFileName = sqliteDatabaseFile.FileName;
                    sqliteConnection = sqliteDatabaseFile.CreateConnection();
                    sqliteConnection.Open();
                }

                return sqliteConnection;
            }
        }

        private static ILogger<SQLiteDataReaderBase> Log => BelridorLogging<SQLiteDataReaderBase>.Log;
        #endregion

        #region Protected and Public Methods

        protected virtual string GetSelectQuery()
        {
            return GetSelectQuery(SQLiteTable, TableColumns);
        }

        protected string GetSelectQuery(uint objectId)
        {
            return GetSelectQuery(SQLiteTable, TableColumns, objectId);
        }

        protected static string GetSelectQuery(SQLiteTables sqliteTable, IEnumerable<string> columnNames, uint? objectId = null)
        {
            var query = string.Empty;

            if (columnNames != null)
            {
                // For example, columns Name and Time on table TimeClockEvent give "Select
                // Name,Time From TimeClockEvent". A null column list skips this and returns an
                // empty string.
                query = string.Format(SelectQueryFormat, string.Join(",", columnNames), sqliteTable);
                if (objectId != null)
                {
                    // The clause is appended to the whole select. With object ID 7 it gives "...
                    // Where " plus the TableDefaultColumns.ObjectID value as text plus " = 7",
                    // with the ID written into the text as a number.
                    query = string.Format(WhereClauseFormat, query, TableDefaultColumns.ObjectID, objectId);
                }
            }

            return query;
        }                    

        /// <summary>
        /// Executes the specified query and get the reader.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns></returns>
        /// <exception cref="BelridorSQLiteException">Exception is logged and Belridor sqlite exception is thrown.</exception>
        protected SQLiteBelridorDataReader GetDataReader(string query)
        {
            SQLiteBelridorDataReader sqliteDataReader;
            try
            {
                using (var command = SQLiteConnection.CreateCommand())
                {
                    command.CommandText = query;
                    // The caller must dispose the returned reader, as PopulateVersionDBData does
                    // with its using block.
                    sqliteDataReader = new SQLiteBelridorDataReader(command.ExecuteReader(), SQLiteConnection.FileName);
                }
            }
            catch (SQLiteException sqlite)
            {
                Log.LogError(sqlite, "Error while reading - SQLiteDB: {DatabaseFileName} | Query: {Query}",
                           databaseFileName, query);

                // Dropping the connection makes the next SQLiteConnection access open a fresh one.
                // Only the message travels in the new exception; the original exception goes to
                // the log.
                sqliteConnection?.Dispose();
                sqliteConnection = null;
                throw new BelridorSQLiteException(sqlite.Message, ExceptionSeverity.Error);
            }
            return sqliteDataReader;
        }

        #endregion

        #region IDisposable Implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return at once, so the connection is disposed at most once.
            if (isDisposed) return;

            isDisposed = true;

            // When disposing is false, the managed connection is not touched.
            if (disposing)
            {
                sqliteConnection?.Dispose();
            }
        }

        #endregion
        public const string WhereClauseFormat = "{0} Where {1} = {2}";
        public const string SelectQueryFormat = "Select {0} From {1}";
    }
}
