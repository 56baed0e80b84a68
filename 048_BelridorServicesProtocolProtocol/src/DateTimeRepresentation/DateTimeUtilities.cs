/*
 * Helpers that supply a year for dates given without one and turn colon-separated text into a
 * TimeSpan.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;

using System;
using System.Linq;

/// <summary>
/// Utilities to manipulate date times.
/// </summary>
public static class DateTimeUtilities
{
    public const int DefaultLeapYear = 4;
    public const int LeapMonth = 2;
    public const int LeapDay = 29;

    public static int GetDefaultValidYear(int month, int dayOfMonth)
    {
        var defaultDate = DateTime.MinValue;
        var defaultYear = defaultDate.Year;

        // Year 1, taken from DateTime.MinValue, is not a leap year, so February 29 gets year 4,
        // the first leap year DateTime can hold. Every other month and day returns 1.
        if (month.Equals(LeapMonth) && dayOfMonth.Equals(LeapDay))
        {
            defaultYear = DateTimeUtilities.DefaultLeapYear;
        }

        return defaultYear;
    }

    public static TimeSpan GetTimeSpanFromString(string timeSpan)
    {
        // One part is read as seconds, two parts as minutes:seconds, and three or more as
        // hours:minutes:seconds, with any parts after the third ignored.
        var timeComponents = timeSpan.Split(':');
        var numberOfComponents = timeComponents.Count();
        var sign = 1;
        var hours = 0;
        var minutes = 0;
        var seconds = 0;

        if (numberOfComponents >= 1)
        {
            // A negative first part makes the later parts negative too, so "-1:30" gives minutes
            // -1 and seconds -30, a span of -90 seconds. A first part of "-0" also makes the
            // later parts negative.
            if (timeComponents[0].TrimStart().StartsWith("-", StringComparison.Ordinal))
            {
                sign = -1;
            }

            switch (numberOfComponents)
            {
                case 1:
                    // int.Parse throws FormatException for an empty or non-numeric part, such as
                    // the day and fraction parts of "1.02:03:04".
                    seconds = int.Parse(timeComponents[0]);
                    break;

                case 2:
                    minutes = int.Parse(timeComponents[0]);
                    seconds = int.Parse(timeComponents[1]) * sign;
                    break;

                default:
                    hours = int.Parse(timeComponents[0]);
                    minutes = int.Parse(timeComponents[1]) * sign;
                    seconds = int.Parse(timeComponents[2]) * sign;
                    break;
            }
        }

        return new TimeSpan(hours, minutes, seconds);
    }
}
