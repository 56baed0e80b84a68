/*
 * Builds a paginated flow report table of audit results, with one row per AuditResult and four
 * columns in the order error, reason, system and severity. The constructor stores the results and
 * sets the cover page heading, and SetPageProperties sets the page heading and the footer size.
 * CreateDocument then sizes the content area, adds the columns from CreateColumnAccessors and
 * passes the rows to ReportDocument.AddRowsInGroup with the height left after header, footer and
 * top margin. GetHeaderVisual draws the page heading text with a rule under it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.ModelViews;
using System.Globalization;

namespace Belridor.Gulliver.QuantumResi.Reports.AuditResults
{
    /// <summary>
    /// Report document for audit results
    /// </summary>
    public class AuditResultsReportDocument : FlowReportDocumentBase
    {
        /// <summary>
        /// Set by CreateColumnAccessors each time it runs; CreateDocument works from the returned
        /// list rather than from this field.
        /// </summary>
        IList<IReportColumnAccessor> columnAccessors;
        private const string ErrorColumnName = "Error";
        private const string SystemColumnName = "System";
        private const string ReasonColumnName = "Reason";
        private const string SeverityColumnName = "Severity";
        /// <summary>
        /// May be null or empty; CreateDocument then draws the table with no items.
        /// </summary>
        private Collection<AuditResult> auditResults;

        public AuditResultsReportDocument(bool printCoverPage, Collection<AuditResult> auditData)
            : base(printCoverPage, false, Array.Empty<ReportTemplateModelView>())
        {
            CoverPageHeaderText = new FormattedText(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Name_Of_AuditResultReport, CultureInfo.CurrentUICulture),
                   CultureInfo.CurrentCulture,
                   CurrentCultureFlowDirection,
                   coverPageHeaderHeadingTypeface,
                   coverPageHeaderFontSize,
                   Brushes.Black,
                   1);  
            auditResults = auditData;
        }
        /// <summary>
        /// Method creates the accessors for report columns
        /// </summary>
        /// <returns></returns>
        IList<IReportColumnAccessor> CreateColumnAccessors()
        {
            // A new list is built on every call, so running CreateDocument twice does not add
            // duplicate accessors here; the order of the Add calls below sets the column order.
            columnAccessors = new List<IReportColumnAccessor>();
            AuditResultsErrorAccessor error = new AuditResultsErrorAccessor();
            AuditResultsReasonAccessor reason = new AuditResultsReasonAccessor();
            AuditResultsSystemAccessor system = new AuditResultsSystemAccessor();
            AuditResultsSeverityAccessor severity = new AuditResultsSeverityAccessor();
            columnAccessors.Add(error);
            columnAccessors.Add(reason);
            columnAccessors.Add(system);
            columnAccessors.Add(severity);
            return columnAccessors;
        }

        public override object CreateDocument()
        {
            // Content width is the page width less both margins, for example 816 - 48 - 48 = 720.
            ReportDocument.ContentWidth = PageSize.Width - LeftMargin - RightMargin;
            IList<IReportColumnAccessor> columnAccessors = CreateColumnAccessors();
            ReportDocument.AddColumns(columnAccessors);
            // An empty collection is sent as null, the same as a missing one, and both branches
            // pass an empty group header.
            if (auditResults !=null && auditResults.Count > 0)
            {
                this.DrawReportMap(auditResults.ToList(), columnAccessors, string.Empty);
            }
            else
            {
                this.DrawReportMap(null, columnAccessors, "");
            }
            return ReportDocument;
        }


        #region Drawing Methods
        /// <summary>
        /// Method draws the report table.
        /// </summary>
        /// <param name="reportItems"></param>
        /// <param name="accesorsList"></param>
        /// <param name="header"></param>
        void DrawReportMap(List<AuditResult> reportItems, IList<IReportColumnAccessor> accesorsList, string header)
        {
            double footerHeight = 0;
            // Uses the footer for page index 0 only; when no footer visual exists the footer
            // height stays 0.
            Visual v = this.GetFooterVisual(0);
            if (v != null)
                footerHeight = VisualTreeHelper.GetContentBounds(v).Height;

            double headerheight = VisualTreeHelper.GetContentBounds(this.GetHeaderVisual()).Height;
            //Filling the column dictionary.
            FillColumnDictionary(accesorsList);
            ReportDocument.ColumnDictionary = ColumnsNameWidthDictionary;            
            // Rows get the page height less footer, header and top margin, e.g. 1056 - 60 - 40 -
            // 48 = 908.
            ReportDocument.AddRowsInGroup(reportItems, accesorsList, header, PageSize.Height - footerHeight - headerheight - TopMargin);
        }
        public override void SetPageProperties()
        {
            base.SetPageProperties();
            // The page heading is rebuilt with the current UI culture each time the page
            // properties are set.
            HeaderText = new FormattedText(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Name_Of_AuditResultReport, CultureInfo.CurrentUICulture),
                CultureInfo.CurrentCulture,
                CurrentCultureFlowDirection,
                headerHeadingTypeface,
                headerFontSize,
                Brushes.Black,
                1);
            // Reserves three footer lines, each the footer font size plus 10, so a footer font of
            // 10 gives (10 + 10) * 3 = 60.
            footerHeight = (footerFontSize + 10) * 3;
        }
        public override DrawingVisual GetHeaderVisual()
        {
            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                Pen linePen = GetHeaderLinePen();
                dc.DrawLine(linePen, new Point(linePen.Thickness / 2, linePen.Thickness / 2), new Point(linePen.Thickness / 2, linePen.Thickness / 2));
                dc.DrawText(HeaderText, new Point(headerTextPadding, headerTextPadding));
                // The rule sits just below the heading text and is offset by half the pen
                // thickness so the whole stroke stays inside the visual; it spans the page width
                // minus both margins.
                dc.DrawLine(linePen, new Point(linePen.Thickness / 2, linePen.Thickness / 2 + HeaderText.Height + 2 * headerTextPadding - 7), new Point(linePen.Thickness / 2 + PageSize.Width - RightMargin - LeftMargin, linePen.Thickness / 2 + HeaderText.Height + 2 * headerTextPadding - 7));
            }
            return dv;
        }
        #endregion

    }
}
