/*
 * Prints a loop layout report by exporting it to PDF and then starting the reader that is
 * registered under the App Paths key for AcroRd32.exe.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.DomainObjects.FloorPlan;
    using Microsoft.Win32;
    using System.Diagnostics;

    public class LoopLayoutReportAdobeReaderPrintProvider : GraphicalReportPrintProviderBase
    {
        private LoopLayoutReportPDFExportProvider loopLayoutReportPDFExportProvider;

        public LoopLayoutReportAdobeReaderPrintProvider(GraphicalReportExportPrintParameters parameters)
        {
            this.loopLayoutReportPDFExportProvider = new LoopLayoutReportPDFExportProvider(parameters);
        }

        public override void Print()
        {
            // The string that Export returns goes directly into the reader's command line as the
            // file argument.
            string content = this.loopLayoutReportPDFExportProvider.Export();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // If the key or its default value is missing, Print returns without starting anything,
            // but the export has already been written.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\AcroRd32.exe"))
            if (key != null)
            {
                // An empty name reads the default value of the key, which holds the reader's
                // executable path.
                object path = key.GetValue(string.Empty);
                if (path != null)
                {
                    startInfo.FileName = path.ToString();
                    startInfo.ErrorDialog = false;
                    startInfo.UseShellExecute = false;
                    startInfo.CreateNoWindow = true;
                    startInfo.Arguments = content;

                    // Two separate processes are started, one with the file alone and one with the
                    // /p switch added, and neither is waited on.
                    using (Process.Start(startInfo)) { }
                    startInfo.Arguments = string.Format(" /p {0} ", content);
                    using (Process.Start(startInfo)) { }
                }
            }
        }
    }
}
