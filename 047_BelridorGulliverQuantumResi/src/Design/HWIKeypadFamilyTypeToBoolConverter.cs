/*
 * Tells a binding whether a FamilyType value belongs to the HWI keypad families.
 */
using System;
using System.Windows.Data;
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class HWIKeypadFamilyTypeToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or an unset value returns null rather than false, so the target receives no
            // bool at all.
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return null;
            }
            // Any other value that is not a FamilyType makes this cast throw.
            return ((FamilyType)value).IsHWIKeypad();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
