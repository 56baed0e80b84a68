/*
 * Describes one database table as its ordered columns plus the names of its primary-key columns,
 * from which key and data columns are derived on each access.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.CodeGen.ModelBridj.Integration;
using Belridor.CodeGen.ModelBridj.Sql;

namespace Belridor.CodeGen.ModelBridj.Schema;

public record SchemaColumn(int Ordinal, string Name)
{
    public override string ToString() => Name;
}
public class SchemaTable
{
    public SchemaTable(InfoDatabase database, string tableName, IEnumerable<string> columnNames, IEnumerable<string> pkeyColumnNames)
    {
        Database = database;
        TableName = tableName;
        // Ordinals follow the enumeration order of columnNames, starting at 0.
        Columns = columnNames.Select((name, ord) => new SchemaColumn(ord, name)).ToList();
        PkeyColumnNames = pkeyColumnNames.ToList();
    }

    public InfoDatabase Database { get; }
    public string TableName { get; }
    /// <summary>
    /// Lower-casing the name makes keys for the same table ignore name casing.
    /// </summary>
    public (InfoDatabase Database, string TableName) TableKey => (Database, TableName.ToLowerInvariant());

    public List<SchemaColumn> Columns { get; }
    internal List<string> PkeyColumnNames { get; set; }
    /// <summary>
    /// Keeps the order of PkeyColumnNames; a key name matching no column name exactly makes First
    /// throw.
    /// </summary>
    public IEnumerable<SchemaColumn> PkeyColumns => PkeyColumnNames.Select(n => Columns.First(c => c.Name == n));
    public IEnumerable<SchemaColumn> DataColumns => Columns.Where(c => !PkeyColumnNames.Contains(c.Name));

    /// <summary>
    /// Throws unless the table has exactly one key column.
    /// </summary>
    public SchemaColumn PkeyColumn => PkeyColumns.Single();

    public override string ToString() => $"{Database}:{TableName} ({string.Join(",", Columns)})";

}
