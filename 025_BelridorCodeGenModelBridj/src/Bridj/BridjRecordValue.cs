/*
 * Wraps a fully resolved record as its key plus plain field values. It offers typed lookups by
 * field name or by a typed field descriptor.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belridor.CodeGen.ModelBridj.Bridj;

/// <summary>
/// Represents a record (EMH, ZGP, macro) with all of its values resolved to the final expanded representation for a given environment scenario, including references and default values but without any expressions.
/// </summary>
public record BridjRecordValue(string RecordKey, Dictionary<string, object> FieldValues)
{
    public IEnumerable<string> FieldNames => FieldValues.Keys;

    public bool TryGet<T>(string fieldName, [MaybeNullWhen(false)] out T value) where T : class
    {
        var result = FieldValues.TryGetValue(fieldName, out var ovalue);
        // If the field is missing, ovalue is null and value becomes null. If the stored value is
        // of another type, the cast throws InvalidCastException.
        value = (T)ovalue;
        return result;
    }

    public bool TryGet<T>(BridjField<T> field, [MaybeNullWhen(false)] out T value) where T : class =>
        TryGet<T>(field.Name, out value);

    /// <summary>
    /// Throws KeyNotFoundException if the field is missing, unlike TryGet.
    /// </summary>
    public T Get<T>(string fieldName) where T : class => (T)FieldValues[fieldName];
    
    public T Get<T>(BridjField<T> field) where T : class => Get<T>(field.Name);
    
    public BridjDataValue GetValue(string fieldName) => Get<BridjDataValue>(fieldName);
}
