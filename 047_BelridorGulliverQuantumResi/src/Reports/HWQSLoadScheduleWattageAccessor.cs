/*
 * Fixes the width of the inherited load-schedule wattage column.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    /// <summary>
    /// Service to get the data from the data base and render it into a string format, which is used to display as a cell in DataGrid.
    /// </summary>
    public class HWQSLoadScheduleWattageAccessor : LoadScheduleWattageAccessor
    {        
        /// <summary>
        /// Width for the column. The Levels Column width remains constant with this Service
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>GridLength.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // 58 units regardless of the row, equal to the total wattage column.
            return new GridLength(58);
        }
    }
}
