/*
 * Builds the short text shown in a calendar day cell from the detail view model's time clock and
 * the cell's date. A day with any weekly event gets one localized repeating-events line, followed
 * by up to two one-off event names and a localized count of the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Data;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Text;

namespace Belridor.Gulliver.QuantumResi.Programming;
public class CalendarEventsTextConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        CalendarDetailViewModel calendarDetailViewModel = values[0] as CalendarDetailViewModel;
        if (calendarDetailViewModel == null)
        {
            return string.Empty;
        }
        // values[1] is the cell's date; when it is not a DateTime, the text stays empty.
        DateTime? visibleInfoBarDateTime = values[1] as DateTime?;

        TimeClockModelView timeClock = calendarDetailViewModel.TimeClock;
        StringBuilder oneMonthViewText = new StringBuilder();

        if (visibleInfoBarDateTime.HasValue)
        {
            List<TimeClockEventModelView> timeClockEventsOnADate = timeClock.GetWeeklyEventsOnADate(visibleInfoBarDateTime.Value);
            List<TimeClockEventModelView> byDateEventsOnADate = timeClock.GetByDateEventsOnADate(visibleInfoBarDateTime.Value);

            if (timeClockEventsOnADate.Any())
            {
                // "Has Recurring Events"
                oneMonthViewText.AppendLine(VisualIdManager.GetManager().GetString(I18NStringKey.HasRepeatingEvent));
            }

            if (byDateEventsOnADate.Any())
            {
                for (int byDateEventIndex = 0; byDateEventIndex < byDateEventsOnADate.Count; byDateEventIndex++)
                {
                    // Example: with four by-date events, the first two names are shown, then the
                    // additional-count text with 2.
                    if (byDateEventIndex == 2)
                    {
                        //"+{0} Additional"
                        oneMonthViewText.Append(VisualIdManager.GetManager().GetString(I18NStringKey.AdditionalEventCount, byDateEventsOnADate.Count - 2));
                        break;
                    }
                    oneMonthViewText.AppendLine(byDateEventsOnADate[byDateEventIndex].Name);
                }
            }
        }

        // Trim removes the line break that AppendLine leaves after the last line.
        return oneMonthViewText.ToString().Trim();
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
