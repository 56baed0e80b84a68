/*
 * Reads a numeric field through the reader's unsigned integer getter and casts it to
 * ButtonGroupProgrammingType, with success, empty and failure all expressed as DataResult.
 * ReadNotNull calls Read first and then requires a value.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums;

public static class ButtonGroupProgrammingTypeReader
{
    public static DataResult<ButtonGroupProgrammingType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<uint?> uintResult = reader.GetUintValue(fieldName);
        if (!uintResult.Successful)
        {
            return DataResult<ButtonGroupProgrammingType?>.Fail(uintResult.ErrorMessage!);
        }

        // An empty field is not an error at this level, so it returns success with a null value.
        if (uintResult.Value == null)
        {
            return DataResult<ButtonGroupProgrammingType?>.Success(null);
        }

        return DataResult<ButtonGroupProgrammingType?>.Success((ButtonGroupProgrammingType)(uint)uintResult.Value);
    }

    public static DataResult<ButtonGroupProgrammingType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<ButtonGroupProgrammingType?> result = Read(reader, fieldName, diagnosticCollector);
        if (!result.Successful)
        {
            // Read's failure is re-wrapped with the same message for the non-nullable result type.
            return DataResult<ButtonGroupProgrammingType>.Fail(result.ErrorMessage!);
        }

        if (result.Value is { } enumValue)
        {
            return DataResult<ButtonGroupProgrammingType>.Success(enumValue);
        }

        // For field "Prog" the failure reads "Unable to fetch valid uint value for field Prog and
        // exception details are field is null".
        return DataResult<ButtonGroupProgrammingType>.Fail("Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null");
    }
}
