/*
 * Maps a SequenceMode to a bool for a binding: true when it equals the member named by the
 * converter parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SequenceModeConverter : IValueConverter
    {
        public object Convert(
          object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An unset source gives false instead of failing the cast.
            if(value == DependencyProperty.UnsetValue)
            {
                return false;
            }

            return (SequenceMode)Enum.Parse(typeof(SequenceMode), parameter.ToString()) ==
               (SequenceMode)value;
        }

        public object ConvertBack(
          object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any bool, even false, yields the parameter's mode; anything else gives null.
            return value is bool ?
              (SequenceMode)Enum.Parse(typeof(SequenceMode), parameter.ToString()) : null;
        }
    }
}
