using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Belridor.AppMonitorServices.Utilities;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.SQLiteDataWriterService
{
    [BelridorLogging]
    public class SQLiteWriterService : IWriterService, IDisposable
    {
        private bool isDisposed;
        private readonly string commandText;
        private IEnumerable<Dictionary<string, object>> tableRows;
        private readonly ISQLiteDataFile sqliteFile;
        private readonly string FOREIGNKEYCHECKPRAGMA;
        private readonly string INTEGRITYCHECKPRAGMA;
        public const string Event_WarmCurveTableEmpty = "Warm Curve table is empty while transfer";
        public SQLiteWriterService(ISQLiteDataFile sqliteFile) : this(sqliteFile, null, null) { }
        public SQLiteWriterService(ISQLiteDataFile sqliteFile, string commandText, IEnumerable<Dictionary<string, object>> tableRows)
        {
            this.commandText = commandText;
            this.tableRows = tableRows;
            this.sqliteFile = sqliteFile;
            FOREIGNKEYCHECKPRAGMA = "pragma foreign_key_check";
            INTEGRITYCHECKPRAGMA = "pragma integrity_check";
        }

        #region Write Methods
        /// <summary>
        /// Runs commandText once per row and commits only after every row succeeds; if any row
        /// fails, the transaction is disposed uncommitted, which discards all rows written so far.
        /// </summary>
        public void Write()
        {
            try
            {
                using (var con = new SQLiteConnection(sqliteFile.ConnectionString))
                {
                    con.Open();
                    using (var transaction = con.BeginTransaction())
                    {
                        using (var cmd = con.CreateCommand())
                        {
                            cmd.CommandText = commandText;
                            foreach (var row in tableRows)
                            {
                                // Each row's keys become parameter names; because the placeholders
                                // are positional ?, the values are matched by position, so each
                                // row must yield its entries in the column order the command was
                                // built with.
                                foreach(var keyValuePair in row)
                                {
                                    cmd.Parameters.AddWithValue(keyValuePair.Key, keyValuePair.Value);
                                }
                                cmd.ExecuteNonQuery();

                                // Clearing after each row keeps one row's parameters from being
                                // bound into the next execution.
                                cmd.Parameters.Clear();
                            }
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (SQLiteException sqlEx)
            {
                // Only SQLiteException is caught; other exceptions pass through unchanged, and the
                // SQLite details are kept in the log, not in the thrown exception.
                Log.LogError(sqlEx, "Error writing to SQLite DB {DatabaseFileName} - ResultCode: {ResultCode}, ErrorCode: {ErrorCode}\r\nCommand: {CommandText}", sqliteFile.FileName, sqlEx.ResultCode, sqlEx.ErrorCode, commandText);
                throw new BelridorTransferException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.Transfer_DB_GenericError));
            }
        }

        /// <summary>
        /// Runs both checks before deciding anything, so every problem is logged in one pass; a
        /// foreign key problem selects the DatabaseIssueRefetch message, and the generic error
        /// message is used only when the integrity check alone fails.
        /// </summary>
        public void CheckDatabaseIntegrity()
        {
            try
            {
                Dictionary<string, List<string>> foreignKeyErrors = null;
                List<string> integrityErrors = null;
                using (var connection = new SQLiteConnection(sqliteFile.ConnectionString))
                {
                    connection.Open();
                    using (var transaction = connection.BeginTransaction())
                    {
                        foreignKeyErrors = CheckForForeignKeyIntegrity(connection);
                        integrityErrors = CheckForEntireDatabaseIntegrity(connection);
                    }
                }

                string transferError = string.Empty;
                if (foreignKeyErrors != null && foreignKeyErrors.Count > 0)
                {
                    foreach (var key in foreignKeyErrors.Keys)
                    {
                        // A WarmCurvePoint table with foreign key violations also sends a
                        // telemetry event, and that call is not awaited.
                        if ((key == SQLiteTables.WarmCurvePoint.ToString()))
                        {
                            DaldeVoUtilities.LogAppCenterEventAsync(Event_WarmCurveTableEmpty);
                        }
                        Log.LogInformation("Foreign key issue exists in table - {TableName} in rows - {RowIds}", key, string.Join(",", foreignKeyErrors[key].Distinct()));
                    }
                    transferError = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DatabaseIssueRefetch, null);
                }

                if (integrityErrors != null && integrityErrors.Count > 0)
                {
                    Log.LogError("Integrity check of the entire DB: {FileName} failed. Errors - {IntegrityErrors}", sqliteFile.FileName, string.Join(",", integrityErrors.Distinct()));
                    // A message already set by the foreign key branch is kept.
                    if (string.IsNullOrWhiteSpace(transferError))
                    {
                        transferError = BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.Transfer_DB_GenericError);
                    }
                }

                // This throw happens inside the try block, but only SQLiteException is caught, so
                // the transfer exception reaches the caller unchanged.
                if (!string.IsNullOrWhiteSpace(transferError))
                {
                    throw new BelridorTransferException(transferError);
                }
            }
            catch (SQLiteException sqliteEx)
            {
                Log.LogError(sqliteEx, "DB: {DatabaseFileName} | Command: {CommandText}", sqliteFile.FileName, commandText);
                throw new BelridorTransferException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.Transfer_DB_GenericError));
            }
        }

        /// <summary>
        /// Groups foreign_key_check output by table, where column 0 is the table holding the
        /// violating row and column 1 is its rowid; for example, bad rows 4 and 9 in table A give A
        /// -&gt; [4, 9]. A table becomes a key only when it has at least one violation, so an empty
        /// dictionary means none were found.
        /// </summary>
        private Dictionary<string, List<string>> CheckForForeignKeyIntegrity(SQLiteConnection connection)
        {
            var errors = new Dictionary<string, List<string>>();
            if(connection != null)
            {
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    command.CommandTimeout = 0;
                    command.CommandText = FOREIGNKEYCHECKPRAGMA;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            string tableName = dataReader.GetString(0);
                            List<string> rowIds;
                            if(!errors.TryGetValue(tableName, out rowIds))
                            {
                                rowIds = new List<string>();
                                errors.Add(tableName, rowIds);
                            }
                            string rowId = dataReader.GetValue(1).ToString();
                            if(rowId != null)
                            {
                                rowIds.Add(rowId);
                            }
                        }

                    }
                }
            }

            return errors;
        }

        /// <summary>
        /// integrity_check returns a single row reading ok when no problems are found, and
        /// otherwise one row per problem; every row other than ok, ignoring case, is collected, so
        /// an empty list means the check passed.
        /// </summary>
        private List<string> CheckForEntireDatabaseIntegrity(SQLiteConnection connection)
        {
            var errors = new List<string>();
            if (connection != null)
            {
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    command.CommandTimeout = 0;
                    command.CommandText = INTEGRITYCHECKPRAGMA;
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            var error = dataReader.GetString(0);
                            if (error.ToLower() != "ok")
                            {
                                errors.Add(error);
                            }
                        }
                    }
                }
            }

            return errors;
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
            if (!isDisposed)
            {
                // Clears each row dictionary in place, which also empties data the caller may
                // still reference.
                if (disposing && tableRows != null)
                {
                    foreach (var row in tableRows)
                    {
                        row.Clear();
                    }
                }

                isDisposed = true;
            }
        }
        #endregion

        /// <summary>
        /// Resolves the logger through BelridorLogging on every access.
        /// </summary>
        private static ILogger<SQLiteWriterService> Log
        {
            get
            {
                return BelridorLogging<SQLiteWriterService>.Log;
            }
        }
    }
}
