/*
 * Base for every table whose rows are written out, tying a context to a schema table and exposing
 * the schema's database, name and key. Subclasses decide which rows exist and whether rows that
 * match on primary key update existing data.
 */
using Belridor.CodeGen.ModelBridj.Bridj;
using Belridor.CodeGen.ModelBridj.Schema;
using System.Runtime.CompilerServices;
using System.Security.Claims;

namespace Belridor.CodeGen.ModelBridj.Integration;


/// <summary>
/// Information from data that is NOT bridj objects or metadata, and not in the schema.
/// </summary>
public abstract class InfoDataTableBase
{
    /// <summary>
    /// Abstract property for whether the bridj row with matching primary keys overrides the original data, and
    /// runs same times for both insert and update.
    /// If it is false, then matching primary keys will cause an error when the database runs the insert.
    /// </summary>
    /// <value></value>
    public abstract bool UpdateMatchedValues { get; }
    /// <summary>
    /// Abstract method to return the rows for this database
    /// </summary>
    /// <returns></returns>
    public abstract IEnumerable<InfoDataRowBase> GetRows();
    /// <summary>
    /// Base constructor
    /// </summary>
    /// <param name="context"></param>
    /// <param name="schemaTable"></param>
    protected InfoDataTableBase(InfoDataContext context, SchemaTable schemaTable)
    {
        // Both references are set once and exposed read-only, and Database, TableName and TableKey
        // all read through SchemaTable.
        Context = context;
        SchemaTable = schemaTable;
    }

    /// <summary>
    /// Context
    /// </summary>
    public InfoDataContext Context { get; }

    /// <summary>
    /// The schema table
    /// </summary>
    public SchemaTable SchemaTable { get; }

    /// <summary>
    /// The database
    /// </summary>
    public InfoDatabase Database => SchemaTable.Database;

    /// <summary>
    /// The table name
    /// </summary>
    public string TableName => SchemaTable.TableName;

    /// <summary>
    /// Get the table key
    /// </summary>
    public (InfoDatabase, string) TableKey => SchemaTable.TableKey;

    /// <summary>
    /// True when this has rows
    /// </summary>
    public virtual bool HasRows => GetRows().Any();
}
