/*
 * Reads an unsigned integer field and converts it to AccessoryControlType, returning a DataResult
 * instead of throwing. Read passes a missing value through as a successful null. ReadNotNull calls
 * Read and treats that null as an error.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums;

public static class AccessoryControlTypeReader
{
    public static DataResult<AccessoryControlType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<uint?> uintResult = reader.GetUintValue(fieldName);
        // Failures from GetUintValue are forwarded unchanged, with the reader's message.
        if (!uintResult.Successful)
        {
            return DataResult<AccessoryControlType?>.Fail(uintResult.ErrorMessage!);
        }

        if (uintResult.Value == null)
        {
            return DataResult<AccessoryControlType?>.Success(null);
        }

        return DataResult<AccessoryControlType?>.Success((AccessoryControlType)(uint)uintResult.Value);
    }

    public static DataResult<AccessoryControlType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<AccessoryControlType?> result = Read(reader, fieldName, diagnosticCollector);
        if (!result.Successful)
        {
            return DataResult<AccessoryControlType>.Fail(result.ErrorMessage!);
        }

        if (result.Value is { } enumValue)
        {
            return DataResult<AccessoryControlType>.Success(enumValue);
        }

        // Reached only when Read succeeded with null. For field "Mode" the message ends "for field
        // Mode and exception details are field is null".
        return DataResult<AccessoryControlType>.Fail("Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null");
    }
}
