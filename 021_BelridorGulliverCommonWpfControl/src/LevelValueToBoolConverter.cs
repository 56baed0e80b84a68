/*
 * Turns a level into the slider's IsEnabled value. It returns false for the unaffected marker -1
 * and for the unaffected blind-tilt value, and true for anything else, including an unset value.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Belridor.Gulliver.CommonWpfControls
{
    internal class LevelValueToBoolConverter : IValueConverter
    {
        /// <summary>
        /// The same marker that LevelValueToStringConverter shows as unaffected blind tilt for
        /// LOutShade.
        /// </summary>
        public const int UNAFFECTED_BLIND_TILT_VALUE = 65280; // 0xFF00

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool enabled = true;
            if ((value != DependencyProperty.UnsetValue) && (
                ((int)value == -1) ||
                ((int)value == UNAFFECTED_BLIND_TILT_VALUE)))
            {
                enabled = false;
            }
            else
            {
                enabled = true;
            }

            return enabled;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
