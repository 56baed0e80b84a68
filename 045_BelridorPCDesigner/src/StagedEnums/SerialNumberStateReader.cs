/*
 * Reads a SerialNumberState from an unsigned integer field and returns success or failure through
 * DataResult. Read forwards reader failures and returns null for an empty field. ReadNotNull runs
 * Read first and then rejects that null, so the two methods agree on every outcome except a
 * missing value.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums
{
    public static class SerialNumberStateReader
    {
        public static DataResult<SerialNumberState?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = reader.GetUintValue(fieldName);
            if (!result.Successful)
            {
                return DataResult<SerialNumberState?>.Fail(result.ErrorMessage!);
            }

            // The unsigned value is cast as is into SerialNumberState, and an empty field becomes
            // Success(null).
            return result.Value.HasValue
                 ? DataResult<SerialNumberState?>.Success((SerialNumberState)result.Value.Value)
                 : DataResult<SerialNumberState?>.Success(null);
        }

        public static DataResult<SerialNumberState> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = Read(reader, fieldName, diagnosticCollector);
            if (!result.Successful)
            {
                return DataResult<SerialNumberState>.Fail(result.ErrorMessage!);
            }

            SerialNumberState value;
            if (result.Value.HasValue)
            {
                value = result.Value.Value;
            }
            else
            {
                // Turning the null into a failure here lets ReadNotNull return a non-nullable
                // result.
                return DataResult<SerialNumberState>.Fail($"Unable to fetch valid uint value for field {fieldName} and exception details are field is null");
            }

            return DataResult<SerialNumberState>.Success(value);
        }
    }
}
