/*
 * Turns a stored set of schedule-report column flags and a single column name into a check box
 * state, converting in one direction only.
 */
using Belridor.Gulliver.DomainObjects.Preferences;
using System;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Binds Report columns check box status with preferences
    /// </summary>
    public class DMXScheduleReportColumnConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert method for IMultiValue Converter
        /// </summary>
        /// <param name="values">Values</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Calculated binding value</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] must already be the boxed column flags enum; values[1] can be any object
            // whose text is a flag name.
            PreferenceEnumerations.DMXScheduleReportColumnOptions inputValue = (PreferenceEnumerations.DMXScheduleReportColumnOptions)values[0];
            // Enum.Parse also accepts comma-separated names, which would combine several flags
            // into one value to test.
            PreferenceEnumerations.DMXScheduleReportColumnOptions valueToCompare = (PreferenceEnumerations.DMXScheduleReportColumnOptions)Enum.Parse(typeof(PreferenceEnumerations.DMXScheduleReportColumnOptions), values[1].ToString());
            // Any shared bit gives true. With the flags of two columns set, either column's name
            // checks its box, while a name whose bits are all clear gives false.
            if ((inputValue & valueToCompare) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Convert back method for IMultiValue Converter
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="targetTypes">Target types</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Calculated binding value</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returning null sends no values back to the sources, so ticking a box does not change
            // the flags through this binding.
            return null;
        }
    }
}
