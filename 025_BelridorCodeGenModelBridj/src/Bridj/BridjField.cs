/*
 * Describes named, typed record fields and how a JSON value becomes an expression stored in a
 * record's ValueExpressions under the field name. A field parses through its object type's
 * FromJson, then the virtual SetValue stores the result. A list field can expose a singular alias
 * whose SetValue wraps one expression in a one-element list stored under the list's name. The
 * untyped factories use the Value object type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace Belridor.CodeGen.ModelBridj.Bridj
{
    public abstract record BridjField(BridjObjectType Type, string Name)
    {
        public static BridjField<T> Create<T>(BridjObjectType<T> type, string name) where T : class
            => new(type, name);

        /// <summary>
        /// The explicit cast throws InvalidCastException at runtime if BridjObjectType.Value is not
        /// a BridjObjectType&lt;BridjDataValue&gt;.
        /// </summary>
        public static BridjField<BridjDataValue> Create(string name)
            => Create((BridjObjectType<BridjDataValue>)BridjObjectType.Value, name);

        public static ListField<TEntry> List<TEntry>(BridjObjectType<TEntry> entryType, string name, string? singularName = null)
            where TEntry : class
            => new(entryType, name, singularName);

        public static ListField<BridjDataValue> List(string name, string? singularName = null)
            => List((BridjObjectType<BridjDataValue>)BridjObjectType.Value, name, singularName);

        public abstract void SetFromJson(BridjRecordContents record, BridjExpressionContext context, JsonElement value);

        public abstract BridjField CloneField();

        /// <summary>
        /// The field's own type is EntryType.ListType(), so its stored expression describes a
        /// List&lt;TEntry&gt; rather than a single entry.
        /// </summary>
        public record ListField<TEntry>(BridjObjectType<TEntry> EntryType, string Name, string? SingularName = null) : BridjField<List<TEntry>>(EntryType.ListType(), Name) where TEntry : class
        {
            private SingularField<TEntry>? singular;

            /// <summary>
            /// The alias is built on first read and cached, and it stays null when no SingularName
            /// was given.
            /// </summary>
            public SingularField<TEntry>? SingularField
            {
                get
                {
                    if (SingularName is not null)
                        singular ??= new(SingularName, this);
                    return singular;
                }
            }

            // The cached alias points back at this field, so it is left out of equality, hashing and printing.
            public virtual bool Equals(ListField<TEntry>? other)
                => base.Equals(other) && EqualityComparer<BridjObjectType<TEntry>>.Default.Equals(EntryType, other!.EntryType) && SingularName == other.SingularName;

            public override int GetHashCode() => HashCode.Combine(base.GetHashCode(), EntryType, SingularName);

            protected override bool PrintMembers(StringBuilder builder)
            {
                if (base.PrintMembers(builder))
                    builder.Append(", ");
                builder.Append("EntryType = ").Append(EntryType).Append(", SingularName = ").Append(SingularName);
                return true;
            }

            public override ListField<TEntry> CloneField() => new(this);
        }

        public record SingularField<TEntry>(string Name, ListField<TEntry> ListField) : BridjField<TEntry>(ListField.EntryType, Name) where TEntry : class
        {
            /// <summary>
            /// Writing through the alias replaces the whole list: setting "x" under the singular
            /// name stores a one-element list under ListField.Name and overwrites any earlier value
            /// there.
            /// </summary>
            public override void SetValue(BridjRecordContents record, BridjExpressionBase<TEntry> expr)
            {
                ListField.SetValue(record, new BridjExpressionBase.ListExpression<TEntry>([expr]));
            }

            public override SingularField<TEntry> CloneField() => new(this);
        }
    }

    public record BridjField<T>(BridjObjectType<T> Type, string Name) : BridjField(Type, Name) where T : class
    {
        /// <summary>
        /// The cast always succeeds, because the only value handed to the base is the
        /// BridjObjectType&lt;T&gt; constructor argument.
        /// </summary>
        public new BridjObjectType<T> Type => (BridjObjectType<T>)base.Type;

        public virtual BridjExpressionBase<T> GetValueFromJson(BridjExpressionContext context, JsonElement value)
            => Type.FromJson(context, value);

        public virtual void SetValue(BridjRecordContents record, BridjExpressionBase<T> expr)
        {
            // A second set for the same name overwrites the first expression.
            record.ValueExpressions[Name] = expr;
        }

        public override void SetFromJson(BridjRecordContents record, BridjExpressionContext context, JsonElement value)
        {
            // Routing through the virtual SetValue lets a SingularField redirect the parsed value
            // to its list.
            this.SetValue(record, this.GetValueFromJson(context, value));
        }

        public override BridjField<T> CloneField() => new(this);
    }
}
