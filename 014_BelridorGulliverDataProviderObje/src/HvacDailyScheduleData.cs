/*
 * Exposes an HVAC daily schedule as processor numbers: two component numbers, the communications
 * master's ID, one 0/1 flag per weekday and an enabled flag. The weekday flags all test the same
 * DaysAssignedTo flags value, so a schedule assigned to Monday and Friday gives AssignedToMonday =
 * 1, AssignedToFriday = 1 and 0 for the other five days.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class HvacDailyScheduleData : DataObjectBase
    {
        private HvacDailySchedule hvacDailySchedule;

        public HvacDailyScheduleData(IDomainObject domainObject) : base(domainObject)
        {
            this.hvacDailySchedule = domainObject as HvacDailySchedule;
        }

        public long DeviceComponentNumber => this.hvacDailySchedule.CalculateComponentNumber();

        public long CommMasterComponentNumber => this.hvacDailySchedule.CalculateComponentNumberInCommunicationsMaster();

        public long CommMasterDeviceID => this.GetDefaultID(this.hvacDailySchedule.CommunicationsMasterDevice);

        public long AssignedToSunday => Convert.ToUInt32((this.hvacDailySchedule.DaysAssignedTo).HasFlag(DayOfWeekTypes.Sunday));

        public long AssignedToMonday => Convert.ToUInt32((this.hvacDailySchedule.DaysAssignedTo).HasFlag(DayOfWeekTypes.Monday));

        public long AssignedToTuesday => Convert.ToUInt32((this.hvacDailySchedule.DaysAssignedTo).HasFlag(DayOfWeekTypes.Tuesday));

        public long AssignedToWednesday => Convert.ToUInt32((this.hvacDailySchedule.DaysAssignedTo).HasFlag(DayOfWeekTypes.Wednesday));

        public long AssignedToThursday => Convert.ToUInt32((this.hvacDailySchedule.DaysAssignedTo).HasFlag(DayOfWeekTypes.Thursday));

        public long AssignedToFriday => Convert.ToUInt32((this.hvacDailySchedule.DaysAssignedTo).HasFlag(DayOfWeekTypes.Friday));

        public long AssignedToSaturday => Convert.ToUInt32((this.hvacDailySchedule.DaysAssignedTo).HasFlag(DayOfWeekTypes.Saturday));

        public long ScheduleEnabled => Convert.ToUInt32(this.hvacDailySchedule.ScheduleEnabled);

        protected override void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    this.hvacDailySchedule = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
