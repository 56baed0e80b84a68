/*
 * Shows the number of a keypad button in the diagnostics display. A KeypadButtonModelView is
 * reduced to its Id, and KeypadButtonNameGenerator.GetButtonNumberForName produces the displayed
 * number. Any other value passes through unchanged, and ConvertBack returns Binding.DoNothing so
 * the source is never written.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    /// <summary>
    /// This converter converts a keypad button into a status display
    /// </summary>
    public class KeypadButtonNumberConverter : IValueConverter
    {
        /// <summary>
        /// Converts ButtonModelView into string status to show in diagnostics
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="targetType">Target type to convert to</param>
        /// <param name="parameter">Extra paramenters</param>
        /// <param name="culture">CultureInfo</param>
        /// <returns>Keypad button status as string</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as-cast yields null for any other type, which triggers the pass-through below.
            KeypadButtonModelView buttonModelView = value as KeypadButtonModelView;            

            if (buttonModelView == null)
            {
                // The original object is returned unchanged, not an empty string, so unrelated
                // bound values still display as themselves.
                return value;
            }

            // Only the button's Id is used; the number comes entirely from
            // KeypadButtonNameGenerator.
            return KeypadButtonNameGenerator.GetButtonNumberForName(buttonModelView.Id);
        }

        /// <summary>
        /// Converts it back to a value
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="targetType">Target type to convert to</param>
        /// <param name="parameter">Extra paramenters</param>
        /// <param name="culture">CultureInfo</param>
        /// <returns>Not convert back</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the source value untouched instead of raising an exception.
            return Binding.DoNothing;
        }
    }
}
