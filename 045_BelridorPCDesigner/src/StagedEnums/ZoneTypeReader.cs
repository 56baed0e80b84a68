/*
 * Converts a stored unsigned integer field into a ZoneType and reports the outcome as a
 * DataResult. Read returns a successful null for an empty field and forwards reader failures.
 * ReadNotNull builds on Read and treats that null as an error as well.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums
{
    public static class ZoneTypeReader
    {
        public static DataResult<ZoneType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = reader.GetUintValue(fieldName);
            if (!result.Successful)
            {
                return DataResult<ZoneType?>.Fail(result.ErrorMessage!);
            }

            // Value.Value unwraps the nullable uint only after HasValue confirms it is set.
            return result.Value.HasValue
                 ? DataResult<ZoneType?>.Success((ZoneType)result.Value.Value)
                 : DataResult<ZoneType?>.Success(null);
        }

        public static DataResult<ZoneType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = Read(reader, fieldName, diagnosticCollector);
            if (!result.Successful)
            {
                return DataResult<ZoneType>.Fail(result.ErrorMessage!);
            }

            // A missing value exits with a failure before assignment, so value is always set when
            // Success is built.
            ZoneType value;
            if (result.Value.HasValue)
            {
                value = result.Value.Value;
            }
            else
            {
                return DataResult<ZoneType>.Fail($"Unable to fetch valid uint value for field {fieldName} and exception details are field is null");
            }

            return DataResult<ZoneType>.Success(value);
        }
    }
}
