/*
 * Maps a day's color to a border brush: a color equal to Colors.Transparent keeps a transparent
 * border, and every other color gives a black one.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class ColorToDayBorderConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a WPF Color; the cast throws otherwise.
            Color dayColor = (Color)value;
            if (dayColor != Colors.Transparent)
                dayColor = Colors.Black;

            return new SolidColorBrush(dayColor);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
