/*
 * Maps a string to Visibility. A non-blank string gives Visible; null, empty, whitespace-only or
 * non-string values give Collapsed. A parameter of "NOT", in any letter case, inverts the result.
 * It is one-way only, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class StringNullOrWhitespaceToVisibiltyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string stringValue = value as string;
            // Example: "   " with parameter "not" gives Visible, and "abc" with the same parameter
            // gives Collapsed.
            if (parameter?.ToString().ToUpper().Equals("NOT") is true)
            {
                return string.IsNullOrWhiteSpace(stringValue) ? Visibility.Visible : Visibility.Collapsed;
            }
            return string.IsNullOrWhiteSpace(stringValue) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
