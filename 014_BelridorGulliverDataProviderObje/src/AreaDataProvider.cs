/*
 * Turns each Area domain object into one AreaData record. No write filter is overridden, so the
 * base class alone decides which areas are written.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class AreaDataProvider : DataProviderBase
    {
        public AreaDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.Area;
            }
        }

        /// <summary>
        /// Builds a new one-element list on every call. The area is passed on as an IDomainObject
        /// without any cast or check.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        { 
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new AreaData(domainObject)
            };
            
            return listDataObjects;    
        }
    }
}
