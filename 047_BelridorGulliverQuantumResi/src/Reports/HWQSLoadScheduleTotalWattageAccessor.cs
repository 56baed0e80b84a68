/*
 * Fixes the width of the inherited load-schedule total wattage column.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    /// <summary>
    /// Service to get the data from the data base and render it into a string format, which is used to display as a cell in DataGrid.
    /// </summary>
    public class HWQSLoadScheduleTotalWattageAccessor : LoadScheduleTotalWattageAccessor
    {
        /// <summary>
        /// Width for the column. The Levels Column width remains constant with this Service
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>GridLength.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // 58 units for every row, the same as the wattage column.
            return new GridLength(58);
        }
    }
}
