/*
 * Serves slider control station devices: SourceDomainObjectType names that object kind, and
 * GetDataObjects wraps each device handed to it in a single SliderControlStationDeviceData record.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SliderControlStationDeviceDataProvider : DataProviderBase
    {
        public SliderControlStationDeviceDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.SliderControlStationDevice; }
        }

        /// <summary>
        /// One record per device; no component filtering is done here.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new SliderControlStationDeviceData(domainObject) };
        }
    }

}
