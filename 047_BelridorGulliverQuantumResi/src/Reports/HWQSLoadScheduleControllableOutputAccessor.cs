/*
 * Keeps the inherited load-schedule controllable output column and gives it a fixed width.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    /// <summary>
    /// Service to get the data from the data base and render it into a string format, which is used to display as a cell in DataGrid
    /// </summary>
    public class HWQSLoadScheduleControllableOutputAccessor : LoadScheduleControllableOutputAccessor
    {
        /// <summary>
        /// Width for the column. The Levels Column width remains constant with this Service
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>GridLength.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // 50 units for every row, matching the output number column.
            return new GridLength(50);
        }
    }
}
