/*
 * Exposes one link between a time clock and an object it controls. The object's ID and object type
 * both come from the same AssignableObjectAssignedTo through base helpers; the control type and
 * assignment command group are sent as numbers.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    public class TimeClockAssignableObjectAssociationData : DataObjectBase
    {
        private DomainObjects.TimeclockAssignableObjectAssociation timeClockAssignableObjectAssociation;

        public TimeClockAssignableObjectAssociationData(Infrastructure.DomainObjectFramework.IDomainObject domainObject) : base(domainObject)
        {
            timeClockAssignableObjectAssociation = domainObject as DomainObjects.TimeclockAssignableObjectAssociation;
        }

        public long AssignableObjectAssignedToID => GetDefaultID(timeClockAssignableObjectAssociation.AssignableObjectAssignedTo);

        public long ControlType => (int)timeClockAssignableObjectAssociation.ControlType;

        public long AssignableObjectType => GetDefaultObjectType(timeClockAssignableObjectAssociation.AssignableObjectAssignedTo);

        /// <summary>
        /// The command group goes through uint and the control type through int, so only the
        /// command group is always non-negative.
        /// </summary>
        public long AssignmentCommandGroup => (uint)timeClockAssignableObjectAssociation.AssignmentCommandGroup;

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    timeClockAssignableObjectAssociation = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
