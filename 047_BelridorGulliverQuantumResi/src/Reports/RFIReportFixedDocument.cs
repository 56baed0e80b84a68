/*
 * Lays out the printable request-for-information report as a flow document on portrait pages.
 * SetPageProperties sets the page size, the 48-unit margins and the localized header text, and
 * CreateDocument and the height helpers read these values. CreateDocument writes a details table
 * with the request number, the dates, the customer and the installer. Beneath it, the template's
 * rows go in one titled group per RFI type, through the two column accessors. GetAvailableHeight
 * and the running height returned by the details table tell the shared ReportDocument how much of
 * each page the rows may fill. When the project's inline-response preference allows it, a page
 * break, a second details table and a reply sheet follow.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.DomainObjects.Reports;

    /// <summary>
    /// Flow-document RFI report. The page geometry, the footer visual and ReportDocument are
    /// inherited from FlowReportDocumentBase, and the overrides below set them up.
    /// </summary>
    public class RFIReportFixedDocument : FlowReportDocumentBase
    {
        #region Fields

        /// <summary>
        /// Holds the last list built by CreateColumnAccessors. CreateDocument works with a local of
        /// the same name that refers to the same list.
        /// </summary>
        private IList<IReportColumnAccessor> columnAccessors;

        #endregion

        #region Properties

        #region Properties :: PUBLIC

        /// <summary>
        /// Offers CSV export on top of the base report's formats by OR-ing the flag into the base
        /// value.
        /// </summary>
        public override ExportTo ExportFormats => base.ExportFormats | ExportTo.Csv;
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the cover-page title from the localized RFI view string. Unlike HeaderText in
        /// SetPageProperties, this lookup is made without passing ReportCultureInfo.
        /// </summary>
        public RFIReportFixedDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            // Header configuration
            this.CoverPageHeaderText = new FormattedText(ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.VW_RFI), System.Globalization.CultureInfo.CurrentCulture, CurrentCultureFlowDirection, this.coverPageHeaderHeadingTypeface, this.coverPageHeaderFontSize, Brushes.Black, 1.0);
        }

        #endregion

        #region Methods

        #region Methods :: Report

        /// <summary>
        /// Draws the running page header: the HeaderText set in SetPageProperties, inset by
        /// headerTextPadding on both axes, with a rule beneath it. The rule starts half a pen width
        /// in so that the centred stroke stays inside the visual. It runs the content width, which
        /// is page width minus both margins; with the 48 margins and a page 816 wide, it ends at
        /// 720 plus half the pen thickness. The rule sits at text height plus twice the padding,
        /// raised by 7.
        /// </summary>
        public override DrawingVisual GetHeaderVisual()
        {
            double headerHeight = this.headerTextPadding * 2 + this.headerFontSize;
            double headerVerticalPadding = this.headerTextPadding;
            double pageWidth = this.PageSize.Width;
            double leftMargin = this.LeftMargin;
            double rightMargin = this.RightMargin;

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext drawingContext = visual.RenderOpen())
            {
                Brush brush = this.GetHeaderDrawingBrush();
                Pen pen = this.GetHeaderLinePen();

                // Top line
                drawingContext.DrawLine(pen, new Point(pen.Thickness / 2, pen.Thickness / 2), new Point(pen.Thickness / 2, pen.Thickness / 2));

                // Header text
                drawingContext.DrawText(this.HeaderText, new Point(this.headerTextPadding, this.headerTextPadding));

                // Bottom line
                drawingContext.DrawLine(pen, new Point(pen.Thickness / 2, pen.Thickness / 2 + this.HeaderText.Height + 2 * this.headerTextPadding - 7), new Point(pen.Thickness / 2 + this.PageSize.Width - this.RightMargin - this.LeftMargin, pen.Thickness / 2 + this.HeaderText.Height + 2 * this.headerTextPadding - 7));
            }

            return visual;
        }

        public override void SetPageProperties()
        {
            // The same portrait size is used for layout and for display.
            this.PageSize = ReportConstants.GetPotraitPageSize();
            this.DisplaySize = ReportConstants.GetPotraitPageSize();

            // Equal 48 margins leave a content width of page width minus 96, which CreateDocument
            // and AddRFIDetailsSection use for their widths.
            this.TopMargin = 48;
            this.BottomMargin = 48;
            this.LeftMargin = 48;
            this.RightMargin = 48;
            // Localized with ReportCultureInfo so the page header follows the report language.
            // GetHeaderVisual draws this text and places its rule from the text's height.
            this.HeaderText = new FormattedText(ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.VW_RFI, ReportUtilities.ReportCultureInfo),
                System.Globalization.CultureInfo.CurrentCulture, CurrentCultureFlowDirection, headerHeadingTypeface, headerFontSize, Brushes.Black, 1.0);
        }

        /// <summary>
        /// Data column whose value splits the rows in CreateDocument; each distinct value becomes
        /// one titled group.
        /// </summary>
        private const string rfiType = "RFIType";

        /// <summary>
        /// Fills ReportDocument and returns it even when there is no data; in that case only
        /// IsEmpty is set. Only the first report template is read.
        /// </summary>
        public override object CreateDocument()
        {
            // Content width must agree with the margins from SetPageProperties so that the details
            // table's third column and the data columns fit the page.
            this.ReportDocument.ContentWidth = this.PageSize.Width - this.LeftMargin - this.RightMargin;
            this.ReportDocument.IsExplicitPageBreakRequired = false;

            ReportTemplateModelView tablularTemplate = null;

            if (this.ReportTemplates != null && this.ReportTemplates.Count > 0)
            {
                tablularTemplate = this.ReportTemplates[0];
            }

            // Both accessors are registered as the document's columns before any rows are added,
            // and the same list is passed again for every group.
            IList<IReportColumnAccessor> columnAccessors = this.CreateColumnAccessors(tablularTemplate, WriteTo.DocumentViewer);
            this.ReportDocument.AddColumns(columnAccessors);

            DataTable dataSource = tablularTemplate?.Execute();
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                bool isFirstTime = true;
                List<DataRow> rows = new List<DataRow>();

                // The column name-to-width dictionary is built and handed to ReportDocument only
                // when there are rows to lay out.
                this.FillColumnDictionary(columnAccessors);
                this.ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;

                // Defines the height available in the given page with given footer(s)
                double availableHeightInPage = this.GetAvailableHeight();
                // Calculate the height of running part to be set in document. Running Part includes header [Project, Cusotomer, Date] and Column Names.
                // As Column Name are available on the first page only i.e. they are set only first time report is generated and thru this calulated height is set in ReportDocument
                double runningHeight = this.AddRFIDetailsSection();
                this.ReportDocument.HeaderMargin = new Thickness(20, 10, 2, 10);

                foreach (DataRow row in dataSource.Rows)
                {
                    rows.Add(row);
                }
                // Grouping keeps the order in which each RFI type first appears in the data, and
                // rows keep their data order within a group. For rows typed A, B, A, the groups
                // are A (rows 1 and 3) and then B.
                var groups = from row in rows
                             group row by row[RFIReportFixedDocument.rfiType];

                foreach (var rowGroup in groups)
                {
                    // The group key's text becomes the group title. isFirstTime is true for the
                    // first group only, and every group gets the same available height and running
                    // height.
                    this.ReportDocument.AddRowsInGroup<DataRow>(rowGroup.ToList<DataRow>(), columnAccessors, rowGroup.Key.ToString(), availableHeightInPage, 0, true, true, false, false, null, true, isFirstTime, runningHeight, true);
                    isFirstTime = false;
                }

                // The reply sheet, if any, follows the last group, so it can only appear when the
                // data source has rows.
                this.AddRFIReportReplySheet();
            }
            else
            {
                this.IsEmpty = true;
            }

            return this.ReportDocument;
        }

        /// <summary>
        /// Page height minus the top and bottom margins, minus the content-bound heights of the
        /// page-0 footer visual and the header visual; a null visual subtracts nothing. With a page
        /// 1056 high, the 48 margins, a 30-high footer and a 40-high header, 1056 − 96 − 30 − 40
        /// leaves 890 for rows. Only page 0's footer is measured, so that height is taken for every
        /// page.
        /// </summary>
        private double GetAvailableHeight()
        {
            double availableHeight = this.PageSize.Height - this.TopMargin - this.BottomMargin;
            Visual footerVisual = this.GetFooterVisual(0);
            if (footerVisual != null)
            {
                availableHeight -= VisualTreeHelper.GetContentBounds(footerVisual).Height;
            }

            DrawingVisual headerVisual = this.GetHeaderVisual();
            if (headerVisual != null)
            {
                availableHeight -= VisualTreeHelper.GetContentBounds(headerVisual).Height;
            }

            return availableHeight;
        }

        /// <summary>
        /// Builds the details table, appends it to the flow document, stores its height in
        /// ReportDocument.RunningHeight and returns that height. CreateDocument calls it once, and
        /// the reply sheet calls it again; each call adds a new table and overwrites RunningHeight.
        /// </summary>
        private double AddRFIDetailsSection()
        {
            // Starts at 1, not 0, so the result is one more than the summed row heights: rows of
            // 20, 18, 20 and 18 give 77.
            double rowHeight = 1;
            Table tableRFIDetails = new Table();
            tableRFIDetails.Margin = new Thickness(0.0);
            tableRFIDetails.Padding = new Thickness(0.0);
            // Only a bottom border is drawn, which separates the details from whatever follows the
            // table.
            tableRFIDetails.BorderThickness = new Thickness(0, 0, 0, 1);
            tableRFIDetails.BorderBrush = Brushes.Black;
            Thickness headerMargin = new Thickness(15, 10, 0, 0);
            Thickness dataMargin = new Thickness(15, 3, 0, 10);
            Thickness projectHeaderMargin = new Thickness(15, 0, 0, 0);
            Thickness projectDataMargin = new Thickness(15, 3, 0, 10);

            // RowGroup Count is used to see whether the Row Group is been already added or not.
            if (tableRFIDetails.RowGroups.Count == 0)
            {
                tableRFIDetails.RowGroups.Add(new TableRowGroup());
            }

            // Header
            TableRow headerRow = new TableRow();
            // Columns Count is used to see whether the TableColumn is been already added or not.
            if (tableRFIDetails.Columns.Count == 0)
            {
                TableColumn column1 = new TableColumn();
                column1.Width = new GridLength(200, GridUnitType.Pixel);
                tableRFIDetails.Columns.Add(column1);

                TableColumn column2 = new TableColumn();
                column2.Width = new GridLength(200, GridUnitType.Pixel);
                tableRFIDetails.Columns.Add(column2);

                TableColumn column3 = new TableColumn();
                // The third column takes the rest of the content width; with the 48 margins, that
                // is page width minus 496.
                column3.Width = new GridLength(this.PageSize.Width - this.LeftMargin - this.RightMargin - 400, GridUnitType.Pixel);
                tableRFIDetails.Columns.Add(column3);
            }

            TableCell tcRFINo = new TableCell();
            tcRFINo.Blocks.Add(this.ReportDocument.CreateDataBlock(ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.LBL_RFI_NUMBER, ReportUtilities.ReportCultureInfo), headerMargin, TextAlignment.Left, string.Empty, true, 12));
            TableCell tcRequestDate = new TableCell();
            tcRequestDate.Blocks.Add(this.ReportDocument.CreateDataBlock(ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.LBL_INIT_REQ_DATE, ReportUtilities.ReportCultureInfo), headerMargin, TextAlignment.Left, string.Empty, true, 12));
            TableCell tcRFIReplyDate = new TableCell();
            tcRFIReplyDate.Blocks.Add(this.ReportDocument.CreateDataBlock(ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.LBL_RFI_REP_REQ_DATE, ReportUtilities.ReportCultureInfo), headerMargin, TextAlignment.Left, string.Empty, true, 12));
            headerRow.Cells.Add(tcRFINo);
            headerRow.Cells.Add(tcRequestDate);
            headerRow.Cells.Add(tcRFIReplyDate);

            // Each row's height is its tallest cell measured at width 200, the width of the first
            // two columns, even for the cell in the wider third column.
            rowHeight = rowHeight + this.GetRowHeight(headerRow.Cells, 200);
            tableRFIDetails.RowGroups[0].Rows.Add(headerRow);

            //Data
            TableRow row1 = new TableRow();
            TableCell tcRFINoV = new TableCell();
            // Values come from the current project's ProjectModelView instance. The dates use
            // ToShortDateString, so their format follows the current culture.
            tcRFINoV.Blocks.Add(this.ReportDocument.CreateDataBlock(ProjectModelView.GetInstance.RFIID, dataMargin, TextAlignment.Left, string.Empty, false, 12));
            TableCell tcRequestDateV = new TableCell();
            tcRequestDateV.Blocks.Add(this.ReportDocument.CreateDataBlock(ProjectModelView.GetInstance.DateOfRequest.Value.ToShortDateString(), dataMargin, TextAlignment.Left, string.Empty, false, 12));
            TableCell tcRFIReplyDateV = new TableCell();
            tcRFIReplyDateV.Blocks.Add(this.ReportDocument.CreateDataBlock(ProjectModelView.GetInstance.RequestReplyDate.Value.ToShortDateString(), dataMargin, TextAlignment.Left, string.Empty, false, 12));
            row1.Cells.Add(tcRFINoV);
            row1.Cells.Add(tcRequestDateV);
            row1.Cells.Add(tcRFIReplyDateV);

            rowHeight = rowHeight + this.GetRowHeight(row1.Cells, 200);
            tableRFIDetails.RowGroups[0].Rows.Add(row1);

            // The customer is the first contact whose description equals the end-customer enum's
            // value string. The installer is the first contractor contact that also has a company
            // name, so a contractor without a company name is skipped.
            ContactInformation customerCnt = Project.Fetch().ObservableContactInformations.FirstOrDefault(cnt => cnt.Description == BelridorEnum.GetValueString(ContactDescriptionType.EndCustomer));
            ContactInformation installerCnt = Project.Fetch().ObservableContactInformations.FirstOrDefault(cnt => cnt.Description == BelridorEnum.GetValueString(ContactDescriptionType.Contractor) && !string.IsNullOrEmpty(cnt.Company));

            // The two contact rows exist only when at least one contact was found, which also
            // keeps GetRowHeight from measuring an empty row. Cells are added in order, so when
            // only the installer is present, its label and company sit in the first column.
            if (customerCnt != null || installerCnt != null)
            {
                TableRow row2 = new TableRow();
                if (customerCnt != null)
                {
                    TableCell tcCname = new TableCell();
                    tcCname.Blocks.Add(this.ReportDocument.CreateDataBlock(ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.LBL_END_CUST_SPACE, ReportUtilities.ReportCultureInfo), projectHeaderMargin, TextAlignment.Left, string.Empty, true, 12));
                    row2.Cells.Add(tcCname);
                }

                if (installerCnt != null)
                {
                    TableCell tcCompanyName = new TableCell();
                    tcCompanyName.Blocks.Add(this.ReportDocument.CreateDataBlock(ReportDocumentBase.languageManagerUI.GetString(I18NStringKey.LBL_INSTALLER_COMPANY, ReportUtilities.ReportCultureInfo), projectHeaderMargin, TextAlignment.Left, string.Empty, true, 12));
                    row2.Cells.Add(tcCompanyName);
                }

                rowHeight = rowHeight + this.GetRowHeight(row2.Cells, 200);
                tableRFIDetails.RowGroups[0].Rows.Add(row2);

                //Project Data
                TableRow row3 = new TableRow();
                if (customerCnt != null)
                {
                    TableCell tcCname = new TableCell();
                    tcCname.Blocks.Add(this.ReportDocument.CreateDataBlock(customerCnt.ContactName, projectDataMargin, TextAlignment.Left, string.Empty, false, 12));
                    row3.Cells.Add(tcCname);
                }

                if (installerCnt != null)
                {
                    TableCell tcCompanyName = new TableCell();
                    tcCompanyName.Blocks.Add(this.ReportDocument.CreateDataBlock(installerCnt.Company, projectDataMargin, TextAlignment.Left, string.Empty, false, 12));
                    row3.Cells.Add(tcCompanyName);
                }

                rowHeight = rowHeight + this.GetRowHeight(row3.Cells, 200);
                tableRFIDetails.RowGroups[0].Rows.Add(row3);
            }

            // Written to ReportDocument as well as returned. The reply sheet's second call
            // overwrites the value set during CreateDocument.
            this.ReportDocument.RunningHeight = rowHeight;
            this.ReportDocument.FlowDocument.Blocks.Add(tableRFIDetails);
            return rowHeight;
        }

        /// <summary>
        /// Returns the tallest cell's height at the given width. Max throws on an empty collection,
        /// so callers must pass a row that holds at least one cell.
        /// </summary>
        private double GetRowHeight(TableCellCollection cells, double width)
        {
            return cells.Max(cell => this.ReportDocument.CalculateCellHeight(cell, width));
        }

        /// <summary>
        /// Builds a new list of two columns, serial number then description, stores it in the
        /// columnAccessors field and returns that same list.
        /// </summary>
        private IList<IReportColumnAccessor> CreateColumnAccessors(ReportTemplateModelView reportTemplate, WriteTo writeToType)
        {
            this.columnAccessors = new List<IReportColumnAccessor>();
            this.columnAccessors.Add(new RFISerialNumberColumnAccessor());
            this.columnAccessors.Add(new RFIDescriptionColumnAccessor());

            return this.columnAccessors;
        }

        private void AddPreviewText()
        {
            BlockUIContainer fixedDoc = new BlockUIContainer();
            Border grdShadow = new Border();

            Rectangle watermark = new Rectangle();

            DrawingGroup backingGroup = new DrawingGroup();
            using (DrawingContext drawingContext = backingGroup.Open())
            {
                FormattedText ft = new FormattedText("RFI Questions and notes here", ReportUtilities.ReportCultureInfo, System.Windows.FlowDirection.LeftToRight, new Typeface(new FontFamily("Segoe UI"), FontStyles.Normal, FontWeights.UltraBold, FontStretches.Normal), 50, Brushes.White, 1);
                RotateTransform rt = new RotateTransform(325, ft.Width / 2, ft.Height / 2);
                drawingContext.PushTransform(rt);

                var pen = new Pen(new SolidColorBrush(Colors.Gray) { Opacity = 0.3 }, 2);
                pen.MiterLimit = 1;
                pen.Freeze();

                Geometry ge = ft.BuildGeometry(new Point(0, 0)).GetAsFrozen() as Geometry;
                drawingContext.DrawText(ft, new Point(0, 0));
                drawingContext.DrawGeometry(new SolidColorBrush(Colors.Transparent), pen, ge);

                drawingContext.Pop();
            }

            // Use a DrawingBrush to fill Rectangle watermark
            DrawingBrush drawBg = new DrawingBrush(backingGroup);
            drawBg.Stretch = Stretch.None;
            watermark.Fill = drawBg;

            watermark.Width = 840;
            watermark.Height = 700;
            watermark.Margin = new Thickness(0, -70, 0, 0);
            watermark.Stretch = Stretch.UniformToFill;

            // Attach the Rectangular watermark to the FlowDocument  
            grdShadow.Child = watermark;
            DropShadowEffect dropShadow = new DropShadowEffect();
            dropShadow.BlurRadius = 10;
            dropShadow.Color = Color.FromRgb(0, 0, 0);
            dropShadow.Direction = 235;
            dropShadow.Opacity = 0.5;
            dropShadow.RenderingBias = RenderingBias.Quality;
            dropShadow.ShadowDepth = 5;
            grdShadow.Effect = dropShadow;
            fixedDoc.Child = grdShadow;

            this.ReportDocument.FlowDocument.Blocks.Add(fixedDoc);
        }

        /// <summary>
        /// Adds the reply sheet only when inline responses are allowed for the project. With the
        /// RFIToolImprovement flag off, the boolean AllowRFIInlineResponse preference decides; with
        /// the flag on, the integer RFIAllowInlineResponse preference must equal 1. Each branch
        /// checks first that its preference exists before casting the stored value. &amp;&amp;
        /// binds tighter than ||, so each branch is one whole test.
        /// </summary>
        private void AddRFIReportReplySheet()
        {
            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.AllowRFIInlineResponse) && (bool)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.AllowRFIInlineResponse, PreferenceTypes.Project) && !FeatureFlagType.RFIToolImprovement.IsFeatureFlagEnabled() ||
                PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.RFIAllowInlineResponse) && (int)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.RFIAllowInlineResponse, PreferenceTypes.Project) == 1 && FeatureFlagType.RFIToolImprovement.IsFeatureFlagEnabled())
            {
                // The reply sheet starts on a new page and repeats the details table at its top.
                this.ReportDocument.InsertPageBreak();
                AddRFIDetailsSection();
                ContentPresenter contentPresenter = new ContentPresenter();
                // The sheet's content comes entirely from the ReplySheetContentPresenterStyle
                // resource. With no current Application, the style stays null; FindResource throws
                // if the key is not found.
                contentPresenter.Style = Application.Current?.FindResource("ReplySheetContentPresenterStyle") as Style;
                BlockUIContainer replyDocument = new BlockUIContainer(contentPresenter);
                this.ReportDocument.FlowDocument.Blocks.Add(replyDocument);
            }
        }

        /// <summary>
        /// Fixed portrait orientation, matching the page size chosen in SetPageProperties.
        /// </summary>
        public override DocumentPageOrientation DocumentPageOrientation => DocumentPageOrientation.Portrait;

        #endregion

        #endregion
    }
}
