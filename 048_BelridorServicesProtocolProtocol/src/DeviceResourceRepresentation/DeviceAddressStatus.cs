/*
 * Addressing outcome of a device: addressed, failed or unaddressed; zero is Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation
{
    public enum DeviceAddressStatus
    {
        Unknown,
        Addressed,
        Failed,
        Unaddressed
    }
}
