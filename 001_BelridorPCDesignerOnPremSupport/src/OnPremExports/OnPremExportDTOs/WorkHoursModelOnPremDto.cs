/*
 * Describes weekly work hours for the on-premises export as lists of minute ranges per weekday,
 * Monday to Friday only, and each day starts with one default range.
 */
using System.Collections.Generic;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs
{
    public class WorkHoursModelOnPremDto
    {
        private const double DefaultBeginMinutes = 420; // 7 AM in minutes
        private const double DefaultEndMinutes = 1140;  // 7 PM in minutes

        /// <summary>
        /// Each day's initializer builds a new list per instance, so editing one object's Monday
        /// never touches another's; the default range 420 to 1140 spans 720 minutes, twelve hours.
        /// </summary>
        public List<TimeRange> Monday { get; set; } = new()
        {
            new TimeRange { BeginMinutes = DefaultBeginMinutes, EndMinutes = DefaultEndMinutes }
        };

        public List<TimeRange> Tuesday { get; set; } = new()
        {
            new TimeRange { BeginMinutes = DefaultBeginMinutes, EndMinutes = DefaultEndMinutes }
        };

        public List<TimeRange> Wednesday { get; set; } = new()
        {
            new TimeRange { BeginMinutes = DefaultBeginMinutes, EndMinutes = DefaultEndMinutes }
        };

        public List<TimeRange> Thursday { get; set; } = new()
        {
            new TimeRange { BeginMinutes = DefaultBeginMinutes, EndMinutes = DefaultEndMinutes }
        };

        public List<TimeRange> Friday { get; set; } = new()
        {
            new TimeRange { BeginMinutes = DefaultBeginMinutes, EndMinutes = DefaultEndMinutes }
        };
    }

    /// <summary>
    /// Minutes count from midnight, as the defaults show: 420 / 60 = 7.
    /// </summary>
    public class TimeRange
    {
        public double BeginMinutes { get; set; }
        public double EndMinutes { get; set; }
    }
}
