/*
 * Written here (the first commit names it and lacks it): the BACnet device instance, whose type a phantom HVAC zone's
 * thermostat button group lists among its related BACnet objects (PhantomHVACZone); only the member the callers name.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public static class BACnetDeviceInstance
    {
        public static ObjectType TypeID => ObjectType.BACnetDeviceInstance;
    }
}
