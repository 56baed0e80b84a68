/*
 * Hides a key column when the bound colour format is RGBKey and shows it for every other format;
 * the value must be a ColorFormat for the cast to succeed.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using Belridor.Gulliver.CommonWpfControls;

namespace Belridor.Gulliver.QuantumResi.Design.EquipmentLocations.Converters
{
    public class ColorFormatToKeyColumnVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ColorFormat colorFormat = (ColorFormat)value;
            // Collapsed removes the column's space entirely.
            return (colorFormat == ColorFormat.RGBKey) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
