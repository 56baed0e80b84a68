/*
 * Formats a fixture length for display. An int is shown as the number followed by an inch mark,
 * and int.MaxValue stands for a custom-ordered length, shown with its localized text. Other values
 * give an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Design.Loads.FixtureSchedule
{
    /// <summary>
    /// Property Converter to convert the fixture length value to display string.
    /// </summary>
    public class OblaniaFixtureLengthConverter : IValueConverter
    {
        /// <summary>
        /// Implements a converter to convert the fixture length value.
        /// </summary>
        /// <param name="value">fixture length value.</param>
        /// <param name="targetType">ignored.</param>
        /// <param name="parameter">ignored.</param>
        /// <param name="culture">ignored.</param>
        /// <returns>Text string with the specified length.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string stringLength = string.Empty;
            if (value is int)
            {
                int length = (int)value;
                // For example, 48 gives 48" and int.MaxValue gives the localized custom-order
                // text. string.Format uses the current culture, not the culture parameter.
                stringLength = length == int.MaxValue ? VisualIdManager.GetManager().GetString(I18NStringKey.CustomSpeciallyFixtureOrdered) : string.Format("{0}\"", length);
            }
            // Non-int values, including null, produce an empty string, not an error.
            return stringLength;
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <param name="value">ignored.</param>
        /// <param name="targetType">ignored.</param>
        /// <param name="parameter">ignored.</param>
        /// <param name="culture">ignored.</param>
        /// <returns>Binding.DoNothing.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
