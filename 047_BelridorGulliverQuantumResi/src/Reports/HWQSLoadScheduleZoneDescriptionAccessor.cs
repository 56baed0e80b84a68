/*
 * Narrows the inherited load-schedule zone description column to a fixed width; everything else
 * comes from LoadScheduleZoneDescriptionAccessor.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    /// <summary>
    /// Service to get the data from the data base and render it into a string format, which is used to display as a cell in DataGrid.
    /// </summary>
    public class HWQSLoadScheduleZoneDescriptionAccessor : LoadScheduleZoneDescriptionAccessor
    {
        /// <summary>
        /// Width for the column. The Levels Column width remains constant with this Service
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>GridLength.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // A fixed 90 device-independent units whatever the row, the same as the zone name and
            // interface quantity columns.
            return new GridLength(90);
        }
    }
}
