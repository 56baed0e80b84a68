/*
 * Evaluation context nested under a parent through a named field. It rewrites field lookups so
 * nested expressions can reach the parent record, and it has no current record reference of its
 * own.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj
{
    public class BridjNestedEvaluationContext : BridjEvaluationContext
    {
        [SetsRequiredMembers]
        public BridjNestedEvaluationContext(BridjEvaluationContext parentContext, IBridjRecordDefinition recordDefinition, string byFieldName, string recordKey, Dictionary<string, BridjExpressionBase> fieldExpressions)
            : base(parentContext.BuildContext, recordDefinition, recordKey, fieldExpressions)
        {
            ParentContext = parentContext;
            ByFieldName = byFieldName;
        }

        public required BridjEvaluationContext ParentContext { get; init; }

        public required string ByFieldName { get; init; }

        public override BridjDataValue.ReferenceDataValue CurrentRecordReference => throw Output.ReportFatalError("No valid current record reference");

        public override T ResolveField<T>(string fieldName)
        {
            // With ByFieldName "owner", "owner*" gives the parent's RecordKey as a constant,
            // "owner.name" resolves "name" in the parent, and any other name falls to the base
            // lookup.
            if (fieldName == ByFieldName + "*")
                return (T)(object)BridjDataValue.Constant((Sql.SqlValue)ParentContext.RecordKey);
            if (fieldName.StartsWith(ByFieldName + "."))
                return ParentContext.ResolveField<T>(fieldName.Substring(ByFieldName.Length + 1));
            return base.ResolveField<T>(fieldName);
        }
    }
}
