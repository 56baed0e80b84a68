/*
 * Stands for a record type that has only a #ref field and creates no rows. Building a record
 * stores the id given by its #ref against the record's key in the data context. That id is first
 * checked against any earlier assignment for the same key.
 */
using System;
using System.Collections.Immutable;
using Belridor.CodeGen.ModelBridj.Bridj;
using Belridor.CodeGen.ModelBridj.Sql;

namespace Belridor.CodeGen.ModelBridj.Integration;

using System.Text.Json;

internal class InfoPhantomTable : IBridjRecordDefinition, IBridjRecordBuilder
{
    public InfoPhantomTable(InfoDataContext context, string namePlural)
    {
        this.Context = context;
        this.NamePlural = namePlural;

        this.RefField = BridjField.Create("#ref");
    }

    public InfoDataContext Context { get; }
    public string NamePlural { get; }

    public BridjField<BridjDataValue> RefField { get; }

    /// <summary>
    /// Any field name other than #ref is a fatal error.
    /// </summary>
    public BridjField GetField(BridjExpressionContext context, string fieldName)
    {
        if (fieldName != "#ref")
        {
            throw context.Output.ReportFatalError(
                $"{this.NamePlural}.{fieldName}: No such field (only #ref allowed)"
            );
        }
        return this.RefField;
    }

    public void BuildRecord(BridjBuildContext context, bool isTopLevel, string recordKey, BridjRecordValue recordValue)
    {
        var recordPath = context.ResourcePrefix + this.NamePlural + "." + recordKey;

        var idField = this.RefField;
        var idValue = recordValue.Get(idField);

        SqlValue id;
        // The #ref must evaluate to a constant; a computed expression is rejected.
        if (idValue is BridjDataValue.ConstantValue idc)
        {
            id = idc.Value;
        }
        else
        {
            throw context.Output.ReportFatalError(recordPath + ": Illegal #id/#ref expression");
        }

        // Convert.ToInt32 throws on a raw value that is not numeric or does not fit in an int.
        this.SetIdValue(context.ResourcePrefix, recordKey, Convert.ToInt32(id.RawValue!));
    }

    void SetIdValue(string prefix, string key, int idValue)
    {
        var recordPath = prefix + this.NamePlural + "." + key;

        // A Cached assignment is replaced by this Ref assignment; any other existing assignment
        // must carry the same id. Example: if key a already holds 5, #ref 5 returns without change
        // and #ref 6 is fatal with "mismatched ids 6 vs 5".
        if (this.Context.TryGetRecordAssignment(prefix, this.NamePlural, key, out var ida))
        {
            if (ida.AssignmentType != IdAssignmentType.Cached)
            {
                if (ida.IdValue != idValue)
                {
                    throw this.Context.Output.ReportFatalError(
                        $"{recordPath}: mismatched ids {idValue} vs {ida.IdValue}"
                    );
                }

                return;
            }
        }

        this.Context.SetRecordId(prefix, this.NamePlural, key, idValue, IdAssignmentType.Ref);
    }
    
    public virtual void BuildFinished(BridjBuilder builder)
    {
    }
}
