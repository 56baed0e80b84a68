/*
 * Shows a byte-sized number as two uppercase hex digits inside the localized address text, e.g. 10
 * becomes 0A and 255 becomes FF.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Design.Devices.EquipmentLocations
{
    public class DecimalToHexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string hexValue = string.Empty;
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                Byte decimalValue = 0;
                // Values outside 0 to 255, or text that isn't a number, fail the parse and give an
                // empty string, and null or unset input does the same.
                if (Byte.TryParse(value.ToString(), out decimalValue))
                {
                    hexValue = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DevicesColumnHeaderAddress, decimalValue.ToString("X2"));
                }
            }
            return hexValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
