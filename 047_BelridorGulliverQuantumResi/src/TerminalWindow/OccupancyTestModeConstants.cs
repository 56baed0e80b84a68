using System;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    /// <summary>
    /// Static class for occupancy test mode constants
    /// </summary>
    public static class OccupancyTestModeConstants
    {
        /// <summary>
        /// Default Timout time
        /// </summary>
        public static TimeSpan DefaultTestTimeoutTime => new TimeSpan(hours: 0, minutes: 15, seconds: 0);

        /// <summary>
        /// Minumum timeout time
        /// </summary>
        public static TimeSpan MinTestTimeoutTime => new TimeSpan(hours: 0, minutes: 1, seconds: 0);

        /// <summary>
        /// Max timout time
        /// </summary>
        public static TimeSpan MaxTestTimeoutTime => new TimeSpan(hours: 4, minutes: 0, seconds: 0);

        /// <summary>
        /// Default occupancy timeout time for programming mode
        /// </summary>
        public static TimeSpan DefaultOccTimeoutTimeForProgrammingMode => new TimeSpan(hours: 0, minutes: 0, seconds: 20);

        /// <summary>
        /// Default occupancy timeout time for Coverage mode
        /// </summary>
        public static TimeSpan DefaultOccTimeoutTimeForCoverageMode => new TimeSpan(hours: 0, minutes: 0, seconds: 5);

        /// <summary>
        /// Minimum occupancy timeout time
        /// </summary>
        public static TimeSpan MinOccupancyTimeoutTime => new TimeSpan(hours: 0, minutes: 0, seconds: 1);

        /// <summary>
        /// Maximum occupancy  timeout time
        /// </summary>
        public static TimeSpan MaxOccupancyTimeoutTime => new TimeSpan(hours: 1, minutes: 0, seconds: 0);
    }
}
