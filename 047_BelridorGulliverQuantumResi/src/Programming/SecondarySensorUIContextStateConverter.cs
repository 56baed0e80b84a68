/*
 * Reports whether a contextual boolean is set for a UI context, and returns true only when the
 * item also supports a secondary sensor. values[0] must be a ContextualValue<bool> and values[1] a
 * bool. The context comes from the converter parameter, and falls back to UIContext.Application
 * when the parameter is not a UIContext.
 */
using System;
using System.Windows;
using System.Windows.Data;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SecondarySensorUIContextStateConverter : IMultiValueConverter
    {
        private UIContext currentContext;

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
                return false;

            UIContext context = GetUIContext(parameter);

            ContextualValue<bool> cv = (ContextualValue<bool>)values[0];
            bool supportsSS = (bool)values[1];
            // A value with no entry for this context reads as false before the indexer is reached.
            if (!cv.ContainsContext(context))
                return false;

            bool isValueSetInCurrentContext = cv[context];
            if(!supportsSS)
                isValueSetInCurrentContext = false;

            return isValueSetInCurrentContext;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            object[] returnValues = new object[] { Binding.DoNothing };

            // Writes back a new ContextualValue that holds only the edited bool. An unset value
            // leaves the source untouched through Binding.DoNothing.
            if (value != DependencyProperty.UnsetValue)
            {
                UIContext context = GetUIContext(parameter);
                ContextualValue<bool> cv = new ContextualValue<bool>(null, string.Empty, context, (bool)value);
                returnValues[0] = cv;
            }
            return returnValues;
        }
        #endregion

        private static UIContext GetUIContext(object parameter)
        {
            UIContext uiContext = parameter as UIContext;
            if (uiContext == null)
            {
                uiContext = UIContext.Application;
            }
            return uiContext;
        }
    }
}
