/*
 * The viewer context that prints the engraving order's bill of materials (ReportViewModel.PrintOrderToPdf): the
 * combined engraving BOM to the non-standard path and its standard kind to the standard one, as the engraving order
 * submission passes them (EngravingOrderSubmissionViewModel), an empty path not printed. Its report template is the
 * project's one for the report, as DocumentViewerDataContextProvider gives a context. When both files are written,
 * OnWorkDone is called with the WorkInProgress change that ends the work.
 */
using System;
using System.ComponentModel;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class EngravingDocumentViewerDataContext : DocumentViewerDataContext
    {
        public EngravingDocumentViewerDataContext(bool printCoverPage, ReportType reportType)
            : base(printCoverPage, reportType, new ReportTemplateModelView[] { ProjectModelView.GetInstance.GetReportTemplate(reportType.ReportFunctionType) })
        {
        }

        /// <summary>
        /// Called once the print of both sets has ended.
        /// </summary>
        public Action<PropertyChangedEventArgs> OnWorkDone { get; set; }

        public override void PrintPDFReport(string[] pdfFileName, Action<string> pdfGenerationErrorCallback, bool openPdf)
        {
            FixedDocumentViewerDataContext.PrintReportSets(this, new[] { ReportType.EngravingBomCombined, ReportType.EngravingBomCombinedStandard }, pdfFileName, pdfGenerationErrorCallback, openPdf,
                () => OnWorkDone?.Invoke(new PropertyChangedEventArgs(nameof(WorkInProgress))));
        }
    }
}
