/*
 * Quick action commands; Activate is the only one besides Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.QuickActionResourceRepresentation
{
    public enum QuickActionCommandType
    {
        Unknown = 0,
        Activate = 1
    }
}
