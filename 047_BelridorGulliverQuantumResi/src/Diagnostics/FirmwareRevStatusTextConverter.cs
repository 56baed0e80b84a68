/*
 * Formats a firmware status as the processor's current revision and the available revision joined
 * by a slash, so current A and available B show as "A/B". Anything else, including an unset value,
 * shows an empty string.
 */
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class FirmwareRevStatusTextConverter : IValueConverter
    {
        static FirmwareRevStatusTextConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string sRet = string.Empty;
            if(value == System.Windows.DependencyProperty.UnsetValue)
            {
                return sRet;
            }

            if (value is FirmwareRevStatus && value != null)
            {
                sRet = ((FirmwareRevStatus)value).DisplayProcessorFirmwareRev  + "/" + ((FirmwareRevStatus)value).DisplayAvailableFirmwareRev;
            }

            return sRet;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning DoNothing leaves the bound source untouched on back conversion.
            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
