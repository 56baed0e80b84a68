/*
 * Reads a field as an unsigned integer and casts it to AreaType, keeping errors inside DataResult.
 * Because ReadNotNull reuses Read, a read failure reaches callers of either method with the same
 * message.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums;

public static class AreaTypeReader
{
    public static DataResult<AreaType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<uint?> uintResult = reader.GetUintValue(fieldName);
        if (!uintResult.Successful)
        {
            return DataResult<AreaType?>.Fail(uintResult.ErrorMessage!);
        }

        if (uintResult.Value == null)
        {
            return DataResult<AreaType?>.Success(null);
        }

        // The null case has already returned above, so the inner (uint) unwrap always has a value
        // before the enum cast.
        return DataResult<AreaType?>.Success((AreaType)(uint)uintResult.Value);
    }

    public static DataResult<AreaType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<AreaType?> result = Read(reader, fieldName, diagnosticCollector);
        if (!result.Successful)
        {
            return DataResult<AreaType>.Fail(result.ErrorMessage!);
        }

        if (result.Value is { } enumValue)
        {
            return DataResult<AreaType>.Success(enumValue);
        }

        // The message joins the field name into a fixed sentence ending "field is null".
        return DataResult<AreaType>.Fail("Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null");
    }
}
