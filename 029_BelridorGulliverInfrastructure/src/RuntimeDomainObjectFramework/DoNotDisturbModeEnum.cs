/*
 * Byte do-not-disturb setting, with Unknown at zero and MUR as a fourth mode.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum DoNotDisturbModeEnum : byte
    {
        Unknown = 0x00,

        Enable = 0x01,

        Disable = 0x02,

        MUR = 0x03
    }
}
