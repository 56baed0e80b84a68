/*
 * Fixes the width of the inherited load-schedule interface column.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    /// <summary>
    /// Service to get the data from the data base and render it into a string format, which is used to display as a cell in DataGrid.
    /// </summary>
    public class HWQSLoadScheduleInterfaceAccessor : LoadScheduleInterfaceAccessor
    {
        /// <summary>
        /// Width for the column. The Levels Column width remains constant with this Service
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>GridLength.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // 65 units for every row, ignoring the parameter.
            return new GridLength(65);
        }
    }
}
