/*
 * Turns each Backlight domain object into one BacklightData record. No write filter is overridden,
 * so the base class alone decides which objects are written.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class BacklightDataProvider : DataProviderBase
    {
        public BacklightDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.BacklightComponent;
            }
        }

        /// <summary>
        /// Builds a new one-element list per call and passes the domain object on uncast.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new BacklightData(domainObject)
            };

            return listDataObjects;
        }
    }
}
