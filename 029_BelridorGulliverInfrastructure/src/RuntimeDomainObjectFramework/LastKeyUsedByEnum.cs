/*
 * Byte value recording whether a guest or staff member used the last key; zero is Unknown.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum LastKeyUsedByEnum : byte
    {
        Unknown = 0x00,

        Guest = 0x01,

        Staff = 0x02,
        PresenceSensor = 0x03
    }
}
