/*
 * Converts a time setting and an offset into a time in seconds. For the sun-relative settings the
 * time is measured from the project's day-only sunrise or sunset; for any other setting the offset
 * itself is the time.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    public static class TimeCalculator
    {
        // Written here from the time-gap rules, which compare times in seconds.
        public const int SecondsPerMinute = 60;
        public const int TwoMinutesGap = 2 * SecondsPerMinute;

        /// <summary>
        /// Calculate the Time value based on the time offset and setting.
        /// </summary>
        /// <param name="timeSettings"> Specify an option for the time setting. </param>
        /// <param name="timeOffset"> Specify the time offset.</param>
        /// <returns> The calculated time in seconds. </returns>
        public static int CalculateFixedTime(BelridorTime timeSettings, int timeOffset)
        {
            int time;
            // We should always calculate all equations with Day Time. The time setting logic should handle if existing natural shows
            // have a "Day Time Fixed Start/End" time that is different from the 'Day Time' setting.
            switch (timeSettings.Id)
            {
                // Minus and Plus cases subtract the offset from the sun time or add it: with a
                // sunrise of 21600 and an offset of 1800, Id_SunriseMinus gives 19800 and
                // Id_SunrisePlus gives 23400. The result is not wrapped or clamped.
                case BelridorTime.Id_SunriseMinus:
                    time = ProjectAstronomicProperties.Instance.GetSunriseTime(AstronomicDaysType.DayOnly) - timeOffset;
                    break;
                case BelridorTime.Id_SunrisePlus:
                    time = ProjectAstronomicProperties.Instance.GetSunriseTime(AstronomicDaysType.DayOnly) + timeOffset;
                    break;
                // The Suntime cases read GetSunsetTime.
                case BelridorTime.Id_SuntimeMinus:
                    time = ProjectAstronomicProperties.Instance.GetSunsetTime(AstronomicDaysType.DayOnly) - timeOffset;
                    break;
                case BelridorTime.Id_SuntimePlus:
                    time = ProjectAstronomicProperties.Instance.GetSunsetTime(AstronomicDaysType.DayOnly) + timeOffset;
                    break;
                // The plain Sunrise and Suntime settings ignore timeOffset.
                case BelridorTime.Id_Sunrise:
                    time = ProjectAstronomicProperties.Instance.GetSunriseTime(AstronomicDaysType.DayOnly);
                    break;
                case BelridorTime.Id_Suntime:
                    time = ProjectAstronomicProperties.Instance.GetSunsetTime(AstronomicDaysType.DayOnly);
                    break;
                // Any other setting treats timeOffset as the absolute time, so an offset of 43200
                // returns 43200.
                default:
                    time = timeOffset;
                    break;
            }
            return time;
        }
    }
}
