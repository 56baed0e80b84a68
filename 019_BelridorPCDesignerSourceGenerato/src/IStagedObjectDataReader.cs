/*
 * Defines the typed field reads for staged-object data: each type has a nullable getter and a
 * not-null getter, and both report failure through a DataResult. Read is passed on to the
 * underlying reader.
 */
using System;

namespace Belridor.PCDesigner.SourceGeneratorDataReader;

/// <summary>
/// Extends IDisposable so callers can scope the reader in a using statement, which releases the
/// wrapped database reader in the implementation.
/// </summary>
public interface IStagedObjectDataReader : IDisposable
{
    DataResult<bool?> GetBoolValue(string fieldName);

    DataResult<bool> GetNotNullBoolValue(string fieldName);

    DataResult<sbyte?> GetSbyteValue(string fieldName);

    DataResult<sbyte> GetNotNullSbyteValue(string fieldName);

    DataResult<byte?> GetByteValue(string fieldName);

    DataResult<byte> GetNotNullByteValue(string fieldName);

    DataResult<short?> GetShortValue(string fieldName);

    DataResult<short> GetNotNullShortValue(string fieldName);

    DataResult<ushort?> GetUshortValue(string fieldName);

    DataResult<ushort> GetNotNullUshortValue(string fieldName);

    DataResult<int?> GetIntValue(string fieldName);

    DataResult<int> GetNotNullIntValue(string fieldName);

    DataResult<uint?> GetUintValue(string fieldName);

    DataResult<uint> GetNotNullUintValue(string fieldName);

    DataResult<long?> GetLongValue(string fieldName);

    DataResult<long> GetNotNullLongValue(string fieldName);

    DataResult<float?> GetFloatValue(string fieldName);

    DataResult<float> GetNotNullFloatValue(string fieldName);

    DataResult<double?> GetDoubleValue(string fieldName);

    DataResult<double> GetNotNullDoubleValue(string fieldName);

    DataResult<string?> GetStringValue(string fieldName);

    DataResult<string> GetNotNullStringValue(string fieldName);

    DataResult<byte[]?> GetByteArrayValue(string fieldName);

    /// <summary>
    /// The implementation turns a null field into a failed result with the detail "field is null"
    /// and passes every other outcome through unchanged.
    /// </summary>
    DataResult<byte[]> GetNotNullByteArrayValue(string fieldName);

    bool Read();
}
