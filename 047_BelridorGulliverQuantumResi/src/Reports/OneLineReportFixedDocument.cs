/*
 * Builds the one-line wiring report as fixed pages for preview, printing and PDF, and as DXF page
 * models for export. Setting PageSize from the user preference picks one of two page kinds, and
 * every later step reads that kind. Both the IPage path (GetOneLinePageList, used by the viewer,
 * paginator and PDF) and the DXF path (GetReportData, used by Export) regenerate the grid from the
 * first report template. Both number pages from an offset that the caller passes in or that comes
 * from the starting sheet number preference. The DXF path clears InsertCoverPage after reading it,
 * so later calls on the same instance produce no cover page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ProgressNotifier;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Controls;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// One Line Report
    /// </summary>
    public class OneLineReportFixedDocument : FixedReportDocumentBase
    {
        /// <summary>
        /// Backing field, kept in step with pageSize by the PageSize setter.
        /// </summary>
        private PageSizeType pageSizeType;

        private Size pageSize;

        #region Properties
        /// <summary>
        /// Adds DXF to whatever formats the base report offers, which is what makes Export below
        /// reachable.
        /// </summary>
        public override ExportTo ExportFormats
        {
            get
            {
                return base.ExportFormats | ExportTo.Dxf;
            }
        }

        /// <summary>
        /// Size of Portrait and Landscape(24x36)
        /// </summary>
        public PageSizeType PageSizeType
        {
            get { return pageSizeType; }
            private set { pageSizeType = value; }
        }

        /// <summary>
        /// Gets or sets the page size.
        /// </summary>
        /// <value>The page size.</value>
        public override Size PageSize
        {
            get
            {
                return pageSize;
            }

            set
            {
                // Only a changed size is classified again; assigning the current size leaves
                // PageSizeType untouched and never throws.
                if (!pageSize.Equals(value))
                {
                    pageSize = value;

                    if (pageSize.Equals(Constants.LANDSCAPE_PAGE_SIZE))
                    {
                        PageSizeType = PageSizeType.Letter;
                    }
                    else if (pageSize.Equals(Constants.D_PAGE_SIZE))
                    {
                        PageSizeType = PageSizeType.D;
                    }
                    else
                    {
                        // Only the landscape and D page sizes are accepted; any other size throws.
                        throw new Exception("Unknown page size");
                    }
                }
            }
        }

        /// <summary>
        /// Determine if the notes variable and wiring note page should be placed at the cover of the report for the current page size.
        /// </summary>
        public bool ShouldInsertWiringNotesPage
        {
            get
            {
                // True only for the landscape/portrait page kind; the 24x36 kind returns false.
                return PageSizeType == PageSizeType.Letter;
            }
        }
        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OneLineReportFixedDocument" /> class.
        /// </summary>
        /// <param name="printCoverPage">The print cover page.</param>
        /// <param name="isPartOfReportPackage">if set to <c>true</c> [is part of report package].</param>
        /// <param name="reportTemplates">The report templates.</param>
        public OneLineReportFixedDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            // The cover page header shows the localized product title in black, laid out in the
            // current culture's flow direction.
            this.CoverPageHeaderText = new FormattedText(
                    languageManager.GetString(I18NStringKey.PRODUCT_TITLE),
                    CultureInfo.CurrentCulture,
                    this.CurrentCultureFlowDirection,
                     coverPageHeaderHeadingTypeface, // Cover page Title Width same as other reports
                       coverPageHeaderFontSize,
                     Brushes.Black,
                    1);
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Fetches the report data.
        /// </summary>
        /// <param name="previousPageCount">The previous page count.</param>
        /// <param name="totalPageCount">The total page count.</param>
        /// <returns>IList.</returns>
        protected override IList FetchReportData(int previousPageCount, int totalPageCount)
        {
            //To get the count of the oneline pages
            return GetOneLinePageList(previousPageCount, totalPageCount) as IList;
        }

        /// <summary>
        /// Method to build IList<IPage> instance
        /// </summary>
        /// <returns>List of IPages</returns>
        private IList<IPage> GetOneLinePageList()
        {
            // Numbering starts from zero with no earlier pages, so pages built through this
            // overload ignore the starting sheet number preference.
            return GetOneLinePageList(0, 0);
        }

        protected override IReportWriter CreateWriter(WriteTo writeTo, IList dataRows, ICollection<IReportColumnAccessor> columnAccessors, string filePath, IList<string> xpsFilePaths, bool openPdf, bool createAsyncWriter)
        {
            // Only the on-screen viewer gets a OneLineDocumentWriter; its width is the page width
            // minus the side margins, which SetPageProperties sets to zero, so it is the full page
            // width.
            if (writeTo == WriteTo.DocumentViewer)
            {
                return new OneLineDocumentWriter(this, dataRows, columnAccessors, this.PageSize.Width - this.LeftMargin - this.RightMargin, createAsyncWriter);
            }

            // Every other target falls back to the base writer.
            return base.CreateWriter(writeTo, dataRows, columnAccessors, filePath, xpsFilePaths, openPdf, createAsyncWriter);
        }
        
        /// <summary>
        /// Method to get report data for one line print service:
        /// </summary>
        /// <returns>List of IDxf model objects</returns>
        protected override IList GetReportData()
        {
            // The preference holds the first sheet number, and subtracting one gives the count of
            // pages assumed to come before this report. For example, starting sheet 5 gives 4, or
            // 5 with a cover page, so the first drawing page follows as 6.
            int previousPageCount = (int)(CoreInfrastructure.Singleton<PreferenceManager>.Instance.GetPreferenceValue("StartingSheetNumberUserOptions", "StartingSheetNumberOptions", PreferenceTypes.UserPref)) - 1;
            previousPageCount += this.InsertCoverPage ? 1 : 0;

            // The total starts equal to the previous count; the renderer receives both values.
            int totalPageCount = previousPageCount;

            return GetReportData(previousPageCount, totalPageCount) as IList;
        }

        /// <summary>
        /// Method to get report data for one line print service:
        /// </summary>
        /// <returns>List of IDxf model objects</returns>
		protected IList<IDxfPageModel> GetReportData(int previousPageCount, int totalPageCount)
        {
            // Maps the page kind to the integer the report generator takes: 0 for
            // landscape/portrait, 1 for any other kind.
            int pageSizeType = this.PageSizeType == PageSizeType.Letter ? 0 : 1;

            bool insertCoverPage = this.InsertCoverPage;
            // The cover page flag is kept in a local copy and then cleared, so only this method
            // adds the cover. Any later call on this instance sees no cover page until the flag is
            // set again.
            this.InsertCoverPage = false; //For printing the base report individually without the cover page

            // The grid is generated outside the lock; only the rendering into the page list is
            // serialized.
            IGrid report = OneLineReportManager.GenerateOneLineReport(this.ReportTemplates[0], pageSizeType);

            lock (lockObject)
            {
                List<IDxfPageModel> dxfPages = new List<IDxfPageModel>();
                if (insertCoverPage)
                {
                    // The cover model goes into the list before any drawing page, so it is the
                    // first page of the export.
                    var coverPage = DxfMultiPageRenderer.AddCoverPage(ReportUtility.GetVersionText(), this.PageSizeType, footerTextTypeFace, footerFontSize, this.CurrentCultureFlowDirection, false);
                    dxfPages.Add(coverPage);
                }

                // The renderer appends the drawing pages after the cover and can stop through the
                // shared cancellation token. The caller gets a read-only view of the list.
                DxfMultiPageRenderer.RenderOneLineReport(report, previousPageCount , totalPageCount, ReportUtility.GetVersionText(), this.PageSizeType, dxfPages, false, this.IsPartOfReportPackage, CoreInfrastructure.Singleton<ReportCancellationTokenProvider>.Instance.Token);
                return dxfPages.AsReadOnly();
            }
        }

        protected override IList<IReportColumnAccessor> GetColumnAccessors(WriteTo writeTo)
        {
            // A single column whose accessor carries the page kind, so each row is shown as a
            // viewer of the matching size.
            return new IReportColumnAccessor[] { new OneLineDataAccessor(this.PageSizeType) };
        }

        /// <summary>
        /// Gets the report paginator.
        /// </summary>
        /// <param name="previousPageCount">The previous page count.</param>
        /// <param name="totalPageCount">The total page count.</param>
        /// <returns>Paginator.</returns>
        public Paginator GetReportPaginator(int previousPageCount, int totalPageCount)
        {
            // Lets a combined document take this report's paginator, with the caller's counts
            // continuing the numbering of the reports before it.
            var writer = GetDocumentWriter(previousPageCount, totalPageCount) as FixedDocumentWriter;
            return writer.DocumentPaginator as Paginator;
        }

        /// <summary>
        /// Creates the document to print the current one line report.
        /// </summary>
        /// <returns></returns>
        public override object CreateDocument()
        {
            // Pages are numbered from zero, with no starting sheet offset.
            return CreateDocument(GetOneLinePageList() as IList, WriteTo.DocumentViewer, null);
        }

        /// <summary>
        /// Get the document writer for the OneLine report
        /// </summary>
        /// <returns> Report object to get document from </returns>
        public override IReportWriter GetDocumentWriter()
        {
            int previousPageCount = 0;
            int totalPageCount = 0;

            // Both counts become the starting sheet minus one. Unlike GetReportData, nothing is
            // added here for the cover page, because GetOneLinePageList adds the cover offset
            // itself.
            int startingSheetNumber = (int)CoreInfrastructure.Singleton<PreferenceManager>.Instance.GetPreferenceValue("StartingSheetNumberUserOptions", "StartingSheetNumberOptions", PreferenceTypes.UserPref);
            previousPageCount = startingSheetNumber - 1;
            totalPageCount = startingSheetNumber - 1;

            return GetDocumentWriter(previousPageCount, totalPageCount);
        }

        /// <summary>
        /// Get the document writer for the document combiner
        /// </summary>
        /// <returns> Report object to get document from </returns>
        public IReportWriter GetDocumentWriter(int previousPageCount, int totalPageCount)
        {
            // Targets the document viewer with no file path and an empty list of XPS paths.
            return GetDocumentWriter(
                GetOneLinePageList(previousPageCount, totalPageCount) as IList,
                WriteTo.DocumentViewer,
                null,
                Collections<string>.EMPTY_LIST,
                openPdf: true);
        }

        /// <summary>
        /// Prints dxf one line report to PDF.
        /// </summary>
        /// <param name="filePaths">The file paths.</param>
        /// <param name="fileNamePDF">Output path to print pdf to.</param>
        /// <param name="openPdf">True to open PDF after printing.</param>
        public override void PrintToPdf(IList<string> filePaths, string fileNamePDF, bool openPdf)
        {
            // Does nothing when filePaths is null or fileNamePDF is empty. The pages are numbered
            // from zero.
            if (filePaths != null && fileNamePDF != string.Empty)
            {
                CreateDocument(GetOneLinePageList() as IList, WriteTo.Pdf, fileNamePDF, filePaths, openPdf);
            }
        }

        /// <summary>
        /// Method to build IList<IPage> instance
        /// </summary>
        /// <param name="previousPageCount">previous page count</param>
        /// <param name="totalPageCount">total page count</param>
        /// <returns>List of IPages</returns>
        public IList<IPage> GetOneLinePageList(int previousPageCount, int totalPageCount)
        {
            // The token is checked once before the grid is built and is also passed to
            // BreakIntoPages, so cancellation can stop paging too.
            var token = CoreInfrastructure.Singleton<ReportCancellationTokenProvider>.Instance.Token;

            int pageSizeType = this.PageSizeType == PageSizeType.Letter ? 0 : 1;
            int coverPageCount = 0;
            token.ThrowIfCancellationRequested();
            IGrid report = OneLineReportManager.GenerateOneLineReport(this.ReportTemplates[0], pageSizeType);

            List<IPage> pages = new List<IPage>();
            if (this.InsertCoverPage)
            {
                // The placeholder cover is always of the landscape/portrait kind, whatever
                // PageSizeType is, and is numbered previousPageCount + 1. For example, previous 4
                // numbers the cover 5, and the drawing pages are then offset by 5.
                coverPageCount++;
                //Placeholder cover page for counting pages individually
                pages.Add(new Page(PageSizeType.Letter, coverPageCount + previousPageCount));
            }

            // Pass isPartOfReportPackage to let one-line renderer reset shape collection.
            pages.AddRange(DxfMultiPageRenderer.BreakIntoPages(report, previousPageCount + coverPageCount, totalPageCount + coverPageCount, this.PageSizeType, this.IsPartOfReportPackage, CoreInfrastructure.Singleton<ReportCancellationTokenProvider>.Instance.Token));
            // TotalPageCountInReport includes the placeholder cover page when one was added.
            this.TotalPageCountInReport = pages.Count;
            return pages;
        }

        /// <summary>
        /// Generates a dxf model for the cover page used by the One Line report.
        /// </summary>
        /// <returns></returns>
        public IDxfPageModel GetCoverPage(bool writePageContentDynamically)
        {
            // Builds the same cover model as GetReportData, but the caller chooses
            // writePageContentDynamically.
            return DxfMultiPageRenderer.AddCoverPage(ReportUtility.GetVersionText(), this.PageSizeType, footerTextTypeFace, footerFontSize, this.CurrentCultureFlowDirection, writePageContentDynamically);
        }

        /// <summary>
        /// Returns the given IDxfPageModel instance for the One Line report.
        /// </summary>
        /// <returns></returns>
        public IDxfPageModel GetOneLinePageModel(IPage page, bool writePageContentDynamically, int pageNumber)
        {
            // Renders one IPage from GetOneLinePageList into a DXF model carrying the given page
            // number.
            return DxfMultiPageRenderer.RenderOneLinePage(page, this.PageSizeType, ReportUtility.GetVersionText(), writePageContentDynamically, pageNumber, CoreInfrastructure.Singleton<ReportCancellationTokenProvider>.Instance.Token);
        }

        /// <summary>
        /// Sets the page properties for One line report
        /// </summary>
        public override void SetPageProperties()
        {
            base.SetPageProperties();
            // All margins are zero so the drawing fills the page; CreateWriter's width then equals
            // the full page width.
            this.LeftMargin = this.RightMargin = this.BottomMargin = this.TopMargin = 0;
            this.HeaderText = new FormattedText(languageManager.GetString(I18NStringKey.PRODUCT_TITLE), CultureInfo.CurrentCulture, this.CurrentCultureFlowDirection, this.headerHeadingTypeface, headerFontSize, Brushes.Black, 1); // One Line Title Width same as other reports
            
            // The page kind comes from the report preference. GetPageSize must yield a size the
            // PageSize setter recognises, or the setter throws.
            PageSizeType pageSizeType = (PageSizeType) CoreInfrastructure.Singleton<PreferenceManager>.Instance.GetPreferenceValue("ReportCenterUserOptions", "PageSizeTypePreferenceName", PreferenceTypes.UserPref);

            this.PageSize = pageSizeType.GetPageSize();
            // The same kind is also stored in OneLineDrawingConstants, so the draw library uses
            // the same page size.
            OneLineDrawingConstants.PageSizeType = pageSizeType;

            // The display size follows the page size.
            this.DisplaySize = this.PageSize;
        }

        public override Thickness GetCoverPageMargin()
        {
            // Cover pages get a fixed margin of 48 on every side, unlike the zero margins of
            // drawing pages.
            return new Thickness(48.0, 48.0, 48.0, 48.0);
        }

        #endregion // Public Methods

        #region Protected Methods
        public override void Export(string defaultFileName)
        {
            // A NumberOfPagesToGroup of zero exports a single DXF file chosen in a save dialog;
            // any other value exports into a new folder.
            if (CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.DxfExportConfiguration.NumberOfPagesToGroup == 0)
            {
                string fileString = UtilityFunctions.GetFileNameFromFileService(this.dxfFilterString, $"{Project.Fetch().Name} - {defaultFileName}", true, ReportDocumentBase.dxfFileExtension);
                // Export ends silently when the dialog is cancelled or the chosen file's parent
                // directory does not exist.
                if (string.IsNullOrEmpty(fileString) || !Directory.GetParent(fileString).Exists)
                    return;
                ExportDxf(fileString);
            }
            else
            {
                IFolderBrowserService serviceLocator = CoreInfrastructure.Singleton<ServiceLocator>.Instance.GetFolderBrowserService();
                // An empty or over-long stored path is reset to the Documents folder before the
                // dialog opens.
                if (string.IsNullOrEmpty(serviceLocator.SelectedPath) || serviceLocator.SelectedPath.Length > UtilityFunctions.MaxPathLength)
                    serviceLocator.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                if (serviceLocator.ShowDialog() != FolderBrowserCustomDialogResults.OK)
                    return;
                var folderPath = $"{serviceLocator.SelectedPath}\\{Project.Fetch().Name} - {defaultFileName}";
                // The folder name combines the project name with defaultFileName; the call returns
                // the path that is actually used.
                folderPath = UtilityFunctions.CreateDirectoryForNextAvailableName(folderPath);
                ExportDxf(folderPath);
            }
        }

        /// <summary>
        /// Method to export the report as dxf
        /// </summary>
        /// <param name="outputPath">path/filename</param>
        private void ExportDxf(string outputPath)
        {
            // Display busy indicator while exporting into DXF file
            BusyAnimationIndicator.BusyText = VisualIdManager.GetManager().GetString(I18NStringKey.BUSY_EXPORTING, new object[0]);

            // The busy indicator is disposed at the end of the using block, even if the export
            // throws.
            using (var busyAniIndi = BusyAnimationIndicator.Instance)
            {
                // Get report data which is to be printed.
                IList<IDxfPageModel> reportData = GetReportData() as IList<IDxfPageModel>;

                // Each DXF page or file name is the localized one-line title, filled with the
                // project name and the page number.
                Func<int, string> renderName = new Func<int, string>(pageNumber => VisualIdManager.GetManager().GetString(I18NStringKey.ONELINE_DRAWING_DXF_TITLE, ProjectModelView.GetInstance.Name, pageNumber));
                // The pages per group are NumberOfPagesToGroup, or every page when that is zero.
                // For example, 12 pages with a setting of 0 gives a group size of 12, so
                // single-file export merges them all into one file.
                ExportParameters exportParameters = new ExportParameters((ItemsLayoutOrientation)Enum.Parse(typeof(ItemsLayoutOrientation), CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.DxfExportConfiguration.ItemsLayoutOrientation), CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.DxfExportConfiguration.MaxPagesPerRowOrColumn, CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.DxfExportConfiguration.NumberOfPagesToGroup == 0 ? reportData.Count : CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.DxfExportConfiguration.NumberOfPagesToGroup, CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.DxfExportConfiguration.HorizontalMargin, CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.DxfExportConfiguration.VerticalMargin);
                DxfDrawFactory.GetInstance().ExportMergedDxf(reportData, outputPath, renderName, exportParameters, null);
                // Opens the resulting file or folder through its shell association.
                Process.Start(new ProcessStartInfo() { FileName = outputPath, UseShellExecute = true });
            }
        }

        /// <summary>
        /// Output page header at oneline view
        /// </summary>
        /// <returns>DrawingVisual</returns>
        public override DrawingVisual GetHeaderVisual()
        {
            // Returns null, so this report supplies no separate header visual.
            return null;
        }

        /// <summary>
        /// Output page footer at oneline view
        /// </summary>
        /// <param name="pagenumber">pagenumber</param>
        /// <param name="totalPages">totalPages</param>
        /// <returns>DrawingVisual</returns>
        public override DrawingVisual GetFooterVisual(int pagenumber, int totalPages)
        {
            // Returns null, so this report supplies no separate footer visual.
            return null;
        }

        /// <summary>
        /// Get cover page bottom magrin on file based document viewer
        /// </summary>
        /// <returns>Drawing Visual</returns>
        public override DrawingVisual GetCoverPageBottomMarginVisual()
        {
            // Returns null, so no cover page bottom margin visual is drawn.
            return null;
        }

        /// <summary>
        /// Get page bottom magrin on file based document viewer
        /// </summary>
        /// <returns>Drawing Visual</returns>
        public override DrawingVisual GetPageBottomMarginVisual(int pageNumber)
        {
            // Returns null for every page number.
            return null;
        }

        public override void CleanUp()
        {
            // The DXF factory's state is cleaned up before the base cleanup runs.
            DxfDrawFactory.GetInstance().CleanUp();
            base.CleanUp();
        }

        #endregion  Protected Methods
    }
}
