/*
 * Turns a numeric field into BlipTimeOffset by reading it as an unsigned integer and casting it,
 * with outcomes carried in DataResult. ReadNotNull is built on Read and differs only in treating a
 * missing value as an error.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums;

public static class BlipTimeOffsetReader
{
    public static DataResult<BlipTimeOffset?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<uint?> uintResult = reader.GetUintValue(fieldName);
        if (!uintResult.Successful)
        {
            return DataResult<BlipTimeOffset?>.Fail(uintResult.ErrorMessage!);
        }

        // Success is checked before null, so the Value of a failed result is never used.
        if (uintResult.Value == null)
        {
            return DataResult<BlipTimeOffset?>.Success(null);
        }

        return DataResult<BlipTimeOffset?>.Success((BlipTimeOffset)(uint)uintResult.Value);
    }

    public static DataResult<BlipTimeOffset> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<BlipTimeOffset?> result = Read(reader, fieldName, diagnosticCollector);
        if (!result.Successful)
        {
            return DataResult<BlipTimeOffset>.Fail(result.ErrorMessage!);
        }

        // enumValue is bound only when Read produced a value, so this branch never returns a
        // default enum.
        if (result.Value is { } enumValue)
        {
            return DataResult<BlipTimeOffset>.Success(enumValue);
        }

        return DataResult<BlipTimeOffset>.Fail("Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null");
    }
}
