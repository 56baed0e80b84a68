/*
 * Turns each CloudCoverageManager domain object into one CloudCoverageManagerData record. No write
 * filter is overridden, so the base class decides which objects are written.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class CloudCoverageManagerDataProvider : DataProviderBase
    {
        public CloudCoverageManagerDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.CloudCoverageManager;
            }
        }

        /// <summary>
        /// Returns a freshly built one-element list directly, without a local variable.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new CloudCoverageManagerData(domainObject)
            };
        }
    }
}
