/*
 * Shows an astronomic time clock event's time of day in the sunrise/sunset box: for such an event the
 * time of day holds the number of the sunrise or sunset value (EventInformationControl.TimeOfDay
 * writes it so).
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class TimeOfDayToAstronomicEventTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (AstronomicEventType)System.Convert.ToInt32(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
