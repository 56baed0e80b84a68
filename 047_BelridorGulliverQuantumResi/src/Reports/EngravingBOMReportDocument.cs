/*
 * Builds the engraving order as a flow report in two parts. CreateDocument runs the first report
 * template and treats the first result row as the order details, added through one order-details
 * accessor. Every later row is a bill-of-materials line. When engraving orders are split, lines
 * are filtered by their IsStandard flag: the EngravingBOMReportStandard report keeps standard items and other
 * report functions keep non-standard ones. The line table always has quantity and model number,
 * adds unit and total price only when the query returns both price columns, and is added as one
 * untitled group styled by an application resource. The page header is a title with one rule, and
 * no footer or cover-page bottom visual is drawn.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Inherits from FlowReportDocument class and override some methods and properties
    /// </summary>
    public class EngravingBOMReportFixedDocument : FlowReportDocumentBase
    {

        #region DataMembers

        /// <summary>
        /// To store the columns accessors of the report
        /// </summary>
        IList<IReportColumnAccessor> reportColumnAccesors;

        /// <summary>
        /// To get the header table column height for the column header
        /// </summary>
        double tableHeaderFontSize;

        /// <summary>
        /// Header table column height
        /// </summary>
        double headerTableColumnHt;
            
            
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EngravingBOMReportFixedDocument"/> class.
        /// </summary>
        /// <param name="printCoverPage">
        /// if true - prints cover page
        /// </param>
        /// <param name="isPartOfReportPackage">
        /// if true - is part of report package
        /// </param>
        /// <param name="reportTemplates">
        /// all the report templates of the report context include reports
        /// </param>
        public EngravingBOMReportFixedDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {      
             
            // Cover title is the localized engraving order text, requested with a null culture
            // argument.
            this.CoverPageHeaderText = new FormattedText(
            languageManager.GetString(I18NStringKey.EngravingOrderReport, null),
            CultureInfo.CurrentCulture,
            this.CurrentCultureFlowDirection,
            this.coverPageHeaderHeadingTypeface,
            this.coverPageHeaderFontSize,
            Brushes.Black,
            1);          
        }

        #endregion Constructors

        #region Methods.Overriden.

        /// <summary>
        /// To set the page properties like Margin,Page Size,Padding,page orientation
        /// </summary>
        public override void SetPageProperties()
        {
            // Base setup runs first, so the header title and footer height assigned below are the
            // values that remain.
            base.SetPageProperties();
            this.tableHeaderFontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");
            // One-line column header height: font size plus two paddings. For example, 12 + 5 * 2
            // = 22.
            this.headerTableColumnHt = this.tableHeaderFontSize + headerTextPadding * 2;
            // The page header title uses the engraving BOM text, not the cover page's engraving
            // order text.
            this.HeaderText = new FormattedText(
                                VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.EngravingBom,null),                              
                                CultureInfo.CurrentCulture,
                                this.CurrentCultureFlowDirection, // set this differently if language is Arabic
                                this.headerHeadingTypeface,
                                this.headerFontSize,
                                Brushes.Black,
                                1);
            // Footer area is sized for three lines. For example, footer font 8 gives (8 + 10) * 3
            // = 54.
            this.footerHeight = (this.footerFontSize + 10) * 3;
        }

        #endregion Methods.Overriden.

        #region Methods.Private.

        /// <summary>
        /// Creates header visual for Header area   
        /// </summary>
        /// <returns>DrawingVisual</returns>
        public override DrawingVisual GetHeaderVisual()
        {
            // These values give the rule under the title its length: pageWidth - leftMargin -
            // rightMargin, the full width between the margins.
            double pageWidth = this.PageSize.Width;
            double leftMargin = this.LeftMargin;
            double rightMargin = this.RightMargin;
   

            DrawingVisual drawingVisual = new DrawingVisual();

            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                // Draw header line
                var headerDrawingBrush = GetHeaderDrawingBrush();
                var headerLinePen = this.GetHeaderLinePen();
                drawingContext.DrawLine(
                    headerLinePen,
                    new Point(
                        headerLinePen.Thickness / 2, headerLinePen.Thickness / 2),
                    new Point(
                        headerLinePen.Thickness / 2, headerLinePen.Thickness / 2));
                // Title is drawn at the padding offset. This header has no description line.
                drawingContext.DrawText(
                    this.HeaderText,
                    new Point(this.headerTextPadding, this.headerTextPadding));

                // Single rule placed 7 units above the bottom of the padded title box. For
                // example, a title of 20 and padding 5 put it at 20 + 10 - 7 = 23 plus half the
                // pen thickness.
                drawingContext.DrawLine(
                    headerLinePen,
                    new Point(
                        headerLinePen.Thickness / 2, headerLinePen.Thickness / 2 + HeaderText.Height + 2 * this.headerTextPadding-7),
                    new Point(
                            headerLinePen.Thickness / 2 + pageWidth - rightMargin-leftMargin, headerLinePen.Thickness / 2 + HeaderText.Height + 2 * this.headerTextPadding-7));

            }

            return drawingVisual;
        }

        /// <summary>
        /// Gets a drawing for footer region.
        /// </summary>
        /// <param name="pagenumber">
        /// Current page number.
        /// </param>
        /// <param name="totalPages">
        /// Total Number of pages.
        /// </param>
        /// <returns>
        /// Always null; the report has no footer.
        /// </returns>
        public override DrawingVisual GetFooterVisual(int pagenumber, int totalPages)
        {
            return null;
        }

        /// <summary>
        /// Gets a drawing for the cover page bottom margin.
        /// </summary>
        /// <returns>Always null.</returns>
        public override DrawingVisual GetCoverPageBottomMarginVisual() 
        {
            return null;
        }

        /// <summary>
        /// This methods is used to create a column accessors list which returns some unique values in the report
        /// </summary>
        private IList<IReportColumnAccessor> GetEngravingInfoColumnAccessors()
        {
            // A one-accessor list for the order-details part, which CreateDocument registers as
            // columns before the line items.
            var qacListCreater = new List<IReportColumnAccessor>();
            IReportColumnAccessor engravernfoFieldsList = new EngravingBOMReportDataAccessor();
            qacListCreater.Add(engravernfoFieldsList);
            return qacListCreater;
        }

        /// <summary>
        /// Method to create header columns for bom report
        /// </summary>
        /// <param name="dataTable">data table variable</param>
        /// <returns>DataTable</returns>
        protected IList<IReportColumnAccessor> GetEngravingBomColumnAccessors(DataTable dataTable)
        {
            // Quantity and model number always appear, in that order.
            this.reportColumnAccesors = new List<IReportColumnAccessor>
             {
                 new EngravingBOMReportQuantityAccessor(),
                 new EngravingBOMReportModelNumberAccessor()
             };
            // Price columns are added as a pair, and only when the result has both Price and
            // TotalPrice. For example, a result without TotalPrice shows no price columns at all.
            if (dataTable.Columns.Contains("Price") && dataTable.Columns.Contains("TotalPrice"))
            {
                reportColumnAccesors.Add(new EngravingBomReportPriceAccessor());
                reportColumnAccesors.Add(new EngravingBomReportTotalPriceAccessor());
            }

            // The list is also kept in reportColumnAccesors and replaced on each call.
            return this.reportColumnAccesors;
        }

        /// <summary>
        /// Method to create the document and return
        /// </summary>
        /// <returns>Object</returns>
        public override object CreateDocument()
        {
            // Content spans the full width between the margins.
            this.ReportDocument.ContentWidth = this.PageSize.Width - (LeftMargin + RightMargin);

            ReportTemplateModelView reportTemplate = null;
            if (ReportTemplates != null && ReportTemplates.Count > 0)
            {
                reportTemplate = this.ReportTemplates[0];
            }

            IList<IReportColumnAccessor> engravingInfoReportColumnAccesors = this.GetEngravingInfoColumnAccessors();
            // Order-details columns are registered before the query runs, so they exist even when
            // the result is empty.
            this.ReportDocument.AddColumns(engravingInfoReportColumnAccesors);
            DataTable bomReportResults = reportTemplate.Execute();
            // Which line-item columns appear depends on the price columns the result contains.
            IList<IReportColumnAccessor> engravingBomReportCoulumnAccesors = bomReportResults != null ? this.GetEngravingBomColumnAccessors(bomReportResults) : null;
            if (bomReportResults != null && bomReportResults.Rows.Count > 0)
            {
                List<DataRow> engravingBomReports = new List<DataRow>();
                List<DataRow> engravingInfo = new List<DataRow>();
                foreach (DataRow bomreportItem in bomReportResults.Rows)
                {
                    // Row 0 is the order-details row, and rows from index 1 on are line items.
                    // IndexOf finds each row's position in the table.
                    if (bomReportResults.Rows.IndexOf(bomreportItem) != 0)
                    {
                        // A line item is kept when EngravingReportData.ShouldSplitEngravingOrder
                        // is false, when IsStandard is DBNull, or when its flag matches the
                        // report: EngravingBOMReportStandard keeps standard rows and any other function keeps
                        // non-standard rows. For example, with splitting on, a row with IsStandard
                        // true appears only in the EngravingBOMReportStandard report.
                        if (!EngravingReportData.ShouldSplitEngravingOrder ||
                              bomreportItem["IsStandard"] is DBNull ||
                              ((reportTemplate.ReportFunction.FunctionType != ReportFunctionType.EngravingBOMReportStandard) && Convert.ToBoolean(bomreportItem["IsStandard"]) == false) ||
                              ((reportTemplate.ReportFunction.FunctionType == ReportFunctionType.EngravingBOMReportStandard) && Convert.ToBoolean(bomreportItem["IsStandard"]))
                              )
                        {
                            engravingBomReports.Add(bomreportItem);
                        }
                    }
                    else
                    {
                        engravingInfo.Add(bomreportItem);
                    }
                }
                // Order details are added as plain rows ahead of the line-item group.
                this.ReportDocument.AddRows(engravingInfo, engravingInfoReportColumnAccesors,false);

                // All line items form one group with an empty heading.
                this.DrawReportMap(engravingBomReports, engravingBomReportCoulumnAccesors, string.Empty);

            }
            // The document is returned whether or not any rows were added.
            return this.ReportDocument;
        }

        /// <summary>
        /// Method to draw engravingbomreport details   
        /// </summary>
        /// <param name="reportItems">List<DataRow>reportItems</param>
        /// <param name="accesorsList"> IList<IReportColumnAccessor> accesorsList</param> 
        /// <param name="header">string header name</param> 
        private void DrawReportMap(List<DataRow> reportItems, IList<IReportColumnAccessor> accesorsList, string header)
        {
            // Space for the group is page height less footer, header and top margin. For example,
            // with no footer visual and a 40-high header, 1056 - 0 - 40 - 48 = 968.
            var footerHeight = 0.0;
            // Footer height stays 0 when no footer visual is returned.
            var footerVisual = GetFooterVisual(0);
            if (footerVisual != null)
            {
                var footerBounds = VisualTreeHelper.GetContentBounds(footerVisual);
                footerHeight = footerBounds.Height;
            }
            var headerbounds = VisualTreeHelper.GetContentBounds(GetHeaderVisual());
            var headerHeight = headerbounds.Height;
            var totalHeight = PageSize.Height;

            // FindResource throws when EngravingBOMReportTableStyle is not among the application
            // resources, so that style must be defined before the report runs.
            var style = Application.Current.FindResource("EngravingBOMReportTableStyle") as Style;
            // The width dictionary is built from the line-item accessors and given to the document
            // before the group is added.
            this.FillColumnDictionary(accesorsList);
            this.ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;
            this.ReportDocument.AddRowsInGroup(reportItems, accesorsList, header, totalHeight-footerHeight - headerHeight - TopMargin, style, true);
        }

        #endregion Methods.Private.
    }

    /// <summary>
    /// Quantity column: header is the localized Quantity label in the report culture, text is
    /// black, width is auto, and the value is the Quantity cell of a DataRow.
    /// </summary>
    public class EngravingBOMReportQuantityAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.HL__Quantity, ReportUtilities.ReportCultureInfo);
            }
        }
        public override string GetTextColor(object parameter)
        {
            // Colors.Black.ToString() yields the ARGB text #FF000000.
            return Colors.Black.ToString();
        }


        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Gets value of column
        /// </summary>
        public override object GetValue(object parameter)
        {
            // Non-DataRow inputs give null; otherwise the Quantity cell is returned as stored.
            if (parameter is DataRow)
            {
                if ((parameter as DataRow)["Quantity"] != null)
                {
                    return (parameter as DataRow)["Quantity"];
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// Gets the column width.
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {

            return GridLength.Auto;
        }

    }

    /// <summary>
    /// Unit price column, shown with a localized Unit Price header, black text and auto width.
    /// </summary>
    public class EngravingBomReportPriceAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.HL__UnitPrice, ReportUtilities.ReportCultureInfo);
            }
        }

        public override string GetTextColor(object parameter)
        {
            return Colors.Black.ToString();
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Gets value of column
        /// </summary>
        public override object GetValue(object parameter)
        {
            // Checks the row's own table for a Price column, so a row from a result without prices
            // gives null instead of throwing.
            if (parameter is DataRow && ((parameter as DataRow).Table.Columns.Contains("Price")))
            {
                if ((parameter as DataRow)["Price"] != null)
                {
                    return (parameter as DataRow)["Price"];
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// Gets the column width.
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {

            return GridLength.Auto;
        }

    }

    #region EngravingBomReportTotalPriceAccessor



    /// <summary>
    /// Gets EngravingBom Report TotalPrice .
    /// </summary>
    public class EngravingBomReportTotalPriceAccessor : ReportColumnAccessor
    {
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.HL__TotalPrice, ReportUtilities.ReportCultureInfo);
            }
        }
        public override string GetTextColor(object parameter)
        {
            return Colors.Black.ToString();
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Gets value of column
        /// </summary>
        public override object GetValue(object parameter)
        {
            // Gated on the Price column like the unit price, then returns the TotalPrice cell.
            // GetEngravingBomColumnAccessors adds this column only when both Price and TotalPrice
            // exist.
            if (parameter is DataRow && ((parameter as DataRow).Table.Columns.Contains("Price")))
            {
                if ((parameter as DataRow)["Price"] != null)
                {
                    return (parameter as DataRow)["TotalPrice"];
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// Gets the column width.
        /// </summary>
        public override GridLength GetColumnWidth(object parameter)
        {

            return GridLength.Auto;
        }
    }

    #endregion EngravingBomReportTotalPrice
}
