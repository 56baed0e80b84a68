/*
 * Builds the transfer log report. The constructor captures the activity messages and the chosen
 * filter and prepares two header texts. CreateDocument sets the content width, registers a
 * timestamp column and a message column, and passes the rows to the base document's grouping along
 * with the height left on a page once header, footer and margins are taken off. GetHeaderVisual
 * draws the localized title at the left and the filter label at the right, so both FormattedText
 * fields must exist before any page is rendered. SetPageProperties rebuilds them after the base
 * page settings change.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Transfer.TransferDetails;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Reports.Transfer
{
    /// <summary>
    /// A document composed from activity messages
    /// </summary>
    public class TransferLogReportDocument : FlowReportDocumentBase
    {
        private Collection<ActivityMessage> activityMessages;
        private readonly TransferFilter filter;
        private FormattedText headerTextOfSelectedFilter;
        /// <summary>
        /// Typeface for the filter label on the right of the header. It is taken from the report
        /// font family resource so it matches the rest of the report.
        /// </summary>
        private Typeface coverFilterHeadingStyle = new Typeface(ReportUtility.GetFontFamily("ReportFontFamilyStyle"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        /// <summary>
        /// Point size for the filter label; the title uses the base cover-page header size instead.
        /// </summary>
        private const double filterHeaderFontSize = 12;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="activityMessages">collection of activity messages</param>
        public TransferLogReportDocument(Collection<ActivityMessage> activityMessages, TransferFilter reportFilter) : base(false, false)
        {
            this.activityMessages = activityMessages;
            this.filter = reportFilter;
            // Both header texts are built here so GetHeaderVisual can draw them even if
            // SetPageProperties is never called.
            HeaderText = CreateHeaderText();
            this.headerTextOfSelectedFilter = GetHeaderTextOfSelectedFilter(reportFilter);
        }

        /// <summary>
        /// Create header text for display in the output file header section
        /// </summary>
        /// <returns></returns>
        private FormattedText CreateHeaderText()
        {
            string displayString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TranserLog_ReportHeader, ReportUtilities.ReportCultureInfo);
            // The string is localized with the report culture, but FormattedText is shaped with
            // the current culture, the base cover-page typeface and size, and the base flow
            // direction.
            return new FormattedText(displayString, System.Globalization.CultureInfo.CurrentCulture, this.CurrentCultureFlowDirection, this.coverPageHeaderHeadingTypeface, this.coverPageHeaderFontSize, Brushes.Black, 1.0);
        }

        private FormattedText GetHeaderTextOfSelectedFilter(TransferFilter reportFilter)
        {
            // The localized label and the filter's display string are joined with no separator, so
            // any spacing must come from the localized label itself.
            string headerText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CoverPage_ChooseFilter, ReportUtilities.ReportCultureInfo) + BelridorEnum.GetValueString(reportFilter); 

            return new FormattedText(headerText, System.Globalization.CultureInfo.CurrentCulture, this.CurrentCultureFlowDirection, this.coverFilterHeadingStyle, filterHeaderFontSize, Brushes.Black, 1.0);
        }

        /// <summary>
        /// Create accessors for each column
        /// </summary>
        /// <returns></returns>
        private IList<IReportColumnAccessor> CreateColumnAccessors()
        {
            List<IReportColumnAccessor> columnCollection = new List<IReportColumnAccessor>();

            TransferLogMessageAccessor transferLogMessageAccessor = new TransferLogMessageAccessor();
            TransferLogTimestampAccessor transferLogTimestampAccessor = new TransferLogTimestampAccessor();

            // The timestamp is added first and the message second; this list order is the
            // left-to-right column order and the order FillColumnDictionary sees the columns.
            columnCollection.Add(transferLogTimestampAccessor);
            columnCollection.Add(transferLogMessageAccessor);

            return columnCollection;
        }

        /// <summary>
        /// Create document from activity messages
        /// </summary>
        /// <returns></returns>
        public override object CreateDocument()
        {
            //Set the content width
            //Use the height/width setting and remove User left/right margin setting.
            //NOTE: We are removing User left and right margin settings, because this is xps which cannot take backing stores much larger 20,000 points
            // Might throw OutOfMemory exception
            ReportDocument.ContentWidth = PageSize.Width - LeftMargin - RightMargin;
            IList<IReportColumnAccessor> accesorsList = CreateColumnAccessors();
            ReportDocument.AddColumns(accesorsList);
            // A null collection and an empty one take the same path: DrawReportMap is called with
            // null rows, so the columns and header still reach the document.
            if(activityMessages != null && activityMessages.Count > 0 )
            {
                this.DrawReportMap(activityMessages.ToList<ActivityMessage>(), accesorsList, string.Empty);
            }
            else
            {
                this.DrawReportMap(null, accesorsList, string.Empty);
            }
            
            return ReportDocument;
        }

        private void DrawReportMap(List<ActivityMessage> reportItems, IList<IReportColumnAccessor> accesorsList, string header)
        {
            double availableHeightForDrawing = 0;

            double footerHeight = 0;
            // Only page 0's footer is measured, and its height is used for every page; a null
            // footer counts as zero height.
            Visual footerVisual = GetFooterVisual(0);
            if (footerVisual != null)
            {
                footerHeight = VisualTreeHelper.GetContentBounds(footerVisual).Height;
            }
            double headerHeight = VisualTreeHelper.GetContentBounds(GetHeaderVisual()).Height;

            // FillColumnDictionary must run before ColumnsNameWidthDictionary is read on the next
            // line, because it fills that dictionary from the accessors.
            FillColumnDictionary(accesorsList);

            ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;
            // Example: a 1056 point page with a 20 point footer, a 40 point header and 48 point
            // top and bottom margins leaves 1056 - 20 - 40 - 48 - 48 = 900 points for rows.
            availableHeightForDrawing = PageSize.Height - footerHeight - headerHeight - TopMargin - BottomMargin;
            ReportDocument.AddRowsInGroup(reportItems, accesorsList, header, availableHeightForDrawing);
        }

        public override void SetPageProperties()
        {
            base.SetPageProperties();
            // Rebuilt after the base call so both texts pick up the typeface, size and flow
            // direction the base settings now hold.
            HeaderText = CreateHeaderText();
            this.headerTextOfSelectedFilter = GetHeaderTextOfSelectedFilter(filter);
        }

        public override DrawingVisual GetHeaderVisual()
        {
            DrawingVisual headerDrawingVisual = new DrawingVisual();

            using (DrawingContext dc = headerDrawingVisual.RenderOpen())
            {
                Pen pen = GetHeaderLinePen();
                dc.DrawLine(pen, new Point((pen.Thickness / 2), (pen.Thickness / 2)), new Point((pen.Thickness / 2), (pen.Thickness / 2)));

                dc.DrawText(HeaderText, new Point(this.headerTextPadding, this.headerTextPadding));
                // Right-aligns the filter label within the content width. Example: an 816 wide
                // page with 48 point margins gives 720; a 200 wide label with padding 5 then
                // starts at x = 720 - 200 - 5 = 515.
                dc.DrawText(this.headerTextOfSelectedFilter, new Point(PageSize.Width - RightMargin - LeftMargin - this.headerTextOfSelectedFilter.Width - this.headerTextPadding, this.headerTextPadding));
                // The rule spans the whole content width, and its y position comes from the title
                // height plus padding on both sides, so a taller title font moves the line down.
                dc.DrawLine(pen, new Point((pen.Thickness / 2), (pen.Thickness / 2) + HeaderText.Height + (this.headerTextPadding * 2) - 7), new Point((pen.Thickness / 2) + PageSize.Width - RightMargin - LeftMargin, (pen.Thickness / 2) + HeaderText.Height + (this.headerTextPadding * 2) - 7));
            }

            return headerDrawingVisual;
        }
    }
}
