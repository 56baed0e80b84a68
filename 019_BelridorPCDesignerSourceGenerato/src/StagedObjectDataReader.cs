/*
 * Exposes one row of a SQLite result as typed field reads for sync code. Every getter passes the
 * field name to a wrapping reader and puts the value in a successful DataResult. Any exception
 * becomes a failed DataResult whose message names the type and the field. Read goes straight to
 * the same wrapped reader that all getters use, and Dispose releases that reader and clears the
 * field.
 */
using System;
using System.Text;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Data;

namespace Belridor.PCDesigner.SourceGeneratorDataReader;

public class StagedObjectDataReader : IStagedObjectDataReader
{
    /// <summary>
    /// Set in the constructor and cleared only by Dispose; a getter called after that dereferences
    /// null inside its try block and so returns a failed result.
    /// </summary>
    private SQLiteBelridorDataReader? sqliteReader;

    /// <summary>
    /// Builds the SQLite wrapper over the given IDataReader; this object owns the wrapper and
    /// disposes it in Dispose.
    /// </summary>
    public StagedObjectDataReader(IDataReader dataReader)
    {
        sqliteReader = new SQLiteBelridorDataReader(dataReader);
    }

    /// <summary>
    /// Builds the failure text that every getter shares; GetErrorMessage("int", "Id", "boom") gives
    /// "Unable to fetch valid int value for field Id and exception details are boom".
    /// </summary>
    private static string GetErrorMessage(string dataType, string fieldName, string exceptionMessage)
    {
        return $"Unable to fetch valid {dataType} value for field {fieldName} and exception details are {exceptionMessage}";
    }

    /// <summary>
    /// Success may carry null here, so callers of the nullable getters must use Successful, not
    /// Value, to tell a null field apart from a failure.
    /// </summary>
    public DataResult<sbyte?> GetSbyteValue(string fieldName)
    {
        try
        {
            return DataResult<sbyte?>.Success(this.sqliteReader!.GetNullableSByte(fieldName));
        }
        catch (Exception ex)
        {
            // Because every exception type is caught, no getter throws to its caller; only the
            // exception message is kept, not its type or stack.
            return DataResult<sbyte?>.Fail(GetErrorMessage("sbyte", fieldName, ex.Message));
        }
    }

    /// <summary>
    /// Uses the same sbyte label as the nullable getter, so a failure message does not show which
    /// of the two was called.
    /// </summary>
    public DataResult<sbyte> GetNotNullSbyteValue(string fieldName)
    {
        try
        {
            return DataResult<sbyte>.Success(sqliteReader!.GetSByte(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<sbyte>.Fail(GetErrorMessage("sbyte", fieldName, ex.Message));
        }
    }

    /// <summary>
    /// The nullable ushort read calls GetUInt16 and the not-null one calls GetNotNullUInt16; uint,
    /// short, int, long, string and float follow the same pairing, while sbyte, bool, byte and
    /// double use a Nullable-prefixed method for the nullable read and the plain method for the
    /// not-null read.
    /// </summary>
    public DataResult<ushort?> GetUshortValue(string fieldName)
    {
        try
        {
            return DataResult<ushort?>.Success(sqliteReader!.GetUInt16(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<ushort?>.Fail(GetErrorMessage("ushort", fieldName, ex.Message));
        }
    }
    public DataResult<ushort> GetNotNullUshortValue(string fieldName)
    {
        try
        {
            return DataResult<ushort>.Success(sqliteReader!.GetNotNullUInt16(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<ushort>.Fail(GetErrorMessage("ushort", fieldName, ex.Message));
        }
    }

    public DataResult<uint?> GetUintValue(string fieldName)
    {
        try
        {
            return DataResult<uint?>.Success(sqliteReader!.GetUInt32(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<uint?>.Fail(GetErrorMessage("uint", fieldName, ex.Message));
        }
    }
    public DataResult<uint> GetNotNullUintValue(string fieldName)
    {
        try
        {
            return DataResult<uint>.Success(sqliteReader!.GetNotNullUInt32(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<uint>.Fail(GetErrorMessage("uint", fieldName, ex.Message));
        }
    }

    public DataResult<short?> GetShortValue(string fieldName)
    {
        try
        {
            return DataResult<short?>.Success(sqliteReader!.GetInt16(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<short?>.Fail(GetErrorMessage("short", fieldName, ex.Message));
        }
    }
    public DataResult<short> GetNotNullShortValue(string fieldName)
    {
        try
        {
            return DataResult<short>.Success(sqliteReader!.GetNotNullInt16(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<short>.Fail(GetErrorMessage("short", fieldName, ex.Message));
        }
    }

    public DataResult<int?> GetIntValue(string fieldName)
    {
        try
        {
            return DataResult<int?>.Success(sqliteReader!.GetInt32(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<int?>.Fail(GetErrorMessage("int", fieldName, ex.Message));
        }
    }
    public DataResult<int> GetNotNullIntValue(string fieldName)
    {
        try
        {
            return DataResult<int>.Success(sqliteReader!.GetNotNullInt32(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<int>.Fail(GetErrorMessage("int", fieldName, ex.Message));
        }
    }

    public DataResult<long?> GetLongValue(string fieldName)
    {
        try
        {
            return DataResult<long?>.Success(sqliteReader!.GetInt64(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<long?>.Fail(GetErrorMessage("long", fieldName, ex.Message));
        }
    }
    public DataResult<long> GetNotNullLongValue(string fieldName)
    {
        try
        {
            return DataResult<long>.Success(sqliteReader!.GetNotNullInt64(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<long>.Fail(GetErrorMessage("long", fieldName, ex.Message));
        }
    }

    /// <summary>
    /// A successful string result may hold null; GetNotNullStringValue is the one to call when the
    /// field must have text.
    /// </summary>
    public DataResult<string?> GetStringValue(string fieldName)
    {
        try
        {
            return DataResult<string?>.Success(sqliteReader!.GetString(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<string?>.Fail(GetErrorMessage("string", fieldName, ex.Message));
        }
    }

    public DataResult<string> GetNotNullStringValue(string fieldName)
    {
        try
        {
            return DataResult<string>.Success(sqliteReader!.GetNotNullString(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<string>.Fail(GetErrorMessage("string", fieldName, ex.Message));
        }
    }

    public DataResult<bool> GetNotNullBoolValue(string fieldName)
    {
        try
        {
            return DataResult<bool>.Success(sqliteReader!.GetBool(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<bool>.Fail(GetErrorMessage("bool", fieldName, ex.Message));
        }
    }

    public DataResult<bool?> GetBoolValue(string fieldName)
    {
        try
        {
            return DataResult<bool?>.Success(sqliteReader!.GetNullableBool(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<bool?>.Fail(GetErrorMessage("bool", fieldName, ex.Message));
        }
    }

    public DataResult<byte?> GetByteValue(string fieldName)
    {
        try
        {
            return DataResult<byte?>.Success(sqliteReader!.GetNullableByte(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<byte?>.Fail(GetErrorMessage("byte", fieldName, ex.Message));
        }
    }

    public DataResult<byte> GetNotNullByteValue(string fieldName)
    {
        try
        {
            return DataResult<byte>.Success(sqliteReader!.GetByte(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<byte>.Fail(GetErrorMessage("byte", fieldName, ex.Message));
        }
    }

    public DataResult<double?> GetDoubleValue(string fieldName)
    {
        try
        {
            return DataResult<double?>.Success(sqliteReader!.GetNullableDouble(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<double?>.Fail(GetErrorMessage("double", fieldName, ex.Message));
        }
    }

    public DataResult<double> GetNotNullDoubleValue(string fieldName)
    {
        try
        {
            return DataResult<double>.Success(sqliteReader!.GetDouble(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<double>.Fail(GetErrorMessage("double", fieldName, ex.Message));
        }
    }

    public DataResult<float?> GetFloatValue(string fieldName)
    {
        try
        {
            return DataResult<float?>.Success(sqliteReader!.GetFloat(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<float?>.Fail(GetErrorMessage("float", fieldName, ex.Message));
        }
    }

    public DataResult<float> GetNotNullFloatValue(string fieldName)
    {
        try
        {
            return DataResult<float>.Success(sqliteReader!.GetNotNullFloat(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<float>.Fail(GetErrorMessage("float", fieldName, ex.Message));
        }
    }

    /// <summary>
    /// Returns whatever array the reader supplies; GetNotNullByteArrayValue builds on this method
    /// rather than making its own reader call.
    /// </summary>
    public DataResult<byte[]?> GetByteArrayValue(string fieldName)
    {
        try
        {
            return DataResult<byte[]?>.Success(sqliteReader!.GetBinary(fieldName));
        }
        catch (Exception ex)
        {
            return DataResult<byte[]?>.Fail(GetErrorMessage("byte[]", fieldName, ex.Message));
        }
    }
       
    /// <summary>
    /// Unlike the other not-null getters, this one checks for null itself after doing the nullable
    /// read.
    /// </summary>
    public DataResult<byte[]> GetNotNullByteArrayValue(string fieldName)
    {
        var result = GetByteArrayValue(fieldName);
        // A successful read that gave null becomes a failure with the detail text "field is null";
        // a failed read keeps its original message.
        if (result.Successful && result.Value == null)
        {
            return DataResult<byte[]>.Fail(GetErrorMessage("byte[]", fieldName, "field is null"));
        }

        // The null-forgiving operator only changes the declared nullability of the type argument;
        // the same object is returned, whether success or failure.
        return result!;
    }

    /// <summary>
    /// Has no try block, so exceptions from the wrapped reader reach the caller, including the one
    /// raised after Dispose, unlike with the getters.
    /// </summary>
    public bool Read() => sqliteReader!.Read();

    public void Dispose()
    {
        Dispose(true);
        // No finalizer is declared here; this call matters only for a derived type that adds one.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Virtual so a derived reader can release its own resources and then call this base; the
    /// disposing-false path does nothing because the only resource held is managed.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The null-conditional call together with clearing the field makes a second Dispose a
            // no-op.
            sqliteReader?.Dispose();
            sqliteReader = null;
        }
    }
}
