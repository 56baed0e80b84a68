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

        FirmwareUpgradeWithMultipleErrors = 0x09,
        // members named by 007, written here; numbers not in the first commit
        Present = 0xA,
        NotPresent = 0xB,
        Good = 0xC,
        Partial = 0xD,
        NoResponseReceived = 0xE,
        ResponseReceived = 0xF,
        NoResponse = 0x10,
        Failure = 0x11,
        DeviceNotResponding = 0x12,
        ResponseTimedOut = 0x13,
        NotMatching = 0x14,
        PartialResponse = 0x15
    }
}
