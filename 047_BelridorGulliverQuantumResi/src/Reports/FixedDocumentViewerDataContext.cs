/*
 * The viewer context of the fixed-page reports (ReportTypeExtensions.IsFixedDocumentViewerDataContextRequired: one-line,
 * engraving, load wiring, control intent, riser), which DocumentViewerDataContextProvider makes for them. Their pages are
 * built and printed as the base context builds any report's (ReportCoordinator, whose documents give a fixed report's
 * paginator). What it adds is the print of the engraving order's two sets: the engraving order submission asks for the
 * engraving report as two files at once, the non-standard path first and the standard one second
 * (EngravingOrderSubmissionViewModel, ReportViewModel.PrintOrderToPdf), which the base leaves to its subclasses.
 */
using System;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class FixedDocumentViewerDataContext : DocumentViewerDataContext
    {
        public FixedDocumentViewerDataContext(bool printCoverPage, ReportType reportType, ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, reportType, reportTemplates)
        {
        }

        /// <summary>
        /// Prints the engraving report to pdfFileName[0] and its standard kind to pdfFileName[1]; an empty path is not
        /// printed. WorkInProgress is set while the files are written and cleared when both are done.
        /// </summary>
        public override void PrintPDFReport(string[] pdfFileName, Action<string> pdfGenerationErrorCallback, bool openPdf)
        {
            if (ReportType == ReportType.Engraving || ReportType == ReportType.EngravingStandard)
            {
                WorkInProgress = true;
                PrintReportSets(this, new[] { ReportType.Engraving, ReportType.EngravingStandard }, pdfFileName, pdfGenerationErrorCallback, openPdf, () => WorkInProgress = false);
            }
        }

        /// <summary>
        /// Prints each report type to the path at its index, in order, on a thread of its own (STA, as the viewer's
        /// worker, since the pages are WPF visuals); a failure goes to the callback with its message, and workDone runs
        /// when the last file is written or the print stops.
        /// </summary>
        internal static void PrintReportSets(DocumentViewerDataContext context, ReportType[] reportTypes, string[] pdfFileNames, Action<string> pdfGenerationErrorCallback, bool openPdf, Action workDone)
        {
            Singleton<ReportCancellationTokenProvider>.Instance.GenerateNewSaveToPdfCancellationToken();
            Thread thread = new Thread(() =>
            {
                try
                {
                    for (int i = 0; i < reportTypes.Length && i < pdfFileNames.Length; i++)
                    {
                        if (string.IsNullOrEmpty(pdfFileNames[i]))
                        {
                            continue;
                        }
                        ReportTemplateModelView[] templates = { ProjectModelView.GetInstance.GetReportTemplate(reportTypes[i].ReportFunctionType) };
                        Paginator paginator = ReportCoordinator.BuildPaginator(reportTypes[i], context.printCoverPage, templates, context.StartingPageNumber, context.PrintPageNumbers);
                        ReportCoordinator.ExportPaginatorToPdf(paginator, pdfFileNames[i], openPdf, context, Singleton<ReportCancellationTokenProvider>.Instance.SaveToPdfToken);
                    }
                }
                catch (Exception ex)
                {
                    pdfGenerationErrorCallback?.Invoke(ex.Message);
                }
                finally
                {
                    workDone();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }
    }
}
