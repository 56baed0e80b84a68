/*
 * Multi-value converter that tells a view whether one column flag is set in the devices report
 * column selection.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Belridor.Gulliver.DomainObjects.Preferences;

#nullable enable

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DevicesReportColumnConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// values[0] holds the selected column flags and values[1] names one flag; the result is
        /// true when they share any bit, so a selection holding that flag gives true. Enum.Parse
        /// throws on a name that is not in the enum.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var columnOption = (PreferenceEnumerations.DevicesReportColumnOptions)values[0];
            var tempColumn = (PreferenceEnumerations.DevicesReportColumnOptions)Enum.Parse(typeof(PreferenceEnumerations.DevicesReportColumnOptions), values[1]!.ToString()!);
            if ((columnOption & tempColumn) != 0)
                return true;
            return false;
        }

        public object[]? ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo? culture)
        {
            // We don't need to convert back
            return null;
        }

        #endregion
    }
}
