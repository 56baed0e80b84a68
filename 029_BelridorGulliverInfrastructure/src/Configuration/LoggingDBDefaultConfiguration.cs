/*
 * Holds fixed defaults for two vacation-mode settings of the configuration contract.
 */
namespace Belridor.Gulliver.Infrastructure.Configuration
{
    /// <summary>
    /// Holds only const members, which the compiler copies into each caller. The names and types
    /// match NumberOfGroupsForVacationMode and VacationModeTImeClockEventsInterval.
    /// </summary>
    internal struct LoggingDBDefaultConfiguration
    {
        /// <summary>
        /// Gets the number of groups for vacation mode.
        /// </summary>
        /// <value>The number of groups for vacation mode.</value>
        public const int NumberOfGroupsForVacationMode = 10;   

        /// <summary>
        /// Gets the vacation mode time clock events interval.
        /// </summary>
        /// <value>The vacation mode time clock events interval.</value>
        public const uint VacationModeTImeClockEventsInterval = 30;
    }
}
