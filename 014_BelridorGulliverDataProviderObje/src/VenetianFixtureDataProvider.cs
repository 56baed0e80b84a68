/*
 * Serves venetian fixture objects: SourceDomainObjectType names that kind, and GetDataObjects
 * wraps each fixture it receives in a single VenetianFixtureData record.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class VenetianFixtureDataProvider : DataProviderBase 
    {
        public VenetianFixtureDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.VenetianBlindFixture; }
        }

        /// <summary>
        /// Always one record per fixture, with no filtering here.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> {new VenetianFixtureData(domainObject)};
        }
    }
}
