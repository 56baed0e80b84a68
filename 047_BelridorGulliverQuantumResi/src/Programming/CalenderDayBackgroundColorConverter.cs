/*
 * Chooses the background brush for one calendar day cell from a three-value multi-binding: the
 * time clock model view, the day, and a flag marking days outside the shown month. Days with no
 * events, and days from other months, keep the theme brush; in-month days with events turn green,
 * with a separate shade when any event repeats.
 */
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class CalenderDayBackgroundColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The resource brush is the default, so it is returned unchanged whenever neither
            // event branch below replaces it.
            Brush backgroundColor = Application.Current.FindResource("CalenderDayBackgroundBrush") as SolidColorBrush;

            TimeClockModelView timeClockModelView = values[0] as TimeClockModelView;
            DateTime? calendarDay = values[1] as DateTime?;
            bool hasOtherMonthClass = !(values[2] is bool) || (bool)values[2];

            if (!hasOtherMonthClass && timeClockModelView != null && calendarDay.HasValue)
            {
                // Only by-date events are checked here; weekly events do not change the
                // background.
                List<TimeClockEventModelView> events = timeClockModelView.GetByDateEventsOnADate(calendarDay.Value);
                
                if (events.Count > 0)
                {
                    // One recurring event is enough to pick the recurring colour, even if the day
                    // also holds one-off events.
                    if (events.Any(x => x.IsRecurring))
                    {
                        backgroundColor = Brushes.MediumAquamarine;
                    }
                    else
                    {
                        backgroundColor = Brushes.LightGreen;
                    }
                }
            }

            return backgroundColor;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
