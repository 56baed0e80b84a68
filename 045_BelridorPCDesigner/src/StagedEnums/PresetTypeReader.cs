/*
 * Converts an unsigned integer field from a staged object into a PresetType, returning DataResult
 * values instead of throwing. Read keeps a missing field as a successful null. ReadNotNull calls
 * Read and turns that null into a failure, and a read failure passes its message through both
 * unchanged.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums
{
    public static class PresetTypeReader
    {
        public static DataResult<PresetType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = reader.GetUintValue(fieldName);
            if (!result.Successful)
            {
                return DataResult<PresetType?>.Fail(result.ErrorMessage!);
            }

            // HasValue separates an empty field from a stored number; only a stored number is cast
            // to PresetType.
            return result.Value.HasValue
                 ? DataResult<PresetType?>.Success((PresetType)result.Value.Value)
                 : DataResult<PresetType?>.Success(null);
        }

        public static DataResult<PresetType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = Read(reader, fieldName, diagnosticCollector);
            if (!result.Successful)
            {
                return DataResult<PresetType>.Fail(result.ErrorMessage!);
            }

            PresetType value;
            if (result.Value.HasValue)
            {
                value = result.Value.Value;
            }
            else
            {
                // Reached when the field exists but is null, which Read reported as a success.
                return DataResult<PresetType>.Fail($"Unable to fetch valid uint value for field {fieldName} and exception details are field is null");
            }

            return DataResult<PresetType>.Success(value);
        }
    }
}
