/*
 * Decides whether a panel-schedule column checkbox is checked, from a multi-binding whose first
 * value is the selected column flags and whose second is a column name. The conversion is one-way
 * only.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Belridor.Gulliver.DomainObjects.Preferences;

    /// <summary>
    /// PanelSchedule Report Column converter.
    /// </summary>
    public class PanelScheduleReportColumnConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="values">The values produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns> true if the check box needs to be checked; otherwise false.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] must hold the column flags enum, or the cast throws. values[1] is turned
            // into text and parsed as a member name, case-sensitively, so an unknown name or a
            // null value throws.
            var columnOption = (PreferenceEnumerations.PanelScheduleReportColumnOptions)values[0];
            var enumValue = (PreferenceEnumerations.PanelScheduleReportColumnOptions)Enum.Parse(typeof(PreferenceEnumerations.PanelScheduleReportColumnOptions), values[1].ToString());
            // True when any bit of the parsed column is in the selection. For example, if a
            // column's value spans two bits, having either bit selected gives true, and a column
            // that parses to None always gives false.
            return (columnOption & enumValue) != PreferenceEnumerations.PanelScheduleReportColumnOptions.None;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetTypes">The array of types to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Always null.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // No values flow back to the binding sources through this converter.
            return null;
        }
    }
}
