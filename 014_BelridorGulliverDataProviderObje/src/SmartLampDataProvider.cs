/*
 * Wraps each smart lamp domain object in one SmartLampData record; SourceDomainObjectType reports
 * the smart lamp kind so that this provider is matched with those objects.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SmartLampDataProvider : DataProviderBase
    {
        public SmartLampDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.SmartLamp; }
        }

        /// <summary>
        /// The list always has one entry, built straight from the object.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new SmartLampData(domainObject) };
        }
    }

}
