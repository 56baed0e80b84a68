/*
 * Written for the build: VacationModeTimeClockEventsAlgorithm tells a sunrise or sunset time-clock event from a
 * fixed time through this table, which the first commit declares nowhere. A time of day at sunrise or sunset
 * holds the astronomic event's code, as DomainUtilityFunctions reads it, so each member is 029's
 * AstronomicEventType value of the same event.
 */
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;

namespace Belridor.Gulliver.DomainObjects
{
    public enum AstronomicalTimeclockEventTime : uint
    {
        SunRise = (uint)AstronomicEventType.Sunrise,
        SunSet = (uint)AstronomicEventType.Sunset,
    }
}
