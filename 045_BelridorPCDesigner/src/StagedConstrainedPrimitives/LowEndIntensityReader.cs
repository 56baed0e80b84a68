/*
 * Turns a stored integer field into a LowEndIntensity that LowEndIntensity.ValidateAndCreate
 * range-checks, and wraps the outcome in a DataResult so failures come back as values instead of
 * exceptions. Read treats a missing value as a successful null. ReadNotNull calls Read and turns
 * that null into a failure.
 */
using System;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedConstrainedPrimitives;

public static class LowEndIntensityReader
{
    public static DataResult<LowEndIntensity?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<long?> longResult = reader.GetLongValue(fieldName);
        // A failed read is passed on with the reader's own message, so callers see the underlying
        // problem.
        if (!longResult.Successful)
        {
            return DataResult<LowEndIntensity?>.Fail(longResult.ErrorMessage!);
        }

        if (longResult.Value == null)
        {
            return DataResult<LowEndIntensity?>.Success(null);
        }

        try
        {
            // Only an ArgumentOutOfRangeException from validation becomes a failure carrying its
            // message; any other exception propagates.
            return DataResult<LowEndIntensity?>.Success(LowEndIntensity.ValidateAndCreate((long)longResult.Value!));
        }
        catch (ArgumentOutOfRangeException exception)
        {
            return DataResult<LowEndIntensity?>.Fail(exception.Message);
        }
    }

    public static DataResult<LowEndIntensity> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
    {
        DataResult<LowEndIntensity?> result = Read(reader, fieldName, diagnosticCollector);
        if (!result.Successful)
        {
            return DataResult<LowEndIntensity>.Fail(result.ErrorMessage!);
        }

        // For an empty field "Level" the result is a failure reading "Value for field Level is
        // null".
        return result.Value == null
            ? DataResult<LowEndIntensity>.Fail("Value for field " + fieldName + " is null")
            : DataResult<LowEndIntensity>.Success((LowEndIntensity)result.Value);
    }
}
