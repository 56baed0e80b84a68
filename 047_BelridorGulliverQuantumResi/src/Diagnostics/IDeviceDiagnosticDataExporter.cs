/*
 * Written here (not in the first commit): a diagnostics export to a file, written from
 * DeviceDiagnosticDataCsvExporterBase (its implementation) and DiagnosticsLeapViewModelBase.ExportToFile,
 * which asks for the file with the exporter's filter and default name and then writes it.
 */
namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public interface IDeviceDiagnosticDataExporter
    {
        string FileFilter { get; }

        string DefaultFilename { get; }

        void ExportToFile(string filePath);
    }
}
