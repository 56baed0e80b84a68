/*
 * Written here from its one caller, SwitchLegOfSameZoneAssignedToDiffrentDMXDevices. Inferred from
 * MaxChannelCountOnDMX and DMXChannelReport, which find the DMX device of a switch leg's channel controller the same way:
 * the lighting-control device class is 029's DEVICE_CLASS_DMX_INTERFACE.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal static class Constants
    {
        internal static class EnumBelridorDeviceClassType
        {
            internal const DeviceClass DeviceClass_LIGHTING_CONTROL = DeviceClass.DEVICE_CLASS_DMX_INTERFACE;
        }
    }
}
