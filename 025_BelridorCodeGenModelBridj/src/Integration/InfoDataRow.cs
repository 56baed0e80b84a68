/*
 * Holds one row of an InfoDataTable as values keyed by column name, matched case-insensitively,
 * and converts each value to SQL through the context when asked.
 */
using Belridor.CodeGen.ModelBridj.Bridj;
using Belridor.CodeGen.ModelBridj.Schema;
using Belridor.CodeGen.ModelBridj.Sql;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Belridor.CodeGen.ModelBridj.Integration;

/// <summary>
/// A data row holding values by column name
/// </summary>
public class InfoDataRow : InfoDataRowBase
{
    /// <summary>
    /// Values of the columns
    /// </summary>
    public Dictionary<string, BridjDataValue> ColumnValues { get; } = new (StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Create based on a table
    /// </summary>
    /// <param name="table"></param>
    public InfoDataRow(InfoDataTable table) : base(table)
    {
    }

    /// <summary>
    /// Get the value
    /// </summary>
    /// <param name="column"></param>
    /// <returns></returns>
    public override SqlValue GetColumnValue(SchemaColumn column)
    {
        if(!ColumnValues.TryGetValue(column.Name, out BridjDataValue? datavalue))
        {
            // A column that was never set becomes the unquoted text NULL followed by an unset
            // comment, so the statement still has a value in that position.
            return SqlValue.Unquoted("NULL /* unset */");
        }
        return datavalue.ToSql(Context);
    }
}
