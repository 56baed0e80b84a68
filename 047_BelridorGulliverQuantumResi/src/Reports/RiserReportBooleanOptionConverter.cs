/*
 * Turns a riser-report options value and one option flag into a checked state for a binding;
 * conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class RiserReportBooleanOptionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            PreferenceEnumerations.RiserReportOptions options = (PreferenceEnumerations.RiserReportOptions)values[0];
            PreferenceEnumerations.RiserReportOptions flag = (PreferenceEnumerations.RiserReportOptions)values[1];

            // True when the two values share any bit. For options with bits 1 and 4 set, a flag of
            // 4 gives true and a flag of 2 gives false.
            if ((options & flag) != PreferenceEnumerations.RiserReportOptions.None)
            {
                return true;
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
