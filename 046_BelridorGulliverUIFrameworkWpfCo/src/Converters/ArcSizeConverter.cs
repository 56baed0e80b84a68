/*
 * Turns a positive width into a Size of half that width on both axes, which fits the radii of an
 * arc drawn inside a square of that width.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    /// <summary>
    /// Converter to convert OuterArcSize Width -> Size whose Width = Width/2 and Height = Width/2
    /// Used to define the OuterArcSweep Width/Height
    /// </summary>
    public class ArcSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Only a boxed double above zero yields a Size; width 100 gives Size(50, 50).
            if (value is double && (double)value > 0)
                return new Size((double)value / 2, (double)value / 2);

            return new Size(); //Default value
        }

        /// <summary>
        /// Returning Binding.DoNothing leaves the binding source untouched.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
