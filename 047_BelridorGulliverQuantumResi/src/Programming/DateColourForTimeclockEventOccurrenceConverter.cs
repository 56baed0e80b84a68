/*
 * Picks the background of one calendar day for a single time clock event, from the event at
 * values[0] and the day at values[1]. Weekly events are tested against the day's weekday only, and
 * a match always gives the repeat background. Other events are tested against the exact date, and
 * a match gives the repeat or non-repeat background by the recurring flag. Missing inputs, or no
 * match, leave the default background from TimeClockEventOccurenceViewModel.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Converter to find the background of a calendar day for a time clock event
    /// </summary>
    public class DateColourForTimeclockEventOccurrenceConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Brush background = TimeClockEventOccurenceViewModel.DefaultBackground;

            DateTime? startDate = values[1] as DateTime?;
            if (startDate != null)
            {
                TimeClockEventModelView timeClockEventModelView = values[0] as TimeClockEventModelView;
                if (timeClockEventModelView != null)
                {
                    if (timeClockEventModelView.IsWeeklyEvent)
                    {
                        // The weekday goes through the astronomic day type and is parsed back by
                        // name into WeekDays. This relies on both enums sharing member names; a
                        // name with no WeekDays counterpart makes Enum.Parse throw.
                        var day = AstronomicUtilities.GetAstronomicDayOfWeekType(startDate.Value.DayOfWeek);
                        WeekDays queryDay = (WeekDays)Enum.Parse(typeof(WeekDays), day.ToString());
                        if (timeClockEventModelView.IsEventAssociatedWithDayOfWeek(queryDay))
                        {
                            background = TimeClockEventOccurenceViewModel.RepeatEventBackground;
                        }
                    }
                    else if (timeClockEventModelView.DoesEventOccurOnDate(startDate.Value))
                    {
                        if (timeClockEventModelView.IsRecurring)
                        {
                            background = TimeClockEventOccurenceViewModel.RepeatEventBackground;
                        }
                        else
                        {
                            background = TimeClockEventOccurenceViewModel.NonRepeatEventBackground;
                        }
                    }
                }
            }
            
            return background;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
