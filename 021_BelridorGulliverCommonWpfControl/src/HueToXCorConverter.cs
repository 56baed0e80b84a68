/*
 * Turns a hue into an x offset on the 175-wide wheel. It scales 0..240 to 0..175, shifts 6.5 to
 * the left and clamps at 0. For example hue 120 gives 87.5, and 81 is returned.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// This converter is used to convert Hue value (0 to 240)
    /// to equal X Coordinate position on wheel (0 to 168.5)
    /// </summary>
    public class HueToXCorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value whose text parses as a double is accepted, so a byte `Hue` works; null or
            // unparsable input leaves the target unchanged.
            if (value == null || !double.TryParse(value.ToString(), out double hue))
            {
                return Binding.DoNothing;
            }
            hue = (hue * 175) / 240;
            if (hue - 6.5 < 0)
            {
                return 0.0;
            }
            return hue - 6.5;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
