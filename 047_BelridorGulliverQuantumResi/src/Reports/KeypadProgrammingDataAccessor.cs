/*
 * Fills the main cell column of the keypad programming report with a
 * KeypadProgrammingReportContent control. Each control is bound to a KeypadProgrammingReportData
 * wrapped around the row. Each DataRow gets a new control. The column takes a star share of the
 * width, asks for a minimum row height of 25, and shows no column header.
 */
using System.Windows; 
using System.Windows.Controls; 
using System.Data; 
using Belridor.Gulliver.Infrastructure; 
using Belridor.Gulliver.Infrastructure.I18N; 
using Belridor.Gulliver.DomainObjects; 
using Belridor.Gulliver.ModelViews; 
using Belridor.Gulliver.InfoObjects.ReferenceInfo; 
using Belridor.Gulliver.InfoObjects.ModelInfo; 
using Belridor.Gulliver.CommonWpfControls; 
using Belridor.Gulliver.DomainObjects.Reports; 
using Belridor.Gulliver.UIFramework.WpfCore.Converters; 
using static Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports.ReportDataSet; 
using CommonDomainReports = Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports;

namespace Belridor.Gulliver.QuantumResi.Reports 
{ 
    /// <summary> 
    /// This accessor class populates the value swith Cell Data 
    /// This is the AssignableObject column in the KeypadProgramming report 
    /// </summary> 
    public class KeypadProgrammingDataAccessor : ReportColumnAccessor 
    {
        /// <summary>
        /// Static, so control construction is serialized across every instance of this accessor.
        /// </summary>
        private static object lockObject = new object();
        /// <summary> 
        /// Thiis type does not require a style. 
        /// </summary> 
        public override string Style 
        { 
            get { return null; } 
        } 

        /// <summary> 
        /// The Value to be displayed in the respective cell 
        /// Creates an instance of the CellData class and sets the DataContext for the same 
        /// </summary> 
        /// <param name="parameter">The current data row.</param> 
        /// <returns>An instance of the Cell Data class.</returns> 
        public override object GetValue(object parameter) 
        { 
            // Only DataRow inputs produce a control; anything else returns null.
            if (parameter is System.Data.DataRow) 
            { 
                // The row is wrapped before the lock, so only control construction is serialized.
                KeypadProgrammingReportData reportData = new KeypadProgrammingReportData(parameter as DataRow); 

                KeypadProgrammingReportContent reportContent;
				// The lock covers construction alone; assigning the DataContext afterwards is
				// outside it.
				lock (lockObject)
				{
					reportContent = new KeypadProgrammingReportContent();
				}
                // Binding the row data as DataContext is what fills the new control, which is
                // returned without being measured.
                reportContent.DataContext = reportData; 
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
            // A single star share, so in a WPF grid this column takes the space left after
            // fixed-width columns.
            return new GridLength(1, GridUnitType.Star);
        } 
        #region IReportColumnAccessor Members 

        /// <summary> 
        /// This minimum height needed by each row in the preview grid. 
        /// </summary> 
        /// <returns></returns> 
        public override double GetMinimumCellHeight() 
        { 
            // Fixed minimum row height in device-independent pixels, whatever the row holds.
            return 25;
        } 


        /// <summary> 
        /// Returns if the coulumn header is required i.e. Should the column header be shown in the report
        /// </summary> 
        /// <returns></returns> 
        public override bool GetIfColumnHeaderRequired()
        {
            // This column never shows a header.
            return false;
        }
        #endregion 
    } 
}
