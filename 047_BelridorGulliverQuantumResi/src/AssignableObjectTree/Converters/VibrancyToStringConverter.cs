/*
 * Formats a vibrancy value and a flag as text through ChromaZoneDisplayStringCalculator, giving an
 * empty string unless the values are an int and a bool.
 */
using System;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.AssignableObjectTree.Converters
{
    public class VibrancyToStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string ret = string.Empty;
            if (values[0] is int && values[1] is bool)
            {
                // System.Convert is named in full because inside this class Convert refers to the
                // converter's own method.
                ret = ChromaZoneDisplayStringCalculator.GetVibrancyString(System.Convert.ToInt32(values[0]), System.Convert.ToBoolean(values[1]));
            }

            return ret;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
