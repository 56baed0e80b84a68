/*
 * Produces one TimeClockEventModeAssociationData record for each association between a time clock
 * event and a mode, with SourceDomainObjectType naming that association kind.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class TimeClockEventModeAssociationDataProvider : DataProviderBase
    {
        public TimeClockEventModeAssociationDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.TimeClockEventModeAssociation; }
        }

        /// <summary>
        /// Each association maps to exactly one record, with none filtered.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new TimeClockEventModeAssociationData(domainObject) };
        }
    }
}
