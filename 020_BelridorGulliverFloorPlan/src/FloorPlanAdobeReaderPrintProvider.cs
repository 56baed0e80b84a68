/*
 * Prints a floor plan by exporting it to a PDF file and handing that file to the PDF reader
 * registered on the machine. The export provider is built once in the constructor and runs on each
 * Print call. The reader's path comes from its App Paths registry entry under HKEY_LOCAL_MACHINE.
 */
using System.Diagnostics;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Microsoft.Win32;

namespace Belridor.Gulliver.FloorPlan
{
    /// <summary>
    /// Floorplan exports the data to pdf and opens it in adobe reader.
    /// </summary>
    public class FloorPlanAdobeReaderPrintProvider : FloorPlanPrintProviderBase
    {
        #region Private Fields

        private FloorPlanPDFExportProvider floorPlanPDFExportProvider;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FloorPlanAdobeReaderPrintProvider"/> class.
        /// </summary>
        /// <param name="graphicalFloorPlan">The <see cref="GraphicalSheet" /> instance whose data has to be exported.</param>
        /// <param name="parameters">The <see cref="FloorPlanExportPrintParameters" /> instance which contains export print parameters of the floor plan.</param>
        public FloorPlanAdobeReaderPrintProvider(GraphicalSheet graphicalFloorPlan, FloorPlanExportPrintParameters parameters)
        {
            floorPlanPDFExportProvider = new FloorPlanPDFExportProvider(graphicalFloorPlan, parameters);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Prints the contents of the specified floor plan using Adobe Reader.
        /// </summary>
        public override void Print()
        {
            var fileToPrint = this.floorPlanPDFExportProvider.Export();
            ProcessStartInfo p_start_info = new ProcessStartInfo();
            // If the reader is not registered, nothing is launched, and the exported file is left
            // where the export put it.
            RegistryKey rk_app = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\AcroRd32.exe");
            if (rk_app != null)
            {
                p_start_info.FileName = rk_app.GetValue("").ToString();
                rk_app.Close();
                p_start_info.ErrorDialog = false;
                // Shell execution is off, so the path from the registry is started directly as an
                // executable with no console window.
                p_start_info.UseShellExecute = false;
                p_start_info.CreateNoWindow = true;
                // The path is quoted so that spaces survive. The first start opens the file, and
                // the second reuses the same start info with /p to print it.
                p_start_info.Arguments = "\"" + fileToPrint + "\"";
                using (Process.Start(p_start_info)) { }
                p_start_info.Arguments = string.Format(" /p \"{0}\" ", fileToPrint);
                using (Process.Start(p_start_info)) { }
            }
        }
        #endregion
    }
}
