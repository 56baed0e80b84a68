/*
 * Reads an unsigned integer field and returns it typed as SoftwarePll inside a DataResult. Read
 * reports reader errors with the reader's message and treats an empty field as a successful null.
 * ReadNotNull reuses Read and fails on that null, giving callers a value they need not check.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.StagedEnums
{
    public static class SoftwarePllReader
    {
        public static DataResult<SoftwarePll?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = reader.GetUintValue(fieldName);
            if (!result.Successful)
            {
                return DataResult<SoftwarePll?>.Fail(result.ErrorMessage!);
            }

            // For example, a stored 1 comes back as Success((SoftwarePll)1), and a null field
            // comes back as Success(null).
            return result.Value.HasValue
                 ? DataResult<SoftwarePll?>.Success((SoftwarePll)result.Value.Value)
                 : DataResult<SoftwarePll?>.Success(null);
        }

        public static DataResult<SoftwarePll> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector)
        {
            var result = Read(reader, fieldName, diagnosticCollector);
            if (!result.Successful)
            {
                // The null-forgiving operator only silences the compiler; the message is passed on
                // as Read produced it.
                return DataResult<SoftwarePll>.Fail(result.ErrorMessage!);
            }

            SoftwarePll value;
            if (result.Value.HasValue)
            {
                value = result.Value.Value;
            }
            else
            {
                return DataResult<SoftwarePll>.Fail($"Unable to fetch valid uint value for field {fieldName} and exception details are field is null");
            }

            return DataResult<SoftwarePll>.Success(value);
        }
    }
}
