/*
 * Converts between 12-hour picker choices and minute-of-day values, and turns a chosen BelridorTime
 * entry into a time code and a signed offset. SetTimeOfDay12HourFormat moves a stored minute value
 * by 720 when the AM/PM choice changes. It does this only when TimeClockEventType classes the
 * TimeType argument as TimeofDay. TimeAsAMPM and TimeOfDay work out a designator and a minute
 * value from an hour given in minutes plus a separate minute count. Every designator comparison
 * ignores case and uses the current culture's strings, so results follow the thread culture.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Globalization;
    using Belridor.Gulliver.InfoObjects;

    /// <summary>
    /// This class provides the methods to manipulate and calculate the time
    /// </summary>
    public static class TimeCalculatorUtility
    {
        /// <summary>
        /// 12-hour format value
        /// </summary>
        private const uint TwelveHourFormatValue = 720;

        /// <summary>
        /// Minutes in hour
        /// </summary>
        private const int HourInMinutes = 60;

        /// <summary>
        /// Start time for nlo(Non belridor event)
        /// </summary>
        private const int nloStartTime = 480;

        /// <summary>
        /// Method to set the Time in Seconds
        /// </summary>
        /// <param name="valueIn24HourFormat">Edited text</param>
        /// <param name="TimeType">Time Type of Timeclockevent</param>
        /// <param name="TimeOfDay">Actual timeOfDay</param>
        public static void SetTimeOfDay12HourFormat(string valueIn24HourFormat, uint TimeType, ref uint TimeOfDay)
        {
            //If AMDesignator then Time is default else set the Time for the PMDesignator
            if (TimeClockEventType(TimeType) == Belridor.Gulliver.InfoObjects.ReferenceInfo.TimeStandard.FixedTime)
            {
                // Only the PM designator counts as PM; any other text, AM or not, takes the AM
                // branch below.
                if (String.Compare(valueIn24HourFormat, CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator, true) == 0)
                {
                    if (TimeOfDay < TwelveHourFormatValue)
                    {
                        // Example: 570 with PM becomes 1290; a value already at or above 720 is
                        // left alone, so choosing PM twice does not add 720 again.
                        TimeOfDay += TwelveHourFormatValue;
                    }
                }
                //When am desinator is selected change the equivalent pm value to am value
                else
                    if (TimeOfDay >= TwelveHourFormatValue)
                {
                    // Example: 1290 with AM becomes 570; values below 720 are already AM and stay
                    // unchanged.
                    TimeOfDay -= 720;
                }
            }
        }

        /// <summary>
        /// Method to get the timelock event type
        /// </summary>
        /// <param name="timeofDay">Time</param>
        /// <returns>Time Clock type</returns>
        public static Belridor.Gulliver.InfoObjects.ReferenceInfo.TimeStandard TimeClockEventType(uint timeofDay)
        {
            Belridor.Gulliver.InfoObjects.ReferenceInfo.TimeStandard timeType = Belridor.Gulliver.InfoObjects.ReferenceInfo.TimeStandard.FixedTime;
            // Only these two codes, the same ones SetTimeClockEventTimeType writes into time,
            // count as BelridorTime; every other value, including any ordinary minute count, is
            // TimeofDay.
            if (timeofDay == 2000 || timeofDay == 2001)
            {
                timeType = Belridor.Gulliver.InfoObjects.ReferenceInfo.TimeStandard.Astronomic;
            }

            return timeType;
        }

        /// <summary>
        /// Method to covert BelridorTime to timeofday & offset
        /// </summary>
        /// <param name="belridorTime">BelridorTime object</param>
        /// <param name="time">referance timeofday</param>
        /// <param name="offSet">referance offset</param>
        public static void SetTimeClockEventTimeType(BelridorTime belridorTime, ref uint time, ref int offSet)
        {
            // Ids 1 to 3 use code 2000 and ids 4 to 6 use code 2001. Within each group the first
            // id forces the offset negative, the middle one clears it and the last forces it
            // positive. A nonzero offset keeps its size and only its sign is set, while a zero
            // offset becomes one hour. Any id outside 0 to 6 leaves both ref values untouched.
            switch (belridorTime.Id)
            {
                case 0:
                    // Id 0 takes the fixed nloStartTime and drops any offset.
                    time = nloStartTime;
                    offSet = 0;
                    break;
                case 1:
                    time = 2000;
                    // Example: offset 30 becomes -30, offset -45 stays -45, and offset 0 becomes
                    // -60.
                    offSet = offSet == 0 ? -HourInMinutes : -Math.Abs(offSet);
                    break;
                case 2:
                    time = 2000;
                    offSet = 0;
                    break;
                case 3:
                    time = 2000;
                    offSet = offSet == 0 ? HourInMinutes : Math.Abs(offSet);
                    break;
                case 4:
                    time = 2001;
                    offSet = offSet == 0 ? -HourInMinutes : -Math.Abs(offSet);
                    break;
                case 5:
                    time = 2001;
                    offSet = 0;
                    break;
                case 6:
                    time = 2001;
                    offSet = offSet == 0 ? HourInMinutes : Math.Abs(offSet);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This method returns the AM/PM designator for given TimeofDay
        /// </summary>
        /// <param name="Hoursvalueinminutes">TimeofDay value</param>
        /// <param name="AMPMDesignator">AM/PM value</param>
        /// <returns>AM/PM designator</returns>
        public static string TimeAsAMPM(int Hoursvalueinminutes, string AMPMDesignator)
        {
            // Starting from the caller's designator means values from 1 to 720 keep whatever
            // designator was passed in; only 0 and values above 720 override it.
            string value = AMPMDesignator;

            if (Hoursvalueinminutes == 0)
            {
                // Its Midnight
                value = CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator;
            }
            else if (Hoursvalueinminutes > 720)
            {
                // Time is greater than noon so PM
                value = CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator;
            }

            return value;
        }

        /// <summary>
        /// This method returns the actual TimeofDay for given hour value
        /// </summary>
        /// <param name="Hoursvalueinminutes">Hoursvalueinminutes</param>
        /// <param name="TimeMinutes">TimeMinutes</param>
        /// <param name="TimeAMPM">TimeAMPM</param>
        /// <returns>uint time</returns>
        public static uint TimeOfDay(int Hoursvalueinminutes, int TimeMinutes, string TimeAMPM)
        {
            uint timeofday = 0;

            // An hour value of 0 maps straight to 0. Hours above 720 are already afternoon and have
            // the minutes added: hours 780 with minutes 15 give 795.
            if (Hoursvalueinminutes == 0)
            {
                timeofday = 0; ////Midnight
            }
            else if (Hoursvalueinminutes > 720)
            {
                // After 12 noon
                timeofday = (uint)(TimeMinutes + Hoursvalueinminutes);
            }
            else if (Hoursvalueinminutes < 720)
            {
                int tempMinutes = TimeMinutes;
                // Below 720 the designator picks the base: hours 540 with minutes 30 give 1290
                // with PM and 570 otherwise.
                if (String.Compare(TimeAMPM, CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator, true) == 0)
                {
                    timeofday = TwelveHourFormatValue;
                }
                else
                {
                    timeofday = 0;
                }

                timeofday += (uint)(tempMinutes + Hoursvalueinminutes);
            }
            else if (String.Compare(TimeAMPM, CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator, true) == 0)
            {
                // Reached only when the hour value is exactly 720: AM yields just the minutes
                // (720, 5, AM gives 5), and anything else adds 720 (giving 725).
                timeofday = (uint)TimeMinutes;
            }
            else
            {
                // At Noon
                timeofday = (uint)(TimeMinutes + 720);
            }

            return timeofday;
        }
    }
}
