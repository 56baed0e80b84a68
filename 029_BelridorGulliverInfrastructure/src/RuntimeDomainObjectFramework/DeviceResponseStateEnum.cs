/*
 * Byte codes for how a device is responding, including states for a child not responding, a
 * missing database entry, updating and firmware upgrade. Zero is Unknown.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum DeviceResponseStateEnum : byte
    {
        Unknown = 0x00,

        Responding = 0x01,

        NotResponding = 0x02,

        OneOrMoreChildsNotResponding = 0x03,

        NotInDatabase = 0x04,

        Updating = 0x05,

        NotActivated = 0x06,

        FirmwareUpgrade = 0x07,

        DeviceTypeMismatch = 0x08,

        FirmwareUpgradeWithMultipleErrors = 0x09
    }
}
