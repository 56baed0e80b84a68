/*
 * Expands one ramp point into start, mid and stop steps for day-night curves, returning three
 * offsets and three time settings. Day mode works around sunrise with gaps of 37 from mid to stop
 * and 60 from start to stop; night mode works around sunset with 23 and 60. The branch depends on
 * whether the given point is fixed, before, at or after the event. When the steps cross the event,
 * the mid or stop step flips to the other side of it.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// An extension class to provide calcualtions of time for day night natural show 
    /// </summary>
    public static class DayNightModeTimeCalculator
    {
        /// <summary>
        /// Ramp up mid to step stop time calculator constant
        /// </summary>
        private const int RAMPUP_MID_STOP_OFFSET = 37;

        /// <summary>
        /// Ramp up start to mid step time calculator constant
        /// </summary>
        private const int RAMPUP_START_MID_OFFSET = 23; // derived from 60-37
        /// <summary>
        /// Ramp up start to step stop time calculator constant
        /// </summary>
        private const int RAMPUP_START_STOP_OFFSET = 60;
        /// <summary>
        /// Ramp down mid to step stop time calculator constant
        /// </summary>
        private const int RAMPDOWN_MID_STOP_OFFSET = 23;
        /// <summary>
        /// Ramp down start to mid step time calculator constant
        /// </summary>
        private const int RAMPDOWN_START_MID_OFFSET = 37; // derived from 60-23
        /// <summary>
        /// Ramp down start to step stop time calculator constant
        /// </summary>
        private const int RAMPDOWN_START_STOP_OFFSET = 60;

        /// <summary>
        /// Calculates step times for day night natural show
        /// </summary>
        /// <param name="offset">The offset from <see paramref="timeSetting"/></param>
        /// <param name="timeSetting">The current time setting</param>
        /// <param name="isDayMode">Indicates whether the calculations is done for day true, false fo night</param>
        /// <returns>A value tuple evaluated for daylight and nightlight steps individually </returns>
        public static (int, int, int, BelridorTime, BelridorTime, BelridorTime) CalculateDayOrNightStepTimes(int offset, BelridorTime timeSetting, bool isDayMode)
        {
            // Day mode uses a mid gap of 37, a full span of 60 and a remainder of 23; night mode
            // uses 23, 60 and 37.
            var rampUpMidStopOffset = isDayMode ? RAMPUP_MID_STOP_OFFSET : RAMPDOWN_MID_STOP_OFFSET;
            var rampUpStartStopOffset = isDayMode ? RAMPUP_START_STOP_OFFSET : RAMPDOWN_START_STOP_OFFSET;
            var rampDownStartMidOffset = isDayMode ? RAMPDOWN_MID_STOP_OFFSET : RAMPUP_MID_STOP_OFFSET;
            var beforeEventForDayOrNight = isDayMode ? BelridorTime.BeforeSunrise : BelridorTime.BeforeSunset;
            var eventForDayOrNight = isDayMode ? BelridorTime.AtSunrise : BelridorTime.AtSunset;
            var afterEventForDayOrNight = isDayMode ? BelridorTime.AfterSunrise : BelridorTime.AfterSunset;

            int rampUpStartOffset, rampUpMidOffset, rampUpStopOffset;
            BelridorTime rampUpMidStep, rampUpStartStep, rampUpStopStep;
            if (timeSetting == BelridorTime.FixedTime)
            {
                // Fixed times subtract the gaps: in day mode, offset 400 gives start 400, mid 363
                // and stop 340.
                rampUpStartOffset = offset;
                rampUpMidOffset = offset - rampUpMidStopOffset;
                rampUpStopOffset = offset - rampUpStartStopOffset;
                rampUpMidStep = rampUpStartStep = rampUpStopStep = timeSetting;
            }
            else if (timeSetting == beforeEventForDayOrNight)
            {
                // Example: offset 30 before sunrise gives 30, 67 and 90, all BeforeSunrise.
                rampUpStartOffset = offset;
                rampUpMidOffset = offset + rampUpMidStopOffset;
                rampUpStopOffset = offset + rampUpStartStopOffset;
                rampUpMidStep = rampUpStartStep = rampUpStopStep = timeSetting;
            }
            else if (timeSetting == eventForDayOrNight)
            {
                // Starting at the event puts mid and stop 37 and 60 before it in day mode.
                rampUpStartOffset = 0;
                rampUpMidOffset = rampUpMidStopOffset;
                rampUpStopOffset = rampUpStartStopOffset;
                rampUpStartStep = eventForDayOrNight; rampUpMidStep = beforeEventForDayOrNight; rampUpStopStep = beforeEventForDayOrNight;
            }
            else
            {
                // Every setting not matched above lands here and is treated as after the event;
                // the start keeps the given offset and setting.
                rampUpStartOffset = offset;
                rampUpStartStep = rampUpStopStep = timeSetting;
                if (offset > rampUpStartStopOffset)
                {
                    // Example: offset 90 after sunrise gives mid 53 and stop 30, both still
                    // AfterSunrise.
                    rampUpMidOffset = offset - rampUpMidStopOffset;
                    rampUpStopOffset = offset - rampUpStartStopOffset;
                    rampUpMidStep = timeSetting;
                }
                else if (offset == rampUpStartStopOffset)
                {
                    // Offset exactly 60 puts the stop on the event itself: mid 23 AfterSunrise,
                    // stop 0 AtSunrise.
                    rampUpMidOffset = offset - rampUpMidStopOffset;
                    rampUpStopOffset = 0;
                    rampUpMidStep = afterEventForDayOrNight; rampUpStopStep = eventForDayOrNight;
                }
                else if (offset > rampUpMidStopOffset)
                {
                    // Between 37 and 60 the stop crosses the event: offset 45 gives mid 8
                    // AfterSunrise and stop 15 BeforeSunrise.
                    rampUpMidOffset = offset - rampUpMidStopOffset;
                    rampUpStopOffset = rampUpStartStopOffset - offset;
                    rampUpMidStep = afterEventForDayOrNight; rampUpStopStep = beforeEventForDayOrNight;
                }
                else if (offset == rampUpMidStopOffset)
                {
                    rampUpMidOffset = 0;
                    // Offset exactly 37 puts the mid on the event and the stop 23 before it, the
                    // rest of the 60 span; in night mode the values are 23 and 37.
                    rampUpStopOffset = rampDownStartMidOffset;
                    rampUpMidStep = eventForDayOrNight; rampUpStopStep = beforeEventForDayOrNight;
                }
                else
                {
                    // Below the mid gap both steps cross the event: offset 30 gives mid 7 and stop
                    // 30, both BeforeSunrise.
                    rampUpMidOffset = rampUpMidStopOffset - offset;
                    rampUpStopOffset = rampUpStartStopOffset - offset;
                    rampUpMidStep = rampUpStopStep = beforeEventForDayOrNight;
                }
            }

            // The tuple holds start, mid and stop offsets, then the matching start, mid and stop
            // settings.
            return (rampUpStartOffset, rampUpMidOffset, rampUpStopOffset, rampUpStartStep, rampUpMidStep, rampUpStopStep);
        }

        /// <summary>
        /// Minimum allowed time difference between two consecutive settings
        /// </summary>
        public const int MinAllowableTimeStepDifference = 2;

        /// <summary>
        /// The minimum allowable fixed styled offset
        /// </summary>
        public const int MinFixedTimeOffset = RAMPUP_START_STOP_OFFSET;
    }
}
