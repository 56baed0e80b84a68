/*
 * Written for the build: DataTransferCommand's link firmware update writes one of these as the
 * last byte of its five-byte device block (a single device picked by serial number, or a device
 * class picked by hardware revision), but the first commit declares it nowhere. The members are
 * those it names; the numbers are not in the first commit.
 */
namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    /// <summary>How the devices to update are picked out on the link.</summary>
    public enum UpdateType : byte
    {
        NumericalSerialNumber = 0,
        NonCriterionHighSideSensorHardwareRevisionGreaterThanOrEqual = 1
    }
}
