/*
 * One-way binding converter that reports whether a property, named by the binding parameter on the
 * bound object's type, applies to the current project type.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Common.Converters;

[ValueConversion(typeof(ApplicableProjectTypeAttribute), typeof(bool))]
public class ApplicableProjectTypeToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        bool returnValue = true;
        // With no parameter or value, or an unset one, it returns true, so the item is treated as
        // applicable.
        if (parameter != null && parameter != DependencyProperty.UnsetValue && value != null && value != DependencyProperty.UnsetValue)
        {
            PropertyInfo attributesAvailableTo = value.GetType().GetProperty(parameter.ToString());
            returnValue = ApplicableProjectTypeAttribute.IsValidForCurrentProjectType(attributesAvailableTo);
        }

        return returnValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Binding.DoNothing leaves the source untouched on write-back.
        return Binding.DoNothing;
    }
}
