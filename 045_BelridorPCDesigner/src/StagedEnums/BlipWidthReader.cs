/*
 * Reads a field as an unsigned integer and converts it to BlipWidth, reporting failures through
 * DataResult. Read accepts an empty field as null. ReadNotNull calls Read and fails on that null.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums;

public static class BlipWidthReader
{
    public static DataResult<BlipWidth?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<uint?> uintResult = reader.GetUintValue(fieldName);
        if (!uintResult.Successful)
        {
            return DataResult<BlipWidth?>.Fail(uintResult.ErrorMessage!);
        }

        if (uintResult.Value == null)
        {
            return DataResult<BlipWidth?>.Success(null);
        }

        // (uint) unwraps the nullable left after the null check, and the outer cast then gives the
        // enum.
        return DataResult<BlipWidth?>.Success((BlipWidth)(uint)uintResult.Value);
    }

    public static DataResult<BlipWidth> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<BlipWidth?> result = Read(reader, fieldName, diagnosticCollector);
        if (!result.Successful)
        {
            return DataResult<BlipWidth>.Fail(result.ErrorMessage!);
        }

        if (result.Value is { } enumValue)
        {
            return DataResult<BlipWidth>.Success(enumValue);
        }

        // For example, ReadNotNull on an empty field "Width" returns a failure that names Width
        // and ends with "field is null".
        return DataResult<BlipWidth>.Fail("Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null");
    }
}
