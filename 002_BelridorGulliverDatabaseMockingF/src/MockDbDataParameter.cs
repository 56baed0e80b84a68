/*
 * Fake parameter that keeps every setting the caller gives it and upper-cases its name, so name
 * matching elsewhere in the framework does not depend on the caller's casing.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDbDataParameter : DbParameter, IDbDataParameter
    {
        private string? parameterName;

        public MockDbDataParameter() { }
        public MockDbDataParameter(string parameterName, object? value)
        {
            ParameterName = parameterName;
            Value = value;
        }
        public MockDbDataParameter(string parameterName, DbType dbType)
        {
            ParameterName = parameterName;
            DbType = dbType;
        }
        public MockDbDataParameter(string parameterName, DbType dbType, int size)
        {
            ParameterName = parameterName;
            DbType = dbType;
            Size = size;
        }

        public override byte Precision { get; set; }
        public override byte Scale { get; set; }
        public override int Size { get; set; }
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName
        {
            get => parameterName ?? "";
            [param: AllowNull]
            set => parameterName = value?.ToUpperInvariant();
        }
        /// <summary>
        /// AllowNull lets callers assign null here, even though the property's type is non-nullable
        /// string.
        /// </summary>
        public override string SourceColumn { get; [param: AllowNull]set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        /// <summary>
        /// May be null; an insert info copies whatever value is stored here into the new row's
        /// field.
        /// </summary>
        public override object? Value { get; set; }

        public override void ResetDbType() => throw new System.NotImplementedException();
    }
}
