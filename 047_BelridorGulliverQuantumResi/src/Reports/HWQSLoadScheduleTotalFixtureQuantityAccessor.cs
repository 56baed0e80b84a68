/*
 * Gives the inherited load-schedule total fixture quantity column a fixed width.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    /// <summary>
    /// Service to get the data from the data base and render it into a string format, which is used to display as a cell in DataGrid.
    /// </summary>
    public class HWQSLoadScheduleTotalFixtureQuantityAccessor : LoadScheduleTotalFixtureQuantityAccessor
    {
        /// <summary>
        /// Width for the column. The Levels Column width remains constant with this Service
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>GridLength.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // 62 units regardless of the parameter, unlike any other column here.
            return new GridLength(62);
        }
    }
}
