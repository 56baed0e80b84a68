/*
 * Turns a saturation into a y offset on the 138-high wheel. It scales 0..239 to 0..138, shifts 6.5
 * up and clamps at 0. For example 239 gives 131.5, and anything at 11 or below gives 0.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// This converter is used to convert Sat value (0 to 239)
    /// to equal Y Coordinate position on wheel (0 to 131.5)
    /// </summary>
    public class SatToYCorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or text that does not parse as a double leaves the target unchanged.
            if (value == null || !double.TryParse(value.ToString(), out double sat))
            {
                return Binding.DoNothing;
            }

            sat = (sat * 138) / 239;
            if (sat - 6.5 < 0)
            {
                return 0.0;
            }
            return sat - 6.5;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
