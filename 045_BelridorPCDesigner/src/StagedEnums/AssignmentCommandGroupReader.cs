/*
 * Maps a stored unsigned integer field to AssignmentCommandGroup and expresses every outcome as a
 * DataResult. The reader is called once, inside Read. ReadNotNull adds only the rule that the
 * value must be present, turning a successful null into a failure.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums;

public static class AssignmentCommandGroupReader
{
    public static DataResult<AssignmentCommandGroup?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<uint?> uintResult = reader.GetUintValue(fieldName);
        if (!uintResult.Successful)
        {
            // The null-forgiving operator relies on a failed result always carrying a message.
            return DataResult<AssignmentCommandGroup?>.Fail(uintResult.ErrorMessage!);
        }

        if (uintResult.Value == null)
        {
            return DataResult<AssignmentCommandGroup?>.Success(null);
        }

        return DataResult<AssignmentCommandGroup?>.Success((AssignmentCommandGroup)(uint)uintResult.Value);
    }

    public static DataResult<AssignmentCommandGroup> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<AssignmentCommandGroup?> result = Read(reader, fieldName, diagnosticCollector);
        // A failure from Read is re-wrapped for the non-nullable type, and its message is kept.
        if (!result.Successful)
        {
            return DataResult<AssignmentCommandGroup>.Fail(result.ErrorMessage!);
        }

        if (result.Value is { } enumValue)
        {
            return DataResult<AssignmentCommandGroup>.Success(enumValue);
        }

        return DataResult<AssignmentCommandGroup>.Fail("Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null");
    }
}
