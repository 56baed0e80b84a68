/*
 * Holds the shared state for one code-generation run: schema and data tables keyed by database and
 * lowercased table name, object tables keyed by record type name, and id assignments keyed by
 * prefix, type name and key. LoadBridjResource loads the root resource from DataPath and registers
 * two directive handlers, and those handlers call back into this context, so the table
 * dictionaries fill while the resource loads. Id assignments are then stored through SetRecordId
 * or SetRecordAssignment before BuildBridjResource runs the builder. While the builder runs,
 * references resolve through the stored ids, and GetRecordDefinition picks a record definition by
 * the first character of a name.
 */
using Belridor.CodeGen.ModelBridj.Bridj;
using Belridor.CodeGen.ModelBridj.Schema;
using Belridor.CodeGen.ModelBridj.Sql;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Text.Json;
using static Belridor.CodeGen.ModelBridj.Integration.JsonExtra;

namespace Belridor.CodeGen.ModelBridj.Integration;

/// <summary>
/// Context information for loading data that can be passed by reference
/// </summary>
/// <param name="dataPath"></param>
/// <param name="outputPath"></param>
public class InfoDataContext(string? dataPath = null, string? outputPath = null) : IBridjDataValueProcessor
{
    /// <summary>
    /// The Data path
    /// </summary>
    public string DataPath { get; } = Path.GetFullPath(dataPath ?? GetDefaultDataPath());

    /// <summary>
    /// The output path
    /// </summary>
    public string OutputPath { get; } = Path.GetFullPath(outputPath ?? GetDefaultOutputPath());

    /// <summary>
    /// Get default path
    /// </summary>
    /// <returns></returns>
    private static string GetDefaultPathRoot()
    {
        // The executing assembly must sit below a folder whose path contains the
        // backslash-separated marker \CodeGen\model-bridj\, and the root is everything before the
        // last occurrence of that marker. For example, an assembly at
        // R\CodeGen\model-bridj\bin\x.dll gives the root R. If the marker is absent, LastIndexOf
        // yields -1 and the range slice throws.
        string assemblyPath = Assembly.GetExecutingAssembly().Location;
        int befDev = assemblyPath.LastIndexOf(@"\CodeGen\model-bridj\");
        string rootPath = assemblyPath[..befDev];
        return rootPath;
    }

    /// <summary>
    /// Get data path
    /// </summary>
    /// <returns></returns>
    private static string GetDefaultDataPath()
    {
        string rootPath = GetDefaultPathRoot();
        // The data folder defaults to InfoObjectsData/Data beneath the root, and the property
        // initializer then turns it into a full path.
        string defaultPath = Path.Combine(rootPath, "InfoObjectsData/Data");
        return defaultPath;
    }

    /// <summary>
    /// Get output path
    /// </summary>
    /// <returns></returns>
    private static string GetDefaultOutputPath()
    {
        string rootPath = GetDefaultPathRoot();
        return rootPath;
    }

    /// <summary>
    /// Table definitions
    /// </summary>
    public Dictionary<(InfoDatabase, string), SchemaTable> SchemaTables { get; } = [];

    /// <summary>
    /// Static tables
    /// </summary>
    public Dictionary<(InfoDatabase, string), InfoDataTableBase> DataTables { get; } = [];

    /// <summary>
    /// Root bridj resource
    /// </summary>
    public BridjResourceRoot RootResource { get; private set; } = null!;

    /// <summary>
    /// Output
    /// </summary>
    public IBridjOutput Output { get; } = new BridjConsoleOutput();
    /// <summary>
    /// Object tables by record type name
    /// </summary>
    public Dictionary<string, InfoObjectTableBase> ObjectTables { get; } = [];

    /// <summary>
    /// Record assignment dictionary
    /// </summary>
    private Dictionary<(string Prefix, string TypeName, string Key), IdAssignment> RecordAssignmentDict { get; } = [];

    /// <summary>
    /// Get record assignments
    /// </summary>
    public IEnumerable<IdAssignment> RecordAssignments =>
        RecordAssignmentDict
            .Values
            .OrderBy(assignment => assignment.TypeName)
            .ThenBy(assignment => assignment.Prefix)
            .ThenBy(assignment => assignment.IdValue)
            .ThenBy(assignment => assignment.Key);

    /// <summary>
    /// Set assignment for a record
    /// </summary>
    /// <param name="assignment"></param>
    public void SetRecordAssignment(IdAssignment assignment)
    {
        (string Prefix, string TypeName, string Key) k = (assignment.Prefix, assignment.TypeName, assignment.Key);
        // The dictionary key is only prefix, type name and key, so a later assignment for the same
        // record replaces the earlier one whatever its id or assignment type.
        RecordAssignmentDict[k] = assignment;
    }

    /// <summary>
    /// Try to get record assignment
    /// </summary>
    /// <param name="prefix"></param>
    /// <param name="typeName"></param>
    /// <param name="key"></param>
    /// <param name="assignment"></param>
    /// <returns></returns>
    public bool TryGetRecordAssignment(string prefix, string typeName, string key, [MaybeNullWhen(false)] out IdAssignment assignment)
    {
        (string Prefix, string TypeName, string Key) k = (prefix, typeName, key);
        return RecordAssignmentDict.TryGetValue(k, out assignment);
    }

    /// <summary>
    /// Set the id assigned to a record
    /// </summary>
    /// <param name="prefix"></param>
    /// <param name="typeName"></param>
    /// <param name="key"></param>
    /// <param name="idValue"></param>
    /// <param name="assignmentType"></param>
    public void SetRecordId(string prefix, string typeName, string key, long idValue, IdAssignmentType assignmentType)
    {
        SetRecordAssignment(new IdAssignment(prefix, typeName, key, idValue, assignmentType));
    }

    /// <summary>
    /// Try to get record id
    /// </summary>
    /// <param name="prefix"></param>
    /// <param name="key"></param>
    /// <param name="idValue"></param>
    /// <returns></returns>
    public bool TryGetRecordId(string prefix, string typeName, string key, out long idValue)
    {
        if (TryGetRecordAssignment(prefix, typeName, key, out IdAssignment? assignment))
        {
            idValue = assignment.IdValue;
            return true;
        }
        // On a miss the out value is 0, so callers must test the return value and not the id.
        idValue = 0;
        return false;
    }

    /// <summary>
    /// Get record id
    /// </summary>
    /// <param name="prefix"></param>
    /// <param name="typeName"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public long GetRecordId(string prefix, string typeName, string key)
    {
        // Unlike TryGetRecordId, the indexer throws KeyNotFoundException when no id was assigned
        // for this combination.
        IdAssignment assignment = RecordAssignmentDict[(prefix, typeName, key)];
        return assignment.IdValue;
    }

    /// <summary>
    /// Test if a record id is set
    /// </summary>
    /// <param name="prefix"></param>
    /// <param name="typeName"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool IsRecordIdSet(string prefix, string typeName, string key) => RecordAssignmentDict.ContainsKey((prefix, typeName, key));

    /// <summary>
    /// Load the root bridj resource and register our directives
    /// </summary>
    internal void LoadBridjResource()
    {
        // RootResource stays null until this runs, so it must come before BuildBridjResource. The
        // callback sets the output and registers the table and external handlers, so table and
        // external directives in the data reach this context.
        RootResource = BridjResourceRoot.Load(DataPath, root =>
        {
            root.Output = Output;
            root.AddDirective(new BridjTableDirective(this));
            root.AddDirective(new BridjExternalDirective(this));
        });
    }

    /// <summary>
    /// Build the root bridj resource
    /// </summary>
    internal void BuildBridjResource()
    {
        // Expects RootResource to be loaded and the id assignments in place, which is the order
        // InfoDataLoader.LoadContext follows.
        BridjBuilder builder = new(RootResource);
        builder.Build();
    }

    /// <summary>
    /// Load the table definition from the directive arg
    /// </summary>
    /// <param name="resource"></param>
    /// <param name="typeName"></param>
    /// <param name="body"></param>
    private void LoadBridjTableDefinition(BridjResourceBase resource, string typeName, JsonElement body)
    {
        // The directive argument is the record type name, and an empty one throws before anything
        // is registered. GetTableKey returns the key with the table name lowercased and passes the
        // name as written out through tableVariant.
        ArgumentException.ThrowIfNullOrEmpty(typeName);
        (InfoDatabase db, string tableName) = body.GetTableKey(out string tableVariant);
        InfoObjectTableBase? objTableDef;
        // A type name can be declared in several resources. If it already maps to the same table
        // key, nothing new is built and the existing definition is added to this resource below.
        // If it maps to a different table, this only produces a warning and the resource gets no
        // definition.
        if (ObjectTables.TryGetValue(typeName, out objTableDef))
        {
            (InfoDatabase objDb, string objTableName) = objTableDef.TableKey;
            if (objDb != db || objTableName != tableName)
            {
                resource.Output.ReportWarning($"{typeName} already defined referring to {objTableDef.TableKey}!");
                return;
            }
        }
        else
        {
            List<string> allColumns = [];
            List<string> pkColumns = [];
            List<string> keyFields = [];
            JsonElement fields = body.GetProperty("fields");

            bool isIdTable = body.TryGetProperty("id", out JsonElement idConfig);

            // With an id block, the id column alone forms the primary key and leads the column
            // list.
            if (isIdTable) // set up for later definition
            {
                JsonElement columnElem = idConfig.GetProperty("column");
                string columnName = columnElem.GetString()!;
                allColumns.Add(columnName);
                pkColumns.Add(columnName);
            }
            else // tables without an id column
            {
                // Without an id block a key array is required. Each entry names a field whose
                // column is added to the primary key in array order, and the field names are kept
                // for the integer-key test below. GetProperty throws if key is missing or names an
                // unknown field.
                JsonElement keyConfig = body.GetProperty("key");
                foreach (JsonElement keyField in keyConfig.EnumerateArray())
                {
                    string fieldName = keyField.GetString()!;
                    keyFields.Add(fieldName);
                    JsonElement field = fields.GetProperty(fieldName);
                    pkColumns.Add(field.GetProperty("column").GetString()!);
                }
            }

            // Columns are appended in the order the fields appear in the JSON object. Fields
            // without a column add nothing to the column list.
            foreach (JsonElement field in fields.EnumerateObject().Select(p => p.Value))
            {
                if (field.TryGetProperty("column", out JsonElement columnElem))
                {
                    allColumns.Add(columnElem.GetString()!);
                }
                if (field.TryGetProperty("join", out JsonElement join))
                {
                    // Only joins whose owner flag is true create a mapping table here.
                    if (field.TryGetProperty("owner", out JsonElement ownerElem) && ownerElem.GetBoolean())
                    {
                        (InfoDatabase db2, string tableName2) = join.GetTableKey(out string tableVariant2);
                        bool ismulti = field.TryGetProperty("multi", out JsonElement multi) && multi.GetBoolean();
                        string mapFromColumn = join.GetProperty("key").GetString()!;
                        string mapToColumn = join.GetProperty("column").GetString()!;
                        string? ordinalColumn = join.TryGetProperty("ordinalColumn", out JsonElement ordinalColumnElem) ? ordinalColumnElem.GetString() : null;
                        string? sortColumn = join.TryGetProperty("sortColumn", out JsonElement sortColumnElem) ? sortColumnElem.GetString() : null;

                        // The mapping table holds the join key column and the join column, and
                        // ordinal and sort columns are added only for multi joins and only when
                        // given. Its primary key is the key column alone, or for multi joins the
                        // key column plus the ordinal column, falling back to the join column.
                        // Example: multi with key a_id, column b_id and ordinalColumn pos gives
                        // columns [a_id, pos, b_id] and key [a_id, pos]; without pos the key is
                        // [a_id, b_id].
                        SchemaTable joinTable = new (db2, tableVariant2, [mapFromColumn, ..dd(ismulti, ordinalColumn), mapToColumn, ..dd(ismulti, sortColumn)], [mapFromColumn, ..dd(ismulti, ordinalColumn ?? mapToColumn)]);
                        // The schema entry replaces any earlier one with this key. AddDataTable
                        // uses Dictionary.Add, though, so it throws if a data table with the same
                        // key is already registered.
                        SchemaTables[(db2,tableName2)] = joinTable;
                        AddDataTable(new InfoDataTable(this, joinTable));
                    }
                }
            }

            // A key already present, such as the mapping table of an earlier owner join, gets a
            // warning and no object table. Mapping tables registered just above stay in place.
            if (SchemaTables.TryGetValue((db, tableName), out SchemaTable? table))
            {
                resource.Output.ReportWarning(tableVariant + " already associated with something else");
                return;
            }

            table = new SchemaTable(db, tableVariant, allColumns, pkColumns);
            SchemaTables[table.TableKey] = table;

            // A table keyed by exactly one integer-typed field also counts as an id table. For
            // example, key [code] with code typed integer yields an InfoObjectTable, while
            // composite or non-integer keys yield the base class.
            if (keyFields.Count == 1)
            {
                string keyFieldName = keyFields.Single();
                JsonElement keyField = fields.GetProperty(keyFieldName);
                string keyFieldType = keyField.GetProperty("type").GetString()!;
                if (keyFieldType == "integer")
                {
                    isIdTable = true;
                }
            }

            if (isIdTable)
            {
                objTableDef = new InfoObjectTable(this, resource, table, typeName, body);
            }
            else
            {
                objTableDef = new InfoObjectTableBase(this, resource, table, typeName, body);
            }
            AddObjectTable(objTableDef);
        }
        // Reached both for a new definition and for a repeat of the same type and table, so every
        // resource that declares the type gets the definition.
        resource.AddDefinition(objTableDef);
    }

    /// <summary>
    /// Util to filter stuff
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="cond"></param>
    /// <param name="values"></param>
    /// <returns></returns>
    internal static IEnumerable<T> dd<T>(bool cond, params T[] values)
    {
        // When cond is false this returns nothing; otherwise it returns the values with nulls
        // dropped. For example, dd(true, "pos", null) gives ["pos"] and dd(false, "pos") gives an
        // empty sequence.
        if (!cond)
        {
            return [];
        }
        return from v in values where v is not null select v;
    }

    /// <summary>
    /// Add table internally
    /// </summary>
    /// <param name="table"></param>
    private void AddTableInternal(InfoDataTableBase table)
    {
        // Dictionary.Add throws ArgumentException on a duplicate table key, so each database and
        // table pair holds one data or object table.
        DataTables.Add(table.TableKey, table);
    }

    /// <summary>
    /// Add data table
    /// </summary>
    /// <param name="table"></param>
    public InfoDataTable AddDataTable(InfoDataTable table)
    {
        AddTableInternal(table);
        return table;
    }

    /// <summary>
    /// Add object table
    /// </summary>
    /// <param name="table"></param>
    public InfoObjectTableBase AddObjectTable(InfoObjectTableBase table)
    {
        AddTableInternal(table);
        // DataTables is filled first, so a duplicate table key throws before the type name is
        // mapped.
        ObjectTables[table.RecordTypeName] = table;
        return table;
    }

    /// <summary>
    /// Get object table
    /// </summary>
    /// <param name="recordTypeName"></param>
    /// <returns></returns>
    public InfoObjectTableBase GetObjectTable(string recordTypeName) => ObjectTables[recordTypeName];

    /// <summary>
    /// Get record definition
    /// </summary>
    /// <param name="context"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public IBridjRecordDefinition? GetRecordDefinition(BridjExpressionContext context, string name)
    {
        // Dispatch is on the first character, so an empty name throws IndexOutOfRangeException.
        // Names starting with @ get no definition, and names starting with _ get a new phantom
        // table on every call. All other names must already be registered object tables, or the
        // lookup throws KeyNotFoundException.
        switch (name[0])
        {
            case '@':
                return null;
            case '_':
                return new InfoPhantomTable(this, name);
            default:
                return GetObjectTable(name);
        }
    }

    /// <summary>
    /// Resolve a reference to the id assigned to a record
    /// </summary>
    /// <param name="prefix"></param>
    /// <param name="typeName"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool TryResolveReference(string prefix, string typeName, string key, out SqlValue value)
    {
        if (TryGetRecordId(prefix, typeName, key, out long idvalue))
        {
            // Only ids already assigned resolve. The long is converted to a SqlValue here, while a
            // miss returns false with the default SqlValue.
            value = idvalue;
            return true;
        }
        value = default;
        return false;
    }

    /// <summary>
    /// Directive to define an external phantom table
    /// </summary>
    private sealed class BridjExternalDirective(InfoDataContext context) : IBridjDirectiveHandler
    {
        #region IBridjDirectiveHandler Members

        /// <summary>
        /// Directive we handle
        /// </summary>
        public string Directive => "external";

        /// <summary>
        /// Apply externat type directive by doing the things
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="arg"></param>
        /// <param name="content"></param>
        public void ApplyDirective(BridjResourceBase resource, string arg, JsonElement content)
        {
            ArgumentException.ThrowIfNullOrEmpty(arg);
            // The argument becomes the phantom table name, and the table is added to the resource
            // only, not to ObjectTables or DataTables.
            resource.AddDefinition(new InfoPhantomTable(context, arg));
        }
        #endregion
    }

    /// <summary>
    /// Directive handler for @table
    /// </summary>
    private sealed class BridjTableDirective(InfoDataContext context) : IBridjDirectiveHandler
    {
        /// <summary>
        /// The directive we handle
        /// </summary>
        public string Directive => "table";

        /// <summary>
        /// Apply the directive by getting the info from the body.
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="arg"></param>
        /// <param name="content"></param>
        public void ApplyDirective(BridjResourceBase resource, string arg, JsonElement content)
        {
            // Passes the argument on as the record type name and the directive content as the
            // table body.
            context.LoadBridjTableDefinition(resource, arg, content);
        }
    }
}
