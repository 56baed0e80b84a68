/*
 * Assigns numeric ids to the records of one record type and writes their rows, join rows and
 * nested records. BuildRecord first reads #id or #ref through ProcessIdValue and SetIdValue, which
 * store the id in the shared context and fail on a conflicting fixed id. Reference records stop
 * there, while top-level records are remembered. When building ends, BuildFinished gives each
 * remembered record that still lacks a fixed id an automatic id above the largest id seen. Fields
 * with a join definition become rows in another table, and record fields are built as nested
 * records through the build context.
 */
using Belridor.CodeGen.ModelBridj.Bridj;
using Belridor.CodeGen.ModelBridj.Schema;
using Belridor.CodeGen.ModelBridj.Sql;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Integration
{
    public class InfoObjectTable : InfoObjectTableBase
    {
        /// <summary>
        /// Holds (resource prefix, record key) pairs for the top-level non-reference records built
        /// here; BuildFinished walks them to assign automatic ids.
        /// </summary>
        private List<(string, string)> BuiltRecordIdents { get; } = new();

        /// <summary>
        /// This represents the object #id field.
        /// </summary>
        public BridjField<BridjDataValue> IdField { get; } = BridjField.Create("#id");

        /// <summary>
        /// This represents the object #ref field.
        /// </summary>
        public BridjField<BridjDataValue> RefField { get; } = BridjField.Create("#ref");

        public InfoObjectTable(InfoDataContext context, BridjResourceBase definingResource, SchemaTable schemaTable, string recordTypeName, JsonElement definition)
            : base(context, definingResource, schemaTable, recordTypeName, definition)
        {
        }

        /// <summary>
        /// Holds the largest id passed to SetIdValue, counting references and rejected ids too.
        /// Automatic ids start one above it: with constants 3 and 7 seen, the next automatic ids
        /// are 8, then 9.
        /// </summary>
        public long MaxIdValue { get; private set; } = 0;

        /// <summary>
        /// Used only to label error messages.
        /// </summary>
        private string GetIdent(string prefix, string key)
        {
            return prefix + RecordTypeName + "." + key;
        }

        /// <summary>
        /// MaxIdValue is raised before any conflict check. An existing assignment whose type is
        /// anything other than Cached wins: the same id returns without change, and a different id
        /// is a fatal error. If there is no existing assignment, or only a Cached one, the new id
        /// and type are stored.
        /// </summary>
        public void SetIdValue(string prefix, string key, long idValue, IdAssignmentType assignmentType)
        {
            if (idValue > MaxIdValue)
            {
                MaxIdValue = idValue;
            }

            var ident = GetIdent(prefix, key);
            if (Context.TryGetRecordAssignment(prefix, RecordTypeName, key, out var existing))
            {
                if (existing.AssignmentType != IdAssignmentType.Cached)
                {
                    if (existing.IdValue != idValue)
                    {
                        throw Context.Output.ReportFatalError($"{ident}: mismatched ids {idValue} vs {existing.IdValue}");
                    }
                    return;
                }
            }
            Context.SetRecordId(prefix, RecordTypeName, key, idValue, assignmentType);
        }

        /// <summary>
        /// A record with a Cached assignment keeps that id and is re-marked Auto. A record with
        /// no assignment gets MaxIdValue + 1, and SetIdValue then raises MaxIdValue, so successive
        /// automatic ids are distinct: with a maximum of 7 and two unassigned records, they get 8
        /// and 9.
        /// </summary>
        public override void BuildFinished(BridjBuilder builder)
        {
            builder.Output.ReportDiagnosticInfo($"Finalizing {RecordTypeName}...");
            foreach (var item in BuiltRecordIdents)
            {
                if (Context.TryGetRecordAssignment(item.Item1, RecordTypeName, item.Item2, out var existing))
                {
                    if (existing.AssignmentType == IdAssignmentType.Cached)
                    {
                        Context.SetRecordAssignment(existing with { AssignmentType = IdAssignmentType.Auto });
                    }
                }
                else
                {
                    SetIdValue(item.Item1, item.Item2, MaxIdValue + 1, IdAssignmentType.Auto);
                }
            }
        }

        /// <summary>
        /// #id and #ref are mutually exclusive, and a #ref value is used as the id. With neither
        /// present, nothing is recorded here. Only constant values are accepted, converted with
        /// Convert.ToInt64. Any other expression is fatal.
        /// </summary>
        private void ProcessIdValue(string prefix, string key, BridjRecordValue record, out bool isReference)
        {
            var found = record.TryGet(IdField, out var value);
            isReference = record.TryGet(RefField, out var refValue);
            if (isReference)
            {
                if (found)
                {
                    throw Context.Output.ReportFatalError($"{GetIdent(prefix, key)}: can't specify both #id and #ref");
                }
                found = true;
                value = refValue;
            }

            if (!found)
            {
                return;
            }

            if (value is BridjDataValue.ConstantValue constant)
            {
                SetIdValue(prefix, key, Convert.ToInt64(constant.Value.RawValue), isReference ? IdAssignmentType.Ref : IdAssignmentType.Specified);
                return;
            }

            throw Context.Output.ReportFatalError($"{GetIdent(prefix, key)}: Illegal #id/#ref expression");
        }

        public override void BuildRecord(BridjBuildContext context, bool isTopLevel, string recordKey, BridjRecordValue record)
        {
            ProcessIdValue(context.ResourcePrefix, recordKey, record, out var isReference);
            // A reference record creates no row; it only pins the id for its key.
            if (isReference)
            {
                return;
            }

            // Nested records are not remembered, so BuildFinished never gives them an automatic
            // id.
            if (isTopLevel)
            {
                BuiltRecordIdents.Add((context.ResourcePrefix, recordKey));
            }

            base.BuildRecord(context, isTopLevel, recordKey, record);
        }

        protected override void SetField(BridjBuildContext context, InfoDataRow row, BridjField field, JsonElement? fieldJson, string recordKey, BridjRecordValue record)
        {
            // #id and #ref are consumed by ProcessIdValue and are never written as columns.
            if (field.Name.StartsWith('#'))
            {
                return;
            }
            base.SetField(context, row, field, fieldJson, recordKey, record);
        }

        /// <summary>
        /// Each non-null value becomes one join-table row: the key column references the owning
        /// record, the value column holds the value, and the optional ordinal and sort columns both
        /// get a position index. The index counts only non-null values, so [a, null, b] gives
        /// indexes 0 and 1. A missing join table, or one that is not an InfoDataTable, is fatal.
        /// </summary>
        protected void SetShortJoinField(BridjBuildContext context, InfoDataRow row, string fieldName, JsonElement joinDef, string recordKey, List<BridjDataValue> values)
        {
            var tableKey = InfoNameTranslation.GetTableKey(joinDef, out _);
            if (!Context.DataTables.TryGetValue(tableKey, out var table) || table is not InfoDataTable joinTable)
            {
                throw context.Output.ReportFatalError($"{RecordTypeName}.{fieldName}: Join table {tableKey.Item2} not found in {tableKey.Item1}");
            }

            // "key" and "column" are required in the join definition, because GetProperty throws
            // when a property is absent; ordinalColumn and sortColumn are optional.
            var keyCol = joinDef.GetProperty("key").GetString();
            var column = joinDef.GetProperty("column").GetString();
            var ordinalColumn = joinDef.TryGetProperty("ordinalColumn", out var ordinalProp) ? ordinalProp.GetString() : null;
            var sortColumn = joinDef.TryGetProperty("sortColumn", out var sortProp) ? sortProp.GetString() : null;
            var index = 0;

            foreach (var value in values)
            {
                if (value is BridjDataValue.ConstantValue constant && constant.Value.IsNull)
                {
                    continue;
                }
                var recordRef = BridjDataValue.Reference(context.ResourcePrefix, RecordTypeName, recordKey);
                var nullSql = BridjDataValue.Constant((SqlValue)index++);

                InfoDataRow joinRow = new InfoDataRow(joinTable);
                joinTable.Rows.Add(joinRow);

                joinRow.ColumnValues[keyCol] = recordRef;
                joinRow.ColumnValues[column] = value;
                if (ordinalColumn != null)
                {
                    joinRow.ColumnValues[ordinalColumn] = nullSql;
                }
                if (sortColumn != null)
                {
                    joinRow.ColumnValues[sortColumn] = nullSql;
                }
            }
        }

        protected override void SetValueField(BridjBuildContext context, InfoDataRow row, BridjField<BridjDataValue> field, JsonElement fieldDef, string recordKey, BridjDataValue value)
        {
            // A single value with a join definition is handled as a one-element list.
            if (fieldDef.TryGetProperty("join", out var join))
            {
                SetShortJoinField(context, row, field.Name, join, recordKey, [value]);
                return;
            }
            base.SetValueField(context, row, field, fieldDef, recordKey, value);
        }

        protected override void SetValueListField(BridjBuildContext context, InfoDataRow row, BridjField.ListField<BridjDataValue> field, JsonElement fieldDef, string recordKey, List<BridjDataValue> values)
        {
            // List value fields always go through a join table, so their definition must contain
            // "join".
            SetShortJoinField(context, row, field.Name, fieldDef.GetProperty("join"), recordKey, values);
        }

        protected void SetNestedRecordField(BridjBuildContext context, InfoDataRow row, string fieldName, BridjObjectType<BridjRecordValue> fieldType, JsonElement fieldDef, string recordKey, List<BridjRecordValue> nestedRecords)
        {
            // Null entries are dropped, and if none remain nothing is built. The cast requires a
            // record object type and throws otherwise. The records are built as non-top-level.
            nestedRecords = nestedRecords.Where(v => v != null).ToList();
            if (nestedRecords.Count == 0)
            {
                return;
            }
            var recordType = (BridjObjectType.RecordObjectType)fieldType;
            context.BuildRecords(recordType.Definition, false, nestedRecords);
        }

        protected override void SetRecordField(BridjBuildContext context, InfoDataRow row, BridjField<BridjRecordValue> field, JsonElement fieldDef, string recordKey, BridjRecordValue value)
        {
            SetNestedRecordField(context, row, field.Name, field.Type, fieldDef, recordKey, [value]);
        }


        protected override void SetRecordListField(BridjBuildContext context, InfoDataRow row, BridjField.ListField<BridjRecordValue> field, JsonElement fieldDef, string recordKey, List<BridjRecordValue> value)
        {
            SetNestedRecordField(context, row, field.Name, field.EntryType, fieldDef, recordKey, value);
        }

        public override InfoDataRow CreateRow(BridjBuildContext context, string recordKey)
        {
            // The primary key column holds a reference to this record's prefix, type and key, the
            // same triple that SetIdValue stores ids under, rather than a literal number.
            var row = base.CreateRow(context, recordKey);
            row.ColumnValues[SchemaTable.PkeyColumn.Name] = BridjDataValue.Reference(context.ResourcePrefix, RecordTypeName, recordKey);
            return row;
        }

        public override bool UpdateMatchedValues => true;

    }
}
