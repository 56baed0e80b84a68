/*
 * A forward-only reader over the rows a query returns, read field by field by column name. The
 * plain getters of value types (GetNotNull*, GetBool, GetByte, GetSByte, GetDouble, GetGuid) fail on
 * a null field; the nullable getters (GetInt32, GetUInt32, GetString, GetNullable*, ...) give null
 * for it. Read moves to the next row and NextResult to the next result set.
 */
using System;

namespace Belridor.PCDesigner.DatabaseAccessServices
{
    public interface IBelridorDataReader : IDisposable
    {
        bool Read();
        bool NextResult();
        void Close();

        bool ColumnExists(string columnName);
        bool IsNull(string columnName);

        /// <summary>The rows of the current result set as a table of that name (PreferenceManager, 007, reads the preferences so).</summary>
        System.Data.DataTable LoadDataTable(string tableName);
        string GetFieldName(int index);

        /// <summary>The stored value as it is, DBNull.Value for a null field.</summary>
        object GetActualValue(string fieldName);

        bool GetBool(string fieldName);
        bool? GetNullableBool(string fieldName);
        byte GetByte(string fieldName);
        byte? GetNullableByte(string fieldName);
        sbyte GetSByte(string fieldName);
        double GetDouble(string fieldName);
        float? GetFloat(string fieldName);
        short? GetInt16(string fieldName);
        short GetNotNullInt16(string fieldName);
        int? GetInt32(string fieldName);
        int GetNotNullInt32(string fieldName);
        long? GetInt64(string fieldName);
        long GetNotNullInt64(string fieldName);
        ushort? GetUInt16(string fieldName);
        ushort GetNotNullUInt16(string fieldName);
        uint? GetUInt32(string fieldName);
        uint GetNotNullUInt32(string fieldName);
        ulong? GetUInt64(string fieldName);
        ulong GetNotNullUInt64(string fieldName);
        string GetString(string fieldName);
        string GetNotNullString(string fieldName);

        /// <summary>The field's text, or null when the row has no such column.</summary>
        string GetStringIfFieldNameExists(string fieldName);

        DateTime? GetDateTime(string fieldName);
        DateTime GetNotNullDateTime(string fieldName);
        byte[] GetBinary(string fieldName);
        Guid GetGuid(string fieldName);

        /// <summary>
        /// The implementations take the flag as returnEmptyWhenNull: set, a null field gives
        /// Guid.Empty instead of null.
        /// </summary>
        Guid? GetNullableGuid(string fieldName, bool isGuidByteArray = false);
    }
}
