/*
 * Occupied is zero here, so an unset value reads as Occupied; Unknown is 0x02.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum GuestPresenceDetectionEnum : byte
    {
        Occupied = 0x00,

        Unoccupied = 0x01,

        Unknown = 0x02,
    }
}
