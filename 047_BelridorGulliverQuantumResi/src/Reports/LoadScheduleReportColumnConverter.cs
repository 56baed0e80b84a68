/*
 * Decides whether a column checkbox is checked by testing one column flag against the set of
 * columns currently shown. It works in one direction only, since ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Load schedule checkbox converter.
    /// </summary>
    public class LoadScheduleReportColumnConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert method for the multi-binding values. To check if has to enable the checkbox.
        /// </summary>
        public object Convert(object[] values, Type targetType,
            object parameter, CultureInfo culture)
        {
            // values[0] must already be a boxed value of the flags type, or the cast throws.
            // values[1] only needs a ToString that Enum.Parse accepts, such as a member name,
            // comma-separated names or a number. A null in values[1] throws.
            PreferenceEnumerations.LoadScheduleReportColumnOptions ShowColumnOption = (PreferenceEnumerations.LoadScheduleReportColumnOptions)values[0];
            PreferenceEnumerations.LoadScheduleReportColumnOptions CurrentColumnOption = (PreferenceEnumerations.LoadScheduleReportColumnOptions)Enum.Parse(typeof(PreferenceEnumerations.LoadScheduleReportColumnOptions), values[1].ToString());

            // Returns true when any bit is shared. For example, if values[0] holds two flags and
            // values[1] names one of them, the AND is nonzero and the box is checked.
            if ((ShowColumnOption & CurrentColumnOption) != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Convert Back 
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
