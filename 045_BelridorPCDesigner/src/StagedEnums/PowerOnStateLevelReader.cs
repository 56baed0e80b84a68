/*
 * Reads a stored unsigned integer field as a PowerOnStateLevel and reports problems as DataResult
 * failures rather than exceptions. ReadNotNull wraps Read, so both pass on the reader's error
 * message. They differ only on an absent value: Read returns it as a successful null, and
 * ReadNotNull returns a failure.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums
{
    public static class PowerOnStateLevelReader
    {
        public static DataResult<PowerOnStateLevel?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = reader.GetUintValue(fieldName);
            if (!result.Successful)
            {
                return DataResult<PowerOnStateLevel?>.Fail(result.ErrorMessage!);
            }

            // The number is cast directly, so a stored 3 becomes (PowerOnStateLevel)3.
            return result.Value.HasValue
                 ? DataResult<PowerOnStateLevel?>.Success((PowerOnStateLevel)result.Value.Value)
                 : DataResult<PowerOnStateLevel?>.Success(null);
        }

        public static DataResult<PowerOnStateLevel> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = Read(reader, fieldName, diagnosticCollector);
            if (!result.Successful)
            {
                return DataResult<PowerOnStateLevel>.Fail(result.ErrorMessage!);
            }

            PowerOnStateLevel value;
            if (result.Value.HasValue)
            {
                value = result.Value.Value;
            }
            else
            {
                // A null field is the only case where ReadNotNull fails after Read succeeded.
                return DataResult<PowerOnStateLevel>.Fail($"Unable to fetch valid uint value for field {fieldName} and exception details are field is null");
            }

            return DataResult<PowerOnStateLevel>.Success(value);
        }
    }
}
