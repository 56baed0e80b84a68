/*
 * Turns each AvailableOption domain object into one AvailableOptionData record. No write filter is
 * overridden, so the base class alone decides which options are written.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class AvailableOptionDataProvider : DataProviderBase
    {
        public AvailableOptionDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.AvailableOption;
            }
        }

        /// <summary>
        /// Builds a new one-element list on every call. The domain object is passed on uncast.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        { 
           IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new AvailableOptionData(domainObject)
            };
            
            return listDataObjects;            
        }
    }
}
