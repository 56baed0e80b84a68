/*
 * Status of a connected system; the values come in runs of 0–9, 100–103 and 201, so numbers such
 * as 3, 7 or 150 have no member.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    public enum SystemStatusEnum
    {
        Unknown = 0,
        New = 1,
        Available = 2,
        SecuritySuspended = 4,
        PartiallyDisconnected = 5,
        Disconnected = 6,
        AvailableForEthernetBrowsing = 9,
        Authenticated = 100,
        UnAuthenticated = 101,
        DHCP = 102,
        Paired = 103,
        ServiceRestarting = 201
    }
}
