/*
 * Commands that start or stop identifying a link node; zero is Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.LinkNodeResourceRepresentation
{
    public enum LinkNodeCommandType
    {
        Unknown = 0,
        StartIdentify = 1,
        StopIdentify = 2
    }
}
