/*
 * Binds a bool target to a ContextualValue<bool>, which must be the first value of the
 * MultiBinding, for the UIContext given as the second value. When that second value is not a
 * UIContext, UIContext.Application is used. Convert stores the resolved context in currentContext
 * and ConvertBack reads it back, so a write-back uses the context from the last Convert call on
 * this instance. An instance shared by several MultiBindings therefore carries whichever context
 * was converted last. ConvertBack returns a one-element array holding a new ContextualValue<bool>.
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
    /// Converter for retrieving and setting values of bool from and to ContextualValue<bool>.
    /// The input of a ContextualValue<bool> must be bound as the first value, followed by the
    /// UI context used for the retrieval/setting of the value.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1519:BracesMustNotBeOmittedFromMultiLineChildStatement", Justification = "Cannot be solved since code is in an external assembly")]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1126:PrefixCallsCorrectly", Justification = "Cannot be solved since code is in an external assembly")]
    public class UIContextStateMultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Only Convert sets this field, and it is null until the first Convert call; in that case
        /// ConvertBack falls back to UIContext.Application.
        /// </summary>
        private UIContext currentContext;

        /// <summary>
        /// Converts an array of values into a single composite value.
        /// </summary>
        /// <param name="values">The value to produce the binding target.  Should be a set that contains ContextualValue<bool> and UIContext.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value.  If the value cannot be converted, Binding.DoNothing is returned.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // If either source is still unresolved, Binding.DoNothing is returned; fewer than two
            // values throws IndexOutOfRangeException here.
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }
            // A first value that is not a ContextualValue<bool> throws InvalidCastException.
            ContextualValue<bool> contextValue = (ContextualValue<bool>)values[0];
            // The context is stored before the lookup so that the next ConvertBack on this
            // instance writes to the same context.
            currentContext = GetUIContext(values[1]);
            if (!contextValue.ContainsContext(currentContext))
            {
                // A value with no entry for this context reads as false.
                return false;
            }

            return contextValue[currentContext];
        }

        /// <summary>
        /// Converts a binding target value to an array of values to be passed to the update
        /// method of a multibinding source.
        /// </summary>
        /// <param name="value">The value that binding target produces.</param>
        /// <param name="targetTypes">The array of types to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>An array of values.  If the conversion cannot be performed, the array holds Binding.DoNothing.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Starting from Binding.DoNothing means an unset target value updates nothing; the
            // single slot maps to the first binding, the ContextualValue source.
            object[] result = { Binding.DoNothing };

            if(value != DependencyProperty.UnsetValue)
            {
                // currentContext is already a UIContext or null, so this call only replaces null
                // with UIContext.Application.
                UIContext context = GetUIContext(currentContext);
                // (bool)value throws for a null or non-bool target value.
                ContextualValue<bool> contextValue = new ContextualValue<bool>(null, string.Empty, context, (bool)value);
                result[0] = contextValue;
            }
            return result;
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
