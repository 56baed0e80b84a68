/*
 * Shows an integer minute value as text of at least two digits and reads edited text back as an
 * integer. Unset values and non-integers display as an empty string. Text that does not parse
 * writes back 0.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    [ValueConversion(typeof(int), typeof(string))]
    public class MinutesToStringConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        #region Convert
        /// <summary>
        /// Converts the specified values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // WPF passes UnsetValue before the source resolves, so the field shows blank rather
            // than text.
            if (values == DependencyProperty.UnsetValue)
            {
                return string.Empty;
            }
            else
            if (values is int)
            {
                // PadLeft only adds zeros and never truncates: 5 gives "05", 45 stays "45", 120
                // stays "120", and -5 stays "-5", which is already two characters.
                return values.ToString().PadLeft(2, '0');
            }

            return string.Empty;
        }
        #endregion

        #region ConvertBack
        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            int intValue = 0;
            // The value must be a string or null. TryParse sets intValue to 0 on failure, so "",
            // "ab" or null all write back 0, and "07" writes back 7.
            int.TryParse((string)value, out intValue);
            return intValue;
        }
        #endregion

        #endregion
    }
}
