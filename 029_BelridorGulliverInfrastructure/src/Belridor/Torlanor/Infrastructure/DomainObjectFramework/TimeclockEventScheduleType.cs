namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
    /// This enum maps the Object type of an event
    /// </summary>
    public enum TimeclockEventScheduleType
    {
        /// <summary>
        /// Specifies a ByDay
        /// </summary>
        ByDay = 0,

        /// <summary>
        /// Specifies a ByDate
        /// </summary>
        ByDate = 1,

        /// <summary>
        /// Specifies every day (the default schedule of a new time clock event)
        /// </summary>
        AllDays = 2,
        // members named by 007, written here; numbers not in the first commit
        Weekday = 3,
        RecurringDaySchedule = 4,
        DateRange = 5,
        ScheduleByDay = 6,
        ScheduleByDate = 7,
        Normal = 8,
        // members named by 047, written here; numbers not in the first commit
        OverrideEventsType = 9,
        WeeklyDayType = 10
    }
}
