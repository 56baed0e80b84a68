/*
 * The two time-of-day values that stand for sunrise and sunset in a timeclock event, which
 * AstronomicUtilities.GetAstronomicTimeText compares against: the first commit names
 * AstronomicalTime.Sunrise and .Sunset but holds no declaration. The values are the ones the other
 * parts give the same two events (2000 and 2001, beyond the 1,440 minutes of a day).
 */
namespace Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities
{
    public static class AstronomicalTime
    {
        public const uint Sunrise = 2000;
        public const uint Sunset = 2001;
    }
}
