/*
 * Keeps the inherited load-schedule zone name column but fixes its width.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    /// <summary>
    /// Service to get the data from the data base and render it into a string format, which is used to display as a cell in DataGrid Column.
    /// </summary>
    public class HWQSLoadScheduleZoneNameAccessor : LoadScheduleZoneNameAccessor
    {
        /// <summary>
        /// Width for the column. The Levels Column width remains constant with this Service
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>GridLength.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // 90 units for every row, ignoring the parameter; this equals the zone description
            // column.
            return new GridLength(90);
        }
    }
}
