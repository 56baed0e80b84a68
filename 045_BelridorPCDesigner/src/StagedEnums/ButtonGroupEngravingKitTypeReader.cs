/*
 * Converts a stored unsigned integer field into ButtonGroupEngravingKitType and wraps the outcome
 * in DataResult, so callers test Successful instead of catching exceptions. ReadNotNull is the
 * strict form: it calls Read, forwards any read failure, and adds a failure when the field is
 * empty.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums;

public static class ButtonGroupEngravingKitTypeReader
{
    public static DataResult<ButtonGroupEngravingKitType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<uint?> uintResult = reader.GetUintValue(fieldName);
        if (!uintResult.Successful)
        {
            return DataResult<ButtonGroupEngravingKitType?>.Fail(uintResult.ErrorMessage!);
        }

        // Null is a valid outcome here. Whether it is acceptable is left to the caller or to
        // ReadNotNull.
        if (uintResult.Value == null)
        {
            return DataResult<ButtonGroupEngravingKitType?>.Success(null);
        }

        return DataResult<ButtonGroupEngravingKitType?>.Success((ButtonGroupEngravingKitType)(uint)uintResult.Value);
    }

    public static DataResult<ButtonGroupEngravingKitType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<ButtonGroupEngravingKitType?> result = Read(reader, fieldName, diagnosticCollector);
        if (!result.Successful)
        {
            // The read failure keeps its original message, so the caller sees why the reader
            // failed rather than a generic null error.
            return DataResult<ButtonGroupEngravingKitType>.Fail(result.ErrorMessage!);
        }

        if (result.Value is { } enumValue)
        {
            return DataResult<ButtonGroupEngravingKitType>.Success(enumValue);
        }

        return DataResult<ButtonGroupEngravingKitType>.Fail("Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null");
    }
}
