/*
 * Adds nothing to ControlStationDeviceData, so a DMX control station is written with exactly its
 * base class's fields.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DMXControlStationDeviceData : ControlStationDeviceData
    {
        public DMXControlStationDeviceData(IDomainObject domainObject) : base(domainObject)
        {
            
        }
    }
}
