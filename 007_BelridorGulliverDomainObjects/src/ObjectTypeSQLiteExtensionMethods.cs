/*
 * Written here from its caller, SQLiteDBWriter.Initialize (objectType.GetSQLiteTableName(),
 * objectType.GetColumnNames()), which the first commit leaves without them: an object type is written to the
 * SQLite table of the same name (SQLiteTables), whose columns are the members of that table's <Table>TableColumns
 * enum in SQLiteDBInfo. A type without a table or column layout throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal static class ObjectTypeSQLiteExtensionMethods
    {
        internal static SQLiteTables GetSQLiteTableName(this ObjectType objectType)
        {
            return Enum.Parse<SQLiteTables>(objectType.ToString());
        }

        internal static IList<string> GetColumnNames(this ObjectType objectType)
        {
            string columnsTypeName = typeof(SQLiteTables).Namespace + "." + objectType.GetSQLiteTableName() + "TableColumns";
            Type columnsType = typeof(SQLiteTables).Assembly.GetType(columnsTypeName)
                ?? throw new ArgumentException(columnsTypeName, nameof(objectType));
            return Enum.GetNames(columnsType);
        }
    }
}
