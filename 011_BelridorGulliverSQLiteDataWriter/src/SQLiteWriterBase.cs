/*
 * Holds the write step shared by all table writers. A subclass names its table through
 * SQLiteTable, and Write builds one parameterised insert-or-replace statement from the first row's
 * column names and hands it, with all rows, to SQLiteWriterService.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.SQLiteDataWriterService;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// DataWriterBase
    /// </summary>
    [BelridorLogging]
    public abstract class SQLiteWriterBase
    {
        /// <summary>
        /// The SQLite table.
        /// </summary>
        public abstract SQLiteTables SQLiteTable { get; }

        private static ILogger<SQLiteWriterBase> Log
        {
            get
            {
                return BelridorLogging<SQLiteWriterBase>.Log;
            }
        }

        /// <summary>
        /// Builds one "?" placeholder per column. For three columns, "? " repeated three times
        /// gives "? ? ? ", which is trimmed to "? ? ?", split on spaces and joined as "?,?,?". The
        /// result is "Insert or replace Into TABLE_STATE (ObjectID,ParentID,ParentType) Values
        /// (?,?,?)". A null column list returns an empty string.
        /// </summary>
        internal virtual string GetCommandText(IEnumerable<string> columnNames)
        {
            string commandText = string.Empty;

            if (columnNames != null)
            {
                string repeatedSymbol = (new StringBuilder()).Insert(0, "? ", columnNames.Count()).ToString().Trim();

                commandText = string.Format("Insert or replace Into {0} ({1}) Values ({2})",
                    SQLiteTable.ToString(),
                    string.Join(",", columnNames),
                    string.Join(",", repeatedSymbol.Split(' ')));
            }

            return commandText;
        }

        /// <summary>
        /// Write Data Dictionary To Sqlite
        /// </summary>
        /// <param name="tableRows">Dictionary<string, object></param>
        /// <param name="sqliteDataFile">SQLiteProcessorSystemDataFile</param>
        protected void Write(IEnumerable<Dictionary<string, object>> tableRows, ISQLiteDataFile sqliteDataFile)
        {
            // tableRows is read several times (Any, First, the logging loop and the service), so
            // the callers pass built lists. Every row must carry the same columns as the first.
            if (tableRows.Any())
            {
                var commandText = GetCommandText(tableRows.First().Keys);

                // Only for DimCurveSQLiteDataWriter, the statement and each row's values are
                // logged at Information level before writing.
                if (this is DimCurveSQLiteDataWriter)
                {
                    Log.LogInformation("DimCurve InsertScript: {CommandText}", commandText);
                    foreach (var itemTable in tableRows)
                    {
                        Log.LogInformation("DimCurve InsertData: {ItemValues}", string.Join(',', itemTable.Values));
                    }
                }

                // The using block disposes the writer service once Write returns or throws.
                using (var dataWriter = new SQLiteWriterService(sqliteDataFile, commandText, tableRows))
                {
                    dataWriter.Write();
                }
            }
        }
    }
}
