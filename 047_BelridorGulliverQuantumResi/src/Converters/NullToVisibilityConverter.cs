/*
 * Written here (not in the first commit), from the views that look it up: shows an element when the bound object
 * is there and collapses it when it is null (the Oblania activation rows' sensor settings, ObjectToVisibilityConverter
 * and BaseViewConditionalVisibility). With Inverse set it is the other way round (XCBulkOperationView's
 * ObjectNotNullToCollapsingConverter: an error message collapses the element). An empty string counts as absent, as
 * the bulk operation clears its error message to string.Empty.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    public class NullToVisibilityConverter : IValueConverter
    {
        public bool Inverse { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool present = value != null && !(value is string text && text.Length == 0);
            return present != Inverse ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
