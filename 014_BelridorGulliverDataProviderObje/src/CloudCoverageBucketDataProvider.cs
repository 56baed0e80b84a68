/*
 * Turns each CloudCoverageBucket domain object into one CloudCoverageBucketData record. No write
 * filter is overridden, so the base class decides which buckets are written.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class CloudCoverageBucketDataProvider : DataProviderBase
    {
        public CloudCoverageBucketDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.CloudCoverageBucket;
            }
        }

        /// <summary>
        /// Returns a freshly built one-element list directly, without a local variable.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new CloudCoverageBucketData(domainObject)
            };
        }
    }
}
