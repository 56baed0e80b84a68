/*
 * Decides whether a gauge arc spans more than half a turn. It uses the same range fraction and
 * optional ratio override as ArcEndPointConverter, so both agree when bound to the same values.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    /// <summary>
    /// Converter to convert percentage -> bool whether large arc should display or not.
    /// </summary>
    public class LargeArcConverter: IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double percentage = values[0].ExtractDouble(); // percentage
            double minVal = values[1].ExtractDouble(); // minimum value
            double maxVal = values[2].ExtractDouble(); // maximum value
            // If any input is missing, not a double or not finite, the update is skipped and the
            // target keeps its value.
            if (new[] { percentage, minVal, maxVal }.AnyNan())
            {
                return Binding.DoNothing;
            }
            // An optional fourth value, when positive, replaces the bound value with that share of
            // the range.
            if (values.Length == 4)
            {
                double ratio = values[3].ExtractDouble();
                if (!double.IsNaN(ratio) && ratio > 0)
                {
                    percentage = minVal + (maxVal - minVal) * ratio;
                }
            }
            double runningPercentage =  maxVal <= minVal ? 1 : (percentage - minVal) / (maxVal - minVal);
            // Exactly one half gives false. A value of 60 in a range of 0 to 100 gives 0.6 and
            // true, and an empty or inverted range gives 1 and true.
            return runningPercentage > 0.5;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
