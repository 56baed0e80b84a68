/*
 * Turns each weekly event schedule object into a single WeeklyEventScheduleData record, while
 * SourceDomainObjectType identifies that schedule kind as this provider's source.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class WeeklyEventScheduleDataProvider : DataProviderBase
    {
        public WeeklyEventScheduleDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.WeeklyEventSchedule; }
        }

        /// <summary>
        /// One record per schedule; no events are filtered out here.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new WeeklyEventScheduleData(domainObject) };
        }
    }
}
