/*
 * Reads the fields of the current row of an ADO.NET reader by name. Each getter looks the field up
 * through GetActualValue, so an unknown name (IndexOutOfRangeException) goes through
 * WrapDBException. Nullable getters turn DBNull into null; the others throw DataException for it.
 * Unsigned values go through DBTypeConversion, which undoes the signed storage of uint and ulong.
 * The database-specific readers supply the bool and Guid getters.
 */
using System;
using System.Data;
using System.Globalization;

namespace Belridor.PCDesigner.DatabaseAccessServices
{
    public abstract class BelridorDataReaderBase : IBelridorDataReader
    {
        /// <summary>
        /// Name stays null here, so a wrapped error reads "Data reader : message" with nothing
        /// between "reader" and the colon.
        /// </summary>
        protected BelridorDataReaderBase(IDataReader dataReader)
            : this(dataReader, null)
        {
        }

        protected BelridorDataReaderBase(IDataReader dataReader, string name)
        {
            // No null check is made: with a null reader, Read, NextResult and the getters throw
            // NullReferenceException, while Close and Dispose do nothing.
            DataReader = dataReader;
            Name = name;
        }

        /// <summary>The wrapped reader; a derived reader may replace it, e.g. after re-running its command.</summary>
        protected IDataReader DataReader { get; set; }

        /// <summary>Names the source of the rows (a procedure or a file) in error messages.</summary>
        public string Name { get; }

        public virtual bool Read() => DataReader.Read();

        public virtual bool NextResult() => DataReader.NextResult();

        /// <summary>
        /// Close is not virtual, and the null-conditional makes it a no-op after Dispose has
        /// cleared the reader.
        /// </summary>
        public void Close() => DataReader?.Close();

        public virtual void Dispose()
        {
            DataReader?.Dispose();
            // Clearing the reference makes a second Dispose harmless, but any getter called
            // afterwards throws an unwrapped NullReferenceException.
            DataReader = null;
        }

        /// <summary>
        /// The original exception is kept as the inner exception; for example, Name "X" and message
        /// "Y" give the message "Data reader X: Y". A derived reader may override this to change
        /// the wrapping.
        /// </summary>
        protected virtual Exception WrapDBException(Exception ex)
        {
            return new DataException($"Data reader {Name}: {ex.Message}", ex);
        }

        public object GetActualValue(string fieldName)
        {
            try
            {
                // A null field comes back as DBNull.Value, not null, which is what IsNull and
                // GetValueOrNull test for.
                return DataReader[fieldName];
            }
            catch (IndexOutOfRangeException ex)
            {
                // Only an unknown field name is wrapped; any other exception from the indexer
                // passes through unchanged.
                throw WrapDBException(ex);
            }
        }

        public bool ColumnExists(string columnName)
        {
            // Each call scans every column, matching names by ordinal comparison that ignores
            // case, so the cost grows with FieldCount per lookup.
            for (int index = 0; index < DataReader.FieldCount; index++)
            {
                if (string.Equals(DataReader.GetName(index), columnName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An unknown column does not give false here; it throws the wrapped DataException from
        /// GetActualValue.
        /// </summary>
        public bool IsNull(string columnName) => GetActualValue(columnName) == DBNull.Value;

        public string GetFieldName(int index) => DataReader.GetName(index);

        /// <summary>
        /// Reads the rest of the current result set into a new table of that name; the reader then
        /// stands on the next result set, as DataTable.Load leaves it.
        /// </summary>
        public DataTable LoadDataTable(string tableName)
        {
            DataTable table = new DataTable(tableName);
            // Load consumes the remaining rows of the current result set, so a caller must not
            // expect Read to return them afterwards.
            table.Load(DataReader);
            return table;
        }

        private object GetValueOrNull(string fieldName)
        {
            object value = GetActualValue(fieldName);
            // Turning DBNull into null lets every getter use one non-null pattern test or the ??
            // throw.
            return value == DBNull.Value ? null : value;
        }

        private object GetNotNullValue(string fieldName)
        {
            // This error is not built by WrapDBException, so its message names the field but not
            // the reader.
            return GetValueOrNull(fieldName) ?? throw new DataException("Database contains null value in field " + fieldName + ".");
        }

        public abstract bool GetBool(string fieldName);

        public abstract Guid GetGuid(string fieldName);

        public abstract Guid? GetNullableGuid(string fieldName, bool returnEmptyWhenNull = false);

        /// <summary>
        /// The pattern matches only non-null values; Convert.ToBoolean gives false for a stored 0
        /// and true for any other number.
        /// </summary>
        public bool? GetNullableBool(string fieldName) => GetValueOrNull(fieldName) is { } value ? Convert.ToBoolean(value) : null;

        /// <summary>
        /// An out-of-range value throws Convert's OverflowException, unwrapped; for example, a
        /// stored int 300 fails here.
        /// </summary>
        public byte GetByte(string fieldName) => Convert.ToByte(GetNotNullValue(fieldName));

        public byte? GetNullableByte(string fieldName) => GetValueOrNull(fieldName) is { } value ? Convert.ToByte(value) : null;

        public sbyte GetSByte(string fieldName) => Convert.ToSByte(GetNotNullValue(fieldName));

        public sbyte? GetNullableSByte(string fieldName) => GetValueOrNull(fieldName) is { } value ? Convert.ToSByte(value) : null;

        /// <summary>
        /// The invariant culture matters only for string fields; for example, "1.5" reads as 1.5
        /// whatever the current culture is.
        /// </summary>
        public double GetDouble(string fieldName) => Convert.ToDouble(GetNotNullValue(fieldName), CultureInfo.InvariantCulture);

        public double? GetNullableDouble(string fieldName) => GetValueOrNull(fieldName) is { } value ? Convert.ToDouble(value, CultureInfo.InvariantCulture) : null;

        /// <summary>
        /// Naming is not uniform: for float and the signed integers, the plain name is nullable and
        /// GetNotNull* throws, while byte, sbyte and double use GetNullable* for the nullable form.
        /// </summary>
        public float? GetFloat(string fieldName) => GetValueOrNull(fieldName) is { } value ? Convert.ToSingle(value, CultureInfo.InvariantCulture) : null;

        public float GetNotNullFloat(string fieldName) => Convert.ToSingle(GetNotNullValue(fieldName), CultureInfo.InvariantCulture);

        /// <summary>
        /// Convert rounds a fractional value to the nearest even number, so a stored 2.5 reads as
        /// 2.
        /// </summary>
        public short? GetInt16(string fieldName) => GetValueOrNull(fieldName) is { } value ? Convert.ToInt16(value) : null;

        public short GetNotNullInt16(string fieldName) => Convert.ToInt16(GetNotNullValue(fieldName));

        public int? GetInt32(string fieldName) => GetValueOrNull(fieldName) is { } value ? Convert.ToInt32(value) : null;

        public int GetNotNullInt32(string fieldName) => Convert.ToInt32(GetNotNullValue(fieldName));

        public long? GetInt64(string fieldName) => GetValueOrNull(fieldName) is { } value ? Convert.ToInt64(value) : null;

        public long GetNotNullInt64(string fieldName) => Convert.ToInt64(GetNotNullValue(fieldName));

        /// <summary>
        /// Null or the raw value goes to DBTypeConversion, which decides the result for each.
        /// </summary>
        public ushort? GetUInt16(string fieldName) => DBTypeConversion.GetUInt16FromDatabase(GetValueOrNull(fieldName));

        /// <summary>
        /// GetNotNullValue has already rejected null, and .Value unwraps what the conversion
        /// returns.
        /// </summary>
        public ushort GetNotNullUInt16(string fieldName) => DBTypeConversion.GetUInt16FromDatabase(GetNotNullValue(fieldName)).Value;

        public uint? GetUInt32(string fieldName) => DBTypeConversion.GetUInt32FromDatabase(GetValueOrNull(fieldName));

        public uint GetNotNullUInt32(string fieldName) => DBTypeConversion.GetUInt32FromDatabase(GetNotNullValue(fieldName)).Value;

        public ulong? GetUInt64(string fieldName) => DBTypeConversion.GetUInt64FromDatabase(GetValueOrNull(fieldName));

        public ulong GetNotNullUInt64(string fieldName) => DBTypeConversion.GetUInt64FromDatabase(GetNotNullValue(fieldName)).Value;

        public string GetString(string fieldName) => GetValueOrNull(fieldName) is { } value ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;

        public string GetNotNullString(string fieldName) => Convert.ToString(GetNotNullValue(fieldName), CultureInfo.InvariantCulture);

        /// <summary>
        /// The column check turns an absent column into null rather than a DataException; a present
        /// column holding null also gives null.
        /// </summary>
        public string GetStringIfFieldNameExists(string fieldName) => ColumnExists(fieldName) ? GetString(fieldName) : null;

        public DateTime? GetDateTime(string fieldName) => GetValueOrNull(fieldName) is { } value ? Convert.ToDateTime(value, CultureInfo.InvariantCulture) : null;

        public DateTime GetNotNullDateTime(string fieldName) => Convert.ToDateTime(GetNotNullValue(fieldName), CultureInfo.InvariantCulture);

        /// <summary>
        /// A direct cast: a null field gives null, and a value that is not a byte array throws
        /// InvalidCastException.
        /// </summary>
        public byte[] GetBinary(string fieldName) => (byte[])GetValueOrNull(fieldName);
    }
}
