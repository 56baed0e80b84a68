/*
 * Converts a stored unsigned integer field into AccessoryDimmerType through a DataResult. Read is
 * the base step and allows an absent value. ReadNotNull wraps Read and rejects absence, so both
 * share one read and one conversion.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums;

public static class AccessoryDimmerTypeReader
{
    public static DataResult<AccessoryDimmerType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<uint?> uintResult = reader.GetUintValue(fieldName);
        if (!uintResult.Successful)
        {
            return DataResult<AccessoryDimmerType?>.Fail(uintResult.ErrorMessage!);
        }

        // An absent value is a success with null. This lets ReadNotNull tell a missing field apart
        // from a failed read.
        if (uintResult.Value == null)
        {
            return DataResult<AccessoryDimmerType?>.Success(null);
        }

        return DataResult<AccessoryDimmerType?>.Success((AccessoryDimmerType)(uint)uintResult.Value);
    }

    public static DataResult<AccessoryDimmerType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<AccessoryDimmerType?> result = Read(reader, fieldName, diagnosticCollector);
        if (!result.Successful)
        {
            return DataResult<AccessoryDimmerType>.Fail(result.ErrorMessage!);
        }

        // The property pattern unwraps the nullable enum in one step and binds enumValue only when
        // a value is present.
        if (result.Value is { } enumValue)
        {
            return DataResult<AccessoryDimmerType>.Success(enumValue);
        }

        return DataResult<AccessoryDimmerType>.Fail("Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null");
    }
}
