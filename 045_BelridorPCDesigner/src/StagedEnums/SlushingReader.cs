/*
 * Interprets a stored unsigned integer field as a Slushing value without throwing, so every
 * outcome is a DataResult. ReadNotNull delegates to Read and copies its failure message when the
 * read fails. It adds one more failure for a field that holds no value.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums
{
    public static class SlushingReader
    {
        public static DataResult<Slushing?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = reader.GetUintValue(fieldName);
            if (!result.Successful)
            {
                return DataResult<Slushing?>.Fail(result.ErrorMessage!);
            }

            // Read never fails for an empty field; it returns Success(null) and leaves the choice
            // to the caller.
            return result.Value.HasValue
                 ? DataResult<Slushing?>.Success((Slushing)result.Value.Value)
                 : DataResult<Slushing?>.Success(null);
        }

        public static DataResult<Slushing> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = Read(reader, fieldName, diagnosticCollector);
            if (!result.Successful)
            {
                return DataResult<Slushing>.Fail(result.ErrorMessage!);
            }

            // Assigned only on the non-null branch; the other branch returns before value is used.
            Slushing value;
            if (result.Value.HasValue)
            {
                value = result.Value.Value;
            }
            else
            {
                return DataResult<Slushing>.Fail($"Unable to fetch valid uint value for field {fieldName} and exception details are field is null");
            }

            return DataResult<Slushing>.Success(value);
        }
    }
}
