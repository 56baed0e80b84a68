/*
 * Written for the build: DomainUtilityFunctions splits a time of day in minutes into hours and minutes through
 * this table, which the first commit declares nowhere. MinutesPerHours is the number of minutes in an hour.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class SchedulingConstants
    {
        public const int MinutesPerHours = 60;
    }
}
