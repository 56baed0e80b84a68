/*
 * Produces an AssignmentCommandType from a numeric field through the reader's unsigned integer
 * getter and reports problems as DataResult failures. Callers use Read when the field may be empty
 * and ReadNotNull when it must hold a value; ReadNotNull leaves all reading to Read.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums;

public static class AssignmentCommandTypeReader
{
    public static DataResult<AssignmentCommandType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<uint?> uintResult = reader.GetUintValue(fieldName);
        if (!uintResult.Successful)
        {
            return DataResult<AssignmentCommandType?>.Fail(uintResult.ErrorMessage!);
        }

        // Returning here before the cast means the cast below never sees null.
        if (uintResult.Value == null)
        {
            return DataResult<AssignmentCommandType?>.Success(null);
        }

        return DataResult<AssignmentCommandType?>.Success((AssignmentCommandType)(uint)uintResult.Value);
    }

    public static DataResult<AssignmentCommandType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<AssignmentCommandType?> result = Read(reader, fieldName, diagnosticCollector);
        if (!result.Successful)
        {
            return DataResult<AssignmentCommandType>.Fail(result.ErrorMessage!);
        }

        if (result.Value is { } enumValue)
        {
            return DataResult<AssignmentCommandType>.Success(enumValue);
        }

        // For field "Cmd" this gives "Unable to fetch valid uint value for field Cmd and exception
        // details are field is null".
        return DataResult<AssignmentCommandType>.Fail("Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null");
    }
}
