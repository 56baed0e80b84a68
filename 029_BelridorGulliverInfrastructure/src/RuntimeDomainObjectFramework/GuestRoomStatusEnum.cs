/*
 * CheckedIn is zero, so an unset value reads as CheckedIn; Unknown is 0x03.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum GuestRoomStatusEnum : byte
    {
        CheckedIn = 0x00,

        CheckedOut = 0x01,

        OutOfService = 0x02,

        Unknown = 0x03,
    }
}
