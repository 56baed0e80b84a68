/*
 * Command names for device groups; only Unknown, value 0, is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceGroupResourceRepresentation
{
    public enum DeviceGroupCommandType
    {
        Unknown
    }
}
