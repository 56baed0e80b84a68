/*
 * Turns each ALDSensor domain object into exactly one AldAlgoData record, with no write filter of
 * its own.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class AldAlgoDataProvider : DataProviderBase
    {
        public AldAlgoDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.ALDSensor;
            }
        }

        /// <summary>
        /// Returns the new list directly rather than through a local. The effect is the same
        /// one-element list that the sibling providers build, and it is freshly built on every
        /// call.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>()
            {
                new AldAlgoData(domainObject)
            };
        }
    }
}
