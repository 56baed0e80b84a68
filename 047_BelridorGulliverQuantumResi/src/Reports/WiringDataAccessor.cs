/*
 * Turns a whole report data row into one composite cell: GetValue wraps the DataRow in a
 * WiringReportData and sets it as the DataContext of a freshly built WiringReportContent control.
 * The report grid places that control in a star-sized column with a minimum cell height of 110.
 * Unlike the single-field wiring accessors, it returns a control instead of a cell value and names
 * no cell style.
 */
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Connect the class that sets the scripts datarow.
    /// </summary>
    public class WiringDataAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Gets the style.
        /// </summary>
        /// <value>The style.</value>
        public override string Style
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // Anything that is not a DataRow, including null, yields null instead of an empty
            // control.
            if (parameter is System.Data.DataRow)
            {
                WiringReportData wiringReportData = new WiringReportData(parameter as System.Data.DataRow);
                WiringReportContent wiringReportContent = null;
                // The lock object is static, so building the content control is serialized across
                // every instance of this accessor; assigning the DataContext happens after the
                // lock is released.
                lock (lockObject)
                {
                    wiringReportContent = new WiringReportContent();
                }
                wiringReportContent.DataContext = wiringReportData;
                return wiringReportContent;
            }
            return null;
        }

        /// <summary>
        /// Gets the width of the column.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // A star width of 1 shares the space left after the other columns are sized.
            return new GridLength(1, GridUnitType.Star);
        }

        /// <summary>
        /// Gets the minimum cell height.
        /// </summary>
        /// <returns></returns>
        public override double GetMinimumCellHeight()
        {
            return 110;
        }

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WiringDataAccessor" /> class.
        /// </summary>
        public WiringDataAccessor()
            : base()
        {

        }

        #endregion // Constructor

        #region Data

        private static object lockObject = new object();

        #endregion // Data

    }
}
