/*
 * Turns each CyanMagentaYellowKeyColorTable domain object into one ColorTableKeyData record. No write filter is
 * overridden, so the base class alone decides which keys are written.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ColorTableKeyDataProvider : DataProviderBase
    {
        public ColorTableKeyDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.CyanMagentaYellowKeyColorTable;
            }
        }

        /// <summary>
        /// Builds a new one-element list per call and passes the domain object on uncast.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new ColorTableKeyData(domainObject)
            };

            return listDataObjects;
        }
    }
}
