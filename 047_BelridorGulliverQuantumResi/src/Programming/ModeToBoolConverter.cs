/*
 * Converts a model view mode to a bool for edit-state bindings, in both multi-value and
 * single-value form. Only the single-value form converts back: true maps to Edit and false maps to
 * View.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ModeToBoolConverter : IMultiValueConverter, IValueConverter
    {
        /// <summary>
        /// Only values[0] is read; the result is true when it is the Edit mode or a true bool, so
        /// the binding can supply either a mode or a flag.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool returnValue = false;
            if (values[0] is ModelViewModes && (ModelViewModes)values[0] == ModelViewModes.Edit)
            {
                returnValue = true;
            }
            if (values[0] is bool && (bool)values[0])
            {
                returnValue = true;
            }
            return returnValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool returnValue = false;
            // Any value that is not a ModelViewModes, including null, gives false.
            if (value is ModelViewModes)
            {
                returnValue = (ModelViewModes)value == ModelViewModes.Edit;
            }
            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed as bool, so a null or non-bool value throws.
            return (bool)value ? ModelViewModes.Edit : ModelViewModes.View;
        }
    }
}
