/*
 * Maps an unsigned integer field to ButtonGroupObjectType and keeps read errors, empty fields and
 * real values distinct in a DataResult. ReadNotNull reuses Read, so both share one reader call and
 * one conversion and differ only in how they treat an empty field.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums;

public static class ButtonGroupObjectTypeReader
{
    public static DataResult<ButtonGroupObjectType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<uint?> uintResult = reader.GetUintValue(fieldName);
        if (!uintResult.Successful)
        {
            // Any reader failure ends the method here with the reader's message, before the value
            // is examined.
            return DataResult<ButtonGroupObjectType?>.Fail(uintResult.ErrorMessage!);
        }

        if (uintResult.Value == null)
        {
            return DataResult<ButtonGroupObjectType?>.Success(null);
        }

        return DataResult<ButtonGroupObjectType?>.Success((ButtonGroupObjectType)(uint)uintResult.Value);
    }

    public static DataResult<ButtonGroupObjectType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<ButtonGroupObjectType?> result = Read(reader, fieldName, diagnosticCollector);
        if (!result.Successful)
        {
            return DataResult<ButtonGroupObjectType>.Fail(result.ErrorMessage!);
        }

        if (result.Value is { } enumValue)
        {
            return DataResult<ButtonGroupObjectType>.Success(enumValue);
        }

        // Reached when Read succeeded but returned null. The message names the field so the empty
        // entry can be located.
        return DataResult<ButtonGroupObjectType>.Fail("Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null");
    }
}
