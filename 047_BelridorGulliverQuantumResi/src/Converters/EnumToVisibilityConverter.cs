/*
 * Written here (not in the first commit), from the views that look it up: shows an element when the bound value
 * reads as the converter parameter (XCBulkOperationView: a system's State against 'Succeeded', 'Failed',
 * 'InProgress'; the Oblania activation summary's keys against 'Declared'), and collapses it otherwise. With Inverse
 * set, an equal value collapses the element (DaliEmergencyTestLeftView hides a schedule list whose count is 0).
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    public class EnumToVisibilityConverter : IValueConverter
    {
        public bool Inverse { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool equal = string.Equals(System.Convert.ToString(value, CultureInfo.InvariantCulture), System.Convert.ToString(parameter, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
            return equal != Inverse ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
