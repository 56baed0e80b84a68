/*
 * Passes values through unchanged toward the view and, on the way back, turns the grid's new-item
 * placeholder into null, so the bound source never receives the placeholder.
 */
using System;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class IgnoreNewItemPlaceHolderConverter : IValueConverter
    {
        private const string NewItemPlaceholderName = "{NewItemPlaceholder}";

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The match is by string form, so any value whose ToString returns this text also
            // becomes null.
            if (value != null && value.ToString() == NewItemPlaceholderName)
            {
                return null;
            }
            else
            {
                return value;
            }
        }
    }
}
