/*
 * Reads ConditionalState domain objects, whose name differs from the provider's, and turns each
 * into one ConditionalStatesData record. No write filter of its own is applied.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ConditionalStatesDataProvider : DataProviderBase
    {
        public ConditionalStatesDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.ConditionalState;
            }
        }

        /// <summary>
        /// Builds a new one-element list per call and passes the domain object on uncast.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new ConditionalStatesData(domainObject)
            };

            return listDataObjects;
        }
    }
}
