/*
 * Exposes one weekly schedule for a time clock event: its start and end dates split into month,
 * day and year, and its week days as one number.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    using System;

    public class WeeklyEventScheduleData : DataObjectBase
    {
        private DomainObjects.TimeClockEventScheduleByDay timeClockEventScheduleByDay;

        public WeeklyEventScheduleData(Infrastructure.DomainObjectFramework.IDomainObject domainObject) : base(domainObject)
        {
            timeClockEventScheduleByDay = domainObject as DomainObjects.TimeClockEventScheduleByDay;
        }

        /// <summary>
        /// Each date is checked on its own. With no StartDate, all three start fields are 0, while
        /// the end fields may still carry a date.
        /// </summary>
        public long StartMonth => timeClockEventScheduleByDay.StartDate is null ? 0 : (long)timeClockEventScheduleByDay.StartDate.MonthOfYear;

        public long StartDayOfMonth => timeClockEventScheduleByDay.StartDate is null ? 0 : (uint)timeClockEventScheduleByDay.StartDate.DayOfMonth;

        /// <summary>
        /// Month and day are cast directly, but the year goes through the base GetDefaultValue.
        /// </summary>
        public long StartYear => timeClockEventScheduleByDay.StartDate is null ? 0 : GetDefaultValue(timeClockEventScheduleByDay.StartDate.Year);

        public long EndMonth => timeClockEventScheduleByDay.EndDate is null ? 0 : (long)timeClockEventScheduleByDay.EndDate.MonthOfYear;

        public long EndDayOfMonth => timeClockEventScheduleByDay.EndDate is null ? 0 : (uint)timeClockEventScheduleByDay.EndDate.DayOfMonth;

        public long EndYear => timeClockEventScheduleByDay.EndDate is null ? 0 : GetDefaultValue(timeClockEventScheduleByDay.EndDate.Year);

        /// <summary>
        /// Convert.ToUInt32 turns WeekDays into a single number.
        /// </summary>
        public long DaysOfWeek => Convert.ToUInt32(timeClockEventScheduleByDay.WeekDays);

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    timeClockEventScheduleByDay = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
