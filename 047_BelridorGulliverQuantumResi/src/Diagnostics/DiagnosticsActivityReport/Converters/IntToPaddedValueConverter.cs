/*
 * Binding converter that shows an int as zero-padded digits and reads text back as an int.
 */
using System;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Converters
{
    /// <summary>
    /// A converter that converts an integer into its string representation, padded to a certain length.
    /// </summary>
    public class IntToPaddedValueConverter : IValueConverter
    {
        /// <summary>
        /// Converts an int to a string, padded to a certain length using 0s.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="parameter">The target length to pad the value to.</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Default to something sensible if we don't get the inputs we expect.
            string returnValue = String.Empty;

            // Needs a boxed int value and a parameter that parses as an int; anything else gives
            // an empty string.
            int targetLength = 0;
            if (value != null && value is int && parameter != null && int.TryParse(parameter.ToString(), out targetLength))
            {
                // Example: value 7 with parameter "3" gives format "D3" and "007", and -7 gives
                // "-007". 12345 stays "12345", since padding never cuts digits.
                string padding = String.Format("D{0}", targetLength);
                returnValue = ((int)value).ToString(padding);
            }

            return returnValue;
        }

        /// <summary>
        /// Convert from a string to an int.
        /// </summary>
        /// <returns>The parsed value, or 0 if the value is not a valid number.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int outputValue = 0;
            if (value != null && value is string)
            {
                // TryParse leaves 0 on failure, so text such as "abc" becomes 0; a non-string
                // value also gives 0.
                int.TryParse((string)value, out outputValue);
            }
            return outputValue;
        }
    }
}
