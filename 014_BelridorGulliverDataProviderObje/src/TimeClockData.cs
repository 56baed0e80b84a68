/*
 * Exposes one time clock's settings: its integration and BACnet IDs, day start time, default mode
 * as an ID, boolean options as 1 or 0 through Convert.ToUInt32, and its state and type enums as
 * numbers. The Guid passes through unchanged.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    using System;

    public class TimeClockData : DataObjectBase
    {
        private DomainObjects.TimeClock timeClock;

        public TimeClockData(Infrastructure.DomainObjectFramework.IDomainObject domainObject) : base(domainObject)
        {
            timeClock = domainObject as DomainObjects.TimeClock;
        }

        /// <summary>
        /// Unlike the switch leg's integration ID, this one is not nullable.
        /// </summary>
        public long IntegrationID => GetDefaultValue(timeClock.IntegrationId);

        public long DayStartTime => timeClock.DayStartTime;

        public long CatchUpOnPowerUp => Convert.ToUInt32(timeClock.CatchUpOnPowerUp);

        public long UseAdvancedDefaultSchedule => Convert.ToUInt32(timeClock.UseAdvancedDefaultSchedule);

        public long BACNetId => GetDefaultValue(timeClock.BACNetId);

        public long DefaultTimeClockModeId => GetDefaultID(timeClock.DefaultTimeClockMode);

        public long IsSystemTimeClock => Convert.ToUInt32(timeClock.IsSystemTimeclock);

        /// <summary>
        /// DefaultInitialState goes through uint and TimeClockType through int before widening to
        /// long.
        /// </summary>
        public long DefaultInitialState => (uint)timeClock.DefaultInitialState;

        public Guid Guid => timeClock.Guid;
        public long TimeClockType => (int)timeClock.TimeClockType;

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    timeClock = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
