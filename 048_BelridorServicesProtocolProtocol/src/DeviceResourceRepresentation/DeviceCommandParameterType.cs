/*
 * Parameter names for device commands; only Unknown, value 0, is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation
{
    public enum DeviceCommandParameterType
    {
        Unknown
    }
}
