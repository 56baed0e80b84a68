/*
 * Keeps the rows of a plain data table, such as a join mapping table, in a list and returns them
 * in the rows' own order.
 */
using Belridor.CodeGen.ModelBridj.Bridj;
using Belridor.CodeGen.ModelBridj.Schema;
using System.Runtime.CompilerServices;

namespace Belridor.CodeGen.ModelBridj.Integration;

/// <summary>
/// Information from data that is NOT bridj objects or metadata, and not in the schema.
/// </summary>
/// <param name="context"></param>
/// <param name="schemaTable"></param>
public class InfoDataTable(InfoDataContext context, SchemaTable schemaTable) : InfoDataTableBase(context, schemaTable)
{
    // data management

    /// <summary>
    /// Rows to emit
    /// </summary>
    public List<InfoDataRow> Rows { get; } = [];

    /// <summary>
    /// Output for reporting problems
    /// </summary>
    public virtual IBridjOutput Output => Context.Output;

    /// <summary>
    /// Whether to update the values for matched rows
    /// </summary>
    public override bool UpdateMatchedValues => true;

    /// <summary>
    /// Whether it has rows
    /// </summary>
    public override bool HasRows => Rows.Count > 0;

    /// <summary>
    /// Get rows..
    /// </summary>
    /// <returns></returns>
    public override IEnumerable<InfoDataRow> GetRows()
    {
        // Sorts the list in place on every call, so Rows is left in key order afterwards. HasRows
        // counts the list directly and avoids this sort.
        Rows.Sort();
        return Rows;
    }
}
