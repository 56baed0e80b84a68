/*
 * Converts stored drift values for display and converts edited text back into whole tenths of a
 * degree.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DriftValuePointConverter : FrameworkElement, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null parameter blocks conversion even though Convert never reads it.
            if (value != null && parameter != null && value != DependencyProperty.UnsetValue)
            {
                return PresetAssignment.GetDriftValueInTemperatureUnit(value);            
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double doubleValue;
            // Input that won't parse, or a missing parameter, yields Binding.DoNothing so the
            // source keeps its value.
            if (value != null && parameter != null && double.TryParse(value.ToString(), out doubleValue))
            {
                // The parameter must name a TemperatureUnitType member, or Enum.Parse throws.
                if ((TemperatureUnitType)Enum.Parse(typeof(TemperatureUnitType), parameter.ToString()) == TemperatureUnitType.Fahrenheit)
                {                    
                    return (int)(System.Math.Round((double)TemperatureConverter.GetRelativeFahrenheit(doubleValue), 1) * 10);
                }
                else
                {
                    // Celsius input is rounded to one decimal and scaled by ten, for example 1.26
                    // becomes 1.3 and is stored as 13.
                    return (int)(System.Math.Round(doubleValue, 1) * 10);
                }
            }
            return Binding.DoNothing;
        }
    }
}
