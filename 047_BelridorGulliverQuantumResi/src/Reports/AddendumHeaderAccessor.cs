/*
 * Renders addendum header cells as laid-out HeaderContent controls bound to a HeaderData built
 * from the row and the header type chosen at construction. GetValue builds, sizes and arranges a
 * new control for each DataRow and keeps it in a field. GetMinimumCellHeight then reports that
 * control's measured height, so GetValue must run before the height is asked for. The column
 * header is never shown, and the column has a fixed width.
 */
using Belridor.Gulliver.QuantumResi.Reports.KeypadProgrammingReport;
using System.Windows; 
using System.Windows.Controls; 
using System.Data; 
using Belridor.Gulliver.Infrastructure.I18N; 
using Belridor.Gulliver.InfoObjects.ModelInfo; 
using static Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports.ReportDataSet; 
using Belridor.Gulliver.DomainObjects.Reports; 
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;

namespace Belridor.Gulliver.QuantumResi.Reports 
{ 
    /// <summary> 
    /// This accessor class populates the addendum column. 
    /// The addendum column shows the addendum information which can be either the room configuration or the templates added to the system. 
    /// </summary> 
    public class AddendumHeaderAccessor : ReportColumnAccessor 
    { 

        /// <summary> 
        /// The type of header to be shown.
        /// </summary> 
        private HeaderType headerType;

        /// <summary>
        /// Static, so one lock is shared by every instance and serializes HeaderContent
        /// construction across all addendum columns.
        /// </summary>
        private static object lockObject = new object();
        /// <summary> 
        /// Parameterized constructor
        /// </summary> 
        /// <param name="type">HeaderType.</param> 
        public AddendumHeaderAccessor(HeaderType type) 
        { 
            // The header type is fixed for the accessor's lifetime and is passed into every
            // HeaderData this instance creates.
            headerType = type; 

        } 

        /// <summary> 
        /// The Addendum header does not require a style. 
        /// </summary> 
        public override string Style 
        { 
            get { return null; } 
        } 

        /// <summary>
        /// The reference to the HeaderContent user control in the Keypad programming report
        /// </summary>
        private KeypadProgrammingReport.KeypadProgrammingReport.HeaderContent reportContent;

        /// <summary> 
        /// The Value to be displayed in the respective cell 
        /// Creates an instance of the HeaderContent class and sets the DataContext for the same using an object of HeaderData class. 
        /// </summary> 
        /// <param name="parameter">The current data row.</param> 
        /// <returns>An instance of the HeaderContent class.</returns> 
        public override object GetValue(object parameter) 
        { 
            // A non-DataRow parameter becomes null here and leads to the final null return.
            DataRow reportRow = parameter as DataRow; 

            if (reportRow != null) 
            { 
                // The view data is built from the row and header type before the lock, so only
                // control creation is serialized.
                KeypadProgrammingReport.KeypadProgrammingReport.HeaderData headerData = new KeypadProgrammingReport.KeypadProgrammingReport.HeaderData(reportRow, headerType);
				// Only construction and the width assignment sit inside the lock; binding and
				// layout below run outside it.
				lock (lockObject)
				{
					reportContent = new KeypadProgrammingReport.KeypadProgrammingReport.HeaderContent();
					// The control's width matches GetColumnWidth's 920, so it is measured at the
					// width the cell will actually give it.
					reportContent.Width = 920;
				}
                reportContent.DataContext = headerData;
                // Measuring against infinite space lets the content choose its own height for the
                // fixed 920 width.
                reportContent.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                // Arranging at the desired size fills in ActualHeight, which GetMinimumCellHeight
                // returns for this row.
                reportContent.Arrange(new Rect(0, 0, reportContent.DesiredSize.Width, reportContent.DesiredSize.Height));
                // The field keeps this latest control, so a later GetMinimumCellHeight reports the
                // height of the most recently built row. Before any DataRow has been processed the
                // field is null.
                return reportContent; 

            } 

            return null; 
        } 

        /// <summary> 
        /// Retrieves the width of the column. 
        /// </summary> 
        /// <param name="parameter"></param> 
        /// <returns></returns> 
        public override GridLength GetColumnWidth(object parameter) 
        { 
            // Fixed width, matching the width assigned to each HeaderContent above.
            return new GridLength(920);

        } 

        #region IReportColumnAccessor Members 

        /// <summary> 
        /// The minimum height for the header data, under the Addendum column header. 
        /// </summary> 
        /// <returns>The minimum cell height in device independent pixels</returns> 
        public override double GetMinimumCellHeight() 
        { 
            //Provide the same height as the content control to provide a uniform look
            return reportContent.ActualHeight;
        }

        /// <summary>
        /// Specifies if the Column Header should be shown or not, for each table in the main report
        /// </summary>
        /// <returns>false</returns>
        public override bool GetIfColumnHeaderRequired()
        {
            // The addendum column never shows a header in any table of the report.
            return false; 
        }
        #endregion 

    } 
}
