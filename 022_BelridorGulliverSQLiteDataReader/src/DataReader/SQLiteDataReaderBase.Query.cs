/*
 * Written for the build (the first commit holds only the settings half of this partial class): the
 * connection field, the data file it is opened on, the select text built from SQLiteTable and
 * TableColumns, and the query that hands a row reader to the subclasses. A failed query logs the
 * error, drops the connection so the next query reopens it, and is thrown on as a
 * BelridorSQLiteException, as the readers of the other generation (SQLiteDataReaders) do.
 */
using System.Data.SQLite;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    [BelridorLogging]
    public abstract partial class SQLiteDataReaderBase : IDisposable
    {
        public const string SelectQueryFormat = "Select {0} From {1}";

        protected SQLiteConnection sqliteConnection;

        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// The file the connection opens unless an override of SQLiteConnection names another.
        /// </summary>
        protected virtual ISQLiteDataFile CreateDataFile() => new SQLiteDatabaseFile();

        /// <summary>
        /// For example, columns Name and Time of table TimeClockEvent give "Select Name,Time From TimeClockEvent".
        /// </summary>
        protected virtual string GetSelectQuery() => string.Format(SelectQueryFormat, string.Join(",", TableColumns), DatabaseName);

        /// <summary>
        /// The whole select of the table; with qualifyColumns each column is preceded by the alias, which
        /// then also names the table.
        /// </summary>
        protected string GetSelectQueryBasedOnRow(string alias, bool qualifyColumns)
        {
            var columns = qualifyColumns && !string.IsNullOrEmpty(alias) ? TableColumns.Select(column => alias + "." + column) : TableColumns;
            return string.Format(SelectQueryFormat, string.Join(",", columns), string.IsNullOrEmpty(alias) ? DatabaseName : DatabaseName + " " + alias);
        }

        /// <summary>
        /// The caller disposes the reader it gets.
        /// </summary>
        protected IBelridorDataReader GetDataReader(string query)
        {
            try
            {
                using (var command = SQLiteConnection.CreateCommand())
                {
                    command.CommandText = query;
                    return new SQLiteBelridorDataReader(command.ExecuteReader(), SQLiteConnection.FileName);
                }
            }
            catch (SQLiteException sqlite)
            {
                Log.LogError(sqlite, "Error while reading - SQLiteDB: {DatabaseFileName} | Query: {Query}", sqliteConnection?.FileName, query);
                sqliteConnection?.Dispose();
                sqliteConnection = null;
                throw new BelridorSQLiteException(sqlite.Message, ExceptionSeverity.Error);
            }
        }
    }
}
