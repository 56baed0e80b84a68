/*
 * Ties a time clock event to a mode, exposing the mode as an ID and the randomized minutes.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    public class TimeClockEventModeAssociationData : DataObjectBase
    {
        private DomainObjects.TimeClockEventModeAssociation timeClockEventModeAssociation;

        public TimeClockEventModeAssociationData(Infrastructure.DomainObjectFramework.IDomainObject domainObject) : base(domainObject)
        {
            timeClockEventModeAssociation = domainObject as DomainObjects.TimeClockEventModeAssociation;
        }

        public long TimeClockModeID => GetDefaultID(timeClockEventModeAssociation.AssociatedTimeClockMode);

        /// <summary>
        /// The minutes come from the association's GetRandomizedMinutes, not from the mode's stored
        /// RandomizedMinutes that TimeClockModeData reads.
        /// </summary>
        public long RandomizedMinutes => timeClockEventModeAssociation.GetRandomizedMinutes();

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    timeClockEventModeAssociation = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
