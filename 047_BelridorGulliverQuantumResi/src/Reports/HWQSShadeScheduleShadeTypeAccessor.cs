/*
 * Fixes the width of the inherited shade type column; the values still come from
 * ShadeScheduleShadeTypeAccessor.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Windows;

    /// <summary>
    /// Service to get GenericDescription for the shade in the <see cref="ShadeScheduleControllerView" />.
    /// </summary>
    public class HWQSShadeScheduleShadeTypeAccessor : ShadeScheduleShadeTypeAccessor
    {
        /// <summary>
        /// Width for the column. The Levels Column width remains constant with this Service
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>GridLength.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // 130 units, the widest fixed column among these schedule accessors.
            return new GridLength(130);
        }
    }
}
