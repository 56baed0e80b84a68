/*
 * Written here (not in the first commit), from the views that look it up: shows an element when the bound object
 * is there and collapses it when it is null (the Oblania activation rows' sensor settings, ObjectToVisibilityConverter
 * and BaseViewConditionalVisibility). With Inverse set it is the other way round (XCBulkOperationView's
 * ObjectNotNullToCollapsingConverter: an error message collapses the element).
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
            return (value != null) != Inverse ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
