/*
 * Reads typed values from IBelridorDataReader results and DataRow rows: an ObjectType enum value
 * that falls back to Unknown, and I18NStringKey values built from a text key column with an
 * optional legacy numeric id column. The reader and row overloads both end in
 * ResolveI18NStringKey, so they choose between key and id the same way, and the NotNull variants
 * forward to the nullable ones.
 */
#nullable enable
using System;
using System.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework;

public static class BelridorDataReaderExtensions
{
    public static ObjectType GetObjectType(this IBelridorDataReader dataReader, string fieldName)
    {
        // Starts as Unknown and is replaced only when the column exists, is not DBNull and holds
        // an integer that is a defined ObjectType member; Convert.ToInt32 still throws if the
        // stored value is not numeric.
        ObjectType objectType = ObjectType.Unknown;

        if (dataReader.ColumnExists(fieldName))
        {
            object value = dataReader.GetActualValue(fieldName);
            if (value != DBNull.Value)
            {
                int objectTypeIntegerValue = Convert.ToInt32(value);
                if (Enum.IsDefined(typeof(ObjectType), objectTypeIntegerValue))
                {
                    objectType = (ObjectType)objectTypeIntegerValue;
                }
            }
        }

        return objectType;
    }

    public static I18NStringKey? GetI18NStringKey(this IBelridorDataReader reader, string? stringKeyColumnName, string? stringIdColumnName = null)
    {
        // A null column name skips that read, so callers can ask for only the key column, only the
        // id column, or both.
        string? stringKey = stringKeyColumnName is null ? null : reader.GetString(stringKeyColumnName);
        int? legacyStringId = stringIdColumnName is null ? null : reader.GetInt32(stringIdColumnName);

        return ResolveI18NStringKey(stringKey, legacyStringId);
    }

    public static I18NStringKey GetNotNullI18NStringKey(this IBelridorDataReader reader, string stringKeyColumnName, string? stringIdColumnName = null)
        => reader.GetI18NStringKey(stringKeyColumnName, stringIdColumnName);

    public static I18NStringKey? GetI18NStringKey(this DataRow row, string? stringKeyColumnName, string? stringIdColumnName = null)
    {
        string? stringKey = stringKeyColumnName is null ? null : row.Field<string>(stringKeyColumnName);
        // Field<int?> turns a DBNull cell into null instead of throwing.
        int? legacyStringId = stringIdColumnName is null ? null : row.Field<int?>(stringIdColumnName);

        return ResolveI18NStringKey(stringKey, legacyStringId);
    }

    public static I18NStringKey GetNotNullI18NStringKey(this DataRow row, string stringKeyColumnName, string? stringIdColumnName = null)
        => row.GetI18NStringKey(stringKeyColumnName, stringIdColumnName);

    private static I18NStringKey? ResolveI18NStringKey(string? stringKey, int? legacyStringId)
    {
        // A non-empty text key always wins; an empty or null key falls back to the legacy id,
        // which may itself be null.
        if (string.IsNullOrEmpty(stringKey))
        {
            return I18NStringKey.Get(legacyStringId);
        }

        return I18NStringKey.Get(stringKey);
    }
}
