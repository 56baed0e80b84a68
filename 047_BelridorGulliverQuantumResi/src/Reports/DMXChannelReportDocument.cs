/*
 * Builds the printable flow document for the DMX channel report. CreateDocument sets the content
 * width and builds four columns, taking the fixed channel widths out of the controllable-output
 * column. It then runs the first report template to get a typed data table and adds one row group
 * per distinct DMX ID and path pair through DrawReportMap. SetPageProperties must run before any
 * header is drawn, because it creates the HeaderText that GetHeaderVisual draws. A null or empty
 * result only marks the document as empty.
 */
using RuntimeReports = Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The DMX channel report document
    /// </summary>
    public class DMXChannelReportDocument : FlowReportDocumentBase
    {
        private double tableHeaderFontSize;
        /// <summary>
        /// Header row height is the column font size plus padding above and below; a 10-point font
        /// with 5 of padding gives 20.
        /// </summary>
        private double headerTableColumnHt;
        private const double channelGroupNameMinWidth = 100;

        /// <summary>
        /// Initializes a new instance of the <see cref="DMXChannelReportDocument"/> class
        /// </summary>
        public DMXChannelReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            // The cover page uses the same localized report title as the running header, drawn in
            // the cover-page typeface and size.
            this.CoverPageHeaderText = new FormattedText(languageManager.GetString(I18NStringKey.DMXChannelReportHeader, ReportUtilities.ReportCultureInfo), CultureInfo.CurrentCulture, this.CurrentCultureFlowDirection, this.coverPageHeaderHeadingTypeface, this.coverPageHeaderFontSize, Brushes.Black, 1d);
        }

        /// <summary>
        /// Creates the column accessors.
        /// </summary>
        /// <param name="reportTemplate">The report template.</param>
        /// <returns></returns>
        private IList<IReportColumnAccessor> CreateColumnAccessors(ReportTemplateModelView reportTemplate)
        {
            var columns = new List<IReportColumnAccessor>();
            // The controllable-output column starts with the full content width and wraps its
            // text, so it ends up with whatever space the fixed channel columns leave.
            var controllableOutputColumnAccessor = new DMXChannelReportControllableOutputAccessor() { Width = PageSize.Width - (LeftMargin + RightMargin), IsWrapText = true };
            columns.Add(controllableOutputColumnAccessor);
            columns.Add(new DMXChannelReportAChannelAccessor());
            columns.Add(new DMXChannelReportBChannelAccessor());
            columns.Add(new DMXChannelReportCChannelAccessor());
            // Each other column's fixed width is subtracted. With an 816-wide page and margins of
            // 48, the content width is 720; three 120-wide channel columns then leave 360. The
            // output column itself is skipped because its GetColumnWidth returns Auto rather than
            // a pixel width.
            columns.ForEach(accessor =>
            {
                if (accessor != controllableOutputColumnAccessor)
                {
                    controllableOutputColumnAccessor.Width -= accessor.GetColumnWidth(null).Value;
                };
            }
            );
            return columns;
        }

        /// <summary>
        /// Creates the document.
        /// </summary>
        /// <returns>returns flowdocument</returns>
        public override object CreateDocument()
        {
            // Content width is the page width less both margins, the same figure the output
            // column's width is derived from.
            this.ReportDocument.ContentWidth = this.PageSize.Width - this.LeftMargin - this.RightMargin;
            ReportTemplateModelView reportTemplateModelView = null;
            // Only the first template is used; any further templates are ignored.
            if (this.ReportTemplates != null && this.ReportTemplates.Count > 0)
            {
                reportTemplateModelView = this.ReportTemplates[0];
            }
            IList<IReportColumnAccessor> columnList = CreateColumnAccessors(reportTemplateModelView);
            this.ReportDocument.AddColumns(columnList);
            // The result of Execute is cast to the typed DMX channel table so its ID and path
            // column names can be read from the table itself.
            RuntimeReports.ReportDataSet.DMXChannelReportDataTable reportData = reportTemplateModelView != null ? (RuntimeReports.ReportDataSet.DMXChannelReportDataTable)reportTemplateModelView.Execute() : null;

            if (reportData != null && reportData.Rows.Count > 0)
            {
                string dmxIDColumnName = reportData.DMXIDColumn.ColumnName;
                string dmxPathColumnName = reportData.DMXPathColumn.ColumnName;
                // ToTable with distinct set to true keeps one row per unique DMX ID and path pair,
                // so rows with IDs 1, 1 and 2 give two groups.
                DataTable uniqueRows = reportData.DefaultView.ToTable(true, dmxIDColumnName, dmxPathColumnName);
                foreach (DataRow uniqueRow in uniqueRows.Rows)
                {
                    string dmxPath = uniqueRow[dmxPathColumnName].ToString();
                    int dmxId = Convert.ToInt32(uniqueRow[dmxIDColumnName]);
                    // The filter is the ID column name followed by "=" and the number, for example
                    // "=2" after that name, and it selects every channel row of that path.
                    DataRow[] reportChannels = reportData.Select(dmxIDColumnName + "=" + dmxId);
                    // Each group becomes a table headed by its DMX path, in the order the distinct
                    // rows come back.
                    DrawReportMap(System.Linq.Enumerable.ToList(reportChannels), columnList, dmxPath);
                }
            }
            else
            {
                this.IsEmpty = true;
            }
            return this.ReportDocument;
        }

        /// <summary>
        /// Draw report
        /// </summary>
        /// <param name="reportItems">The report rows</param>
        /// <param name="accesorsList">The column accessors</param>
        /// <param name="header">The group header</param>
        private void DrawReportMap(List<DataRow> reportItems, IList<IReportColumnAccessor> accesorsList, string header)
        {
            // The header and footer visuals are built here only to measure their heights.
            // GetFooterVisual may return null, and then no footer height is reserved.
            DrawingVisual headerVisual = this.GetHeaderVisual();
            double footerVisualHeight = 0;
            DrawingVisual footerVisual = this.GetFooterVisual(0);
            if (footerVisual != null)
            {
                footerVisualHeight = VisualTreeHelper.GetContentBounds(footerVisual).Height;
            }
            double headerVisualHeight = VisualTreeHelper.GetContentBounds(headerVisual).Height;
            // The name-to-width dictionary is filled from these accessors before it is handed to
            // the document.
            FillColumnDictionary(accesorsList);
            ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
            // Rows get the page height less the footer, the header, both margins and a further 36.
            // For a 1056-high page with a 60 footer, a 40 header and margins of 48, that leaves
            // 1056 - 60 - 40 - 48 - 48 - 36 = 824.
            ReportDocument.AddRowsInGroup(reportItems, accesorsList, header, (double)(this.PageSize.Height - footerVisualHeight - headerVisualHeight - this.TopMargin - this.BottomMargin - 36));
        }

        /// <summary>
        /// The setpageproperties
        /// </summary>
        public override void SetPageProperties()
        {
            // HeaderText is created here and GetHeaderVisual draws it, so this must run before any
            // header is rendered.
            base.SetPageProperties();
            tableHeaderFontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");
            headerTableColumnHt = tableHeaderFontSize + (headerTextPadding * 2);
            this.HeaderText = new FormattedText(languageManager.GetString(I18NStringKey.DMXChannelReportHeader, ReportUtilities.ReportCultureInfo), CultureInfo.CurrentCulture, this.CurrentCultureFlowDirection, this.headerHeadingTypeface, this.headerFontSize, Brushes.Black, 1d);

            // The footer height allows three lines of the footer font with 10 extra each; a
            // 9-point footer font gives 57.
            this.footerHeight = (footerFontSize + 10) * 3;
        }

        /// <summary>
        /// Gets the header visual.
        /// </summary>
        /// <returns></returns>
        public override DrawingVisual GetHeaderVisual()
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext ctx = visual.RenderOpen())
            {
                GetHeaderDrawingBrush();
                Pen headerLinePen = GetHeaderLinePen();
                // Coordinates are shifted by half the pen thickness so each stroke's outer edge
                // starts at zero. The underline's y is that half thickness plus the text height
                // plus twice the padding, less 7: a 20-high title with 5 of padding puts it 23
                // down plus the half thickness. The underline runs across the content width.
                ctx.DrawLine(headerLinePen, new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2), new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2));

                // Header Text
                ctx.DrawText(HeaderText, new Point(headerTextPadding, headerTextPadding));

                // draw underline
                ctx.DrawLine(headerLinePen, new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2 + HeaderText.Height + (2 * headerTextPadding) - 7), new Point(headerLinePen.Thickness / 2 + PageSize.Width - this.RightMargin - this.LeftMargin, headerLinePen.Thickness / 2 + HeaderText.Height + (2 * headerTextPadding) - 7));
            }
            return visual;
        }
    }
}
