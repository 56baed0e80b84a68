/*
 * Supplies the area-templates details to the shared graphical PDF export. It names the report
 * type, points at the layout data and at the export-side common data singletons, and draws the
 * title block and legend onto the current PDF page. The base provider owns the PDF document, the
 * page info and the title-block layer that AddTitleBlockAndLegend writes into.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using ViewComposer = Belridor.Gulliver.UIFramework.WpfCore.ViewComposer;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class AreaTemplatesReportPDFExportProvider : GraphicalReportPDFExportProvider
    {
        public AreaTemplatesReportPDFExportProvider(GraphicalReportExportPrintParameters parameters) : base(parameters)
        {
        }
        protected override ReportType ReportType
        {
            get { return ReportType.GraphicalAreaTemplates; }
        }
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get { return Singleton<GraphicalAreaTemplatesReportData>.Instance; }
        }
        protected override IGraphicalReportCommonData GraphicalReportCommonData
        {
            get { return Singleton<GraphicalAreaTemplatesCommonDataForExport>.Instance; }
        }


        /// <summary>
        /// Loads the export title-block composer and sizes its view to the full page. It renders
        /// the view in memory so it has content before it is added to the title-block layer of the
        /// current page. If the view is not a FrameworkElement, nothing is added, but Destroy still
        /// runs.
        /// </summary>
        protected override void AddTitleBlockAndLegend()
        {
            AreaTemplatesTitleBlockViewComposerForExport viewComposer = Singleton<ServiceLocator>.Instance.GetViewComposer<AreaTemplatesTitleBlockViewComposerForExport>();

            viewComposer.Load();

            FrameworkElement titleBlockAndLegendUIElement = viewComposer.View as FrameworkElement;

            if (titleBlockAndLegendUIElement != null)
            {
                titleBlockAndLegendUIElement.Width = reportPageInfo.Width;
                titleBlockAndLegendUIElement.Height = reportPageInfo.Height;

                UtilityFunctions.RenderInMemory(titleBlockAndLegendUIElement);

                pdfDocument.AddContentToPDFLayer(pdfDocument.GetCurrentPage(), base.layerTitleBlockAndLegend, titleBlockAndLegendUIElement);
            }
            viewComposer.Destroy();
        }
    }
}
