/*
 * A multi-binding converter that renders a TimeClockEvent, taken from the converter parameter, as
 * display text. A time-of-day event becomes a short clock time. Any other event becomes its offset
 * in hours and minutes, wrapped in a before, after or at phrase for sunrise or sunset, with all
 * text drawn from the localized string reader. The bound values are not read.
 */
using System;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class EventTimeConverter : IMultiValueConverter
    {
        /// <summary>
        /// Markers compared against TimeClockEvent.TimeOfDay to tell a sunrise-relative event from
        /// a sunset-relative one.
        /// </summary>
        private const uint SunriseTimeOfDay = 2000;
        private const uint SunsetTimeOfDay = 2001;

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Handles Time of Day
            var langReader = BelridorI18NReader.GetReader().GetInstance();
            TimeClockEvent timeClockEvent = parameter as TimeClockEvent;
            // A missing parameter, or one that isn't a TimeClockEvent, gives null instead of text.
            if (timeClockEvent == null)
            {
                return null;
            }

            if (timeClockEvent.TimeClockEventType == TimeStandard.FixedTime)
            {
                // TimeOfDayForAllEventTypes is read as minutes since midnight; for example, 1215
                // gives 20 hours 15 minutes before culture formatting.
                int hours = (int)timeClockEvent.TimeOfDayForAllEventTypes / 60;
                int minutes = (int)timeClockEvent.TimeOfDayForAllEventTypes % 60;
                DateTime time = new DateTime(1, 1, 1, hours, minutes, 0);
                return time.ToShortTimeString();
            }

            // The sign is set aside here and used below to choose before or after. Example: Offset
            // -90 gives 1 hour and 30 minutes, selects the hour-and-minute string, and then wraps
            // it in the before-sunrise or before-sunset string.
            int hoursFromJulian = Math.Abs(timeClockEvent.Offset) / 60;
            int minutesFromJulian = Math.Abs(timeClockEvent.Offset) % 60;

            string timeText = string.Empty;

            // Only the nonzero parts are named. An offset of 0 leaves timeText empty until the
            // zero-offset branch below replaces it.
            if (hoursFromJulian > 0 && minutesFromJulian > 0)
            {
                timeText = langReader.GetString(I18NStringKey.STR_FROM_JULIAN_SUNRISE_HR_MIN, hoursFromJulian.ToString(), minutesFromJulian.ToString());
            }
            else if (hoursFromJulian > 0)
            {
                timeText = langReader.GetString(I18NStringKey.STR_FROM_JULIAN_SUNRISE_HR, hoursFromJulian.ToString());
            }
            else if (minutesFromJulian > 0)
            {
                timeText = langReader.GetString(I18NStringKey.STR_FROM_JULIAN_SUNRISE_MIN, minutesFromJulian.ToString());
            }

            // If TimeOfDay matches neither marker, no phrase is added: a nonzero offset returns
            // only the amount, and a zero offset returns an empty string.
            if (timeClockEvent.Offset < 0)
            {
                if (timeClockEvent.TimeOfDay == SunriseTimeOfDay)
                {
                    timeText = langReader.GetString(I18NStringKey.STR_BEFORE_SUNRISE, timeText);
                }
                else if (timeClockEvent.TimeOfDay == SunsetTimeOfDay)
                {
                    timeText = langReader.GetString(I18NStringKey.STR_BEFORE_SUNSET, timeText);
                }
            }
            else if (timeClockEvent.Offset > 0)
            {
                if (timeClockEvent.TimeOfDay == SunriseTimeOfDay)
                {
                    timeText = langReader.GetString(I18NStringKey.STR_AFTER_SUNRISE, timeText);
                }
                else if (timeClockEvent.TimeOfDay == SunsetTimeOfDay)
                {
                    timeText = langReader.GetString(I18NStringKey.STR_AFTER_SUNSET, timeText);
                }
            }
            else
            {
                if (timeClockEvent.TimeOfDay == SunriseTimeOfDay)
                {
                    timeText = langReader.GetString(I18NStringKey.STR_AT_SUNRISE);
                }
                else if (timeClockEvent.TimeOfDay == SunsetTimeOfDay)
                {
                    timeText = langReader.GetString(I18NStringKey.STR_AT_SUNSET);
                }
            }

            return timeText;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
