/*
 * Drives the build of one resource. Every record set of the resource is built first, then each
 * child resource in its own nested context, so the whole tree is built depth-first.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.CodeGen.ModelBridj.Bridj;

public abstract class BridjBuildContext
{
    public abstract BridjBuilder Builder { get; }
    public abstract BridjResourceBase Resource { get; }
    public abstract string ResourcePrefix { get; }

    public abstract BridjBuildContext ParentContext { get; }
    public abstract BridjBuildContext FolderContext { get; }
    public abstract BridjBuildContext FileContext { get; }
    public abstract BridjMacroBuildContext ContainingMacroContext { get; }

    public virtual IBridjOutput Output => this.Resource.Output;

    public virtual void Build()
    {
        foreach (var recordSet in this.Resource.RecordSets.Values)
        {
            this.BuildRecordSet(recordSet);
        }

        foreach (var resource in this.Resource.Children.Values)
        {
            this.BuildChildResource(resource);
        }
    }

    public void BuildChildResource(BridjResource resource)
    {
        new BridjResourceBuildContext(this, resource)
            .Build();
    }

    /// <summary>
    /// Records from a record set are always built as top level. Their values are evaluated lazily,
    /// one record at a time, as BuildRecords enumerates them.
    /// </summary>
    public void BuildRecordSet(BridjRecordSet recordSet)
    {
        this.BuildRecords(
            recordSet.Definition,
            true,
            recordSet.GetRecords().Select(this.GetRecordValue)
        );
    }

    public void BuildRecords(IBridjRecordDefinition definition, bool isTopLevel, IEnumerable<BridjRecordValue> records)
    {
        var recordBuilders = this.Builder.GetRecordBuilders(definition);

        // For each record, every registered builder runs before the next record is evaluated. With
        // no builders, the records are still enumerated and evaluated.
        foreach (var currentRecord in records)
        {
            foreach (var recordBuilder in recordBuilders)
            {
                recordBuilder.BuildRecord(this, isTopLevel, currentRecord.RecordKey, currentRecord);
            }
        }
    }

    BridjRecordValue GetRecordValue(BridjRecord record)
    {
        var context = new BridjEvaluationContext(
            this,
            record.Definition,
            record.RecordKey,
            record.GetFieldExpressions()
        );

        return context.GetResolvedRecord();
    }
}
