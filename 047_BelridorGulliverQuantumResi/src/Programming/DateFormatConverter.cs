/*
 * Formats a nullable date with the format string given as the converter parameter, returning an
 * empty string when either is missing.
 */
using System;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    [ValueConversion(typeof(DateTime?), typeof(string))]
    public class DateFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime? timeToConvert = value as DateTime?;
            string retVal = String.Empty;
            if(timeToConvert != null && parameter != null)
            {
                string format = (string)parameter;
                // With parameter "dd/MM", 5 March gives "05/03". The one-argument ToString formats
                // with the thread's current culture rather than the culture argument.
                retVal = timeToConvert.Value.ToString(format);
            }

            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
