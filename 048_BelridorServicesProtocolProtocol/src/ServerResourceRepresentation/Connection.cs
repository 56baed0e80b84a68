/*
 * Connected or disconnected state, with zero meaning Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    public enum Connection
    {
        Unknown = 0,
        Connected = 1,
        Disconnected = 2
    }
}
