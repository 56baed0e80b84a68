/*
 * Lays the project's control-intent data out into pages and sends them to three outputs: a fixed
 * document in the viewer, a PDF, and merged DXF files. GetControlIntentPageList is the shared
 * entry point. It generates the report data, breaks it into pages under a cancellation token, and
 * records TotalPageCountInReport and IsEmpty as side effects. The viewer path runs through
 * GetDocumentWriter and CreateWriter, which pick ControlIntentDocumentWriter with a single
 * ControlIntentDataAccessor column. The DXF path runs Export, then ExportDxf, GetReportData and
 * ExportMergedDxf. Each stage reports progress through the ReportGenerationProgressChanged event,
 * and ExportDxf subscribes to it only while it runs, to update the busy indicator text.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ProgressNotifier;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.DomainObjects.Reports;
    using Belridor.Gulliver.FloorPlan.Configuration;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.OneLineDrawLibrary;
    using Belridor.Gulliver.OneLineDrawLibrary.Factory;
    using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
    using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;

    using Newtonsoft.Json;

    /// <summary>
    /// The Fixed Document Class for Control Intent
    /// </summary>
    public class ControlIntentReportFixedDocument : FixedReportDocumentBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlIntentReportFixedDocument"/> class.
        /// </summary>
        /// <param name="printCoverPage">
        /// If set to <c>true</c> prints cover page.
        /// </param>
        /// <param name="isPartOfReportPackage">
        /// If set to <c>true</c> is Part of Report Package.
        /// </param>
        /// <param name="reportTemplates">The report templates.</param>
        public ControlIntentReportFixedDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            // Turns the cover page off whatever printCoverPage was passed to the base constructor;
            // both the print size and the on-screen size come from ReportConstants.GetDPageSize.
            InsertCoverPage = false;
            PageSize = ReportConstants.GetDPageSize();
            DisplaySize = ReportConstants.GetDPageSize();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Occurs when [report generation progress changed].
        /// </summary>
        public event ReportGenerationProgressEventHandler ReportGenerationProgressChanged;

        /// <summary>
        /// Gets the export formats.
        /// </summary>
        /// <value>
        /// The export formats.
        /// </value>
        public override ExportTo ExportFormats => base.ExportFormats | ExportTo.Dxf;
        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the Control Intent page list.
        /// </summary>
        /// <returns>Control Intent Page List.</returns>
        private IList GetControlIntentPageList()
        {
            // Used when the report stands alone: with no earlier pages in a package, both the page
            // offset and the total are zero.
            return GetControlIntentPageList(0, 0);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the page properties.
        /// </summary>
        public override void SetPageProperties()
        {
            // The base call runs first, so the zero margins and the draw library page size set
            // below win over whatever it sets.
            base.SetPageProperties();

            // Zero margins give the whole page to the drawing; CreateWriter hands the writer
            // PageSize.Width minus these margins, which is the full page width.
            LeftMargin = RightMargin = BottomMargin = TopMargin = 0;
            // Sets the draw library's static page size to C, the same size that GetReportData and
            // GetControlIntentPageModel pass to the DXF renderer.
            OneLineDrawLibrary.PageProperties.PageSize = PageSizeType.PageSizeC;

            // Localized report title, typeset in the current culture and flow direction with the
            // base header typeface and size, in black, at a pixels-per-dip of 1.
            HeaderText = new FormattedText(languageManager.GetString(I18NStringKey.ControlIntentReportHeader), System.Globalization.CultureInfo.CurrentCulture, CurrentCultureFlowDirection, headerHeadingTypeface, headerFontSize, Brushes.Black,1);
        }

        /// <summary>
        /// Return the header of the page.
        /// </summary>
        /// <returns>DrawingVisual.</returns>
        public override DrawingVisual GetHeaderVisual()
        {
            // No separate header visual is supplied for these drawing pages.
            return null;
        }

        /// <summary>
        /// Return the footer of the page
        /// </summary>
        /// <param name="pagenumber"> page number</param>
        /// <param name="totalPages"> total number of page</param>
        /// <returns>DrawingVisual</returns> 
        public override DrawingVisual GetFooterVisual(int pagenumber, int totalPages)
        {
            // No footer visual, whatever the page number or total.
            return null;
        }

        /// <summary>
        /// Gets the cover page bottom margin visual.
        /// </summary>
        /// <returns>DrawingVisual.</returns>
        public override DrawingVisual GetCoverPageBottomMarginVisual()
        {
            // No cover bottom margin visual; the constructor already sets InsertCoverPage to
            // false.
            return null;
        }

        /// <summary>
        /// Gets the page bottom margin visual.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        /// <returns>DrawingVisual.</returns>
        public override DrawingVisual GetPageBottomMarginVisual(int pageNumber)
        {
            // No bottom margin visual on any page.
            return null;
        }

        /// <summary>
        /// Gets the document writer.
        /// </summary>
        /// <returns></returns>
        public override IReportWriter GetDocumentWriter()
        {
            // Zero offsets mean the report is viewed on its own rather than as part of a package.
            return GetDocumentWriter(0, 0);
        }

        /// <summary>
        /// Gets the document writer.
        /// </summary>
        /// <param name="previousPageCount">The previous page count.</param>
        /// <param name="totalPageCount">The total page count.</param>
        /// <returns>IReportWriter.</returns>
        public IReportWriter GetDocumentWriter(int previousPageCount, int totalPageCount)
        {
            // Lays the pages out at once and asks for a DocumentViewer writer, which CreateWriter
            // turns into a ControlIntentDocumentWriter; the XPS path list is empty.
            return GetDocumentWriter(GetControlIntentPageList(previousPageCount, totalPageCount), WriteTo.DocumentViewer, null, Collections<string>.EMPTY_LIST, true);
        }

        /// <summary>
        /// Gets the report data.
        /// </summary>
        /// <returns>IList.</returns>
        protected override IList GetReportData()
        {
            // Renders every laid-out page into a DXF page model; ExportDxf calls this and casts
            // the result back to IList<IDxfPageModel>.
            var dxfCollection = new List<IDxfPageModel>();
            // Layout raises its own PerformingLayout progress, starting at 0, before this method
            // reports the RenderingDxf stage.
            var dataCollection = GetControlIntentPageList();
            RaiseReportProgressChange(ReportGenerationStage.RenderingDxf, 0);
            foreach (IControlIntentPage item in dataCollection)
            {
                // Each page is rendered with static content (false), under the shared report
                // cancellation token, and with the page number the page breaker assigned.
                dxfCollection.Add(DxfMultiPageRenderer.RenderControlIntentPage(item, PageSizeType.PageSizeC, ReportUtility.GetVersionText(), false, item.PageNumber, ReportCancellationTokenProvider.Instance.Token));
                // Percent done after this page, rounded up: with 3 pages, the first gives ceil(1 ×
                // 100 / 3.0) = 34 and the last gives exactly 100. IndexOf looks the page up in the
                // list on each pass.
                var progress = Math.Ceiling((dataCollection.IndexOf(item) + 1) * (100) / (double)dataCollection.Count);
                RaiseReportProgressChange(ReportGenerationStage.RenderingDxf, progress);
            }
            return dxfCollection;
        }

        /// <summary>
        /// Raises the Report Progress Change Event.
        /// </summary>
        /// <param name="reportGenerationStage">The report generation stage.</param>
        /// <param name="progress">The progress.</param>
        private void RaiseReportProgressChange(ReportGenerationStage reportGenerationStage, double progress)
        {
            // With no subscribers the call does nothing; this file attaches a subscriber only
            // inside ExportDxf, so in the viewer path layout progress reaches outside subscribers
            // only.
            if (ReportGenerationProgressChanged != null)
            {
                var eventArgs = new ReportGenerationProgressEventArgs(reportGenerationStage, progress);
                // Handlers run synchronously on the calling thread before the stage continues.
                ReportGenerationProgressChanged(eventArgs);
            }
        }

        /// <summary>
        /// Prints to PDF.
        /// </summary>
        /// <param name="filePaths">The file paths.</param>
        /// <param name="fileNamePDF">The filename PDF.</param>
        /// <param name="openPdf">If set to <c>true</c> [open PDF].</param>
        public override void PrintToPdf(IList<string> filePaths, string fileNamePDF, bool openPdf)
        {
            // The call is skipped only when the path list is null or the file name is exactly the
            // empty string; a Pdf target is then created from the given paths with no data list.
            if (filePaths != null && fileNamePDF != string.Empty)
            {
                CreateDocument(null, WriteTo.Pdf, fileNamePDF, filePaths, openPdf);
            }
        }

        /// <summary>
        /// Creates the writer.
        /// </summary>
        /// <param name="writeTo">The write to.</param>
        /// <param name="dataRows">The data rows.</param>
        /// <param name="columnAccessors">The column accessors.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="xpsFilePaths">The XPS file paths.</param>
        /// <param name="openPdf">if set to <c>true</c> [open PDF].</param>
        /// <param name="createAsyncWriter">If set to true creates Async writer</param>
        /// <returns>IReportWriter.</returns>
        protected override IReportWriter CreateWriter(WriteTo writeTo, IList dataRows,
            ICollection<IReportColumnAccessor> columnAccessors, string filePath,
            IList<string> xpsFilePaths, bool openPdf, bool createAsyncWriter)
        {
            // Only the document viewer gets the control-intent writer; every other target falls
            // back to the base writer.
            if (writeTo == WriteTo.DocumentViewer)
            {
                // The available width is the page width less the margins, and SetPageProperties
                // sets those margins to zero.
                return new ControlIntentDocumentWriter(this, dataRows, columnAccessors,
                    this.PageSize.Width - LeftMargin - RightMargin, createAsyncWriter);
            }
            return base.CreateWriter(writeTo, dataRows, columnAccessors, filePath, xpsFilePaths, openPdf, createAsyncWriter);
        }

        /// <summary>
        /// Export report in both pdf and dxf format
        /// </summary>
        /// <param name="defaultFileName">Name to be displayed in file to be exported</param>
        public override void Export(string defaultFileName)
        {
            // A group size of 0 means all pages go into one DXF file chosen in a save dialog; any
            // other value exports into a new folder chosen through the folder browser.
            if (FloorPlanShapeConfigurationManager.Instance.DxfExportConfiguration.NumberOfPagesToGroup == 0)
            {
                var saveFileName = UtilityFunctions.GetFileNameFromFileService(dxfFilterString,
                    string.Format("{0} - {1}", Project.Fetch().Name, defaultFileName), true, ReportDocumentBase.dxfFileExtension);
                // A cancelled dialog (empty name) or a path whose parent folder does not exist
                // ends the export silently.
                if (string.IsNullOrEmpty(saveFileName) || !Directory.GetParent(saveFileName).Exists)
                {
                    return;
                }
                ExportDxf(saveFileName);
            }
            else
            {
                var folderBrowserService = ServiceLocator.Instance.GetFolderBrowserService();

                // The browser starts in My Documents when no folder is remembered or when the
                // remembered path is longer than UtilityFunctions.MaxPathLength.
                if (string.IsNullOrEmpty(folderBrowserService.SelectedPath) || folderBrowserService.SelectedPath.Length > UtilityFunctions.MaxPathLength)
                {
                    folderBrowserService.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                }
                if (folderBrowserService.ShowDialog() == FolderBrowserCustomDialogResults.OK)
                {
                    // Example: selected folder D:\Out, project Villa and default name Control
                    // Intent give D:\Out\Villa - Control Intent.
                    string folderName = string.Format("{0}\\{1} - {2}", folderBrowserService.SelectedPath, Project.Fetch().Name, defaultFileName);
                    // The name returned here, not the one built above, is where ExportDxf writes.
                    folderName = UtilityFunctions.CreateDirectoryForNextAvailableName(folderName);
                    ExportDxf(folderName);
                }
            }
        }

        /// <summary>
        /// Export DXF files
        /// </summary>
        /// <param name="outputPath">Default File Name</param>
        private void ExportDxf(string outputPath)
        {
            try
            {
                // The handler is attached only for this export and removed in finally, so it is
                // detached and cannot pile up even if rendering or writing throws.
                ReportGenerationProgressChanged += OnReportGenerationProgressChanged;
                // The busy indicator stays up through layout, rendering, merging and opening the
                // output, and is disposed when the block ends.
                using (BusyAnimationIndicator.Instance)
                {
                    // Runs the whole pipeline again: layout (PerformingLayout) and then DXF
                    // rendering (RenderingDxf), both reporting into the busy text.
                    var dxfPages = GetReportData() as IList<IDxfPageModel>;

                    // Every page model goes through Repair before the pages are merged.
                    dxfPages.ForEach(page => DxfDrawFactory.GetInstance().Repair(page));
                    // Builds each page's label from the localized DXF page header, the project
                    // name and the page number.
                    Func<int, string> rowLabelFactory = pageNumber =>
                        VisualIdManager.GetManager().GetString(I18NStringKey.DXFPageHeader, ProjectModelView.GetInstance.Name, pageNumber);

                    var dxfExportConfiguration = FloorPlanShapeConfigurationManager.Instance.DxfExportConfiguration;
                    // Enum.Parse throws if the configured orientation string is not an
                    // ItemsLayoutOrientation name. With a group size of 0, the page count itself
                    // becomes the group size, so 7 pages form one group of 7.
                    var exportPrams = new ExportParameters(
                        (ItemsLayoutOrientation)Enum.Parse(typeof(ItemsLayoutOrientation), dxfExportConfiguration.ItemsLayoutOrientation),
                        dxfExportConfiguration.MaxPagesPerRowOrColumn,
                        dxfExportConfiguration.NumberOfPagesToGroup == 0 ? dxfPages.Count : dxfExportConfiguration.NumberOfPagesToGroup, dxfExportConfiguration.HorizontalMargin,
                        dxfExportConfiguration.VerticalMargin);
                    // A third stage, CreatingDxfFile, restarts the percentage at 0 and takes its
                    // updates from the merge callback.
                    RaiseReportProgressChange(ReportGenerationStage.CreatingDxfFile, 0);
                    DxfDrawFactory.GetInstance().ExportMergedDxf(dxfPages, outputPath, rowLabelFactory, exportPrams,
                        args =>
                        {
                            RaiseReportProgressChange(ReportGenerationStage.CreatingDxfFile, args.PercentOfWorkDone);
                        });
                    // Opens the exported file or folder with the shell's default handler;
                    // UseShellExecute must be true for .NET to open a non-executable path this
                    // way.
                    var processStartInfo = new ProcessStartInfo();

                    processStartInfo.FileName = outputPath;
                    processStartInfo.UseShellExecute = true;
                    Process.Start(processStartInfo);
                }
            }
            finally
            {
                ReportGenerationProgressChanged -= OnReportGenerationProgressChanged;
            }
        }

        /// <summary>
        /// Called when [report generation progress changed].
        /// </summary>
        /// <param name="eventArgs">The <see cref="ReportGenerationProgressEventArgs"/> instance containing the event data.</param>
        private void OnReportGenerationProgressChanged(ReportGenerationProgressEventArgs eventArgs)
        {
            // Rewrites the busy indicator text with the stage's display string and its percent,
            // using the localized progress format.
            BusyAnimationIndicator.BusyText = string.Format(languageManagerUI.GetString(I18NStringKey.ReportGenerationProgress, eventArgs.ReportGenerationStage.GetValueString(),
                 eventArgs.PercentOfWorkDone));
        }
        #endregion

        /// <summary>
        /// Fetchs the report data.
        /// </summary>
        /// <param name="previousPageCount">The previous page count.</param>
        /// <param name="totalPageCount"></param>
        /// <returns></returns>
        protected override IList FetchReportData(int previousPageCount, int totalPageCount)
        {
            // Base hook for fetching rows; the page offset and total go through to the page
            // breaker unchanged.
            return GetControlIntentPageList(previousPageCount, totalPageCount);
        }

        #region Protected Methods

        /// <summary>
        /// Gets the data accessors.
        /// </summary>
        /// <param name="writeTo"></param>
        /// <returns>IList.</returns>
        protected override IList<IReportColumnAccessor> GetColumnAccessors(WriteTo writeTo)
        {
            // One column whatever the target: each row is a laid-out page, and
            // ControlIntentDataAccessor turns it into a DXFViewer that fills the page width.
            IReportColumnAccessor[] columnAccessorItems = { new ControlIntentDataAccessor()
                                                       };

            return columnAccessorItems;
        }

        /// <summary>
        /// Gets the control intent page list.
        /// </summary>
        /// <param name="previousPageCount">The previous page count.</param>
        /// <param name="totalPageCount">The total page count.</param>
        /// <returns>IList.</returns>
        public IList GetControlIntentPageList(int previousPageCount, int totalPageCount)
        {
            // Signals the layout stage at 0 before any work is done.
            RaiseReportProgressChange(ReportGenerationStage.PerformingLayout, 0);
            // The same shared token is given to the page breaker here and to the DXF renderer
            // later, so one cancellation stops both layout and rendering.
            var cancellationToken = ReportCancellationTokenProvider.Instance.Token;
            // The report data is regenerated on every call; nothing is cached between calls.
            var contentIntentReportData = ControlIntentReportManager.GenerateContentIntentReport();
            var pages = new List<IControlIntentPage>();
            IControlIntentPageBreaker contentIntentPageBreaker = new ControlIntentPageBreaker(cancellationToken);
            // ReportItems starts as null and stays null when the project has no header/footer
            // preference.
            var controlIntentParameters = new ControlIntentParameters { PreviousPageCount = previousPageCount, TotalPageCount = totalPageCount, IsPartOfReportPackage = IsPartOfReportPackage, ReportItems = null};
            var preference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.ReportHeaderFooterSettings, PreferenceTypes.Project);
            if (preference != null)
            {
                // The preference value must be a JSON string holding a list of name/parameter
                // items; the cast throws if the value is not a string.
                controlIntentParameters.ReportItems =
                    JsonConvert.DeserializeObject<IEnumerable<NameParameterItemForReport>>((string)preference.PreferenceValue);
            }
            // Page breaker progress is forwarded as PerformingLayout percentages.
            pages.AddRange(contentIntentPageBreaker.BreakPages(contentIntentReportData, controlIntentParameters, args => RaiseReportProgressChange(ReportGenerationStage.PerformingLayout, args.PercentOfWorkDone)));
            // Each call overwrites the total page count and the empty flag, so the most recent
            // layout decides them; no pages sets IsEmpty to true.
            TotalPageCountInReport = pages.Count;
            IsEmpty = !pages.Any();
            return pages;
        }
        #endregion

        #region Control Intent Specific Methods

        /// <summary>
        /// Gets the report paginator.
        /// </summary>
        /// <param name="previousPageCount">The previous page count.</param>
        /// <param name="totalPageCount">The total page count.</param>
        /// <returns>Paginator.</returns>
        public Paginator GetReportPaginator(int previousPageCount, int totalPageCount)
        {
            // Throws if the writer is not a FixedDocumentWriter, and returns null if its paginator
            // is not a Paginator.
            return (GetDocumentWriter(previousPageCount, totalPageCount) as FixedDocumentWriter).DocumentPaginator as Paginator;
        }

        /// <summary>
        /// Gets the control intent page model.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="writePageContentDynamically">if set to <c>true</c> [write page content dynamically].</param>
        /// <param name="pageNumber">The page number.</param>
        /// <returns>IDxfPageModel.</returns>
        public IDxfPageModel GetControlIntentPageModel(IControlIntentPage page, bool writePageContentDynamically, int pageNumber)
        {
            // Same renderer and page size as GetReportData, but the caller chooses dynamic content
            // writing and the page number.
            return DxfMultiPageRenderer.RenderControlIntentPage(page, PageSizeType.PageSizeC, ReportUtility.GetVersionText(), writePageContentDynamically, pageNumber, ReportCancellationTokenProvider.Instance.Token);
        }
        #endregion
    }
}
