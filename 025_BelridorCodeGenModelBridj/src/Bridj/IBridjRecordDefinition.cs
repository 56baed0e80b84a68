/*
 * A record definition has a plural name and a field lookup that may return null.
 */
namespace Belridor.CodeGen.ModelBridj.Bridj;

public interface IBridjRecordDefinition {
    string NamePlural { get; }
    BridjField? GetField(BridjExpressionContext context, string fieldName);
}
