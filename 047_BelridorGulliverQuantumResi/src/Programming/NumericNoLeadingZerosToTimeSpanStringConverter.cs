/*
 * Written here (not in the first commit), from the DALI emergency test times that look it up (the test timeouts and
 * the schedules' start and end times, edited as text): a whole number of minutes shown as hours and minutes with no
 * leading zero on the hours (90 gives "1:30", 5 gives "0:05"). Typed text goes back as minutes, either "h:mm" or a
 * plain number of minutes; text that is neither is refused (UnsetValue, so the binding keeps its value).
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class NumericNoLeadingZerosToTimeSpanStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return string.Empty;
            }
            long minutes = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}", minutes / 60, minutes % 60);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = (value as string ?? string.Empty).Trim();
            string[] parts = text.Split(':');
            long minutes;
            if (parts.Length == 2 && uint.TryParse(parts[0], out uint hours) && uint.TryParse(parts[1], out uint minutesPart) && minutesPart < 60)
            {
                minutes = hours * 60L + minutesPart;
            }
            else if (parts.Length != 1 || !long.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out minutes))
            {
                return DependencyProperty.UnsetValue;
            }
            Type numberType = Nullable.GetUnderlyingType(targetType) ?? targetType;
            return numberType == typeof(object) || numberType == typeof(string) ? minutes : System.Convert.ChangeType(minutes, numberType, CultureInfo.InvariantCulture);
        }
    }
}
