/*
 * Shortens text to fit a set number of lines at a given width. It takes the text, font family,
 * font size, available width, line count and an optional margin from a multi-binding and returns
 * what StringClipper.TruncateStringToAvailableLines produces for them.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    public class AppendPreEllipseStringConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Truncation runs only when index 0 is a non-empty string and indexes 1 to 3 are set
            // and non-null.
            if (value[0] != null && value[0] != DependencyProperty.UnsetValue && value[0] is string
                    && !value[0].ToString().Equals(string.Empty) &&
                    value[1] != null && value[1] != DependencyProperty.UnsetValue &&
                    value[2] != null && value[2] != DependencyProperty.UnsetValue &&
                    value[3] != null && value[3] != DependencyProperty.UnsetValue)
            {
                string text = value[0] as string;
                FontFamily fontFamily = value[1] as FontFamily;
                // Convert.ToInt32 rounds a double to the nearest even whole number on ties, so
                // 12.5 becomes 12 and 13.5 becomes 14.
                int fontSize = System.Convert.ToInt32(value[2]);
                double avilWidth = System.Convert.ToDouble(value[3]);
                // Convert.ToInt32 turns null into 0.
                int linesCount = System.Convert.ToInt32(value[4]);
                Thickness controlMargin = new Thickness(0);
                   
                // An optional sixth value supplies the control margin, which is zero without it.
                // Only its left side reaches the clipper, rounded to an int.
                if (value.GetLength(0) == 6 && value[5] != DependencyProperty.UnsetValue)
                {
                    controlMargin = (Thickness)value[5];
                }
                
                    
                   return StringClipper.TruncateStringToAvailableLines(text, fontFamily, linesCount, fontSize, avilWidth, System.Convert.ToInt32(controlMargin.Left), true);

            }

            return value[0] as string ?? string.Empty;

        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            // Conversion back is not supported and throws.
            throw new NotSupportedException();
        }
    }
}
