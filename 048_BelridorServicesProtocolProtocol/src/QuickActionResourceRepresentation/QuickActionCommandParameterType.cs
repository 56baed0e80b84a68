/*
 * Parameter kinds for quick action commands; only Unknown is defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.QuickActionResourceRepresentation
{
    public enum QuickActionCommandParameterType
    {
        Unknown = 0
    }
}
