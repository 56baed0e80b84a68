/*
 * Exports the shade drive layout to PDF by supplying report-specific pieces to the shared
 * graphical PDF exporter: the report type, the layout data and the export-side common data, each
 * taken from a singleton. Its own drawing step, AddTitleBlockAndLegend, loads the export title
 * block composer from the service locator and sizes the view to the report page. It then renders
 * the view in memory and adds it to the title block and legend layer of the current PDF page. The
 * composer is destroyed afterwards, whether or not its view was a FrameworkElement.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;


using System.Windows;
using FloorplanDomain = Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutReportPDFExportProvider : GraphicalReportPDFExportProvider
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShadeDriveLayoutReportPDFExportProvider"/> class.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public ShadeDriveLayoutReportPDFExportProvider(GraphicalReportExportPrintParameters parameters)
            : base(parameters)
        {
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Gets the type of the report.
        /// </summary>
        /// <value>
        /// The type of the report.
        /// </value>
        protected override Reports.ReportType ReportType => Reports.ReportType.ShadeDriveLayout;

        /// <summary>
        /// Gets GraphicalReportLayoutData.
        /// </summary>
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData => Singleton<ShadeDriveLayoutReportData>.Instance;

        /// <summary>
        /// Gets GraphicalReportCommonData.
        /// </summary>
        protected override IGraphicalReportCommonData GraphicalReportCommonData => Singleton<ShadeDriveLayoutCommonDataForExport>.Instance;

        /// <summary>
        /// Adds the title block and legend.
        /// </summary>
        protected override void AddTitleBlockAndLegend()
        {
            ShadeDriveLayoutTitleBlockViewComposerForExport titleBlockViewComposer = Singleton<ServiceLocator>.Instance.GetViewComposer<ShadeDriveLayoutTitleBlockViewComposerForExport>();
            titleBlockViewComposer.Load();
            var titleBlock = titleBlockViewComposer.View as FrameworkElement;
            if (titleBlock != null)
            {
                titleBlock.Width = this.reportPageInfo.Width;
                titleBlock.Height = this.reportPageInfo.Height;
                // The element is given explicit page-sized Width and Height before rendering, so
                // its layout matches the PDF page it is copied onto.
                UtilityFunctions.RenderInMemory(titleBlock);
                this.pdfDocument.AddContentToPDFLayer(this.pdfDocument.GetCurrentPage(), this.layerTitleBlockAndLegend, titleBlock);
            }

            titleBlockViewComposer.Destroy();
        }
        #endregion
    }
}
