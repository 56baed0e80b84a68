/*
 * Passes icon characters through unchanged in both directions. The only special case is a null
 * value coming back from the target, which is ignored.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System;
    using System.Windows.Data;

    /// <summary>
    /// Class to provide binding values
    /// </summary>
    public class IconCharacterConverter : IValueConverter
    {
        /// <summary>
        /// Convert method
        /// </summary>
        /// <param name="value">Input value</param>
        /// <param name="targetType">target type</param>
        /// <param name="parameter">converter parameter</param>
        /// <param name="culture">culture info</param>
        /// <returns>Converted value</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is returned as it is, with no check of its type.
            return value;
        }

        /// <summary>
        /// Convert Back method
        /// </summary>
        /// <param name="value">Input value</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Converter parameter</param>
        /// <param name="culture">culture info</param>
        /// <returns>Unchanged value</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null coming back from the target is dropped, so it never clears the source
            // property. Any value that is not null is passed back unchanged.
            if (value == null)
            {
                return Binding.DoNothing;
            }

            return value;
        }
    }
}
