/*
 * Device kinds: Ballast or RPSOccupancySensor, with Unknown at zero.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation
{
    public enum DeviceType
    {
        Unknown,
        Ballast,
        RPSOccupancySensor
    }
}
