/*
 * Holds what expressions need while one record is evaluated: its build context, definition, key
 * and field expressions by name. Expressions resolve against it, and same-as fields read other
 * fields through ResolveField. GetResolvedValues resolves every field into a dictionary, which
 * GetResolvedRecord pairs with the key.
 */
namespace Belridor.CodeGen.ModelBridj.Bridj
{
  public class BridjEvaluationContext
  {
    public BridjEvaluationContext(BridjBuildContext buildContext, IBridjRecordDefinition recordDefinition, string recordKey, Dictionary<string, BridjExpressionBase> fieldExpressions)
    {
      BuildContext = buildContext;
      RecordDefinition = recordDefinition;
      RecordKey = recordKey;
      FieldExpressions = fieldExpressions;
    }

    public BridjBuildContext BuildContext { get; }
    public IBridjOutput Output => BuildContext.Output;
    public IBridjRecordDefinition RecordDefinition { get; }
    public string RecordKey { get; }
    public Dictionary<string, BridjExpressionBase> FieldExpressions { get; }

    public BridjMacroBuildContext ContainingMacroContext => BuildContext.ContainingMacroContext;

    public virtual BridjDataValue.ReferenceDataValue CurrentRecordReference =>
      BridjDataValue.Reference(BuildContext.ResourcePrefix, RecordDefinition.NamePlural, RecordKey);

    /// <summary>
    /// A missing field name throws KeyNotFoundException, and a field whose expression yields
    /// another result type throws InvalidCastException.
    /// </summary>
    public virtual T ResolveField<T>(string fieldName) where T : class => ((BridjExpressionBase<T>)FieldExpressions[fieldName]).Resolve(this);

    public Dictionary<string, object> GetResolvedValues()
    {
      Dictionary<string, object> values = [];
      foreach (var (field, expr) in FieldExpressions)
      {
        values[field] = expr.Resolve(this);
      }

      return values;
    }

    public BridjRecordValue GetResolvedRecord() => new(RecordKey, GetResolvedValues());
  }
}
