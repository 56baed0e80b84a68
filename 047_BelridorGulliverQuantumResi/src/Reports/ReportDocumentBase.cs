/*
 * Provides the shared base for printable project reports. The constructor fixes page size and
 * margins, which default to ANSI_D landscape with 48-unit margins, and copies the project name,
 * number, type and location from the project model view. Derived classes supply the paginator,
 * header visual, document writer and export logic through the abstract members. Cover pages are
 * built from three visuals, each measured and drawn with WPF FormattedText: a header rule, a
 * centered block of project details with optional notes, and a boxed footer with logo, address and
 * timestamp. Page footers and bottom margins are handed to a footer generator taken from the
 * service locator. FillColumnDictionary sizes table columns before a writer from CreateWriter
 * produces PDF, Excel or CSV output.
 */
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// An abstract class for all high level report generation code.
    /// </summary>
    public abstract class ReportDocumentBase
    {
        #region Class Fields

        /// <summary>
        /// Both extensions include the leading dot.
        /// </summary>
        protected static readonly string csvFileExtension = ".csv";
        protected static readonly string dxfFileExtension = ".dxf";
        /// <summary>
        /// Flow direction for every FormattedText built here. The constructor and
        /// GetCoverPageContent both reset it to left-to-right, so any other value a derived class
        /// sets is overwritten when the cover content is drawn.
        /// </summary>
        protected FlowDirection CurrentCultureFlowDirection;
        /// <summary>
        /// Passed to the footer generator by GetPageBottomMarginVisual, so bottom-margin rendering
        /// can differ for reports inside a package.
        /// </summary>
        protected bool IsPartOfReportPackage;

        /// <summary>
        /// Vertical offset of the footer box from the top of the footer visual. DrawFooterFrame and
        /// GetCoverPageFooter both start their rectangle at this y.
        /// </summary>
        protected const double footerTopMargin = 10.0;
        /// <summary>
        /// footerWidth is recomputed from page width minus margins on every DrawFooterFrame call.
        /// footerHeight is not assigned in this class and stays 0 unless a derived class sets it
        /// before the frame is drawn.
        /// </summary>
        protected double footerWidth;
        protected double footerHeight;
        /// <summary>
        /// Added to every y coordinate by both DrawText overloads. It is also the horizontal inset
        /// and row spacing in the cover footer.
        /// </summary>
        protected const double footerTextPadding = 10;

        /// <summary>
        /// Group and name of the integer preference that InsertMoreInfoInCoverPage reads.
        /// </summary>
        protected const string projectInformationReportSectionOptionsPreferenceGroup = "ShowSectionOptionsInProjectInformationReport";
        protected const string projectInformationSectionOptionsPreferenceName = "ShowProjectInformationReportSectionOptions";
        /// <summary>
        /// Static, so every report instance of every derived type shares this one lock object.
        /// Nothing in this class locks on it.
        /// </summary>
        protected static object lockObject = new object();
        private readonly string excelFilterString = languageManager.GetString(I18NStringKey.Excel_Spread_Sheet) + " (*.xls)|*.xls";
        /// <summary>
        /// These filters follow the file-dialog syntax "caption (pattern)|pattern" and take their
        /// caption from the localized strings. Each instance builds them when it is created.
        /// </summary>
        protected readonly string csvFilterString = languageManager.GetString(I18NStringKey.CSV_file_name) + " (*.csv)|*.csv";
        protected readonly string dxfFilterString = languageManager.GetString(I18NStringKey.ReportPackage_DXFFileCaption, null) + " (*.dxf)|*.dxf";

        /// <summary>
        /// The report details generator
        /// </summary>
        private IReportDetailsGenerator logoAddressGenerator = ReportDetailsGeneratorClassFactory.GetReportDetailsGenerator();
        /// <summary>
        /// Inset of the cover header text from the top-left corner. GetCoverPageHeader places its
        /// separator rule at twice this value plus the header font size.
        /// </summary>
        protected double headerTextPadding = 10;
        protected Typeface headerHeadingTypeface = new Typeface(ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
                                                                FontStyles.Normal, ReportUtility.GetFontWeight("LargerBoldFontStyle"), FontStretches.Normal);
        protected Typeface headerTextTypeface = new Typeface(ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
                                                             FontStyles.Normal, ReportUtility.GetFontWeight("LargerBoldFontStyle"), FontStretches.Normal);
        /// <summary>
        /// Static, so it is ready before the instance field initializers that call it, such as the
        /// filter strings above.
        /// </summary>
        protected static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();

        // Used for UI, which may be localized or contain user names, so can't use languageManager
        protected static readonly IBelridorI18NReaderInstance languageManagerUI = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// The font sizes and typefaces below are resolved from named style resources once per
        /// instance. footerFontSize starts at 10, but GetCoverPageFooter replaces it with the
        /// "ReportFooterFontStyle" size, and DrawCoverPageNotes then uses that size.
        /// </summary>
        protected double headerFontSize = ReportUtility.GetFontSize("ReportPackageHeaderFontStyle");
        protected Typeface footerTextTypeFace = new Typeface(ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
                                                             FontStyles.Normal, ReportUtility.GetFontWeight("ReportFooterNormalFontStyle"), FontStretches.Normal);
        protected Typeface footerLabelTypeFace = new Typeface(ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
                                                              FontStyles.Normal, ReportUtility.GetFontWeight("BOMReportFooterBoldFontStyle"), FontStretches.Normal);
        protected double footerFontSize = 10;
        protected double bottomMarginFontSize = 10;
        /// <summary>
        /// Set from the singleton when the report object is created. GetCoverPageHeader,
        /// GetCoverPageContent and SetProjectProperties read the current values from it each time
        /// they run.
        /// </summary>
        protected ProjectModelView projectMV = ProjectModelView.GetInstance;
        protected Typeface coverPageHeaderHeadingTypeface = new Typeface(ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
                                                                         FontStyles.Normal, ReportUtility.GetFontWeight("LargerBoldFontStyle"), FontStretches.Normal);
        protected double coverPageHeaderFontSize = ReportUtility.GetFontSize("ReportPackageHeaderFontStyle");
        protected Typeface contentHeadingTypeface = new Typeface(ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
                                                                 FontStyles.Normal, ReportUtility.GetFontWeight("ReportTitleBoldFontStyle"), FontStretches.Normal);
        protected Typeface contentTextTypeface = new Typeface(ReportUtility.GetFontFamily("ReportFontFamilyStyle"),
                                              FontStyles.Normal, ReportUtility.GetFontWeight("ReportTitleBoldFontStyle"), FontStretches.Normal);

        #endregion Class Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportDocumentBase" /> class.
        /// </summary>
        /// <param name="printCoverPage">if set to <c>true</c> [print cover page].</param>
        /// <param name="isPartOfReportPackage">if set to <c>true</c> [is part of bill of material report package].</param>
        /// <param name="reportTemplates">List of report template used for the report</param>
        public ReportDocumentBase(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
        {
            // SetPageProperties is virtual and runs inside this constructor. A derived override
            // therefore executes before the derived constructor body and must not rely on fields
            // that body assigns.
            IsPartOfReportPackage = isPartOfReportPackage;
            // A params array is null only when a caller passes null explicitly. In that case
            // ReportTemplates stays null rather than becoming an empty list.
            if (reportTemplates != null)
            {
                ReportTemplates = new List<ReportTemplateModelView>(reportTemplates);
            }
            SetPageProperties();
            InsertCoverPage = printCoverPage;
            CurrentCultureFlowDirection = FlowDirection.LeftToRight;
            // Location and the project properties are captured here and read again in
            // GetCoverPageContent, so a cover drawn later shows the project's state at that later
            // time.
            Location = ReportUtility.GetLocation();
            SetProjectProperties();
        }

        #region Properties

        protected string ProjectName
        {
            get;
            set;
        }

        protected string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        protected string Location
        {
            get;
            set;
        }

        protected string ProjectNumber
        {
            get;
            set;
        }

        protected ProjectType ProjectType
        {
            get;
            set;
        }

        protected DrawingVisual HeaderVisual
        {
            get;
            set;
        }

        protected DrawingVisual FooterVisual
        {
            get;
            set;
        }

        protected string PackageName
        {
            get;
            set;
        }

        /// <summary>
        /// Null when the constructor received a null array; otherwise a new list holding the
        /// templates given.
        /// </summary>
        protected List<ReportTemplateModelView> ReportTemplates
        {
            get;
            private set;
        }
        /// <summary>
        /// Maps column name to width in page units. FillColumnDictionary rebuilds it, and it stays
        /// null until that method first runs.
        /// </summary>
        protected ThreadSafeDictionary<String, double> ColumnsNameWidthDictionary
        {
            get;
            set;
        }

        /// <summary>
        /// Read on every access, so it follows the current culture at the time of use.
        /// </summary>
        protected static IFormatProvider NumberFormat
        {
            get { return I18NManager.CurrentCulture.NumberFormat; }
        }

        #endregion Properties

        #region IReportContent Members

        /// <summary>
        /// Returns null by default; derived reports that paginate through WPF must override it.
        /// </summary>
        public virtual DocumentPaginator DocumentPaginator
        {
            get
            {
                return null;
            }
        }

        public virtual DocumentPageOrientation DocumentPageOrientation
        {
            get
            {
                return DocumentPageOrientation.Landscape;
            }
        }

        public virtual Size PageSize { get; set; }

        /// <summary>
        /// The cover uses the body page size unless a derived report overrides this.
        /// GetCoverPageContent computes its layout from this value.
        /// </summary>
        public virtual Size CoverPageSize
        {
            get
            {
                return PageSize;
            }
        }

        public uint TopMargin { get; set; }

        public uint BottomMargin { get; set; }

        public uint LeftMargin { get; set; }

        public uint RightMargin { get; set; }

        /// <summary>
        /// Set from the constructor's printCoverPage argument.
        /// </summary>
        public bool InsertCoverPage { get; set; }

        /// <summary>
        /// MF000260915 - controls inserting project MoreInfo/Notes into cover page
        /// </summary>
        public bool InsertMoreInfoInCoverPage
        {
            get
            {
                // The preference stores an integer bit mask. After the cast, the mask test returns
                // true only when the MoreInfo bit is set, whatever other bits are on. The value is
                // read again on every access, so a changed preference applies to the next cover
                // page.
                return ((ProjectInformationSectionOptions)PreferenceManager.Instance.GetPreferenceValue(
                        projectInformationReportSectionOptionsPreferenceGroup,
                        projectInformationSectionOptionsPreferenceName, PreferenceTypes.Integer)
                    & ProjectInformationSectionOptions.DisplayMoreInformation) == ProjectInformationSectionOptions.DisplayMoreInformation;
            }
        }

        public string NameInTOC { get; set; }
        public FormattedText HeaderText { get; set; }

        public FormattedText CoverPageHeaderText { get; set; }

        /// <summary>
        /// If this report is part of a report package, then this
        /// variable captures how many pages total are included.
        /// </summary>
        public int TotalPageCountInReport { get; set; }

        /// <summary>
        /// If this report is part of a report package, then this
        /// variable captures what page number the report starts on.
        /// </summary>
        public int StartingPageNumberInReportPackage { get; set; }

        #endregion IReportContent Members
        /// <summary>
        /// Returns None by default; a derived report enables export formats by overriding this.
        /// </summary>
        public virtual ExportTo ExportFormats
        {
            get
            {
                return ExportTo.None;
            }
        }
        /// <summary>
        /// SetPageProperties always sets this to the same size as PageSize.
        /// </summary>
        public Size DisplaySize { get; protected set; }

        /// <summary>
        /// Left false here; only derived classes can set it.
        /// </summary>
        public bool IsEmpty { get; protected set; }

        public int StartingPageNumber { get; set; }
        public bool PrintPageNumbers { get; set; }

        private string CreateFilePath(string fileName)
        {
            Match assemblyNameMatch = Regex.Match(Assembly.GetExecutingAssembly().Location, @"[^/]*$");
            string assemblyName = assemblyNameMatch.Value;
            string assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).Replace(assemblyName, string.Empty);
            string filePath = assemblyPath + fileName;
            return filePath;
        }

        /// <summary>
        /// Creates the writer.
        /// </summary>
        /// <param name="writeTo">The write to.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        protected IReportWriter CreateWriter(WriteTo writeTo, string filePath)
        {
            // Convenience overload for single-file output: it passes an empty XPS path list and
            // asks the PDF writer to open the result.
            return CreateWriter(writeTo, filePath, Collections<string>.EMPTY_LIST, true);
        }

        #region Public and Protected Methods

        /// <summary>
        /// Creates the writer.
        /// </summary>
        /// <param name="writeTo">The write to.</param>
        /// <param name="filePath">The file path.</param>
        /// <param name="xpsFilePaths">The XPS file paths.</param>
        /// <param name="openPdf">True to open the resulting PDF, false otherwise</param>
        /// <returns>An IReportWriter that will write to the specified location prepared for the specified output format</returns>
        /// <exception cref="System.Exception">Report writer is not implemented for  + writeTo.ToString()</exception>
        public virtual IReportWriter CreateWriter(WriteTo writeTo, string filePath, IList<string> xpsFilePaths, bool openPdf)
        {
            // Only Pdf, Excel and Csv are handled, and any other WriteTo value throws. An override
            // that adds formats must handle them before falling back to this base.
            switch (writeTo)
            {
                case WriteTo.Pdf:
                    // Only the PDF writer receives the XPS paths and the openPdf flag; the Excel
                    // and CSV writers get just the target path.
                    return new PDFWriter(xpsFilePaths, filePath, openPdf);
                case WriteTo.Excel:
                    return new ExcelWriter(filePath);
                case WriteTo.Csv:
                    return new CsvWriter(filePath);
                default:
                    throw new Exception("Report writer is not implemented for " + writeTo.ToString());
            }
        }

        /// <summary>
        /// The base ignores columnAccessors and returns whatever the writer's Write returns.
        /// Overrides can use the accessors to fill the writer first.
        /// </summary>
        protected virtual object WriteReport(IList<IReportColumnAccessor> columnAccessors, IReportWriter reportWriter)
        {
            object response = reportWriter.Write();
            return response;
        }

        /// <summary>
        /// Null by default. A caller must check the result before handing it to
        /// FillColumnDictionary, whose foreach would throw on null.
        /// </summary>
        protected virtual IList<IReportColumnAccessor> GetColumnAccessors(WriteTo writeTo)
        {
            return null;
        }

        public abstract object CreateDocument();

        public abstract void PrintToPdf(IList<string> filePaths, string fileNamePDF, bool openPdf);

        public abstract void Export(string defaultFileName);

        public abstract IReportWriter GetDocumentWriter();

        public abstract DrawingVisual GetHeaderVisual();

        public abstract Paginator GetReportPaginator();

        /// <summary>
        /// Loads the report's rows in the background and hands them to the callback; the report
        /// package calls it on its fixed-page documents, which override it (FixedReportDocumentBase).
        /// </summary>
        internal virtual void CreateReportDataAsync(Action<IList, ReportType> reportDataGeneratedCallBack, int previousPageCount, int totalPageCount)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sets the page properties.
        /// </summary>
        ///
        public virtual void SetPageProperties()
        {
            // Default layout is ANSI_D in landscape, reached through the two overloads below.
            SetPageProperties(FloorPlanReportPageType.AnsiD);
        }

        /// <summary>
        /// Sets the page properties.
        /// </summary>
        /// <param name="pageType">Type of the page.</param>
        public void SetPageProperties(FloorPlanReportPageType pageType)
        {
            SetPageProperties(pageType, DocumentPageOrientation.Landscape);
        }

        /// <summary>
        /// Sets the page properties.
        /// </summary>
        /// <param name="pageType">Type of the page.</param>
        /// <param name="orientation">The orientation.</param>
        public void SetPageProperties(FloorPlanReportPageType pageType, DocumentPageOrientation orientation)
        {
            // PageSize and DisplaySize come from the same page-type lookup, so display and print
            // sizes match in either orientation.
            PageSize = pageType.GetSize(orientation);
            // MF000134148 - Display size and print size for Portrait ANSI_D documents are swapped, force them to be the same here
            DisplaySize = pageType.GetSize(orientation);
            // 48 device-independent units is half an inch at WPF's 96 units per inch. All four
            // margins are reset whenever page properties are set, which overwrites any custom
            // margins assigned earlier.
            TopMargin = 48;
            BottomMargin = 48;
            LeftMargin = 48;
            RightMargin = 48;
        }

        /// <summary>
        /// Draws every geometry in the resource collection, filling each and outlining it with the
        /// same resource brush and a 0.25-wide pen.
        /// </summary>
        protected virtual DrawingVisual GetBelridorLogoVisual()
        {
            GeometryCollection logoGeometry = ReportUtility.GetResource<GeometryCollection>("BelridorLogoGeometry");
            DrawingVisual logoVisual = new DrawingVisual();
            Brush logoBrush = ReportUtility.GetResource<Brush>("ApplicationMainLogoFillBrushForReport");
            Pen drawingPen = new Pen(logoBrush, 0.25);
            using (DrawingContext backgroundDC = logoVisual.RenderOpen())
            {
                foreach (Geometry g in logoGeometry)
                {
                    backgroundDC.DrawGeometry(logoBrush, drawingPen, g);
                }
            }
            return logoVisual;
        }

        /// <summary>
        /// Displays the specified text.
        /// </summary>
        /// <param name="dc">The dc.</param>
        /// <param name="text">The text.</param>
        /// <param name="location">The location.</param>
        /// <param name="textTypeFace">The text type face.</param>
        /// <param name="textSize">Size of the text.</param>
        /// <param name="centerHorizontally">if set to <c>true</c> [center horizontally].</param>
        /// <param name="centerVertically">if set to <c>true</c> [center vertically].</param>
        protected virtual void DrawText(DrawingContext dc, string text, Point location,
            Typeface textTypeFace, double textSize, bool centerHorizontally, bool centerVertically)
        {
            // When centering, the location coordinate is treated as the full span to center
            // within, not as a point. For example, X = 600 with text 100 wide gives (600 − 100) /
            // 2 = 250. Centering is therefore correct only for a span starting at 0, and it halves
            // any offset passed in.
            double Location_X = location.X;
            double Location_Y = location.Y;
            FormattedText drawText = new FormattedText(text, CultureInfo.CurrentCulture, CurrentCultureFlowDirection,
                textTypeFace, textSize, Brushes.Black, 1);
            if (centerHorizontally)
            {
                Location_X = (Location_X - drawText.Width) / 2;
            }
            if (centerVertically)
            {
                Location_Y = (Location_Y - drawText.Height) / 2;
            }
            // Padding is always added to y, centered or not, so text given y = 0 is drawn 10 units
            // down.
            Location_Y = Location_Y + footerTextPadding;
            dc.DrawText(drawText, new Point(Location_X, Location_Y));
        }

        /// <summary>
        /// Follows the same centering and padding rules as the string overload, but draws the
        /// caller's FormattedText with its own width limits, trimming and alignment.
        /// </summary>
        protected virtual void DrawText(DrawingContext dc, FormattedText formattext, Point location,  bool centerHorizontally, bool centerVertically)
        {
            double Location_X = location.X;
            double Location_Y = location.Y;

            if (centerHorizontally)
            {
                Location_X = (Location_X - formattext.Width) / 2;
            }
            if (centerVertically)
            {
                Location_Y = (Location_Y - formattext.Height) / 2;
            }
            Location_Y = Location_Y + footerTextPadding;
            dc.DrawText(formattext, new Point(Location_X, Location_Y));
        }

        /// <summary>
        /// Measures the unconstrained single-line width in the current culture; the brush has no
        /// effect on the result.
        /// </summary>
        protected virtual double GetTextWidth(string text, Typeface textTypeFace, double textSize)
        {
            FormattedText drawText = new FormattedText(text, CultureInfo.CurrentCulture, CurrentCultureFlowDirection,
                textTypeFace, textSize, Brushes.DarkBlue, 1);
            return drawText.Width;
        }

        /// <summary>
        /// Null or empty input yields an empty FormattedText with no size limits.
        /// </summary>
        protected virtual FormattedText ReturnTruncatedText(string text, double availableWidth, Typeface textTypeFace, double textSize)
        {
            FormattedText dispText;
            if (string.IsNullOrEmpty(text))
            {
                dispText = new FormattedText(string.Empty, CultureInfo.CurrentCulture, CurrentCultureFlowDirection,
                textTypeFace, textSize, Brushes.Black, 1);
            }
            else
            {
                dispText = new FormattedText(text, CultureInfo.CurrentCulture, CurrentCultureFlowDirection,
                textTypeFace, textSize, Brushes.Black, 1);
                dispText.Trimming = TextTrimming.CharacterEllipsis;
                // Height is capped at the one-line height and width at availableWidth. Text that
                // would otherwise wrap is therefore cut to one line ending in an ellipsis.
                dispText.MaxTextHeight = dispText.Height;
                dispText.MaxTextWidth = availableWidth;
            }
            return dispText;
        }

        /// <summary>
        /// Draws a box footerWidth wide and footerHeight high, starting footerTopMargin down from
        /// the top. Two vertical lines split it into equal thirds.
        /// </summary>
        protected virtual void DrawFooterFrame(DrawingContext dc)
        {
            Pen drawingPen = new Pen(Brushes.Black, 1);
            // Writes the shared field, so later reads of footerWidth see this page-derived value.
            footerWidth = PageSize.Width - LeftMargin - RightMargin;
            // A zero-length line drawn with a transparent pen at half the pen thickness; it leaves
            // nothing visible on the page.
            dc.DrawLine(new Pen(Brushes.Transparent, 1), new Point((drawingPen.Thickness / 2), (drawingPen.Thickness / 2)), new Point((drawingPen.Thickness / 2), (drawingPen.Thickness / 2)));

            //Outer Box Header
            dc.DrawRectangle(Brushes.Transparent, drawingPen, new Rect(new Point((drawingPen.Thickness / 2), footerTopMargin), new Size(footerWidth - drawingPen.Thickness, footerHeight)));

            // BoxR Header - 3 vertical column
            dc.DrawLine(drawingPen, new Point((footerWidth / 3), footerTopMargin), new Point((footerWidth / 3), footerTopMargin + footerHeight));
            dc.DrawLine(drawingPen, new Point((2 * footerWidth / 3), footerTopMargin), new Point((2 * footerWidth / 3), footerTopMargin + footerHeight));

            //3 rows - 1st column
            dc.DrawLine(drawingPen, new Point((footerWidth / 3), ((footerHeight / 3) + footerTopMargin)), new Point(footerWidth, footerTopMargin + (footerHeight / 3)));
            // With the line above, this divides the middle and right thirds into three rows, at
            // footerHeight/3 and 2 × footerHeight/3 below footerTopMargin. The left third remains
            // one cell.
            dc.DrawLine(drawingPen, new Point((footerWidth / 3), footerTopMargin + ((footerHeight / 3) * 2)), new Point(footerWidth, footerTopMargin + ((footerHeight / 3) * 2)));
        }

        protected void DrawCoverPageNotes(DrawingContext dc, string text, double contentWidth, double contentHeight, double availableHeight)
        {
            double rowHeight = 25;
            double bottomMargin = 5; //display notes at some distance from Bottom margin
            FormattedText displayText;
            // noteWidth only fixes the left edge: contentWidth − noteWidth = footerFontSize × 5,
            // which is 50 for a 10-unit font.
            double noteWidth = ((contentWidth) - (footerFontSize * bottomMargin));
            availableHeight = availableHeight + rowHeight;
            double Location_Y;
            // Example: with contentHeight 1000 and an incoming availableHeight of 410,
            // availableHeight becomes 435 and y = 1000 − (435 + 125) = 440. DrawText then adds 10
            // padding, so the notes start at 450.
            Location_Y = (contentHeight - (availableHeight + (rowHeight * bottomMargin)));

            displayText = new FormattedText(text, CultureInfo.CurrentCulture, CurrentCultureFlowDirection,
                footerTextTypeFace, footerFontSize, Brushes.Black, 1);
            // The wrap width uses 25 × 5 = 125 instead. For a 10-unit font the notes run from x =
            // 50 to contentWidth − 75, with each line centered in that width.
            displayText.MaxTextWidth = (contentWidth) - (rowHeight * bottomMargin); //display notes limit to right margin
            displayText.Trimming = TextTrimming.WordEllipsis;
            displayText.TextAlignment = TextAlignment.Center;
            // Lines past this height are dropped, and the last shown line ends in an ellipsis at a
            // word boundary.
            displayText.MaxTextHeight = availableHeight;

            DrawText(dc, displayText, new Point((contentWidth - noteWidth), Location_Y), false, false);
        }

        /// <summary>
        /// Only names that end in the localized XPS extension and are wider than availableWidth get
        /// the shortened-stem treatment. The extension match ignores case in the current culture.
        /// All other names go straight to ReturnTruncatedText. text must not be null, because
        /// EndsWith is called on it.
        /// </summary>
        protected FormattedText GetTruncatedFileName(string text, double availableWidth, Typeface textTypeFace, double textSize)
        {
            string truncatedText = string.Empty;
            if (text.EndsWith(languageManager.GetString(I18NStringKey.Xps_Extension, null), true, CultureInfo.CurrentCulture))
            {
                if (GetTextWidth(text, textTypeFace, textSize) > availableWidth)
                {
                    // Budget for the stem: the full width minus the widths of the extension and
                    // ellipsis strings, minus 5 more units.
                    double availableTextWidth = availableWidth - GetTextWidth(languageManager.GetString(I18NStringKey.Xps_Extension, null), textTypeFace, textSize)
                        - GetTextWidth(languageManager.GetString(I18NStringKey.Ellipses_String_Cover_Page_Header, null), textTypeFace, textSize) - 5;
                    // The stem is everything before the first occurrence of the extension string
                    // in the name.
                    string baseFileName = text.Substring(0, text.IndexOf(languageManager.GetString(I18NStringKey.Xps_Extension, null), StringComparison.CurrentCultureIgnoreCase));
                    char[] baseFileNameChars = baseFileName.ToCharArray();
                    double cumulativeTextWidth = availableTextWidth;
                    StringBuilder truncatedBaseFileName = new StringBuilder();
                    foreach (char baseFileNameChar in baseFileNameChars)
                    {
                        // Characters are kept greedily while the remaining budget exceeds the next
                        // character's width. After each append, the remainder is recomputed by
                        // measuring the whole prefix. Example: a budget of 100 and a prefix 95
                        // wide leave 5, so a next character 6 wide ends the loop.
                        if (cumulativeTextWidth > GetTextWidth(baseFileNameChar.ToString(), textTypeFace, textSize))
                        {
                            truncatedBaseFileName.Append(baseFileNameChar);
                            cumulativeTextWidth = availableTextWidth - GetTextWidth(truncatedBaseFileName.ToString(), textTypeFace, textSize);
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Builds stem + ellipsis + extension and still passes it through
                    // ReturnTruncatedText, so the result never renders wider than availableWidth.
                    truncatedText = truncatedBaseFileName.ToString() + languageManager.GetString(I18NStringKey.Ellipses_String_Cover_Page_Header, null) + languageManager.GetString(I18NStringKey.Xps_Extension, null);
                    return ReturnTruncatedText(truncatedText, availableWidth, textTypeFace, textSize);
                }
            }
            return ReturnTruncatedText(text, availableWidth, textTypeFace, textSize);
        }

        public virtual DrawingVisual GetFooterVisual(int pagenumber, int totalPageCount)
        {
            // Returns null in test mode, so callers must accept a missing footer.
            if (UtilityFunctions.IsInTestMode)
            {
                return null;
            }
            // Rendering is delegated to the located footer generator, using this report's page
            // size.
            return GetFooterGenerator().GetFooterVisual(pagenumber, totalPageCount, PageSize);
        }

        public virtual DrawingVisual GetFooterVisual(int pageNumber)
        {
            // Uses TotalPageCountInReport as the total, so that property must be set before
            // footers are requested.
            return GetFooterVisual(pageNumber, TotalPageCountInReport);
        }

        public virtual DrawingVisual GetCoverPageBottomMarginVisual()
        {
            return GetFooterGenerator().GetCoverPageBottomMarginVisual();
        }

        public virtual DrawingVisual GetPageBottomMarginVisual(int pageNumber)
        {
            // The page-number preference is copied onto the located generator on every call, so
            // the current setting always applies.
            ReportFooterGenerator Generator = GetFooterGenerator();
            Generator.PrintPageNumbers = GetPageNumberPreference();
            // The third argument is always false from this class. IsPartOfReportPackage lets the
            // generator treat package pages differently.
            return Generator.GetPageBottomMarginVisual(pageNumber,
                                                       TotalPageCountInReport,
                                                       false,
                                                       IsPartOfReportPackage,
                                                       PageSize);
        }

        protected virtual bool GetPageNumberPreference()
        {
            string PrintPageNumberPreferenceGroup = "PrintPageNumbersUserOptions";
            string PrintPageNumbersUserOption = "PrintPageNumbersOptions";
            PrintPageNumberUserOptions pageNumbersOption;
            // The integer preference is cast to the enum. Only the Print value turns
            // numbering on; any other stored value turns it off.
            pageNumbersOption = (PrintPageNumberUserOptions)PreferenceManager.Instance.GetPreferenceValue(PrintPageNumberPreferenceGroup, PrintPageNumbersUserOption, PreferenceTypes.Integer);
            return pageNumbersOption == PrintPageNumberUserOptions.Print;
        }

        protected ReportFooterGenerator GetFooterGenerator()
        {
            // Fetched from the service locator on each call rather than cached in a field.
            return Singleton<ServiceLocator>.Instance.Get<ReportFooterGenerator>();
        }

        public virtual Paginator GetReportPaginator(IList reportData, bool createAsyncWriter)
        {
            // The base ignores both arguments and defers to the parameterless abstract overload.
            return GetReportPaginator();
        }

        public virtual void CleanUp()
        {
        }

        public virtual int GetPageCount(ReportPaginator reportPaginator)
        {
            return reportPaginator.PageCount;
        }

        /// <summary>
        /// This method gets the report headers.
        /// </summary>
        /// <param name="headerWidth">Width available for the header.</param>
        /// <returns></returns>
        public virtual DrawingVisual GetCoverPageHeader(double headerWidth)
        {
            // Refreshes ProjectName from the model view before drawing.
            ProjectName = projectMV.Name;
            DrawingVisual retval = new DrawingVisual();

            using (DrawingContext backgroundDC = retval.RenderOpen())
            {
                Brush lineColor = ReportUtility.GetResource<Brush>("BOMReportHeaderBrush");
                Pen drawingPen = new Pen(Brushes.Black, 1);

                // CoverPageHeaderText must be assigned before this call. It is drawn at
                // (headerTextPadding, headerTextPadding).
                backgroundDC.DrawText(CoverPageHeaderText, new Point(headerTextPadding, headerTextPadding));
                // The rule runs the full headerWidth at y = 2 × 10 + header font size, for example
                // 38 for an 18-unit font.
                backgroundDC.DrawLine(drawingPen, new Point(0, headerTextPadding * 2 + coverPageHeaderFontSize), new Point(headerWidth, headerTextPadding * 2 + coverPageHeaderFontSize));
            }
            return retval;
        }

        /// <summary>
        /// This method gets the report footers.
        /// </summary>
        /// <param name="footerWidth">Width available for the footer.</param>
        /// <returns></returns>
        public virtual DrawingVisual GetCoverPageFooter(double footerWidth)
        {
            DrawingVisual retval = new DrawingVisual();
            // Overwrites the shared footerFontSize field, which DrawCoverPageNotes later reads.
            // The footerWidth parameter hides the field of the same name, so this method leaves
            // that field unchanged.
            footerFontSize = ReportUtility.GetFontSize("ReportFooterFontStyle");
            // Three text rows tall: with a 10-unit font the box is (10 + 10) × 3 = 60 high and is
            // drawn from y = 10.
            double defaultFooterHeight = (footerFontSize + footerTextPadding) * 3;
            Pen drawingPen = new Pen(Brushes.Black, 1);

            string logoText = String.Empty;
            using (DrawingContext dc = retval.RenderOpen())
            {
                //Draw the outer box of the footer
                dc.DrawLine(new Pen(Brushes.Transparent, 1), new Point((drawingPen.Thickness / 2), (drawingPen.Thickness / 2)), new Point((drawingPen.Thickness / 2), (drawingPen.Thickness / 2)));
                dc.DrawRectangle(Brushes.Transparent, drawingPen, new Rect(new Point((drawingPen.Thickness / 2), footerTopMargin), new Size(footerWidth - drawingPen.Thickness, defaultFooterHeight)));

                // Get the Belridor Logo Visual
                DrawingVisual belridorLogoVisual = logoAddressGenerator.GetLogoVisual(false, true);
                // The logo is centered in the left third. Its x is (footerWidth/3 − logo width)/2,
                // and in the example its y is (60 − logo height)/2 + 10, the extra 10 matching
                // footerTopMargin.
                defaultFooterHeight = (footerFontSize + footerTextPadding) * 3;

                // Translate - according to page size
                belridorLogoVisual.Transform = new TranslateTransform(
                   (footerWidth / 3 - belridorLogoVisual.DescendantBounds.Width) / 2,
                   (defaultFooterHeight - belridorLogoVisual.DescendantBounds.Height) / 2 + 10);

                // Add the logo visual
                retval.Children.Add(belridorLogoVisual);

                // Add the belridor details - 3 lines of text - always smaller than 1/3 of BottomMargin
                logoText = logoAddressGenerator.GetAddress();
                // The address wraps to the middle third minus 10 units on each side. DrawText
                // centers it vertically, so y becomes (60 − text height)/2 + 10.
                DrawText(dc, ReportUtilities.GetFormattedText(logoText, footerWidth / 3 - (footerTextPadding * 2),
                footerLabelTypeFace, footerFontSize, CurrentCultureFlowDirection),
                new Point(footerTextPadding + (footerWidth / 3), defaultFooterHeight), false, true);

                // Add the dbase created date in the report format
                logoText = DateTime.Now.ToString("MMMM dd, yyyy   hh:mm tt", ReportUtilities.ReportCultureInfo);
                // The timestamp is the current local time, formatted with the report culture. It
                // is right-aligned with 10 units spare: x = footerWidth − (text width + 10).
                double actualLogoWidth = GetTextWidth(logoText, footerTextTypeFace, footerFontSize) + 10;
                DrawText(dc, logoText, new Point(footerWidth - actualLogoWidth, defaultFooterHeight),
                footerTextTypeFace, footerFontSize, false, true);
            }

            return retval;
        }

        /// <summary>
        /// This method gets the content to display on the cover page.
        /// </summary>
        /// <param name="margin">The margin.</param>
        /// <returns></returns>
        public virtual DrawingVisual GetCoverPageContent(Thickness margin)
        {
            // Resets flow direction and re-reads location and project properties, so the cover
            // shows the project as it is now rather than as it was at construction.
            DrawingVisual retval = new DrawingVisual();
            CurrentCultureFlowDirection = FlowDirection.LeftToRight;
            Location = ReportUtility.GetLocation();
            SetProjectProperties();
            double contentTextSize = ReportUtility.GetFontSize("ReportPackageTextFontStyle");
            // Content area is the cover page minus the margin. Lines below are drawn at y =
            // contentHeight/2 plus an offset with centerVertically set, and DrawText halves that
            // value.
            double contentWidth = CoverPageSize.Width - margin.Left - margin.Right;
            double contentHeight = CoverPageSize.Height - margin.Top - margin.Bottom;
            double availableHeight = contentHeight;
            double lineSpacing = 3;

            using (DrawingContext dc = retval.RenderOpen())
            {
                Brush lineColor = ReportUtility.GetResource<Brush>("BOMReportHeaderBrush");
                Pen drawingPen = new Pen(Brushes.Black, 1);

                //Add the project name
                double displayWidth = GetTextWidth(ProjectName, contentHeadingTypeface, contentTextSize);
                // X is centered by hand from the width measured with the heading typeface. Y goes
                // through DrawText's halving: for contentHeight 1000 it becomes (500 − h)/2 + 10.
                DrawText(dc, ProjectName, new Point((contentWidth / 2 - displayWidth / 2), contentHeight / 2),
                    contentTextTypeface, contentTextSize, false, true);

                //Add the location
                displayWidth = GetTextWidth(Location, contentHeadingTypeface, contentTextSize);
                // Each later line adds contentTextSize × lineSpacing before halving. With a
                // 20-unit font the lines land 30 units apart: name near 250, location near 280,
                // number near 310 and type near 340, each minus h/2 plus 10.
                DrawText(dc, Location, new Point((contentWidth / 2 - displayWidth / 2), contentHeight / 2 + (contentTextSize * lineSpacing)),
                    contentTextTypeface, contentTextSize, false, true);

                //Add the project number
                if (ProjectNumber == null)
                {
                    // A null number is replaced with an empty string before it is measured and
                    // drawn.
                    ProjectNumber = string.Empty;
                }
                displayWidth = GetTextWidth(ProjectNumber, contentHeadingTypeface, contentTextSize);
                DrawText(dc, ProjectNumber, new Point((contentWidth / 2 - displayWidth / 2), contentHeight / 2 + (contentTextSize * lineSpacing * 2)),
                    contentTextTypeface, contentTextSize, false, true);

                // Add the project type. Skip Undefined and Radio RA3
                string projectType = ProjectType.GetValueString(ReportUtilities.ReportCultureInfo);
                // Undefined types are never drawn. Radio_RA3 is skipped only when
                // IsQuantumResiOrRadioRa3 is true for the configured product type.
                if (!ProjectType.Equals(ProjectType.Unknown))
                {
                    if (!ProjectType.Equals(ProjectType.Radio_RA3) || !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        displayWidth = GetTextWidth(projectType, contentHeadingTypeface, contentTextSize);
                        DrawText(dc, projectType, new Point((contentWidth / 2 - displayWidth / 2), contentHeight / 2 + (contentTextSize * lineSpacing * 3)),
                            contentTextTypeface, contentTextSize, false, true);
                    }
                }

                // MF000260915
                // Add the project notes in the Cover Page                  
                if (InsertMoreInfoInCoverPage && projectMV.Notes != null)
                {
                    // Space left below the project lines: with contentHeight 1000 and a 20-unit
                    // font, 1000 − (500 + 180/2) = 410. DrawCoverPageNotes turns this into a start
                    // at y = 450, below the type line.
                    availableHeight -= ((contentHeight / 2) + (contentTextSize * lineSpacing * 3) / 2);
                    DrawCoverPageNotes(dc, projectMV.Notes, contentWidth, contentHeight, availableHeight);
                }
            }

            return retval;
        }

        /// <summary>
        /// Called from the constructor and from GetCoverPageContent, so the cover's name, number
        /// and type always come from the current model view.
        /// </summary>
        private void SetProjectProperties()
        {
            ProjectNumber = projectMV.Number;
            ProjectType = projectMV.ProjectType;
            ProjectName = projectMV.Name;
        }

        public virtual Thickness GetCoverPageMargin()
        {
            // Thickness takes left, top, right, bottom in that order, matching the four margin
            // properties.
            return new Thickness(LeftMargin, TopMargin, RightMargin, BottomMargin);
        }

        protected virtual Pen GetHeaderLinePen()
        {
            // Overridable hook; the base returns a 1-unit black pen.
            return new Pen(Brushes.Black, 1);
        }

        protected virtual Brush GetHeaderDrawingBrush()
        {
            // Overridable hook that returns the same header brush resource used on the cover.
            return ReportUtility.GetResource<Brush>("BOMReportHeaderBrush");
        }
        #endregion Public and Protected Methods

        /// <summary>
        /// Takes all columns and associates them to columnname
        /// In case if column width even ended up as:
        /// --"NA",GridLength.IsAbsoluteutes property will return true but it wont be real width
        /// --"Auto" or '*' in case we need to calculate its width later.
        /// For both situation we are keeping track of expilicit widths as we process collection.
        /// </summary>
        /// <param name="columnAccessors"></param>
        protected virtual void FillColumnDictionary(IList<IReportColumnAccessor> columnAccessors)
        {
            // Available width is the page width minus the left and right margins and a further
            // 18.14 units.
            FillColumnDictionary(columnAccessors,
                PageSize.Width - LeftMargin - RightMargin - 18.14);
        }

        /// <summary>
        /// Takes all columns and associates them to columnname
        /// In case if column width even ended up as:
        /// --"NA",GridLength.IsAbsoluteutes property will return true but it wont be real width
        /// --"Auto" or '*' in case we need to calculate its width later.
        /// For both situation we are keeping track of expilicit widths as we process collection.
        /// </summary>
        /// <param name="columnAccessors"></param>
        /// <param name="columnWidth"></param>
        protected void FillColumnDictionary(IList<IReportColumnAccessor> columnAccessors, double columnWidth)
        {
            // Fixed-width columns keep their own width. Auto and star columns share whatever space
            // the fixed ones leave.
            List<IReportColumnAccessor> flexibleWidthColumns = new List<IReportColumnAccessor>();
            double explicitColumnWidthTotal = 0.0;

            //initialize and clear the dictionary if it already exists
            if (ColumnsNameWidthDictionary == null)
            {
                ColumnsNameWidthDictionary = new ThreadSafeDictionary<String, double>();
            }
            else
            {
                // The dictionary is reused across calls and emptied first, so it holds only the
                // columns passed this time.
                ColumnsNameWidthDictionary.Clear();
            }
            
            foreach (IReportColumnAccessor column in columnAccessors)
            {
                GridLength width = column.GetColumnWidth(null);
                if (width.IsAuto || width.IsStar)
                {
                    // When names repeat, the first column keeps the dictionary entry. Later
                    // fixed-width duplicates still add to explicitColumnWidthTotal.
                    if (!ColumnsNameWidthDictionary.ContainsKey(column.Name))
                    {
                        ColumnsNameWidthDictionary.Add(column.Name, 0);
                        
                    }
                    flexibleWidthColumns.Add(column);
                }
                else
                {
                    if (!ColumnsNameWidthDictionary.ContainsKey(column.Name))
                    {
                        ColumnsNameWidthDictionary.Add(column.Name, width.Value);            
                    }
                    explicitColumnWidthTotal += width.Value;
                }
            }

            double remainingHortizontalSpace = columnWidth - explicitColumnWidthTotal;
            // In WPF an Auto length has a Value of 1 and a star length carries its weight, so the
            // remaining space is split by weight. Example: 1000 available with fixed columns of
            // 100 and 200 leaves 700. Stars of 1 and 2 (total 3) then get 233.33 and 466.67.
            double flexibleColumnWidthTotal = flexibleWidthColumns.Sum(col => col.GetColumnWidth(null).Value);
            foreach (IReportColumnAccessor column in flexibleWidthColumns)
            {
                GridLength width = column.GetColumnWidth(null);
                // Overwrites the 0 placeholder from the first loop. With no flexible columns this
                // loop never runs, so no division takes place.
                ColumnsNameWidthDictionary[column.Name] = (width.Value * remainingHortizontalSpace)/flexibleColumnWidthTotal;
            }
        }
    }
}
