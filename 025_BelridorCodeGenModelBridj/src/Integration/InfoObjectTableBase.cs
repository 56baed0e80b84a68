/*
 * Turns record values into rows of one schema table, guided by a JSON definition whose "fields"
 * object describes each field. Field descriptors are built lazily from that JSON on first use: #id
 * and #ref come first, then one field per entry, plus a singular companion for each multi field.
 * BuildRecord creates and registers a row, looks up each field the record carries, and sends it by
 * runtime field type to one of four virtual setters. Only plain value fields with a "column" are
 * written here; every other kind reports an error unless a subclass overrides its setter.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Belridor.CodeGen.ModelBridj.Bridj;
using Belridor.CodeGen.ModelBridj.Schema;
using Belridor.CodeGen.ModelBridj.Sql;

namespace Belridor.CodeGen.ModelBridj.Integration;

using System.Runtime.CompilerServices;
using System.Text.Json;

public class InfoObjectTableBase : InfoDataTable, IBridjRecordDefinition, IBridjRecordBuilder
{
    /// <summary>
    /// Cache behind BridjFields: null until first access, then reused for the life of the table.
    /// </summary>
    Dictionary<string, BridjField> bridjFields;

    public InfoObjectTableBase(InfoDataContext context, BridjResourceBase definingResource, SchemaTable schemaTable, string recordTypeName, JsonElement definition)
        : base(context, schemaTable)
    {
        this.RecordTypeName = recordTypeName;
        this.DefiningResource = definingResource;
        this.DefinitionJson = definition;
    }

    public string RecordTypeName { get; }

    public BridjResourceBase DefiningResource { get; }

    public override IBridjOutput Output => this.DefiningResource.Output;

    protected JsonElement DefinitionJson { get; }

    /// <summary>
    /// JsonElement.GetProperty throws KeyNotFoundException when the definition has no "fields"
    /// property, so every field lookup below depends on it.
    /// </summary>
    protected JsonElement FieldsJson => this.DefinitionJson.GetProperty("fields");

    /// <summary>
    /// For a multi field, builds a list field and hands its SingularField back through state.other
    /// so the caller can yield it too. The ref lets this static helper write into the caller's loop
    /// state.
    /// </summary>
    static BridjField CreateField<T>(BridjObjectType<T> fieldType, ref FieldInitState state)
        where T : class
    {
        if (state.isMulti)
        {
            var lf = BridjField.List(fieldType, state.fieldName, state.singularName);
            state.other = lf.SingularField;
            return lf;
        }
        return BridjField.Create(fieldType, state.fieldName);
    }

    IEnumerable<BridjField> InitializeFields()
    {
        {
            // The two built-in fields come first, so they are present even when the JSON lists no
            // fields.
            yield return BridjField.Create("#id");
            yield return BridjField.Create("#ref");
        }

        foreach (var p in this.FieldsJson.EnumerateObject())
        {
            FieldInitState state;

            state.fieldName = p.Name;
            var v = p.Value;

            // An entry marked singularOf only confirms that the named list field declares this
            // entry as its singular, then is skipped, because the list field already produced the
            // singular field. Example: tags {multi:true, singular:"tag"} with tag
            // {singularOf:"tags"} passes; if tags said singular:"item", the build stops with a
            // fatal error.
            if (v.TryGetProperty("singularOf", out var sof))
            {
                var asn = this.FieldsJson.GetProperty(sof.GetString()).GetProperty("singular");
                if (asn.GetString() != state.fieldName)
                {
                    throw this.Output.ReportFatalError($"singularOf doesn't match between {state.fieldName} and {sof}", null);
                }
                    
                continue;
            }

            // A missing multi means a single field. singularName is used only when isMulti is
            // true.
            state.isMulti = v.TryGetProperty("multi", out var m) ? m.GetBoolean() : false;
            state.singularName = v.TryGetProperty("singular", out var sn) ? sn.GetString() : null;
            state.other = null;

            // A record field resolves its target definition through the defining resource and
            // needs a "by" string; GetProperty throws when "by" is absent.
            if (v.TryGetProperty("record", out var fr))
            {
                var def = this.DefiningResource.GetRecordDefinition(fr.GetString());
                var by = v.GetProperty("by");
                var vft = by.GetString();

                yield return CreateField(
                    BridjObjectType.Record(def, vft), ref state);
            }
            else
            {
                yield return CreateField(BridjObjectType.Value, ref state);
            }

            // Only CreateField sets this, and only for multi fields, so a singular field is
            // yielded right after its list field.
            if (state.other != null)
            {
                yield return state.other;
            }
        }
    }

    /// <summary>
    /// ToDictionary throws on duplicate names. A JSON entry named #id or #ref, or a singular that
    /// clashes with another field name, therefore fails on first access.
    /// </summary>
    protected Dictionary<string, BridjField> BridjFields => this.bridjFields ??= (
        this.InitializeFields().ToDictionary(f => f.Name));

    string IBridjRecordDefinition.NamePlural => this.RecordTypeName;

    protected virtual void SetValueField(BridjBuildContext context, InfoDataRow row, BridjField<BridjDataValue> field, JsonElement fieldDef, string recordKey, BridjDataValue value)
    {
        // The value overwrites anything already stored for that column in this row. Without a
        // column, the field is reported as a non-fatal error and the build continues.
        if (fieldDef.TryGetProperty("column", out var columnName))
        {
            var columnName1 = columnName.GetString();

            row.ColumnValues[columnName1] = value;

            return;
        }

        context.Output.ReportError(
            $"{this.RecordTypeName}: Can't process {field.Name} ({field.Type} / {fieldDef})"
        );
    }

    protected virtual void SetRecordField(BridjBuildContext context, InfoDataRow row, BridjField<BridjRecordValue> field, JsonElement fieldDef, string recordKey, BridjRecordValue value)
    {
        context.Output.ReportError(
            $"{this.RecordTypeName}: Can't process record-field {field.Name} ({field.Type} / {fieldDef})"
        );
    }

    protected virtual void SetValueListField(BridjBuildContext context, InfoDataRow row, BridjField.ListField<BridjDataValue> field, JsonElement fieldDef, string recordKey, List<BridjDataValue> values)
    {
        context.Output.ReportError(
            $"{this.RecordTypeName}: Can't process list-field {field.Name} ({field.Type} / {fieldDef})"
        );
    }

    protected virtual void SetRecordListField(BridjBuildContext context, InfoDataRow row, BridjField.ListField<BridjRecordValue> field, JsonElement fieldDef, string recordKey, List<BridjRecordValue> value)
    {
        context.Output.ReportError(
            $"{this.RecordTypeName}: Can't process record-list-field {field.Name} ({field.Type} / {fieldDef})"
        );
    }

    protected virtual void SetField(BridjBuildContext context, InfoDataRow row, BridjField field, JsonElement? fieldJson, string recordKey, BridjRecordValue record)
    {
        // The built-in #id and #ref have no entry in the JSON fields, so they arrive here without
        // a definition unless a subclass overrides this method.
        if (fieldJson == null)
        {
            throw context.Output.ReportFatalError(this.RecordTypeName + ": No json def for field " + field.Name);
        }

        JsonElement fieldDef = fieldJson.Value;

        switch (field)
        {
            case BridjField<BridjDataValue> vf:
                this.SetValueField(context, row, vf, fieldDef, recordKey, record.Get(vf));
                return;
            case BridjField<BridjRecordValue> rf:
                this.SetRecordField(context, row, rf, fieldDef, recordKey, record.Get(rf));
                return;
            case BridjField.ListField<BridjDataValue> lvf:
                this.SetValueListField(context, row, lvf, fieldDef, recordKey, record.Get(lvf));
                return;
            case BridjField.ListField<BridjRecordValue> lrf:
                this.SetRecordListField(context, row, lrf, fieldDef, recordKey, record.Get(lrf));
                return;
        }

        context.Output.ReportError(
            $"{this.RecordTypeName}: Can't process unknown-type-field {field.Name} ({field.Type} / {fieldDef})"
        );
    }

    public BridjField GetField(BridjExpressionContext context, string fieldName)
    {
        // Throws KeyNotFoundException for an unknown name. BuildRecord reports a fatal error for
        // the same case instead.
        return this.BridjFields[fieldName];
    }

    public virtual InfoDataRow CreateRow(BridjBuildContext context, string recordKey)
    {
        var row = new InfoDataRow(this);

        // The row joins Rows before any field is set, so a later error thrown while setting fields
        // leaves a partly filled row in the table.
        this.Rows.Add(row);

        return row;
    }

    public virtual void BuildRecord(BridjBuildContext context, bool isTopLevel, string recordKey, BridjRecordValue recordValue)
    {
        var row = this.CreateRow(context, recordKey);

        // Only the fields the record actually carries are set; defined fields it omits leave their
        // columns untouched.
        foreach (var fieldName in recordValue.FieldNames)
        {
            if (this.BridjFields.TryGetValue(fieldName, out var field) == false)
            {
                throw context.Output.ReportFatalError(this.RecordTypeName + ": No such field " + fieldName);
            }

            var jsonInit = this.FieldsJson.TryGetProperty(fieldName, out var fieldJson) ? fieldJson : default(JsonElement?);
            this.SetField(context, row, field, jsonInit, recordKey, recordValue);
        }
    }

    public virtual void BuildFinished(BridjBuilder builder)
    {
    }

    /// <summary>
    /// Scratch state for one JSON entry in InitializeFields. other is cleared for each entry before
    /// CreateField may set it.
    /// </summary>
    struct FieldInitState
    {
        public bool isMulti;
        public string fieldName;
        public string singularName;
        public BridjField other;
    }

    public override bool UpdateMatchedValues => true;
}
