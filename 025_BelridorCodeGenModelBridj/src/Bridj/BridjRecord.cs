/*
 * Holds one record's own field expressions and resolves its effective fields by layering defaults.
 * GetValueDeclarations yields, most specific first, the record's own contents, then its set's "*"
 * defaults, then the defaults that each scope resource keeps under the definition's plural name.
 * GetFieldExpressions walks that sequence, and each layer fills only the fields that no earlier
 * layer has set. Contents are filled once from JSON by InitFromObject, and resolution reads them
 * later.
 */
using System.Linq;
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj;

/// <summary>
/// Represents a single named element of a BridjRecordSet.
/// </summary>
/// <param name="DefiningResource">
/// The resource that defined this object.  This is not the FileResource that the default was added to via a section merge, but the actual object that had the named element.
/// </param>
/// <param name="Definition">
/// The record type definition for this Record.  This defines the fields, their types, and their default values if given.
/// </param>
/// <param name="RecordSet">
/// The containing RecordSet, where defaults and collected values are.  This is null for singleton records, e.g. EMH 0.
/// </param>
/// <param name="RecordKey">
/// The string representation of the key naming this record in its RecordSet.
/// </param>
public class BridjRecord
{
    public BridjResourceBase DefiningResource { get; }
    public IBridjRecordDefinition Definition { get; }
    public BridjRecordSet RecordSet { get; }
    public string RecordKey { get; }

    public BridjRecordContents Contents { get; }

    /// <summary>
    /// Leaves RecordSet null, which drops the set-defaults layer when fields are resolved.
    /// </summary>
    public BridjRecord(BridjResourceBase definingResource, IBridjRecordDefinition definition, string recordKey)
    {
        DefiningResource = definingResource;
        Definition = definition;
        RecordKey = recordKey;
        Contents = new(definition);
    }

    /// <summary>
    /// Takes the resource and definition from the set, so a record always matches its set's type.
    /// </summary>
    public BridjRecord(BridjRecordSet recordSet, string recordKey) : this(recordSet.DefiningResource, recordSet.Definition, recordKey)
    {
        RecordSet = recordSet;
    }

    public override string ToString() => $"{RecordKey}:{Contents}";

    public IEnumerable<BridjRecordContents> GetValueDeclarations()
    {
        yield return Contents;
        if (RecordSet != null)
            yield return RecordSet.DefaultValues;
        // These are searched in the order GetScopeResources returns them, so an earlier resource's
        // defaults win over a later one's.
        foreach (var resource in DefiningResource.GetScopeResources())
        {
            if (resource.Defaults.TryGetValue(Definition.NamePlural, out var defaults))
                yield return defaults;
        }
    }

    public Dictionary<string, BridjExpressionBase> GetFieldExpressions()
    {
        // Set defaults a=2,b=3 and own contents a=1 give a=1 from the record and b=3 from the
        // defaults, because the own contents come first and set a before the defaults are read.
        var result = new Dictionary<string, BridjExpressionBase>();
        foreach (var contents in GetValueDeclarations())
            contents.SetMissingValues(result);
        return result;
    }
    
    /// <summary>
    /// Initialize this record's contents from a JSON value.
    /// <param name="obj">A JSON object mapping field names to values, or a number referencing an existing record</param>
    /// </summary>
    internal void InitFromObject(BridjExpressionContext context, JsonElement obj)
    {
        // A bare number is stored as the "#ref" field, parsed by whatever type the definition
        // gives that field.
        if (obj.ValueKind == JsonValueKind.Number)
        {
            // This is a reference to an existing EMH instance.  Decode it the same way.
            Contents.InitValueFromProperty(context, "#ref", obj);
        }
        else
            Contents.InitFromObject(context, obj);
    }
}
