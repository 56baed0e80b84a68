/*
 * Prints the area templates report by exporting it to a PDF file and handing that file to the PDF
 * reader registered in the Windows App Paths registry entry. The reader is started twice, without
 * a window or an error dialog: first with the quoted path to open the file, then with /p and the
 * path to print it. If the registry entry is missing, the file is still exported but nothing is
 * printed.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Diagnostics;
    using Microsoft.Win32;

    /// <summary>
    /// Graphical report print provider
    /// </summary>
    public class AreaTemplatesReportAdobeReaderPrintProvider : GraphicalReportPrintProviderBase
    {
        /// <summary>
        /// Created from the print parameters in the constructor; every Print call exports through
        /// it again.
        /// </summary>
        AreaTemplatesReportPDFExportProvider reportPDFExportProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="AreaTemplatesReportAdobeReaderPrintProvider" /> class.
        /// </summary>
        /// <param name="parameters">Print parameters</param>
        public AreaTemplatesReportAdobeReaderPrintProvider(GraphicalReportExportPrintParameters parameters)
        {
            this.reportPDFExportProvider = new AreaTemplatesReportPDFExportProvider(parameters);
        }

        /// <summary>
        /// Outputs to adobe reader and prints PDF document
        /// </summary>
        public override void Print()
        {
            string fileName = this.reportPDFExportProvider.Export();
            
            var processinfo = new ProcessStartInfo();

            // Gets adobe reader exe path
            var adobe_reader_key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\AcroRd32.exe");

            if (adobe_reader_key != null)
            {
                // The entry's default value holds the executable path.
                processinfo.FileName = adobe_reader_key.GetValue(string.Empty).ToString(); 
                adobe_reader_key.Close();
                processinfo.ErrorDialog = false;
                // UseShellExecute must be false for CreateNoWindow to take effect and for FileName
                // to be run directly as an executable.
                processinfo.UseShellExecute = false;
                processinfo.CreateNoWindow = true;

                // Example command line for printing PDF
                processinfo.Arguments = "\"" + fileName + "\"";
                using (Process.Start(processinfo)) { }
                processinfo.Arguments = string.Format(" /p \"{0}\" ", fileName);
                using (Process.Start(processinfo)) { }
            }
        }
    }
}
