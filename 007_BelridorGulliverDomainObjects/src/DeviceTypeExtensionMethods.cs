/*
 * Written here from its one caller, Area.CloneAssociations's paste of integration devices
 * (ControlStationDevice.DeviceType.IsIntegrationDeviceType); inferred: the catalogue's device types through which
 * another system integrates, the RS-232 and the network interface.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public static class DeviceTypeExtensionMethods
    {
        extension(DeviceType deviceType)
        {
            /// <summary>
            /// True for the RS-232 and the network interface device types.
            /// </summary>
            public bool IsIntegrationDeviceType => deviceType is DeviceType.OmxRS232 or DeviceType.QSNwk;
        }
    }
}
