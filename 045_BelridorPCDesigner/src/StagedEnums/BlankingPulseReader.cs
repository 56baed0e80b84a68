/*
 * Decodes a stored unsigned integer field into BlankingPulse, returning a DataResult rather than
 * throwing. Read yields null for an empty field. ReadNotNull runs Read and reports an empty field
 * as a failure.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums;

public static class BlankingPulseReader
{
    public static DataResult<BlankingPulse?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        // The reader's result carries a success flag and a nullable value, and the two checks
        // below handle them in that order.
        DataResult<uint?> uintResult = reader.GetUintValue(fieldName);
        if (!uintResult.Successful)
        {
            return DataResult<BlankingPulse?>.Fail(uintResult.ErrorMessage!);
        }

        if (uintResult.Value == null)
        {
            return DataResult<BlankingPulse?>.Success(null);
        }

        return DataResult<BlankingPulse?>.Success((BlankingPulse)(uint)uintResult.Value);
    }

    public static DataResult<BlankingPulse> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<BlankingPulse?> result = Read(reader, fieldName, diagnosticCollector);
        if (!result.Successful)
        {
            // Only the error message survives the change of result type.
            return DataResult<BlankingPulse>.Fail(result.ErrorMessage!);
        }

        if (result.Value is { } enumValue)
        {
            return DataResult<BlankingPulse>.Success(enumValue);
        }

        return DataResult<BlankingPulse>.Fail("Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null");
    }
}
