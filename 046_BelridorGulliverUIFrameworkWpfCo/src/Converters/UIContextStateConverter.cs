/*
 * Reads and writes the bool held by a ContextualValue<bool> for one UIContext. The context comes
 * from the converter parameter and falls back to UIContext.Application when the parameter is not a
 * UIContext. Toward the view, a missing context reads as false. Back toward the source, a new
 * ContextualValue<bool> is built from the chosen context and the edited bool, so the source
 * receives a new object rather than a changed one.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    /// <summary>
    /// Converter for retrieving and setting values of ContextualValue<bool> from and to bound data
    /// </summary>
    [ValueConversion(typeof(ContextualValue<bool>), typeof(bool))]
    [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1519:BracesMustNotBeOmittedFromMultiLineChildStatement", Justification = "Cannot be solved since code is in an external assembly")]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1126:PrefixCallsCorrectly", Justification = "Cannot be solved since code is in an external assembly")]
    public class UIContextStateConverter : IValueConverter
    {
        /// <summary>
        /// Converts an incoming value to a different value.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">The target type of the conversion.</param>
        /// <param name="parameter">The parameter associated with this converter.</param>
        /// <param name="culture">The culture of the current system.</param>
        /// <returns>The converted value.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A string parameter set in XAML is not a UIContext, so it also selects
            // UIContext.Application.
            UIContext context = GetUIContext(parameter);

            // This is a direct cast, so a value of any other type throws InvalidCastException; the
            // binding must deliver a ContextualValue<bool>.
            ContextualValue<bool> contextValue = (ContextualValue<bool>)value;
            // A value with no entry for this context reads as false, so a checkbox bound here
            // shows unchecked and the indexer is not read.
            if (!contextValue.ContainsContext(context))
            {
                return false;
            }

            return contextValue[context];
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value.  If the value cannot be converted, null is returned.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ContextualValue<bool> contextValue = null;
            // With a null targetType nothing is built and null is returned.
            if (targetType != null)
            {
                // (bool)value throws if the target produced null or a non-bool; the first two
                // constructor arguments are always null and string.Empty here.
                contextValue = new ContextualValue<bool>(null, string.Empty, GetUIContext(parameter), (bool)value);
            }

            return contextValue;
        }

        // Get the UI context from the parameter
        private UIContext GetUIContext(object parameter)
        {
            UIContext context = parameter as UIContext;
            if (context == null)
            {
                context = UIContext.Application;
            }

            return context;
        }
    }
}
