/*
 * Builds the vacation-mode time-clock events report as a flow document with one column of indented
 * event lines. SetPageProperties must run before drawing. It sets the header text, formatted with
 * the time strings of two events from the project's vacation-mode time clock, and sets the footer
 * height. CreateDocument executes each template and, for the vacation escort template, adds the
 * column and the rows. DrawReportMap measures the header and footer visuals to work out how much
 * page height the rows may fill.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReportingFramework;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.QuantumResi;

    /// <summary>
    /// Date, Time, Time Clock, Action, Affected Object
    /// </summary>
    public class VacationModeTimeClockEventsReportDocument : FlowReportDocumentBase
    {
        #region Constants

        // StringId for timeclocking events vacation mode evts report
        private const int VacationModeEventsReportStringId = 17635;

        // Increased font size to be uniform as rest of the reports
        private const double HeaderFontSize = 11.0;
        #endregion

        #region Fields
        /// <summary>
        /// Set in SetPageProperties from the ReportColumnFontStyle style.
        /// </summary>
        private double tableHeaderFontSize;
        /// <summary>
        /// The table column header height, which is the column font size plus padding above and
        /// below; with font size 9 and padding 5 it is 19.
        /// </summary>
        private double headerTableColumnHt;
        #endregion

        public VacationModeTimeClockEventsReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
		{
		}

        #region Create Report Data Accessor
        /// <summary>
        /// Method to create data accessor
        /// </summary>
        /// <returns></returns>
        private IList<IReportColumnAccessor> CreateVacationModeTimeClockEventsDataAccessor()
        {
            List<IReportColumnAccessor> accessors = new List<IReportColumnAccessor>();

            //vAc mode time clock events like a time clock event
            IReportColumnAccessor accessor = new VacationModeTimeClockEventsDataAccessor();
            accessors.Add(accessor);

            return accessors;
        }
        #endregion

        #region CreateDocument

        /// <summary>
        /// Method to create the report document.
        /// must return document Fixed or Flow based. Never return null value.
        /// </summary>
        /// <returns></returns>
        public override object CreateDocument()
        {
            //page size doesn't start from 0 need to subtract margin to get the content width
            this.ReportDocument.ContentWidth = this.PageSize.Width - (this.LeftMargin + this.RightMargin);

            // A template other than the vacation escort one leaves columnList null. A template
            // whose DataTable has no rows adds nothing to the document.
            foreach (ReportTemplateModelView reportTemplate in this.ReportTemplates)
            {
                IList<IReportColumnAccessor> columnList = null;
                switch (reportTemplate.ReportFunction.FunctionType)
                {
                    case ReportFunctionType.VacationModeTimeClockEventsReport:
                        columnList = this.CreateVacationModeTimeClockEventsDataAccessor();
                        break;
                }
                DataTable rowData = reportTemplate.Execute();
                if (rowData.Rows.Count > 0)
                {
                    this.ReportDocument.AddColumns(columnList);
                    // rowData.Select() with no filter returns every row of the table, in order.
                    this.DrawReportMap(new List<DataRow>(rowData.Select()), columnList);
                }
            }
            return this.ReportDocument;
        }

        /// <summary>
        /// Method to draw VacModeTimeClockEvents reportmap
        /// </summary>
        /// <param name="reportItems"></param>
        /// <param name="accesorsList"></param>
        private void DrawReportMap(List<DataRow> reportItems, IList<IReportColumnAccessor> accesorsList)
        {
            double footerHeight = 0;
            // The footer for page 0 is measured as a sample; when there is no footer visual its
            // height counts as zero.
            var footerVisual = this.GetFooterVisual(0);
            if (footerVisual != null)
            {
                footerHeight = VisualTreeHelper.GetContentBounds(footerVisual).Height;
            }
            double headerHeight = VisualTreeHelper.GetContentBounds(this.GetHeaderVisual()).Height;
            this.FillColumnDictionary(accesorsList);

            // FillColumnDictionary must run first, because it fills the column dictionary handed
            // to the document here.
            this.ReportDocument.ColumnDictionary = this.ColumnsNameWidthDictionary;

            // Rows get the page height minus the footer, the header and the top margin. For a page
            // height of 1056, a footer of 54, a header of 40 and a top margin of 48, that leaves
            // 914.
            this.ReportDocument.AddRowsInGroup(reportItems, accesorsList, string.Empty, (this.PageSize.Height - footerHeight - headerHeight - this.TopMargin), false);
        }
        #endregion
        #region Page Layout
        /// <summary>
        /// Override to design the report
        /// </summary>
        public override void SetPageProperties()
        {
			base.SetPageProperties();

            //Get table column heading font size form style definition
            this.tableHeaderFontSize = ReportUtility.GetFontSize("ReportColumnFontStyle");

            //Get report header font size from style definition
            this.headerTableColumnHt = this.tableHeaderFontSize + (this.headerTextPadding * 2);

            // Indexes 1 and 2 of the vacation-mode time clock's event collection must exist; their
            // time strings fill the header format string in that order.
            object[] objects = new object[] {
			((Collection<TimeClockEventModelView>)((DomainObjectModelViewBase)ProjectModelView.GetInstance).DomainModelView.VacationModeTimeClock.TimeClockEventModelViewCollection)[1].TimeClockEventTimeString,
            ((Collection<TimeClockEventModelView>)((DomainObjectModelViewBase)ProjectModelView.GetInstance).DomainModelView.VacationModeTimeClock.TimeClockEventModelViewCollection)[2].TimeClockEventTimeString
        };
            // The string key is cast from a number, and the header uses the fixed HeaderFontSize
            // constant rather than headerFontSize.
            this.HeaderText = new FormattedText(VisualIdManager.GetManager().GetString((I18NStringKey)VacationModeTimeClockEventsReportDocument.VacationModeEventsReportStringId, objects), CultureInfo.CurrentCulture, CurrentCultureFlowDirection, headerHeadingTypeface, HeaderFontSize, Brushes.Black, 1.0);

            // With a footer font size of 8 this gives (8 + 10) * 3 = 54.
            this.footerHeight = (this.footerFontSize + 10) * 3;//Adding 10 to include row/column padding
		}

        /// <summary>
        /// Method to draw header including table column headers
        /// </summary>
        /// <returns>Drawing Visual of header</returns>
        public override DrawingVisual GetHeaderVisual()
        {
            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                this.GetHeaderDrawingBrush();
                Pen headerLinePen = this.GetHeaderLinePen();
                drawingContext.DrawLine(headerLinePen, new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2), new Point(headerLinePen.Thickness / 2, headerLinePen.Thickness / 2));

                // Draw the header text.
                drawingContext.DrawText(this.HeaderText, new Point(this.headerTextPadding, this.headerTextPadding));
            	// The underline's height comes from the measured text height, not the font size,
            	// so it follows taller header text; it spans the content width between the
            	// margins.
            	drawingContext.DrawLine(headerLinePen, new Point(headerLinePen.Thickness / 2, (headerLinePen.Thickness / 2) + this.HeaderText.Height + (2 * this.headerTextPadding)-7), new Point((headerLinePen.Thickness / 2) + this.PageSize.Width - RightMargin - LeftMargin, (headerLinePen.Thickness / 2) + this.HeaderText.Height + (2 * this.headerTextPadding)-7));
            }
            return drawingVisual;
        }
        #endregion  
    }
}
