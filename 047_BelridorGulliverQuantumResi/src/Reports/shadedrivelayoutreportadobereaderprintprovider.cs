/*
 * Prints the shade drive layout report by first exporting it to PDF and then handing the file to
 * the locally installed PDF reader. The reader's executable is looked up through the machine's App
 * Paths registry entry; if that entry is missing, Print still exports the file but launches
 * nothing. When the entry is found, the reader is started twice with the same start info: once
 * with the quoted path, to open the file, and once with /p before the path, to send it to the
 * default printer.
 */
using Belridor.Gulliver.Infrastructure.Utilities;

using System.Diagnostics;
using FloorPlanDomain = Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutReportAdobeReaderPrintProvider : GraphicalReportPrintProviderBase
    {
        #region Variables

        private ShadeDriveLayoutReportPDFExportProvider reportPDFExportProvider;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShadeDriveLayoutReportAdobeReaderPrintProvider"/> class.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public ShadeDriveLayoutReportAdobeReaderPrintProvider(GraphicalReportExportPrintParameters parameters)
        {
            this.reportPDFExportProvider = new ShadeDriveLayoutReportPDFExportProvider(parameters);
        }
        #endregion

        #region FloorPlanDomain::IReportPrintProvider Overrides
        public override void Print()
        {
            string exportPath = this.reportPDFExportProvider.Export();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\AcroRd32.exe");
            if (key != null)
            {
                //Open the file with the locally installed Adobe reader
                startInfo.FileName = key.GetValue(string.Empty).ToString();
                key.Close();
                // The executable path from the key's default value is run directly, without the
                // shell and without a console window.
                startInfo.ErrorDialog = false;
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.Arguments = "\"" + exportPath + "\"";
                using (Process.Start(startInfo)) { }

                //Print the file to the default printer
                startInfo.Arguments = string.Format(" /p \"{0}\" ", exportPath);
                using (Process.Start(startInfo)) { }
            }
        }
        #endregion
    }
}
