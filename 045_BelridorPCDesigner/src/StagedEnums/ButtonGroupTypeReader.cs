/*
 * Converts a stored unsigned integer field into ButtonGroupType, giving back a DataResult rather
 * than throwing. Read permits an empty field and returns null. ReadNotNull builds on Read and
 * fails when no value is present.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums;

public static class ButtonGroupTypeReader
{
    public static DataResult<ButtonGroupType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<uint?> uintResult = reader.GetUintValue(fieldName);
        // A reader failure is returned at once, so neither the null check nor the cast runs.
        if (!uintResult.Successful)
        {
            return DataResult<ButtonGroupType?>.Fail(uintResult.ErrorMessage!);
        }

        if (uintResult.Value == null)
        {
            return DataResult<ButtonGroupType?>.Success(null);
        }

        return DataResult<ButtonGroupType?>.Success((ButtonGroupType)(uint)uintResult.Value);
    }

    public static DataResult<ButtonGroupType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<ButtonGroupType?> result = Read(reader, fieldName, diagnosticCollector);
        if (!result.Successful)
        {
            return DataResult<ButtonGroupType>.Fail(result.ErrorMessage!);
        }

        // The pattern match both tests for a value and extracts it, avoiding a separate null check
        // and cast.
        if (result.Value is { } enumValue)
        {
            return DataResult<ButtonGroupType>.Success(enumValue);
        }

        return DataResult<ButtonGroupType>.Fail("Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null");
    }
}
