/*
 * Byte lock state of a device: unlocked, non-emergency locked or emergency locked. Only
 * EmergencyLocked has no I18NInformation text id.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using Belridor.Gulliver.Infrastructure.I18N;

    public enum DeviceLockStateEnum : byte
    {
        /// <summary>Unlocked (9768)</summary>
        [I18NInformation(9768)]
        Unlocked = 0x00,

        /// <summary>Non-Emergency Locked (9769)</summary>
        [I18NInformation(9769)]
        NonEmergencyLocked = 0x01,

        EmergencyLocked = 0x02
    }
}
