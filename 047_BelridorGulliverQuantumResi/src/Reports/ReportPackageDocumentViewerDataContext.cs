/*
 * Drives the report package viewer, whose package paginator mixes flow-layout sections with three
 * fixed-layout sections: one-line, engraving and control intent. GeneratePaginatorAndRaiseEvent
 * builds the package paginator, and SetFixedDocumentPageRange copies each fixed section's
 * zero-based page range out of it. GenerateFixedDocumentPaginators, queued on the UI dispatcher,
 * then starts asynchronous data creation for each selected section. Each ReportDataGenerated
 * callback builds one section paginator and sets its created flag; once all three are set,
 * WorkInProgress is cleared and the paginator-created event is raised. GetFixedPage routes each
 * requested page to the section whose range holds it, or to the base class.
 */
using System.Collections;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports;

    [BelridorLogging]
    public class ReportPackageDocumentViewerDataContext : DocumentViewerDataContext
    {
        private Paginator onelinePaginator;
        /// <summary>
        /// Set when this section's paginator is built, or at once when the section is not selected,
        /// so the all-sections check in ReportDataGenerated can pass.
        /// </summary>
        private bool isOnelinePaginatorCreated;

        private Paginator engravingPaginator;
        private bool isEngravingPaginatorCreated;

        private Paginator controlIntentPaginator;
        private bool isControlIntentPaginatorCreated;

        /// <summary>
        /// Set by SetFixedDocumentPageRange only when the package paginator contains the section;
        /// no code in this class clears these flags.
        /// </summary>
        private bool oneLineSelected;
        private bool engravingSelected;
        private bool controlIntentSelected;

        /// <summary>
        /// Reference for onelineReportDocument.
        /// </summary>
        private ReportDocumentBase onelineReportDocument;

        /// <summary>
        /// Reference for engravingReportDocument.
        /// </summary>
        private ReportDocumentBase engravingReportDocument;

        /// <summary>
        /// Reference for controlIntentReportDocument.
        /// </summary>
        private ReportDocumentBase controlIntentReportDocument;

        /// <summary>
        /// Reference for onelineStartPageNumber.
        /// </summary>
        private int onelineStartPageNumber = -1;

        /// <summary>
        /// Reference for onelineEndPageNumber.
        /// </summary>
        private int onelineEndPageNumber = -1;

        /// <summary>
        /// Reference for engravingStartPageNumber.
        /// </summary>
        private int engravingStartPageNumber = -1;

        /// <summary>
        /// Reference for engravingEndPageNumber.
        /// </summary>
        private int engravingEndPageNumber = -1;

        /// <summary>
        /// Reference for controlIntentStartPageNumber.
        /// </summary>
        private int controlIntentStartPageNumber = -1;

        /// <summary>
        /// Reference for controlIntentEndPageNumber.
        /// </summary>
        private int controlIntentEndPageNumber = -1;

        public ReportPackageDocumentViewerDataContext(bool printCoverPage, ReportType reportType, ReportTemplateModelView[] reportTemplates = null) :
            base(printCoverPage, reportType, reportTemplates)
        {
        }

        /// <summary>
        /// Generates the paginator and raise event.
        /// </summary>
        /// <param name="task">The flow document task type.</param>
        internal override void GeneratePaginatorAndRaiseEvent(FlowDocumentThreadTask task)
        {
            // Runs only while the context is not marked for release and no package paginator
            // exists yet, so a second call before backgroundPaginator is cleared does nothing.
            if (!MarkedForRelease && backgroundPaginator == null)
            {
                WorkInProgress = true;
                UpdateReportRefreshInProgress(true);
                backgroundPaginator = GeneratePaginator();
                // Must follow GeneratePaginator, because it reads the section ranges from
                // backgroundPaginator and sets the selected flags tested just below.
                SetFixedDocumentPageRange();

                // has to be call for fixed type reports
                if ((oneLineSelected && onelinePaginator == null) ||
                  (engravingSelected && engravingPaginator == null) ||
                  (controlIntentSelected && controlIntentPaginator == null))
                {
                    // Paginators are built later on the UI dispatcher, and WorkInProgress stays
                    // true until ReportDataGenerated has seen all three sections.
                    UIDisaptcher.BeginInvoke(new ThreadStart(GenerateFixedDocumentPaginators));
                }
                else
                {
                    // Every selected fixed section already has a paginator, so the work finishes
                    // here without waiting.
                    UpdateReportRefreshInProgress(false);
                    WorkInProgress = false;
                    RaisePaginatorCreated(backgroundPaginator.Document.IsEmpty);
                }
            }
        }

        private void UpdatePageCount(IList<Paginator> packagePaginator)
        {
            // Assigns each paginator its 1-based start page within the package. The first keeps
            // its own start, and each later one starts after the pages before it. Example: page
            // counts 2, 5 and 3 give the second a start of 3 and the third a start of 8.
            var updatedPageCount = 1;
            foreach (var paginator in packagePaginator)
            {
                if (packagePaginator.IndexOf(paginator) > 0)
                {
                    paginator.Document.StartingPageNumberInReportPackage = updatedPageCount;
                }

                updatedPageCount = updatedPageCount + paginator.PageCount;

                // Page numbering follows the general PrintPageNumbersUserOptions preference, and
                // only the Yes option turns it on.
                paginator.Document.PrintPageNumbers = (PreferenceEnumerations.PrintPageNumberUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                "PrintPageNumbersUserOptions",
                "PrintPageNumbersOptions",
                PreferenceTypes.General) == PreferenceEnumerations.PrintPageNumberUserOptions.Print;
            }
        }

        /// <summary>
        /// Generate the fixed page paginator.
        /// </summary>
        protected void GenerateFixedDocumentPaginators()
        {
            try
            {
                if (oneLineSelected)
                {
                    onelineReportDocument = ReportType.OneLine.GetDocument(false, true, new ReportTemplateModelView[]
                        {ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.OneLineReport)});

                    // The third argument is the package total minus this section's own pages.
                    // Example: a total of 20 with the one-line range 4 to 6 passes 20 - (6 - 4 +
                    // 1) = 17.
                    onelineReportDocument.CreateReportDataAsync(ReportDataGenerated,
                        onelineStartPageNumber,
                        ReportDocument.TotalPageCountInReport - (onelineEndPageNumber - onelineStartPageNumber + 1));
                }
                else
                {
                    // An unselected section counts as already created, so ReportDataGenerated does
                    // not wait for it.
                    isOnelinePaginatorCreated = true;
                }

                if (engravingSelected)
                {
                    engravingReportDocument = ReportType.Engraving.GetDocument(false, true, new ReportTemplateModelView[]
                        {ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.Engraving)});

                    // Like the other two sections, engraving receives the package total minus
                    // its own pages.
                    engravingReportDocument.CreateReportDataAsync(ReportDataGenerated,
                        engravingStartPageNumber,
                        ReportDocument.TotalPageCountInReport - (engravingEndPageNumber - engravingStartPageNumber + 1));
                }
                else
                {
                    isEngravingPaginatorCreated = true;
                }

                if (controlIntentSelected)
                {
                    controlIntentReportDocument = ReportType.ControlIntent.GetDocument(false, true, new ReportTemplateModelView[]
                        {ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.ControlIntent)});

                    controlIntentReportDocument.CreateReportDataAsync(ReportDataGenerated,
                        controlIntentStartPageNumber,
                        ReportDocument.TotalPageCountInReport - (controlIntentEndPageNumber - controlIntentStartPageNumber + 1));
                }
                else
                {
                    isControlIntentPaginatorCreated = true;
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation during setup is logged and not rethrown.
                Log.LogInformation("Operation Canceled Exception Raised");
            }
        }

        /// <summary>
        /// Gets the page for specified page index to be viewed, if not present create/generate new page with current dispatcher thread context.
        /// </summary>
        /// <param name="pages">The pages which are to be generated and viewed.</param>
        internal override void GetFixedPage(IList<int> pages)
        {
            // Splits the requested zero-based page indices by section range, testing one-line
            // first, then engraving, then control intent. A section that is absent keeps the range
            // -1 to -1, which no non-negative index falls in, so its pages go to the base class.
            var onelinePages = new List<int>();
            var engravingPages = new List<int>();
            var controlIntentPages = new List<int>();
            var packagePages = new List<int>();

            foreach (var page in pages)
            {
                if (page <= onelineEndPageNumber && page >= onelineStartPageNumber)
                {
                    onelinePages.Add(page);
                }
                else if (page <= engravingEndPageNumber && page >= engravingStartPageNumber)
                {
                    engravingPages.Add(page);
                }
                else if (page <= controlIntentEndPageNumber && page >= controlIntentStartPageNumber)
                {
                    controlIntentPages.Add(page);
                }
                else
                {
                    packagePages.Add(page);
                }
            }

            // Each section gets only its own pages plus its start index, which
            // GetPagesFromFixedPaginator subtracts to reach the section-local page.
            if (onelinePages.Count > 0)
            {
                GetPagesFromFixedPaginator(onelinePages, onelinePaginator, onelineStartPageNumber);
            }

            if (engravingPages.Count > 0)
            {
                GetPagesFromFixedPaginator(engravingPages, engravingPaginator, engravingStartPageNumber);
            }

            if (controlIntentPages.Count > 0)
            {
                GetPagesFromFixedPaginator(controlIntentPages, controlIntentPaginator, controlIntentStartPageNumber);
            }

            if (packagePages.Count > 0)
            {
                // Pages outside every fixed range are rendered by the base data context.
                base.GetFixedPage(packagePages);
            }
        }

        /// <summary>
        /// Disposes the specified FixedPage and its child visual objects for specified page index.
        /// </summary>
        /// <param name="pageNumber">The page number for index of FixedPage.</param>
        internal override void DisposePage(int pageNumber)
        {
            // Expects pageNumber to be present in fixedPages; the page's visuals are released
            // before its cache entry is removed.
            UtilityFunctions.DisposeFixedPage(fixedPages[pageNumber]);
            fixedPages.Remove(pageNumber);
            dispatcherOperations.Remove(pageNumber);
        }

        private void ReportDataGenerated(IList reportData, ReportType reportType)
        {
            // The shared cancellation token is checked first. Once it is canceled, callbacks only
            // clear the progress flags and never raise the paginator-created event.
            if (!Singleton<ReportCancellationTokenProvider>.Instance.Token.IsCancellationRequested)
            {
                // Only a report package context handles section data; for other report types the
                // callback changes nothing.
                if (this.ReportType == ReportType.ReportPackage)
                {
                    if (reportType == ReportType.OneLine)
                    {
                        onelinePaginator = onelineReportDocument.GetReportPaginator(reportData, true);
                        // Aligns the section paginator with its zero-based range in the package.
                        onelinePaginator.StartPageNumber = onelineStartPageNumber;
                        // The section document is given the package total rather than a count of
                        // its own pages.
                        onelineReportDocument.TotalPageCountInReport = ReportDocument.TotalPageCountInReport;
                        isOnelinePaginatorCreated = true;
                    }
                    else if (reportType == ReportType.Engraving)
                    {
                        engravingPaginator = engravingReportDocument.GetReportPaginator(reportData, true);
                        engravingPaginator.StartPageNumber = engravingStartPageNumber;
                        engravingReportDocument.TotalPageCountInReport = ReportDocument.TotalPageCountInReport;
                        isEngravingPaginatorCreated = true;
                    }
                    else if (reportType == ReportType.ControlIntent)
                    {
                        controlIntentPaginator = controlIntentReportDocument.GetReportPaginator(reportData, true);
                        controlIntentPaginator.StartPageNumber = controlIntentStartPageNumber;
                        controlIntentReportDocument.TotalPageCountInReport = ReportDocument.TotalPageCountInReport;
                        isControlIntentPaginatorCreated = true;
                    }

                    // Completion needs all three flags; unselected sections set theirs in
                    // GenerateFixedDocumentPaginators.
                    if (isOnelinePaginatorCreated && isEngravingPaginatorCreated && isControlIntentPaginatorCreated)
                    {
                        // The report counts as empty only when the one-line and engraving
                        // paginators both exist and are empty; the control-intent paginator does
                        // not take part in this test.
                        var isEmptyReport = (onelinePaginator != null && onelinePaginator.Document.IsEmpty) &&
                                            (engravingPaginator != null && engravingPaginator.Document.IsEmpty);

                        UpdateReportRefreshInProgress(false);
                        WorkInProgress = false;
                        RaisePaginatorCreated(isEmptyReport);
                    }
                }
            }
            else
            {
                UpdateReportRefreshInProgress(false);
                WorkInProgress = false;
            }
        }

        private void GetPagesFromFixedPaginator(IList<int> pages, Paginator paginator, int startPageNumber)
        {
            foreach (var page in pages)
            {
                var localPageNumber = page;
                System.Windows.Threading.DispatcherOperation dispatcherOperation = null;

                // A page already queued or rendered has an entry in dispatcherOperations, so
                // repeated requests for it do not queue duplicate renders.
                if (!dispatcherOperations.ContainsKey(localPageNumber))
                {
                    // Rendering is queued at Background priority on the calling thread's
                    // dispatcher rather than run inline.
                    dispatcherOperation = System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                    (Action)(()
                        =>
                    {
                        // Converts the package index to a section-local index. Example: with the
                        // section starting at 4, package page 5 becomes section page 1.
                        var fixedPage = paginator.GetFixedPage(localPageNumber - startPageNumber);
                        if (fixedPage != null)
                        {
                            // Layout is completed before the page is cached and announced.
                            fixedPage.UpdateLayout();
                            if (!fixedPages.ContainsKey(localPageNumber))
                            {
                                fixedPages.Add(localPageNumber, fixedPage);
                            }

                            RaiseFixedPageCreated(localPageNumber, fixedPage);
                        }
                    }),
                    System.Windows.Threading.DispatcherPriority.Background);
                    dispatcherOperations.Add(localPageNumber, dispatcherOperation);
                }
            }
        }

        private void SetFixedDocumentPageRange()
        {
            // The cast requires GeneratePaginator to have returned a MultipleReportPaginator; any
            // other type throws here.
            MultipleReportPaginator multipleReportPaginator =
               (MultipleReportPaginator)backgroundPaginator;

            Paginator paginator =
                multipleReportPaginator.GetFixedReportPaginator(ReportType.Engraving);
            if (paginator != null)
            {
                // StartingPageNumberInReportPackage is 1-based, while the stored range is 0-based
                // and inclusive. Example: a start of 5 and 3 pages give the range 4 to 6.
                engravingStartPageNumber = paginator.Document.StartingPageNumberInReportPackage - 1;
                engravingEndPageNumber = engravingStartPageNumber + paginator.PageCount - 1;
                engravingSelected = true;
            }

            paginator =
                multipleReportPaginator.GetFixedReportPaginator(ReportType.OneLine);
            if (paginator != null)
            {
                onelineStartPageNumber = paginator.Document.StartingPageNumberInReportPackage - 1;
                onelineEndPageNumber = onelineStartPageNumber + paginator.PageCount - 1;
                oneLineSelected = true;
            }

            paginator =
               multipleReportPaginator.GetFixedReportPaginator(ReportType.ControlIntent);
            if (paginator != null)
            {
                controlIntentStartPageNumber = paginator.Document.StartingPageNumberInReportPackage - 1;
                controlIntentEndPageNumber = controlIntentStartPageNumber + paginator.PageCount - 1;
                controlIntentSelected = true;
            }
        }

        private static ILogger<ReportPackageDocumentViewerDataContext> Log => BelridorLogging<ReportPackageDocumentViewerDataContext>.Log;
    }
