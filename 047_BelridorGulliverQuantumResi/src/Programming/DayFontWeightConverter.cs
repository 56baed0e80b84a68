/*
 * Sets a calendar day's font weight from the time clock model view, the day, and the other-month
 * flag in the multi-binding. An in-month day with no by-date and no weekly events is drawn normal.
 * Every other day stays bold, and that includes all days from other months.
 */
using Belridor.Gulliver.ModelViews;
using System;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DayFontWeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            FontWeight fontWeight = FontWeights.Bold;

            TimeClockModelView timeClockModelView = values[0] as TimeClockModelView;
            DateTime? calendarDay = values[1] as DateTime?;
            bool hasOtherMonthClass = (bool)values[2];

            // Because && short-circuits, the event lookups run only for in-month days. The weekly
            // lookup runs only when the by-date list is empty.
            if (!hasOtherMonthClass && timeClockModelView.GetByDateEventsOnADate(calendarDay.Value).Count == 0 && timeClockModelView.GetWeeklyEventsOnADate(calendarDay.Value).Count == 0)
            {
                fontWeight = FontWeights.Normal;
            }

            return fontWeight;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object par5ameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
