/*
 * Builds parameterised INSERT, UPDATE and DELETE statements from the DapperExtensions class map
 * registered for an entity type, using its table name and every column not marked Ignored. Each
 * parameter is named after its column with an @ prefix, so the values supplied when the statement
 * runs must be keyed by column name.
 */
using System;
using System.Linq;
using System.Text;

using DapperExtensions;

namespace Belridor.PCDesigner.DatabaseAccessServices
{
    /// <summary>
    /// class that generates SQL Commands
    /// </summary>
    public static class SqlQueryGenerator
    {
        /// <summary>
        /// represents the insert query
        /// </summary>
        private const string InsertQuery = "INSERT INTO {0} {1} VALUES {2}";

        /// <summary>
        /// represents the delete query
        /// </summary>
        private const string DeleteQuery = "DELETE FROM {0} WHERE {1} = @{1}";

        /// <summary>
        /// represents the update query
        /// </summary>
        private const string UpdateQuery = "UPDATE {0} SET {1} WHERE {2} = @{2}";

        /// <summary>
        /// Prepares the insert query.
        /// </summary>
        /// <param name="type">Domain type</param>
        /// <returns>Insert Query</returns>
        public static string PrepareInsertQuery(Type type)
        {
            // Both lists walk the same Properties in the same order, so the nth parameter lines up
            // with the nth column, for example (Id, Name) and (@Id, @Name).
            string columnNames = GetAllColumnNames(type, false);
            string parameters = GetAllColumnNames(type, true);

            return string.Format(InsertQuery, DapperExtensions.DapperExtensions.GetMap(type).TableName, columnNames, parameters);
        }

        /// <summary>
        /// Prepares the delete query.
        /// </summary>
        /// <param name="type">Domain type</param>
        /// <param name="columnName">Column Name</param>
        /// <returns>Delete query</returns>
        public static string PrepareDeleteQuery(Type type, string columnName)
        {
            // The one column name fills both placeholders, so Id gives "DELETE FROM table WHERE Id
            // = @Id".
            return string.Format(DeleteQuery, DapperExtensions.DapperExtensions.GetMap(type).TableName, columnName);
        }

        /// <summary>
        /// Prepares the update query.
        /// </summary>
        /// <param name="type">Domain type</param>
        /// <param name="whereColumnName">Filter Column Name</param>
        /// <returns>Update Query</returns>
        public static string PrepareUpdateQuery(Type type, string whereColumnName)
        {
            // Every non-ignored column is assigned, including the filter column itself: "Id=@Id,
            // Name=@Name" with WHERE Id = @Id, so the parameter object must carry the full row.
            string columnNames = string.Join(  ", ",  DapperExtensions.DapperExtensions.GetMap(type).Properties.Where(x => x.Ignored == false).Select(memberMap => memberMap.ColumnName + "=@" + memberMap.ColumnName));
            return string.Format(UpdateQuery, DapperExtensions.DapperExtensions.GetMap(type).TableName, columnNames, whereColumnName);
        }

        /// <summary>
        /// Gets all the column names of given type.
        /// </summary>
        /// <param name="type">Domain type</param>
        /// <param name="isParameter">Is the column name being passed to a parameter?</param>
        /// <returns>All the column property names</returns>
        private static string GetAllColumnNames(Type type, bool isParameter)
        {
            StringBuilder sqlCommands = new StringBuilder();
            sqlCommands.Append('(');
            foreach (var memberMap in DapperExtensions.DapperExtensions.GetMap(type).Properties)
            {
                if (!memberMap.Ignored)
                {
                    if (isParameter)
                    {
                        sqlCommands.Append('@');
                    }

                    // Each column gets a trailing separator, which the step after the loop
                    // removes.
                    sqlCommands.Append(memberMap.ColumnName + ", ");
                }
            }

            // Drops the last ", " before closing the bracket; with no mapped column the builder
            // holds only "(", and Remove throws ArgumentOutOfRangeException.
            sqlCommands.Remove(sqlCommands.Length - 2, 2);
            sqlCommands.Append(')');
            return sqlCommands.ToString();
        }
    }
}
