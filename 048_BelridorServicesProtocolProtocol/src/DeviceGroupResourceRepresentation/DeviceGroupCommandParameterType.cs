/*
 * Parameter names for device-group commands; only Unknown, value 0, is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceGroupResourceRepresentation
{
    public enum DeviceGroupCommandParameterType
    {
        Unknown
    }
}
