/*
 * Maps a numeric field read through IStagedObjectDataReader onto RaiseLowerConfiguration. Errors
 * from GetUintValue come back as Fail with the same message, so callers see the reader's text.
 * Read allows an empty field and returns null, while ReadNotNull, built on Read, requires a value
 * and fails without one.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums
{
    public static class RaiseLowerConfigurationReader
    {
        public static DataResult<RaiseLowerConfiguration?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = reader.GetUintValue(fieldName);
            if (!result.Successful)
            {
                return DataResult<RaiseLowerConfiguration?>.Fail(result.ErrorMessage!);
            }

            // A stored 0 is a real value and is cast like any other number; only a missing value
            // gives null.
            return result.Value.HasValue
                 ? DataResult<RaiseLowerConfiguration?>.Success((RaiseLowerConfiguration)result.Value.Value)
                 : DataResult<RaiseLowerConfiguration?>.Success(null);
        }

        public static DataResult<RaiseLowerConfiguration> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = Read(reader, fieldName, diagnosticCollector);
            if (!result.Successful)
            {
                return DataResult<RaiseLowerConfiguration>.Fail(result.ErrorMessage!);
            }

            RaiseLowerConfiguration value;
            if (result.Value.HasValue)
            {
                value = result.Value.Value;
            }
            else
            {
                // Callers that need a setting get a failed result here instead of a null they
                // would have to check.
                return DataResult<RaiseLowerConfiguration>.Fail($"Unable to fetch valid uint value for field {fieldName} and exception details are field is null");
            }

            return DataResult<RaiseLowerConfiguration>.Success(value);
        }
    }
}
