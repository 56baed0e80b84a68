/*
 * Handles a time clock event schedule by date: it fetches its domain object as a by-date schedule,
 * reports the Dates schedule type, and always passes its own state validation.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using BelridorDomainObject = Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ProjectSyncManager
{
    public class TimeClockEventScheduleByDateMockObject : TimeClockEventScheduleMockObject
    {
        public TimeClockEventScheduleByDateMockObject(uint objectId, ObjectType objectType,
            uint parentId, ObjectType parentObjectType) :
            base(objectId, objectType, parentId, parentObjectType)
        {
        }

        /// <summary>
        /// Fetched as a by-date schedule, returned as the base schedule type.
        /// </summary>
        internal override BelridorDomainObject.TimeClockEventSchedule? UnderlyingDomainObject =>
            BelridorDomainObject.TimeClockEventScheduleByDate.Fetch(DomainObjectId);

        public override TimeclockEventScheduleType ScheduleType => TimeclockEventScheduleType.ByDate;

        /// <summary>
        /// No checks are made, so a by-date schedule is always valid here.
        /// </summary>
        internal override void ValidateState()
        {
            IsValid = true;
        }
    }
}
