/*
 * Shows a number as hex text and reads hex text back as an int. A string parameter is used as the
 * .NET format specifier: 'X4' turns 255 into '00FF', while the default 'X1' gives 'FF'. The X
 * specifier works only for integral types; other types make string.Format throw a FormatException.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// This Converter is used to covert between a string in hex and an integer
    /// It is intended to be used with Decimal types, which will be presented to
    /// the user in hex. The Parameter type is expected to be a string specifying
    /// the format for the hex value.
    /// </summary>
    public class IntToHexStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts an int to a string representing that value in hex.
        /// </summary>
        /// <param name="value">Integer of value to be converted</param>
        /// <param name="targetType">Not Used</param>
        /// <param name="parameter">Format for the output value, if Null format of "X1" will be used</param>
        /// <param name="culture">The culture</param>
        /// <returns>Value in hex corresponding to the integer.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string target = null;
            string format = "X1";
            // A non-string parameter is ignored and X1 is kept.
            if (parameter != null && parameter is string)
            {
                format = parameter as string;
            }

            // A null or UnsetValue input gives null, so the target shows nothing.
            if ((null != value) && !value.Equals(DependencyProperty.UnsetValue))
            {
                //// Create this format : "{0:X1}"
                target = string.Format(string.Format("{{0:{0}}}", format), value);
            }

            return target;
        }

        /// <summary>
        /// Converts a hex value to an integer value.
        /// </summary>
        /// <param name="value">Hex value in string format.</param>
        /// <param name="targetTypes">Not used</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">The culture.</param>
        /// <returns>Value for the hex string.</returns>
        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null input gives a null int?.
            int? target = default(int?);
            if (null != value)
            {
                // AllowHexSpecifier accepts bare hex digits only: a 0x prefix, a sign or spaces
                // give a FormatException. Eight digits with the top bit set wrap negative, so
                // FFFFFFFF reads as -1. More than eight significant digits give an
                // OverflowException.
                target = Int32.Parse(value.ToString(), System.Globalization.NumberStyles.AllowHexSpecifier);
            }

            return target;
        }
    }
}
