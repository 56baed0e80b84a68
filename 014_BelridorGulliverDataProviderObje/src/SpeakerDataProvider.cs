/*
 * Wraps each speaker domain object in one SpeakerData record; SourceDomainObjectType names the
 * speaker kind that this provider is tied to.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SpeakerDataProvider : DataProviderBase
    {
        public SpeakerDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.Speaker; }
        }

        /// <summary>
        /// Exactly one record per speaker, with no filtering applied.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new SpeakerData(domainObject) };
        }
    }

}
