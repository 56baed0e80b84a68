/*
 * Parameter names for gateway commands; only Unknown, value 0, is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation
{
    public enum GatewayCommandParameterType
    {
        Unknown
    }
}
