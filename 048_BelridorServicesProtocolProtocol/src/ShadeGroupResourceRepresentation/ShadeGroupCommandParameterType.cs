/*
 * Parameter kinds for shade group commands; Position is the only one besides Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    public enum ShadeGroupCommandParameterType
    {
        Unknown = 0,
        Position = 1
    }
}
