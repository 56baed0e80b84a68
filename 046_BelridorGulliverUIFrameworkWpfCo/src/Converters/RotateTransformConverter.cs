/*
 * Turns a value within a minimum-maximum range into a rotation angle in degrees, which turns a
 * gauge indicator in step with the arc.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    /// <summary>
    /// Converter to convert percentage -> rotation in degrees
    /// </summary>
    public class RotateTransformConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double percentage = values[0].ExtractDouble(); // percentage          
            double minVal = values[1].ExtractDouble(); // minimum value
            double maxVal = values[2].ExtractDouble(); // maximum value
            // Skips the update if any input is missing or not finite. Unlike the arc converters,
            // it takes no ratio override.
            if (new[] { percentage, minVal, maxVal }.AnyNan())
            {
                return Binding.DoNothing;
            }
            // An empty or inverted range gives a full turn. 25 in a range of 0 to 100 gives 0.25,
            // so 90 degrees; values outside the range are not clamped, so the angle can drop below
            // 0 or pass 360.
            double runningPercentage = maxVal <= minVal ? 1 : (percentage - minVal) / (maxVal - minVal);
            return 360 * runningPercentage;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
