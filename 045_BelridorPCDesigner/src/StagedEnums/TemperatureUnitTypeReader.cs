/*
 * Reads a TemperatureUnitType from a stored unsigned integer field, with every result wrapped in
 * DataResult. Read passes reader failures through and maps an empty field to a successful null.
 * ReadNotNull calls Read and fails on that null, so it succeeds only when a number is stored.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums
{
    public static class TemperatureUnitTypeReader
    {
        public static DataResult<TemperatureUnitType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = reader.GetUintValue(fieldName);
            if (!result.Successful)
            {
                return DataResult<TemperatureUnitType?>.Fail(result.ErrorMessage!);
            }

            // The conversion is a plain cast of the stored number, with no lookup or mapping step.
            return result.Value.HasValue
                 ? DataResult<TemperatureUnitType?>.Success((TemperatureUnitType)result.Value.Value)
                 : DataResult<TemperatureUnitType?>.Success(null);
        }

        public static DataResult<TemperatureUnitType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = Read(reader, fieldName, diagnosticCollector);
            if (!result.Successful)
            {
                return DataResult<TemperatureUnitType>.Fail(result.ErrorMessage!);
            }

            TemperatureUnitType value;
            if (result.Value.HasValue)
            {
                value = result.Value.Value;
            }
            else
            {
                // The field name is included so the failure can be traced to the missing setting.
                return DataResult<TemperatureUnitType>.Fail($"Unable to fetch valid uint value for field {fieldName} and exception details are field is null");
            }

            return DataResult<TemperatureUnitType>.Success(value);
        }
    }
}
