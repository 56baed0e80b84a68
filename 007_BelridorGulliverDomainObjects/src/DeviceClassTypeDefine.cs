/*
 * Written here from its one caller, AllSensorsAssignedToOccupancyTransmitterInSameAreaRule. Inferred from
 * 029's DeviceClass: the OCC class is the wireless occupancy transmitter (DeviceClass.OccupancyTransmitter).
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal static class DeviceClassTypeDefine
    {
        internal const DeviceClass OCC = DeviceClass.OccupancyTransmitter;
    }
}
