/*
 * Turns a ContextualValue<bool> into a Visibility for one UIContext, taken from the converter
 * parameter, or UIContext.Application when the parameter is not a UIContext. Only a value that has
 * an entry for that context and holds true yields Visible. A missing context or a false entry both
 * yield Collapsed, which also frees the element's layout space. Bindings must be one-way because
 * ConvertBack throws NotSupportedException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    /// <summary>
    /// Converter for setting the Visibility of a Visual based on ContextualValue<bool> input.  If the ContextualValue does not 
    /// support the current context it is hidden, otherwise its visibility is based on the value of the ContextualValue.
    /// </summary>
    [ValueConversion(typeof(ContextualValue<bool>), typeof(Visibility))]
    [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1519:BracesMustNotBeOmittedFromMultiLineChildStatement", Justification = "Cannot be solved since code is in an external assembly")]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1126:PrefixCallsCorrectly", Justification = "Cannot be solved since code is in an external assembly")]
    public class UIContextStateToVisibilityConverter : IValueConverter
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
            // Any parameter other than a UIContext instance, including a XAML string, resolves to
            // UIContext.Application.
            UIContext context = GetUIContext(parameter);

            // A value of another type throws InvalidCastException; the binding must supply a
            // ContextualValue<bool>.
            ContextualValue<bool> contextValue = (ContextualValue<bool>)value;
            // The context is checked before the indexer, so a context the value does not carry
            // reads as hidden.
            if (!contextValue.ContainsContext(context))
                return Visibility.Collapsed;

            // For example, an entry for the parameter's context holding true gives Visible, and
            // the same entry holding false gives Collapsed.
            if (contextValue[context])
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A write-back would need both a context and a bool, which a Visibility alone does not
            // carry, so any two-way binding that reaches this method throws.
            throw new NotSupportedException();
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
