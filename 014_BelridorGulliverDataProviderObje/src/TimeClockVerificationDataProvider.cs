/*
 * Wraps each time clock verification object in a single TimeClockVerificationData record, with
 * SourceDomainObjectType telling which kind of stored object this provider reads.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class TimeClockVerificationDataProvider : DataProviderBase
    {
        public TimeClockVerificationDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.TimeClockVerificationSettings; }
        }

        /// <summary>
        /// One record per verification object; nothing is skipped.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> {new TimeClockVerificationData(domainObject)};
        }
    }
}
