/*
 * Maps field names to parsed expressions for either one record or a set's shared defaults.
 * InitFromObject sends each JSON property to the definition's field of that name. That field's
 * SetFromJson then decides how the value is stored here. SetMissingValues merges these entries
 * into a running result, and existing entries are kept.
 */
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj;

/// <summary>
/// A set of named values associated with a record.  This includes defaults that belong to the resource and can represent a single object within the resource or the default values of a whole set of objects within the resource.
/// </summary>
/// <param name="Definition">
/// The type or structure of the record.
/// </param>
/// <param name="ValueExpressions">
/// The values of fields, indexed by the field name.
/// </param>
public class BridjRecordContents
{
    public IBridjRecordDefinition Definition { get; }
    public Dictionary<string, BridjExpressionBase> ValueExpressions { get; }
    
    public BridjRecordContents(IBridjRecordDefinition definition)
    {
        Definition = definition;
        ValueExpressions = new ();
    }

    internal void InitFromObject(BridjExpressionContext context, JsonElement obj)
    {
        // Properties are handled in JSON order, each through the same path as a single property.
        foreach (var prop in obj.EnumerateObject())
            InitValueFromProperty(context, prop.Name, prop.Value);
    }
    
    internal void InitValueFromProperty(BridjExpressionContext context, string propertyName, JsonElement value)
    {
        Definition.GetField(context, propertyName).SetFromJson(this, context, value);
    }

    public void SetMissingValues(Dictionary<string, BridjExpressionBase> result)
    {
        foreach (var (fieldName, fieldValue) in ValueExpressions)
        {
            // Keys already in result are never overwritten, which gives earlier layers priority.
            if (!result.ContainsKey(fieldName))
                result[fieldName] = fieldValue;
        }
    }

    public override string ToString() => "(" + string.Join(",", ValueExpressions.Select(kv => $"{kv.Key}={kv.Value}")) + ")";
}
