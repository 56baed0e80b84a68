/*
 * Exposes a rentable space's programming criteria as mostly nullable fields. The time-of-day and
 * date-range values and the automation flag are read straight from the criteria. The room action,
 * rented-space state, access type and two guest-state flags come from a programming type looked up
 * through the criteria's guest presence detection type.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
#nullable enable
namespace Belridor.Gulliver.DataProviderObjects
{
    public class RentableSpaceProgrammingCriteriaData: DataObjectBase
    {
        private readonly RentableSpaceProgrammingCriteria rentableSpaceProgrammingCriteria;
        public RentableSpaceProgrammingCriteriaData(IDomainObject domainObject): base(domainObject)
        {
            rentableSpaceProgrammingCriteria = domainObject as RentableSpaceProgrammingCriteria;
        }

        /// <summary>
        /// Evaluated anew on each access by fetching the programming type by the ID of
        /// GuestPresenceDetectionProgrammingType, so each of the five derived getters does its own
        /// Fetch and follows the current detection type.
        /// </summary>
        private RentableSpaceProgrammingType RentableSpaceProgrammingTypeForCriteria => RentableSpaceProgrammingType.Fetch(rentableSpaceProgrammingCriteria.GuestPresenceDetectionProgrammingType.ID);

        public string ExtendedObjectID { get => rentableSpaceProgrammingCriteria.Xid; }

        /// <summary>
        /// The cast narrows the programming type's value to a nullable byte; RentedSpaceState and
        /// AccessType follow the same pattern.
        /// </summary>
        public byte? RoomProgrammingAction { get => (byte?)RentableSpaceProgrammingTypeForCriteria.RoomProgrammingAction; }

        public byte? RentedSpaceState { get => (byte?)RentableSpaceProgrammingTypeForCriteria.RentedSpaceState; }

        public bool? IsAutomationEnabled { get => rentableSpaceProgrammingCriteria.IsAutomationEnabled; }

        public bool? InitialGuestEntryPending { get => RentableSpaceProgrammingTypeForCriteria.InitialGuestEntryPending; }
        
        public bool? IsTurnDownServiceActivated { get => RentableSpaceProgrammingTypeForCriteria.IsTurnDownServiceActivated; }

        public int? TimeOfDayStartTime { get => rentableSpaceProgrammingCriteria.TimeOfDayStartTime; }

        public int? TimeOfDayStartOffset { get => rentableSpaceProgrammingCriteria.TimeOfDayStartOffset; }

        public int? TimeOfDayEndTime { get => rentableSpaceProgrammingCriteria.TimeOfDayEndTime; }

        public int? TimeOfDayEndOffset { get =>  rentableSpaceProgrammingCriteria.TimeOfDayEndOffset; }

        public int? StartMonthOfYear { get => rentableSpaceProgrammingCriteria.StartMonthOfYear; }

        public int? StartDayOfMonth { get => rentableSpaceProgrammingCriteria.StartDayOfMonth; }

        public int? EndMonthOfYear { get => rentableSpaceProgrammingCriteria.EndMonthOfYear; }

        public int? EndDayOfMonth { get => rentableSpaceProgrammingCriteria.EndDayOfMonth; }

        public byte? AccessType { get => (byte?)RentableSpaceProgrammingTypeForCriteria.AccessType; }

        /// <summary>
        /// Explicit cast of ProgrammingModelID to a plain long, the only ID-style field here that
        /// is not nullable.
        /// </summary>
        public long RefProgrammingModelID { get => (long)rentableSpaceProgrammingCriteria.ProgrammingModelID; }
    }
}
