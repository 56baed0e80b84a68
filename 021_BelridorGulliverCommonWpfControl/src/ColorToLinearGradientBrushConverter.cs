/*
 * Builds the vertical gradient for the brightness slider from the current hue and saturation. It
 * runs black at the bottom, the color at half luminance (120 of 240) in the middle, and white at
 * the top. Only the first bound value is read, and conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// This converter converts the Brightness slider to linear gradient brush
    /// </summary>
    public class ColorToLinearGradientBrushConverter : IMultiValueConverter
    {
        const byte MAX_LUM_VALUE = 240;
        const byte MAX_ARGB_VALUE = 255;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty array or a first value that is not an `ExtendedColor` leaves the target
            // unchanged.
            if (values.Length == 0 || !(values[0] is ExtendedColor color))
            {
                return Binding.DoNothing;
            }

            //Calculated rgb color, converted from hue, sat and half lum(240 is full luminance value)
            RGB rgb = ColorConversionUtilityFuntions.HSLtoRGB(new HSL(color.Hue, color.Sat, 120));

            // (0,1) to (0,0) runs bottom to top, so offset 0 (black) sits at the bottom and offset
            // 1 (white) at the top.
            LinearGradientBrush brush = new LinearGradientBrush() { StartPoint = new Point(0, 1), EndPoint = new Point(0, 0) };
            brush.GradientStops.Add(new GradientStop() { Color = Color.FromArgb(MAX_ARGB_VALUE, 0, 0, 0), Offset = 0 });
            brush.GradientStops.Add(new GradientStop() { Color = Color.FromArgb(MAX_ARGB_VALUE, rgb.Red, rgb.Green, rgb.Blue), Offset = 0.5 });
            brush.GradientStops.Add(new GradientStop() { Color = Color.FromArgb(MAX_ARGB_VALUE, 0xff, 0xff, 0xff), Offset = 1 });

            return brush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
