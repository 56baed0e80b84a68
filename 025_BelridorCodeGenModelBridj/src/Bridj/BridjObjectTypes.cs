/*
 * Describes the kinds of value a record field can hold and turns a field's JSON into an expression
 * tree. A field holds a plain value, a list whose entries share one entry type, or a nested
 * record. Each kind's FromJson parses one JSON element into its own expression type. List and
 * record kinds are built with the List and Record factories, and a list parses each element
 * through its entry type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj;

/// <summary>
/// Base class for the system of object types that are specified for fields in Macros, EMHs, ZGPs, etc.
/// </summary>
/// <remarks>
/// This class acts as an enumeration where all of the "values" are defined in this type with generic type parameters to specify their concrete value expression type.  Since constructor calls aren't allowed on statics, static types need to be used instead of static fields to enable calling type static methods and accessing status fields such as `Value`.
/// </remarks>
public abstract record BridjObjectType
{
    /// <summary>
    /// Shared instance for plain data fields, so callers never construct ValueObjectType
    /// themselves.
    /// </summary>
    public static ValueObjectType Value { get; } = new();

    public record ValueObjectType : BridjObjectType<BridjDataValue>
    {
        public override BridjExpression FromJson(BridjExpressionContext context, JsonElement value) =>
            BridjExpression.FromJson(context, value);
    }

    public record ListObjectType<T>(BridjObjectType<T> EntryType) : BridjObjectType<List<T>> where T : class
    {
        public override BridjExpressionBase.ListExpression<T> FromJson(BridjExpressionContext context, JsonElement value) =>
            new (value.EnumerateArray().Select(elem => EntryType.FromJson(context, elem)));
    }

    public record RecordObjectType(IBridjRecordDefinition Definition, string ByField) : BridjObjectType<BridjRecordValue>
    {
        public override BridjExpressionBase.RecordExpression FromJson(BridjExpressionContext context, JsonElement value)
        {
            // A JSON null still yields an expression carrying ByField, just with no record behind
            // it.
            if (value.ValueKind is JsonValueKind.Null) return new (null, ByField);
            // An inline record gets a fixed key and no record set, so its fields resolve only from
            // its own contents and the scope defaults of context.Resource.
            var record = new BridjRecord(context.Resource, Definition, "<error>");
            record.InitFromObject(context, value);
            return new (record, ByField);
        }
    }

    public static ListObjectType<T> List<T>(BridjObjectType<T> entryType) where T : class => new (entryType);

    public static RecordObjectType Record(IBridjRecordDefinition definition, string byField) => new (definition, byField);

    public abstract BridjExpressionBase FromJson(BridjExpressionContext context, JsonElement value);
}
