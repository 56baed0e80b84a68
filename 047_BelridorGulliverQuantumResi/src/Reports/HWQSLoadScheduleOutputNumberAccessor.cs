/*
 * Fixes the width of the inherited load-schedule output number column.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    /// <summary>
    /// Service to get the data from the data base and render it into a string format, which is used to display as a cell in DataGrid
    /// </summary>
    public class HWQSLoadScheduleOutputNumberAccessor : LoadScheduleOutputNumberAccessor
    {
        /// <summary>
        /// Width for the column. The Levels Column width remains constant with this Service
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>GridLength.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // 50 units regardless of the row, the same as the controllable output column.
            return new GridLength(50);
        }
    }
}
