/*
 * Writes each PhantomHvacZone object that passes the inherited check as one PhantomHvacZoneData
 * record, adding no filter of its own.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data for PhantomHvacZone objects through the data stream
    /// </summary>
    public class PhantomHvacZoneDataProvider : DataProviderBase
    {       
        /// <summary>
        /// Initializes a new instance of the <see cref="PhantomHvacZoneDataProvider"/> class.
        /// </summary>
        public PhantomHvacZoneDataProvider(IEnumerable<uint> systemIds)
            : base(systemIds)
        {
        }

        /// <summary>
        /// Get the domain object type that this data provider supports
        /// </summary>
        public override ObjectType SourceDomainObjectType
        {
            // Fixes the domain object type this provider reads.
            get { return ObjectType.PhantomHVACZone; }
        }


        /// <summary>
        /// Wraps the object as given, with no cast or type check, in a new one-element list for the
        /// stream.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>() 
            {
                new PhantomHvacZoneData(domainObject),
            };
        }
    }
}
