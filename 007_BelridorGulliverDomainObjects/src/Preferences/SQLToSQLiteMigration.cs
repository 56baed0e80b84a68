/*
 * Copies data from a SQL Server database into an existing SQLite file for every table that exists
 * in both. Table names from each side are lower-cased, trimmed and intersected. For each common
 * table, the column list is taken from the SQLite schema, all SQL Server rows are read into memory
 * keyed by those column names, and SQLiteWriterService inserts them with a generated insert
 * command. Migrate reports the outcome as a bool and logs any exception instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.SQLiteDataWriterService;
using Belridor.PCDesigner.DatabaseAccessServices;
using static Belridor.Gulliver.CoreInfrastructure.Logging.LoggingExtensions;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    [BelridorLogging]
    internal partial class SQLToSQLiteMigration
    {
        private static Microsoft.Extensions.Logging.ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        private readonly string sqlServerConnectionString;
        private readonly ISQLiteDataFile sQLiteDataFile;

        /// <summary>
        /// is_ms_shipped = 0 keeps only user tables and leaves out system-shipped ones.
        /// </summary>
        private readonly string QUERY_SQLServer_LIST_ALL_TABLES = "SELECT name FROM Sys.Tables WHERE is_ms_shipped = 0;";
        private readonly string QUERY_SQLite_LIST_ALL_TABLES = "SELECT name FROM sqlite_master WHERE type = 'table';";
        /// <summary>
        /// The table name goes inside a quoted string literal here, so GetSQLiteTableColumnNames
        /// doubles any single quote before formatting.
        /// </summary>
        private readonly string QUERY_SQLite_LIST_COLUMNS_OF_TABLE = "SELECT name FROM pragma_table_info('{0}');";

        public SQLToSQLiteMigration(string sqlServerConnectionString, ISQLiteDataFile sqliteFile)
        {
            this.sqlServerConnectionString = sqlServerConnectionString;
            sQLiteDataFile = sqliteFile;
        }

        public bool Migrate()
        {
            bool success = true;
            try
            {
                var tableNames = GetCommonTableNames();
                // With no table in common, nothing is written and the result is false.
                if (tableNames.Any())
                {
                    foreach (var tableName in tableNames)
                    {
                        var sqliteTableColumnNames = GetSQLiteTableColumnNames(tableName);
                        string insertCommand = SQLiteDatabaseUtilities.GetInsertCommandText(sqliteTableColumnNames, tableName);

                        var rows = GetSQLTableRows(tableName, sqliteTableColumnNames);

                        using (var writer = new SQLiteWriterService(sQLiteDataFile, insertCommand, rows))
                        {
                            // Tables are written one after another; if a later table fails, the
                            // earlier tables stay written while the method returns false.
                            writer.Write();
                        }
                    }
                }
                else
                {
                    success = false;
                }
            }
            catch (Exception e)
            {
                success = false;
                Log.LogError(e);
            }

            return success;
        }

        private List<Dictionary<string, object>> GetSQLTableRows(string tableName, List<string> sqliteTableColumnNames)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            // A null command text is passed, and the real query is set just below once the table
            // name is known.
            using (IDBProvider db = DataAccessManager.NewSQLTextProvider(null, sqlServerConnectionString, DataStorageType.Default))
            {
                // The name is wrapped in square brackets with any closing bracket doubled, so a
                // name like a]b becomes [a]]b].
                db.SetCommandText($"SELECT * FROM [{tableName.Replace("]", "]]")}]");
                using (var readerSQLServer = db.ExecuteReader())
                {
                    while (readerSQLServer.Read())
                    {
                        Dictionary<string, object> row = new Dictionary<string, object>();
                        foreach (var columnName in sqliteTableColumnNames)
                        {
                            // Only columns present in the SQLite table are copied; SQL Server
                            // columns with no SQLite counterpart are left out.
                            row.Add(columnName, readerSQLServer.GetActualValue(columnName));
                        }

                        rows.Add(row);
                    }
                }
            }

            return rows;
        }

        private IEnumerable<string> GetCommonTableNames()
        {
            var sqliteTables = new List<string>();
            using (IDBProvider db = DataAccessManager.NewSQLTextProvider(QUERY_SQLServer_LIST_ALL_TABLES, sqlServerConnectionString, DataStorageType.Default))
            {
                var tableNames = db.ExecuteReader();
                while (tableNames.Read())
                {
                    // sqliteTables here collects the SQL Server table names, normalized the same
                    // way as the SQLite names so that the intersection compares like with like.
                    sqliteTables.Add(tableNames.GetString(tableNames.GetFieldName(0)).ToLower().Trim());
                }
            }

            var tablesInSQLite = GetValues(QUERY_SQLite_LIST_ALL_TABLES);

            // Intersect yields each name once, in the order of the SQLite list. Example: SQL
            // Server tables Foo and Bar with SQLite tables foo and baz give foo.
            return tablesInSQLite.Intersect(sqliteTables);
        }

        private List<string> GetSQLiteTableColumnNames(string tableName)
        {
            return GetValues(string.Format(QUERY_SQLite_LIST_COLUMNS_OF_TABLE, tableName.Replace("'", "''")));
        }

        private List<string> GetValues(string query)
        {
            var values = new List<string>();

            // Each call opens and disposes its own SQLite connection, reading only the first
            // column of every row.
            using (var sqliteConnection = new SQLiteDatabaseConnectionProvider(this.sQLiteDataFile).GetConnection())
            {
                sqliteConnection.Open();
                using (var tableNamesSQLite = GetSQLiteDataReader(sqliteConnection, query))
                {
                    while (tableNamesSQLite.Read())
                    {
                        values.Add(tableNamesSQLite.GetString(tableNamesSQLite.GetFieldName(0)).ToLower().Trim());
                    }
                }
            }

            return values;
        }

        public IBelridorDataReader GetSQLiteDataReader(System.Data.IDbConnection sqliteConnection, string query)
        {
            IBelridorDataReader belridorDataReader;
            // The command is disposed once ExecuteReader has returned; the wrapped reader is
            // handed to the caller, who must dispose it.
            using (var command = sqliteConnection.CreateCommand())
            {
                command.CommandText = query;
                belridorDataReader = new PCDesigner.DatabaseAccessServices.Sqlite.SQLiteBelridorDataReader(command.ExecuteReader(), this.sQLiteDataFile.FileName);
            }

            return belridorDataReader;
        }
    }
}
