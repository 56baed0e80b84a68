/*
 * Wraps each time clock event in one TimeClockEventData record, and as an INonTransferDataProvider
 * it also picks out cached events that GetNonTransferData hands back as domain objects rather than
 * records.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class TimeClockEventDataProvider : DataProviderBase, INonTransferDataProvider
	{
        public TimeClockEventDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
		{
		}

		public override ObjectType SourceDomainObjectType
		{
			get { return ObjectType.TimeClockEvent; }
		}

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new TimeClockEventData(domainObject) };
        }

        /// <summary>
        /// Works from the whole cache, not only the objects given to GetDataObjects, and passes the
        /// caller's systemIds on to GetNonLinkedDomainObjects for the final selection.
        /// </summary>
        public IEnumerable<IDomainObject> GetNonTransferData(IEnumerable<uint> systemIds)
        {
            // Keeps only events that are not deleted and whose parent time clock is not of type
            // Schedule; for example, an undeleted event under a Schedule clock is left out here.
            var allTimeClockEvents = GetAllDomainObjectsFromCache().OfType<TimeClockEvent>().Where(
                    domain => !domain.IsDeleted && !((domain.BelridorParent as TimeClock).TimeClockType == TimeClockType.Schedule));

            return GetNonLinkedDomainObjects(allTimeClockEvents, systemIds);
        }
    }

}
