/*
 * Command names for gateways; only Unknown, value 0, is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation
{
    public enum GatewayCommandType
    {
        Unknown
    }
}
