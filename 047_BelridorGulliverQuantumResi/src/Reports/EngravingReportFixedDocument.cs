/*
 * Lays out the engraving report as a fixed WPF document with one keypad row per page. PreProcess
 * attaches each row's device model view list, built on the UI dispatcher, before passing the table
 * to the base class. CreateWriter picks a one-record-per-page writer for on-screen viewing, and
 * the single EngravingDataAccessor turns each row into an EngravingReportContent.
 * SetPageProperties must run before GetHeaderVisual, because it sets the column header font size
 * and row height that the header drawing uses.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class EngravingReportFixedDocument : FixedReportDocumentBase
    {
        #region Constructor
        public EngravingReportFixedDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            this.CoverPageHeaderText = new FormattedText(languageManager.GetString(I18NStringKey.EngravingReport, ReportUtilities.ReportCultureInfo), ReportUtilities.ReportCultureInfo, CurrentCultureFlowDirection, coverPageHeaderHeadingTypeface, coverPageHeaderFontSize, Brushes.Black, 1d);
        }

        #endregion

        #region Local Variables
        /// <summary>
        /// Both are set in SetPageProperties and stay zero until it runs.
        /// </summary>
        private double tableHeaderFontSize;
        private double headerTableColumnHt;
        #endregion

        #region Override Methods
        /// <summary>
        /// Adds the DeviceModelViewCollection column only when it is missing, so processing a table
        /// twice doesn't throw on a duplicate column. It fills the column for every row before base
        /// processing runs, so the base sees complete rows.
        /// </summary>
        protected override void PreProcess(DataTable reportData)
        {
            // Dispatcher is added to make collection is created in UI thread so that there will be no issues with syncronization context
            if (!reportData.Columns.Contains("DeviceModelViewCollection"))
                reportData.Columns.Add("DeviceModelViewCollection", typeof(List<DeviceModelViewBase>));

            foreach (DataRow rowItem in reportData.Rows)
            {
                // The cell must hold a boxed uint; any other numeric type makes this unboxing cast
                // throw.
                uint ControlStationID = (uint)rowItem["ControlStationID"];

                // ToList copies the station's devices into the plain List that EngravingReportData
                // later casts the cell to; the assignment's value is returned only to satisfy
                // RunOnUIThread's Func.
                UtilityFunctions.RunOnUIThread<object>(Application.Current.Dispatcher, () => { return rowItem["DeviceModelViewCollection"] = ModelViewCache.GetModelView<ControlStationModelView>(DomainObjects.ControlStation.Fetch(ControlStationID)).DeviceModelViewCollection.ToList(); });
            }

            base.PreProcess(reportData);
        }

        protected override IReportWriter CreateWriter(WriteTo writeTo, IList dataRows, ICollection<IReportColumnAccessor> columnAccessors, string filePath, IList<string> xpsFilePaths, bool openPdf, bool createAsyncWriter)
        {
            // IsEmpty is set for every target, before the writer is chosen.
            this.IsEmpty = dataRows.Count <= 0;

            if (writeTo == WriteTo.DocumentViewer)
            {
                // The viewer writer gets the printable width, which is page width less both
                // margins: 816 − 48 − 48 = 720.
                return new OneRecordPerPageDocumentWriter(this, dataRows, columnAccessors, PageSize.Width - LeftMargin - RightMargin, createAsyncWriter);
            }
            else
            {
                return base.CreateWriter(writeTo, dataRows, columnAccessors, filePath, xpsFilePaths, openPdf, createAsyncWriter);
            }
        }

        protected override IList<IReportColumnAccessor> GetColumnAccessors(WriteTo writeTo)
        {
            // One accessor serves every target, so each row is rendered as a single content
            // control rather than as separate columns.
            return new IReportColumnAccessor[] { new EngravingDataAccessor() };
        }

        public override void SetPageProperties()
        {
            base.SetPageProperties();

            tableHeaderFontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");
            // Row height is the font size plus padding above and below, so a 10-point font with
            // padding 4 gives 18.
            headerTableColumnHt = tableHeaderFontSize + headerTextPadding * 2;

            this.HeaderText = new FormattedText(languageManager.GetString(I18NStringKey.EngravingReport, ReportUtilities.ReportCultureInfo), ReportUtilities.ReportCultureInfo, CurrentCultureFlowDirection, headerHeadingTypeface, headerFontSize, Brushes.Black, 1d);
        }

        public override DrawingVisual GetHeaderVisual()
        {
            double offsetX = 0;
            // The rule under the title sits below padding, title height and padding again; column
            // titles start one padding lower.
            double headerLineYPos = headerTextPadding * 2 + headerFontSize;
            double columnHeaderTextPos = headerLineYPos + headerTextPadding;
            double maximalWidth = PageSize.Width - LeftMargin - RightMargin;

            DrawingVisual headerVisual = new DrawingVisual();
            using (DrawingContext drawingContext = headerVisual.RenderOpen())
            {
                Brush headerBrush = this.GetHeaderDrawingBrush();
                Pen headerLinePen = this.GetHeaderLinePen();

                drawingContext.DrawLine(headerLinePen, new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2), new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2));
                drawingContext.DrawText(HeaderText, new Point(headerTextPadding, headerTextPadding));

                drawingContext.DrawLine(headerLinePen, new Point(0, headerTextPadding * 2 + headerFontSize), new Point(maximalWidth, headerTextPadding * 2 + headerFontSize));
                #region Table Header
                int i = 0;
                // Each title is drawn 5 units into its column, then offsetX advances by that
                // column's width. A divider is drawn at the new offset for every column except the
                // last, so widths 100, 200 and 150 give dividers at 100 and 300 but none at 450.
                foreach (string columnName in ColumnsNameWidthDictionary.Keys)
                {
                    i++;
                    FormattedText fmtTableHeaderText = new FormattedText(columnName, CultureInfo.CurrentCulture, CurrentCultureFlowDirection, this.headerTextTypeface, tableHeaderFontSize, Brushes.Black, 1d);
                    drawingContext.DrawText(fmtTableHeaderText, new Point(offsetX + 5, columnHeaderTextPos));
                    offsetX = offsetX + ColumnsNameWidthDictionary[columnName];
                    if (i != ColumnsNameWidthDictionary.Count)
                        drawingContext.DrawLine(headerLinePen, new Point(offsetX, headerLineYPos + headerLinePen.Thickness / 2), new Point(offsetX, headerLineYPos + headerTableColumnHt));
                }
                #endregion
            }
            return headerVisual;
        }
        #endregion
    }
}
