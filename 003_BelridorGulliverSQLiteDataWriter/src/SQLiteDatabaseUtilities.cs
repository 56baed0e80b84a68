/*
 * Builds SQL command text for update, delete, insert and insert-or-replace statements, with one
 * positional ? placeholder per value; the table name comes from a SQLiteTables value or, for plain
 * inserts, a string. Callers must bind parameter values in the same order as the column names they
 * pass, and a null column list yields an empty string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriterService
{
    public static class SQLiteDatabaseUtilities
    {
        public static string GetUpdateCommandText(IEnumerable<string> columnNames, SQLiteTables sqliteTable, uint? objectId = null)
        {
            return GetUpdateCommandText(columnNames, sqliteTable, "ObjectID", objectId);
        }

        public static string GetUpdateCommandText(IEnumerable<string> columnNames, SQLiteTables sqliteTable, string primaryColumnName, uint? objectId = null)
        {
            string commandText = string.Empty;
            if (columnNames != null)
            {
                commandText = $"Update {sqliteTable} Set ";
                foreach (string columnName in columnNames)
                {
                    commandText += $"{columnName} = ?,";
                }

                // Drops the trailing comma left by the loop, so columns Name and Level on table T
                // give Update T Set Name = ?,Level = ?.
                commandText = commandText.Substring(0, commandText.Length - 1);
                if (objectId != null)
                {
                    // The id is written into the text rather than bound, so only the column values
                    // take parameters; without an id the statement has no Where clause and updates
                    // every row.
                    commandText += $" Where {primaryColumnName} = {objectId}";
                }
            }

            return commandText;
        }

        public static string GetDeleteCommandText(SQLiteTables sqliteTable, string columnName)
        {
            return $"Delete from {sqliteTable} where {columnName} = ?";
        }

        public static string GetInsertCommandText(IEnumerable<string> columnNames, string sqliteTable)
        {
            string commandText = string.Empty;
            if (columnNames != null)
            {
                // Repeats "? " once per column, trims the result, then splits it and rejoins it
                // with commas, so three columns give ?,?,?.
                var parameterText = new StringBuilder().Insert(0, "? ", columnNames.Count()).ToString().Trim();
                commandText = string.Format("Insert Into {0} ({1}) Values ({2})", sqliteTable, string.Join(",", columnNames), string.Join(",", parameterText.Split(' ')));
            }

            return commandText;
        }

        public static string GetInsertOrReplaceCommandText(IEnumerable<string> columnNames, SQLiteTables sqliteTable)
        {
            string commandText = string.Empty;
            if (columnNames != null)
            {
                var parameterText = new StringBuilder().Insert(0, "? ", columnNames.Count()).ToString().Trim();
                commandText = string.Format("Insert OR Replace Into {0} ({1}) Values ({2})", sqliteTable.ToString(), string.Join(",", columnNames), string.Join(",", parameterText.Split(' ')));
            }

            return commandText;
        }
    }
}
