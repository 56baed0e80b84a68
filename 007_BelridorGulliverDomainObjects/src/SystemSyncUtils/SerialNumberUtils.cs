/*
 * Decides whether activation data read from a device may be applied to a project object. It also
 * moves a serial number from one project device to another when both claim it.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.SystemSyncUtils;

public static class SerialNumberUtils
{
    public static SerialNumberSyncValidity GetSerialNumberSyncValidity(ActivationData activationData, ProjectDomainObjectBase targetDomainObject)
    {
        // && binds before ||. A verified state with serial 0, or a default state with a non-zero
        // serial, is contradictory and blocks syncing.
        if (activationData.SerialNumberState == SerialNumberState.Verified && activationData.SerialNumber == uint.MinValue ||
            activationData.SerialNumberState == default && activationData.SerialNumber != uint.MinValue)
        {
            return SerialNumberSyncValidity.NotSyncable;
        }

        // A device class mismatch still allows syncing, but with a warning. Objects that are not
        // activatable skip this check.
        if (targetDomainObject is IBleapActivatableObject bleapActivatableObject &&
            bleapActivatableObject.DeviceClassType != ModelInfoObjectBase.GetDeviceClassType((uint)activationData.DeviceClass))
        {
            return SerialNumberSyncValidity.SyncWithWarning;
        }

        return SerialNumberSyncValidity.CanBeSynced;
    }

    public static void CorrectActivationDataForDevicesWithDuplicateSerialNumber(
        IBleapActivatableObject deviceWithDuplicateSerialNumber, IBleapActivatableObject targetDevice, ActivationData newActivationData)
    {
        // The device losing the serial is reset to no serial, an unknown state and hardware
        // revision 1 before the target takes the new values.
        deviceWithDuplicateSerialNumber.SerialNumber = uint.MinValue;
        deviceWithDuplicateSerialNumber.SerialNumberState = SerialNumberState.Unknown;
        deviceWithDuplicateSerialNumber.HardwareRevision = 1;
        // The state is copied by its enum name. If the name does not parse, the target gets
        // SerialNumberState's default value.
        Enum.TryParse(newActivationData.SerialNumberState.ToString(), out SerialNumberState serialNumberState);
        targetDevice.SerialNumber = Convert.ToUInt32(newActivationData.SerialNumber);
        targetDevice.SerialNumberState = serialNumberState;
        targetDevice.HardwareRevision = ModelInfoObjectBase.GetDeviceHardwareRevision(Convert.ToUInt32(newActivationData.DeviceClass));
    }
}
