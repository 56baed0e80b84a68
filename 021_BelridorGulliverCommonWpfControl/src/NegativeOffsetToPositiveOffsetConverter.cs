/*
 * Shows a time clock event's offset in the offset amount box: the amount without its sign (the sign
 * is shown apart, by OffsetToOffsetTypeConverter, as before or after).
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class NegativeOffsetToPositiveOffsetConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Math.Abs(System.Convert.ToInt32(value, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
