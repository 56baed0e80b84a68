/*
 * Parameter names for gain-group commands; only Unknown, value 0, is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation
{
    public enum GainGroupCommandParameterType
    {
        Unknown
    }
}
