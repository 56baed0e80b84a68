/*
 * Finds where a circular gauge arc ends. It turns a value within a minimum-maximum range into a
 * fraction of a full turn, then returns the matching point on a circle whose diameter is the bound
 * width, going clockwise from the top centre.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    public class ArcEndPointConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double arcWidth = values[0].ExtractDouble(); // ArcControlItem width
            double percentage = values[1].ExtractDouble(); // percentage
            double minVal = values[2].ExtractDouble(); // minimum value
            double maxVal = values[3].ExtractDouble(); // maximum value

            // Extra guard because WPF will try to reevaluate bindings while the Value may be read-only and Value==Minimum== Maximum==0
            if (new[] { arcWidth, percentage, minVal, maxVal }.AnyNan())
            {
                return Binding.DoNothing;
            }

            // An optional fifth value, when positive, replaces the bound value with that share of
            // the range. With minimum 0 and maximum 200, a ratio of 0.25 gives 50.
            if (values.Length == 5)
            {
                double ratio = values[4].ExtractDouble();
                if (!double.IsNaN(ratio) && ratio > 0)
                {
                    percentage = minVal + (maxVal - minVal) * ratio;
                }
            }
            // An empty or inverted range counts as a full turn. The fraction is not clamped, so
            // 150 in a range of 0 to 100 gives 1.5.
            double runningPercentage = maxVal <= minVal ? 1 : (percentage - minVal) / (maxVal - minVal);

            // This holds radians: fraction 0.25 gives pi/2.
            double degrees = 360 * runningPercentage * (Math.PI / 180);

            // the ellipse results in a point relative to the 0,0 of the ellipse container. 
            Point arcCenter = new Point((int)(arcWidth / 2), (int)(arcWidth / 2));
            double a = arcWidth / 2;

            var x = Math.Sin(degrees) * a;
            var y = Math.Cos(degrees) * a;
            // Sine moves the point right and cosine moves it up, so zero sits at the top and
            // angles grow clockwise. Width 100 at fraction 0.25 gives (100, 50); fraction 0 or 1
            // gives (50, 0).
            var newPoint = new Point(arcCenter.X + x, arcCenter.Y - y);
            return newPoint;

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
