/*
 * The non-generic base lets field expressions with different result types share one dictionary,
 * and the generic subclass narrows the return type of Resolve. A list expression resolves each
 * entry in order in the same context. A record expression evaluates a nested record under the
 * outer record's key and adds a field that refers back to the containing record.
 */

namespace Belridor.CodeGen.ModelBridj.Bridj
{
  public abstract class BridjExpressionBase
  {
    public abstract object Resolve(BridjEvaluationContext context);

    public class ListExpression<TEntry>(
      IEnumerable<BridjExpressionBase<TEntry>> entries) : BridjExpressionBase<List<TEntry>> where TEntry : class
    {
      public List<BridjExpressionBase<TEntry>> Entries { get; } = entries.ToList();

      public override List<TEntry> Resolve(BridjEvaluationContext context) =>
        Entries.Select(e => e.Resolve(context)).ToList();
    }

    public class RecordExpression(BridjRecord record, string byFieldName) : BridjExpressionBase<BridjRecordValue>
    {
      public BridjRecord Record { get; } = record;
      public string ByFieldName { get; } = byFieldName;

      public override BridjRecordValue Resolve(BridjEvaluationContext context)
      {
        // A null record yields a null value rather than an empty record.
        if (Record is not { } record) return null;

        var fields = Record.GetFieldExpressions();
        // Any expression already given for this field is replaced by the back-reference, which is
        // resolved through the parent context.
        fields[ByFieldName] = BridjExpression.ContainingRecordReference();

        var recordKey = context.RecordKey;

        BridjNestedEvaluationContext c = new(context, record.Definition, ByFieldName, recordKey, fields);
        return c.GetResolvedRecord();
      }
    }
  }

  public abstract class BridjExpressionBase<T> : BridjExpressionBase where T : class
  {
    public abstract override T Resolve(BridjEvaluationContext context);
  }
}
