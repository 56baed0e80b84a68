/*
 * Feeds an in-memory array of mock rows to code written against DbDataReader and
 * IBelridorDataReader. The constructor materializes the rows, and a nullable index into them is the
 * only state that changes. Read and NextResult advance that index, and every name-based getter
 * finds its field in the row the index points at through GetActualValue. The typed getters then
 * convert that object with Convert: the nullable variants return null for a null value, and the
 * others get whatever Convert produces for null. Ordinal-based members throw
 * NotSupportedException. A separate extension class maps SqlDbType values to DbType.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    /// <summary>
    /// This reader mocks the DbDataReader. This way we can use the Mock db rather than hitting the actual db.
    /// The current implementation is a very minimum set of methods to support the usage of the mock.
    /// </summary>
    public class MockBelridorDataReader : DbDataReader, IBelridorDataReader
    {
        #region Member Fields
        /// <summary>
        /// This is the set of rows after doing the specified select
        /// </summary>
        readonly IMockDBTableRow[] rows;
        /// <summary>
        /// This is the index to the current row
        /// </summary>
        int? currentRowIndex = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs our mock reader from a set of table rows
        /// </summary>
        /// <param name="rows">The rows we are reading</param>
        public MockBelridorDataReader(IEnumerable<IMockDBTableRow> rows) 
        {
            // The sequence is enumerated once into an array, so later changes to the source
            // sequence do not change which rows this reader walks. A null argument stays null,
            // which makes HasRows false, IsClosed true and Read return false.
            this.rows = rows != null ? rows.ToArray() : null;
        }
        #endregion

        /// <summary>
        /// Ordinal access throws, as do all the ordinal-based typed getters below, so callers must
        /// use the name-based members.
        /// </summary>
        public override object this[int ordinal] {
            get {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Unlike a real reader, a missing column or a call before the first Read yields null here
        /// rather than an exception or DBNull.Value.
        /// </summary>
        public override object this[string name] {
            get { return GetActualValue(name); }
        }

        public override bool IsClosed {
            // Closed when there are no rows, or once the index has reached the last row. With 3
            // rows, before any Read the index is null and the reader is open; Read moves it to 0,
            // then 1, then 2; at 2 the test 2 < 2 fails, so IsClosed turns true while row 2 is
            // still current and readable.
            get { return rows == null || rows.Length == 0 || (currentRowIndex != null && !(currentRowIndex < (rows.Length - 1))); }
        }

        public override bool HasRows {
            get { return rows != null && rows.Length > 0; }
        }

        public override int FieldCount {
            // Before the first Read there is no current row, so this reports 0; afterwards it
            // counts the current row's fields, which may differ from row to row.
            get { return currentRowIndex == null ? 0 : rows[currentRowIndex.Value].Fields.Count(); }
        }

        public override int RecordsAffected {
            get {
                // -1 is the ADO.NET value for a statement that changed no rows, which matches a
                // read-only result.
                return -1;
            }
        }

        /// <summary>
        /// 0 until the first Read positions the reader, then 1 for every later row.
        /// </summary>
        public override int Depth { get { return currentRowIndex == null ? 0 : 1; } }

        #region Public Properties
        public string Name { get; private set; }
        #endregion

        public override void Close() {
            // Moving the index to rows.Length makes IsClosed true, so any later Read returns
            // false. With null rows there is nothing to move, and the reader already reports
            // closed.
            if (rows != null)
                currentRowIndex = rows.Length;
        }

        public override bool GetBoolean(int ordinal) {
            throw new NotSupportedException();
        }

        public override byte GetByte(int ordinal) {
            throw new NotSupportedException();
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) {
            throw new NotSupportedException();
        }

        public override char GetChar(int ordinal) {
            throw new NotSupportedException();
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) {
            throw new NotSupportedException();
        }

        public override string GetDataTypeName(int ordinal) {
            throw new NotSupportedException();
        }

        public override DateTime GetDateTime(int ordinal) {
            throw new NotSupportedException();
        }

        public override decimal GetDecimal(int ordinal) {
            throw new NotSupportedException();
        }

        public override double GetDouble(int ordinal) {
            throw new NotSupportedException();
        }

        public override System.Collections.IEnumerator GetEnumerator() {
            throw new NotSupportedException();
        }

        public override Type GetFieldType(int ordinal) {
            throw new NotSupportedException();
        }

        public override float GetFloat(int ordinal) {
            throw new NotSupportedException();
        }

        public override Guid GetGuid(int ordinal) {
            throw new NotSupportedException();
        }

        public override short GetInt16(int ordinal) {
            throw new NotSupportedException();
        }

        public override int GetInt32(int ordinal) {
            throw new NotSupportedException();
        }

        public override long GetInt64(int ordinal) {
            throw new NotSupportedException();
        }

        public override string GetName(int ordinal) {
            throw new NotSupportedException();
        }

        public override int GetOrdinal(string name) {
            throw new NotSupportedException();
        }

        public override DataTable GetSchemaTable() {
            throw new NotSupportedException();
        }

        public override string GetString(int ordinal) {
            throw new NotSupportedException();
        }

        public override object GetValue(int ordinal) {
            throw new NotSupportedException();
        }

        public override int GetValues(object[] values) {
            throw new NotSupportedException();
        }

        public override bool IsDBNull(int ordinal) {
            throw new NotSupportedException();
        }

        #region IBelridorDataReader Members
        /// <summary>
        /// Determines if a column exists in the datareader table result.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <returns></returns>
        public bool ColumnExists(string columnName) {
            IMockDBTableField f;
            // Only the current row is checked, so a column can exist in one row and be absent from
            // another. Before the first Read this is always false.
            return currentRowIndex != null && rows[currentRowIndex.Value].TryGetFieldByName(columnName, out f);
        }

        public object GetActualValue(string fieldName) {
            IMockDBTableField f;
            
            // A null result means any of three things: there is no current row, the field is
            // absent, or the field holds null. Use ColumnExists to tell them apart.
            if (currentRowIndex != null && rows[currentRowIndex.Value].TryGetFieldByName(fieldName, out f))
                    return f.FieldValue;

            return null;
        }

        public byte[] GetBinary(string fieldName) {
            // A direct cast, so a null or missing field returns null, and a stored value of any
            // other type throws InvalidCastException.
            return (byte[])GetActualValue(fieldName);
        }

        public bool GetBool(string fieldName) {
            // Convert.ToBoolean turns null into false, so a missing field reads as false. Numbers
            // convert as nonzero means true, and strings such as "True" are parsed.
            return Convert.ToBoolean(GetActualValue(fieldName));
        }

        public byte GetByte(string fieldName) {
            return Convert.ToByte(GetActualValue(fieldName));
        }

        public DateTime? GetDateTime(string fieldName) {
            object o = GetActualValue(fieldName);
            // Only the nullable getters map null to null. GetNotNullDateTime below passes null
            // straight to Convert and gets DateTime.MinValue.
            return o == null ? (DateTime?)null : Convert.ToDateTime(o);
        }

        public double GetDouble(string fieldName) {
            return Convert.ToDouble(GetActualValue(fieldName));
        }

        public string GetFieldName(int inedx) {
            throw new NotSupportedException();
        }

        public int GetFieldOrdinal(string fieldName) {
            throw new NotSupportedException();
        }

        public float? GetFloat(string fieldName) {
            object o = GetActualValue(fieldName);
            return o == null ? (float?)null : Convert.ToSingle(o);
        }

        public Guid GetGuid(string fieldName) {
            object o = GetActualValue(fieldName);
            if (o == null)
                throw new DatabaseException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.NullCannotBeConvertedToSystemType, Belridor.Gulliver.Infrastructure.ExceptionFramework.ExceptionSeverity.Error, fieldName);
            // A direct unboxing, so the field must hold a Guid. A string form of a Guid throws
            // InvalidCastException here rather than being parsed.
            return (Guid)o;
        }

        public short? GetInt16(string fieldName) {
            object o = GetActualValue(fieldName);
            return o == null ? (short?)null : Convert.ToInt16(o);
        }

        public int? GetInt32(string fieldName) {
            object o = GetActualValue(fieldName);
            // Convert rounds fractional values to the nearest even number: 2.5 becomes 2 and 3.5
            // becomes 4. A value outside the Int32 range throws OverflowException.
            return o == null ? (int?)null : Convert.ToInt32(o);
        }

        public long? GetInt64(string fieldName) {
            object o = GetActualValue(fieldName);
            return o == null ? (long?)null : Convert.ToInt64(o);
        }

        public DateTime GetNotNullDateTime(string fieldName) {
            return Convert.ToDateTime(GetActualValue(fieldName));
        }

        public short GetNotNullInt16(string fieldName) {
            // A missing or null field yields 0, not an exception. A value that does not fit, such
            // as 40000, throws OverflowException.
            return Convert.ToInt16(GetActualValue(fieldName));
        }

        public int GetNotNullInt32(string fieldName) {
            return Convert.ToInt32(GetActualValue(fieldName));
        }

        public long GetNotNullInt64(string fieldName) {
            return Convert.ToInt64(GetActualValue(fieldName));
        }

        public string GetNotNullString(string fieldName) {
            // For a missing or null field this gives an empty string, whereas
            // GetStringIfFieldNameExists returns null.
            return Convert.ToString(GetActualValue(fieldName));
        }

        public ushort GetNotNullUInt16(string fieldName) {
            return Convert.ToUInt16(GetActualValue(fieldName));
        }

        public uint GetNotNullUInt32(string fieldName) {
            return Convert.ToUInt32(GetActualValue(fieldName));
        }

        public ulong GetNotNullUInt64(string fieldName) {
            return Convert.ToUInt64(GetActualValue(fieldName));
        }

        public bool? GetNullableBool(string fieldName) {
            object o = GetActualValue(fieldName);
            return o == null ? (bool?)null : Convert.ToBoolean(o);
        }

        public byte? GetNullableByte(string fieldName) {
            object o = GetActualValue(fieldName);
            return o == null ? (byte?)null : Convert.ToByte(o);
        }

        public Guid? GetNullableGuid(string fieldName, bool returnEmptyWhenNull) {
            object o = GetActualValue(fieldName);
            if (o == null) {
                // The flag decides whether callers see Guid.Empty or null for a missing or null
                // field. Non-null values are unboxed exactly as in GetGuid.
                if (returnEmptyWhenNull)
                    return Guid.Empty;
                else
                    return null;
            }
            else
                return (Guid)o;
        }

        public ObjectType GetObjectType(string fieldName) {
            // The value goes through Convert.ToInt32 and is then cast, so a missing field becomes
            // the ObjectType for 0, and a non-numeric string throws FormatException.
            return (ObjectType)Convert.ToInt32(GetActualValue(fieldName));
        }

        public int GetRecordCount() {
            // Counts every row the reader was built from, regardless of how many Read has already
            // passed.
            return rows == null ? 0 : rows.Length;
        }

        public sbyte GetSByte(string fieldName) {
            return Convert.ToSByte(GetActualValue(fieldName));
        }

        public string GetString(string fieldName) {
            return Convert.ToString(GetActualValue(fieldName));
        }

        public string GetStringIfFieldNameExists(string fieldName) {
            object o = GetActualValue(fieldName);
            return o == null ? null : Convert.ToString(o);
        }

        public ushort? GetUInt16(string fieldName) {
            object o = GetActualValue(fieldName);
            return o == null ? (ushort?)null : Convert.ToUInt16(o);
        }

        public uint? GetUInt32(string fieldName) {
            object o = GetActualValue(fieldName);
            return o == null ? (uint?)null : Convert.ToUInt32(o);
        }

        public ulong? GetUInt64(string fieldName) {
            object o = GetActualValue(fieldName);
            return o == null ? (ulong?)null : Convert.ToUInt64(o);
        }

        public bool IsNull(string columnName) {
            return GetActualValue(columnName) == null;
        }

        public DataTable LoadDataTable(string tableName) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads the next record set from the database based on our rows.
        /// </summary>
        /// <returns>True if there is another record set in the database</returns>
        public override bool NextResult() {
            // Each row is treated as its own result, so NextResult advances one row exactly as
            // Read does. Calling both skips rows.
            return Read();
        }

        public override bool Read() {
            if (IsClosed)
                return false;

            // The first call selects row 0 and each later call moves one row on. Read therefore
            // returns true once per row, and the next call finds IsClosed true and returns false.
            if (currentRowIndex == null)
                currentRowIndex = 0;
            else
                currentRowIndex++;

            return true;
        }
        #endregion
    }

    public static class SqlDbTypeExtensions
    {
        /// <summary>
        /// Each SqlDbType case is mapped by hand to its DbType counterpart. Money and SmallMoney
        /// map to Decimal, and Float maps to Double.
        /// </summary>
        public static DbType ToDbType(this SqlDbType sqlDbType) {
            // Starts as null so that any value with no case, for example SqlDbType.Image, falls
            // through to the exception below instead of returning a default DbType.
            DbType? result = null;
            switch (sqlDbType) {
                case SqlDbType.BigInt:
                    result = DbType.Int64;
                    break;
                case SqlDbType.VarBinary:
                    result = DbType.Binary;
                    break;
                case SqlDbType.Bit:
                    result = DbType.Boolean;
                    break;
                case SqlDbType.Char:
                    result = DbType.AnsiStringFixedLength;
                    break;
                case SqlDbType.Date:
                    result = DbType.Date;
                    break;
                case SqlDbType.DateTime:
                    result = DbType.DateTime;
                    break;
                case SqlDbType.DateTime2:
                    result = DbType.DateTime2;
                    break;
                case SqlDbType.DateTimeOffset:
                    result = DbType.DateTimeOffset;
                    break;
                case SqlDbType.Decimal:
                    result = DbType.Decimal;
                    break;
                case SqlDbType.Float:
                    result = DbType.Double;
                    break;
                case SqlDbType.Binary:
                    result = DbType.Binary;
                    break;
                case SqlDbType.Int:
                    result = DbType.Int32;
                    break;
                case SqlDbType.Money:
                    result = DbType.Decimal;
                    break;
                case SqlDbType.NChar:
                    result = DbType.StringFixedLength;
                    break;
                case SqlDbType.NText:
                    result = DbType.String;
                    break;
                case SqlDbType.NVarChar:
                    result = DbType.String;
                    break;
                case SqlDbType.Real:
                    result = DbType.Single;
                    break;
                // SQL Server timestamp (rowversion) values are binary, so they map to Binary
                // rather than to a date type.
                case SqlDbType.Timestamp:
                    result = DbType.Binary;
                    break;
                case SqlDbType.SmallInt:
                    result = DbType.Int16;
                    break;
                case SqlDbType.SmallMoney:
                    result = DbType.Decimal;
                    break;
                case SqlDbType.Variant:
                    result = DbType.Object;
                    break;
                case SqlDbType.Text:
                    result = DbType.String;
                    break;
                case SqlDbType.Time:
                    result = DbType.Time;
                    break;
                case SqlDbType.TinyInt:
                    result = DbType.Byte;
                    break;
                case SqlDbType.UniqueIdentifier:
                    result = DbType.Guid;
                    break;
                case SqlDbType.VarChar:
                    result = DbType.AnsiString;
                    break;
                case SqlDbType.Xml:
                    result = DbType.Xml;
                    break;
            }

            if (result != null)
                return result.Value;

            // Reports the SqlDbType value that had no case, so an unmapped type used in a test
            // fails with a clear message.
            throw new InvalidOperationException(string.Format("{0} value \"{1}\" does not have a mapping to a {2} value", "SqlDbType", sqlDbType, "DbType"));
        }
    }
}
