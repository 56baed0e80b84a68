/*
 * Fixes the width of the inherited load-schedule interface quantity column.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    /// <summary>
    /// Service to get the data from the data base and render it into a string format, which is used to display as a cell in DataGrid.
    /// </summary>
    public class HWQSLoadScheduleInterfaceQuantityAccessor : LoadScheduleInterfaceQuantityAccessor
    {
        /// <summary>
        /// Width for the column. The Levels Column width remains constant with this Service
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>GridLength.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // 90 units regardless of the row, matching the zone name and zone description columns.
            return new GridLength(90);
        }
    }
}
