/*
 * Formats a collection of custom dates as a list of long date strings for display. The converter
 * parameter, parsed as a boolean, asks CustomDate.ToLongDateString to limit the results. A value
 * that is not a CustomDate collection gives an empty list.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class CustomDateListToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            List<String> retVal = new List<String>();
            IEnumerable<CustomDate> customDates = value as IEnumerable<CustomDate>;
            if (customDates != null)
            {
                Boolean limitResults = false;
                // TryParse sets false for null or text that is not "True" or "False" in any
                // casing, so only an explicit "True" turns the limit on.
                Boolean.TryParse(parameter as String, out limitResults);
                retVal = CustomDate.ToLongDateString(customDates.ToList(), limitResults);
            }
            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
