/*
 * Maps paste-special option enums to WPF visibility for binding. An area or device option equal to
 * DuplicateEquationValues is collapsed, and every other value of those two enums is visible. Any
 * other input, including null, yields null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class PreferenceOptionVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //set visibility for equation values option
            if (value is PasteSpecialAreaOptionType)
            {
                if ((PasteSpecialAreaOptionType)value == PasteSpecialAreaOptionType.DuplicateEquationValues)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
            if (value is PasteSpecialDeviceOptionType)
            {
                if ((PasteSpecialDeviceOptionType)value == PasteSpecialDeviceOptionType.DuplicateEquationValues)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }

            return null;
        }

        /// <summary>
        /// Returns the incoming value untouched, so no visibility is ever mapped back to an option.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
