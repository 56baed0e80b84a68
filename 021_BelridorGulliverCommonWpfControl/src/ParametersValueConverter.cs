/*
 * Turns the values of a row's parameter bindings into one int key: the sum of their hash codes. If
 * any value is unset, null, or hashes to 0, the key is 0, meaning no group value; for example,
 * hashes 10 and 32 give 42. The conversion is one-way, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.CommonWpfControls
{
    class ParametersValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int sum = 0;
            bool hasUnsetValue = false;
            if (values != null)
            {
                foreach (var value in values)
                {
                    int hasCode = value != null ? value.GetHashCode() : 0;

                    if (value == DependencyProperty.UnsetValue || hasCode == 0)
                    {
                        hasUnsetValue = true;
                        break;
                    }
                    else
                    {
                        sum = sum + hasCode;
                    }
                }
            }
            return hasUnsetValue ? 0 : sum;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
