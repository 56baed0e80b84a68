/*
 * Shows a UTC timestamp in the machine's local time zone: it reads the value as text, marks it as
 * UTC and calls ToLocalTime. Writing back throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure;
using System.Windows;

namespace Belridor.Gulliver.UIFramework.WpfCore.Converters
{
    /// <summary>
    /// Converter to Convert the utc time to local time
    /// </summary>
    public class UtcToLocalDateTimeConverter : IValueConverter
    {
        /// <summary>
        /// To return the local time
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime currentTime = new DateTime();

            object output = null;

            // The value is parsed from its current-culture text, so a DateTime input keeps only
            // what its ToString shows; null or unparsable input returns null.
            if (value != null && DateTime.TryParse(value.ToString(), out currentTime))
            {
                    output = DateTime.SpecifyKind(currentTime,DateTimeKind.Utc).ToLocalTime();
            }
            return output;
        }

        /// <summary>
        /// Converting back is not supported
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
