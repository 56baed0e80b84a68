/*
 * Decides whether one column option is ticked in the options panel by testing its flag against the
 * selected flags; conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Class to convert
    /// </summary>
    public class BallastLinkScheduleReportColumnConverter : IMultiValueConverter
    {
        /// <summary>
        /// To convert
        /// </summary>
        /// <param name="values">Array of input values</param>
        /// <param name="targetType">type of target</param>
        /// <param name="parameter">object parameter</param>
        /// <param name="culture">Current Culture</param>
        /// <returns>Converted Value</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The first bound value must be the selected flags, and the second a column option
            // whose text parses as an enum member; anything else throws.
            BallastLinkScheduleReportColumnOptions selectedcolumnOption = (BallastLinkScheduleReportColumnOptions)values[0];
            BallastLinkScheduleReportColumnOptions deviceReportColumnOption = (BallastLinkScheduleReportColumnOptions)Enum.Parse(typeof(BallastLinkScheduleReportColumnOptions), values[1].ToString());
            // Returns true when any bit of the option is among the selected flags. Example: with
            // Image and another option selected, the Image item is ticked.
            if ((selectedcolumnOption & deviceReportColumnOption) != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Convert Back
        /// </summary>
        /// <param name="value">value</param>
        /// <param name="targetTypes">types of target</param>
        /// <param name="parameter">object paramete</param>
        /// <param name="culture">Current Culture</param>
        /// <returns>Converted Value</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Returns null, so nothing is written back to the bound sources.
            return null;
        }
    }
}
