/*
 * Picks the border brush for a calendar day: the active border when the day is in the shown month
 * and appears in the selected-date list at values[0], otherwise the theme's default border.
 */
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DateColourConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BrushConverter brushConverter = new BrushConverter();

            Brush calendarDateBorderBrush = Application.Current.FindResource("CalendarDateBorderBrush") as SolidColorBrush;
            
            List<DateTime> selectedDates = values[0] as List<DateTime>;
            DateTime? day = values[1] as DateTime?;
            bool hasOtherMonthClass = (bool)values[2];

            // Contains compares full DateTime values, so a selected date carrying a time of day
            // will not match a midnight calendar day. A day flagged as belonging to another month
            // always keeps the default border, even when it is selected.
            if (day.HasValue && !hasOtherMonthClass && selectedDates != null && day.HasValue && selectedDates.Contains(day.Value)) //InMonthActiveDates colour
            {
                calendarDateBorderBrush = Application.Current.FindResource("CalendarDateActiveBorderBrush") as SolidColorBrush;
            }

            return calendarDateBorderBrush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
