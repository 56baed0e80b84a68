/*
 * Turns a weekday index into that day's name in the current culture for calendar headers, or
 * passes a string through unchanged. The names come from a Gregorian date format: the culture's
 * own format if it already uses the Gregorian calendar, otherwise a copy switched to one of its
 * optional Gregorian calendars, otherwise the invariant culture's format. The converter is
 * one-way.
 */
using System;
using System.Linq;
using System.Globalization;

using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming;
/// <summary>
/// Converter class to convert the day of week into a format that is understood by the loaded Culture.
/// The converter uses the current date formatting for the DayNames to get the day name based on the index provided.
/// </summary>
[ValueConversion(typeof(string), typeof(string))]
public class CalendarDayNameConverter : IValueConverter
{
    /// <summary>
    /// Convert the value passed to a string based on the loaded culture of the thread
    /// </summary>
    /// <param name="value">value to be converted.This value can be an integer or a string</param>
    /// <param name="targetType">targetType</param>
    /// <param name="parameter">parameter</param>
    /// <param name="culture">culture</param>
    /// <returns>
    /// Name of the day in the loaded culture
    /// </returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Today's culture's Date format needs to be taken. This is done because, when I change the culture in a sub main 
        // the current culture, if not assigned to the thread and always refered to through the DateTime.CultureInfo
        DateTimeFormatInfo currentDateFormat = GetCurrentDateFormat();
        String day = null;
        // DayNames is indexed from Sunday at 0, so a value of 3 yields the culture's name for
        // Wednesday.
        var daysInWeek = currentDateFormat.DayNames;
        int v;
        string s;

        // If the value passed is the index of the day then retrieve the name of the day from the array
        if ((value is int) && ((int)value < daysInWeek.Length))
        {
            v = ((int)value);
            day = daysInWeek[v];
        }
        else if ((s = (value as String)) != null)
        {
            // If a string is passed then return back the value as is
            day = s;
        }

        // Any other input, such as an int at or beyond the array length, a DateTime or null,
        // yields null.
        return day;
    }

    object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Get the Date and Time format to be used depending on the Calendar used, without overriding the Calendar specified by the CultureInfo
    /// </summary>
    /// <returns></returns>
    private static DateTimeFormatInfo GetCurrentDateFormat()
    {
        // The current culture is read on each call, so a culture change shows up at the next
        // conversion.
        if (CultureInfo.CurrentCulture.Calendar is GregorianCalendar)
            return CultureInfo.CurrentCulture.DateTimeFormat;

        /*Looking for supported calendars*/
        foreach (Calendar calendar in CultureInfo.CurrentCulture.OptionalCalendars)
        {
            if (calendar is GregorianCalendar)
            {
                // A newly constructed CultureInfo gives a writable format object; the current
                // culture's format may be read-only and reject the Calendar assignment.
                DateTimeFormatInfo dtfi = new CultureInfo(CultureInfo.CurrentCulture.Name).DateTimeFormat;
                dtfi.Calendar = calendar;
                return dtfi;
            }
        }

        /*Fallback: Gregorian calendar - invariant format */
        DateTimeFormatInfo defaultDateTimeFormatInfo = new CultureInfo(CultureInfo.InvariantCulture.Name).DateTimeFormat;
        // The invariant culture accepts the Gregorian calendar, so this last fallback still yields
        // Gregorian day names.
        defaultDateTimeFormatInfo.Calendar = new GregorianCalendar();
        return defaultDateTimeFormatInfo;
    }
}
