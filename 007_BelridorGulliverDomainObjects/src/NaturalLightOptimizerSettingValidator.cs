/*
 * Checks proposed start/end times and offsets against the other stored side before they are
 * accepted. A value counts as astronomic only if it is 2000 or 2001; any other value is treated as
 * fixed clock minutes. Two fixed times must be strictly ordered. Two astronomic times are ordered
 * first by event code and then, for the same event, by signed offset. A mix of fixed and
 * astronomic values, or a null setting, is always accepted.
 */
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    public static class NaturalLightOptimizerSettingValidator
    {
        /// <summary>
        /// Pairs the proposed start with the stored end; the end-time check does the same with the
        /// stored start and the proposed end.
        /// </summary>
        internal static bool ValidateStartTime(NaturalLightOptimizerSetting naturalLightOptimizer, uint newValue)
        {
            bool isValid = true;
            if (naturalLightOptimizer != null)
            {
                uint startTime = System.Convert.ToUInt32(newValue);
                isValid = ValidateTimePrivate(naturalLightOptimizer, startTime, naturalLightOptimizer.EndTime);
            }
            return isValid; ;
        }

        internal static bool ValidateEndTime(NaturalLightOptimizerSetting naturalLightOptimizer, uint newValue)
        {
            bool isValid = true;
            if (naturalLightOptimizer != null)
            {
                uint endTime = System.Convert.ToUInt32(newValue);
                isValid = ValidateTimePrivate(naturalLightOptimizer, naturalLightOptimizer.StartTime, endTime);
            }
            return isValid;
        }

        /// <summary>
        /// Offset checks only apply when both stored times are astronomic; otherwise any offset
        /// passes.
        /// </summary>
        internal static bool ValidateStartTimeOffSet(NaturalLightOptimizerSetting naturalLightOptimizer, int newStartTimeOffSet)
        {
            bool isValid = true;
            if (naturalLightOptimizer != null)
            {
                isValid = ValidateTimeOffSetPrivate(naturalLightOptimizer, newStartTimeOffSet, naturalLightOptimizer.EndTimeOffSet);
            }
            return isValid;
        }

        internal static bool ValidateEndTimeOffSet(NaturalLightOptimizerSetting naturalLightOptimizer, int newEndTimeOffSet)
        {
            bool isValid = true;
            if (naturalLightOptimizer != null)
            {
                isValid = ValidateTimeOffSetPrivate(naturalLightOptimizer, naturalLightOptimizer.StartTimeOffSet, newEndTimeOffSet);
            }
            return isValid;
        }

        private static bool ValidateTimeOffSetPrivate(NaturalLightOptimizerSetting naturalLightOptimizer, int startTimeOffSet, int endTimeOffSet)
        {
            bool isValid = true;

            bool isStartTimeAstronomic = IsAstronomicTime(naturalLightOptimizer.StartTime);
            bool isEndTimeAstronomic = IsAstronomicTime(naturalLightOptimizer.EndTime);
            if (isStartTimeAstronomic && isEndTimeAstronomic)
            {
                isValid = IsStartTimeBeforeEndTime((Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType)naturalLightOptimizer.StartTime,
                                                    startTimeOffSet,
                                                    (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType)naturalLightOptimizer.EndTime,
                                                    endTimeOffSet);
            }
            return isValid;
        }

        private static bool ValidateTimePrivate(NaturalLightOptimizerSetting naturalLightOptimizer, uint startTime, uint endTime)
        {
            bool isValid = true;

            bool isStartTimeAstronomic = IsAstronomicTime(startTime);
            bool isEndTimeAstronomic = IsAstronomicTime(endTime);
            if(!isStartTimeAstronomic && !isEndTimeAstronomic)
            {
                // Strict comparison: a start equal to the end, for example 600 and 600, is
                // rejected.
                isValid = startTime < endTime;
            }
            else if (isStartTimeAstronomic && isEndTimeAstronomic)
            {
                isValid = IsStartTimeBeforeEndTime((Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType)startTime,
                                                    naturalLightOptimizer.StartTimeOffSet,
                                                    (Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType)endTime,
                                                    naturalLightOptimizer.EndTimeOffSet);
            }
            return isValid;
        }

        private static bool IsAstronomicTime(uint timeValue)
        {
            return (2000u == timeValue || 2001u == timeValue);
        }

        /// <summary>
        /// Different events are ordered by their numeric event code. For the same event the offsets
        /// decide: start -30 with end 15 is valid, but equal offsets are not.
        /// </summary>
        private static bool IsStartTimeBeforeEndTime(Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType startTime, int startTimeOffset, Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType endTime, int endTimeOffset)
        {
            if (startTime != endTime)
            {
                return startTime < endTime;
            }
            return startTimeOffset < endTimeOffset;
        }
    }
}
