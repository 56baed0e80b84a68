/*
 * Formats a schedule time as text for processor data, either as a clock time or as an offset from
 * sunrise or sunset.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using System.Text;

namespace Belridor.Gulliver.DataProviderObjects
{
    public static class DataObjectUtilities
    {
        public static string GetTimeString(int timeOffset, BelridorTime timeSetting)
        {
            if (timeSetting == BelridorTime.FixedTime)
            {
                var sb = new StringBuilder();
                // Fixed times treat the offset as minutes and print hours and minutes with two
                // digits each, so 90 gives 01:30.
                sb.Append((timeOffset / 60).ToString("00"));
                sb.Append(':');
                sb.Append((timeOffset % 60).ToString("00"));
                return sb.ToString();
            }
            // Otherwise the result is @, the event, a sign and a four-digit offset: offset 15
            // before sunrise gives @sunrise-0015. Any event type other than Sunrise is written as
            // sunset.
            var sbTime = new StringBuilder("@");
            sbTime.Append(timeSetting.AstronomicEventType == AstronomicEventType.Sunrise ? "sunrise" : "sunset");
            sbTime.Append(timeSetting.IsBeforeEvent() ? "-" : "+");
            sbTime.Append(timeOffset.ToString("0000"));
            return sbTime.ToString();
        }
    }
}
