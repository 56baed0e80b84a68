/*
 * Server kinds (Alert, LEAP, Reporting or Runtime), with zero meaning Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    public enum ServerType
    {
        Unknown = 0,
        Alert = 1,
        LEAP = 2,
        Reporting = 3,
        Runtime = 4 
    }
}
