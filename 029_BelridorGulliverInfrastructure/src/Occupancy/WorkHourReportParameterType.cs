using System;

namespace Belridor.Gulliver.Infrastructure.Occupancy
{
    /// <summary>
    /// Enum for work hours reporting.
    /// </summary>
    [Flags]
    public enum WorkHourReportParameterType : byte
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
   
        /// <summary>
        /// Work Hour.
        /// </summary>
        WorkHour = 1,

        /// <summary>
        /// Non-WorkHour
        /// </summary>
        NonWorkHour = 2,
        // members named by 007, written here; numbers not in the first commit
        ByLightLevel = 4,
        WEEKDAYS_ONLY = 8
    }
}
