/*
 * A multi-binding converter that shows a TimeClockEvent's time of day, resolved against a
 * reference time, as a short time string.
 */
using System;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class AbsoluteTimeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TimeClockEvent timeClockEvent = parameter as TimeClockEvent;
            // Only the third bound value is read, as the reference DateTime; the event itself
            // comes from the converter parameter.
            DateTime referenceTime = (DateTime)values[2];
            uint timeOfDayForAllEventTypes = timeClockEvent.GetTimeOfDayForAllEventTypes(referenceTime);
            // The result is taken as minutes since midnight; for example, 390 gives 6 hours 30
            // minutes. A value of 1440 or more makes the DateTime constructor throw.
            int hours = (int)timeOfDayForAllEventTypes / 60;
            int minutes = (int)timeOfDayForAllEventTypes % 60;
            DateTime time = new DateTime(1, 1, 1, hours, minutes, 0);
            return time.ToShortTimeString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
