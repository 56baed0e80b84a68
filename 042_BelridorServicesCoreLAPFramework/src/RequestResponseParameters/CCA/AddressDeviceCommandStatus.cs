/*
 * Result codes for a request to address one device on a link. They cover success, busy and timeout
 * cases, database and serial number conflicts, link capacity limits, unsupported devices and mode
 * clashes.
 */
namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters.CCA
{
    /// <summary>
    /// Values come from declaration order, running from Complete at 0 to
    /// SerialNumberAlreadyActivated at 16. A member inserted mid-list shifts every later value,
    /// which matters wherever the integer is stored or compared.
    /// </summary>
    public enum AddressDeviceCommandStatus
    {
        /// <summary>
        /// Complete is zero, so an unset status reads as success.
        /// </summary>
        Complete,
        /// <summary>
        /// Busy and Timeout carry no summary; their values are 1 and 2.
        /// </summary>
        Busy,
        Timeout,
        /// <summary>
        /// DeviceNotInDatabase is 3. The summaries below separate it from the conflict and
        /// not-assigned cases that also involve the database.
        /// </summary>
        DeviceNotInDatabase,
        /// <summary>
        /// Returned if in the Master Device List there is an existing device (commissioned device), BUT there is no matching Unassociated Device in the Cloud Network that has the same Serial Number as the target requested.
        /// </summary>
        DeviceExistsWithConflict,
        /// <summary>
        /// Returned when calling the operation for the same device that is already assigned in the system.
        /// </summary>
        CannotReaddressDevice,
        /// <summary>
        /// Addressing is currently in progress on this device.
        /// </summary>
        DeviceAddressingInProgress,
        /// <summary>
        /// The Unassociated device matching the MDL device serial number is already addressed.
        /// </summary>
        DeviceAlreadyAssigned,
        /// <summary>
        /// Returned when device fails its addressee unique address response
        /// </summary>
        DeviceFailedToAck,
        /// <summary>
        /// Returned if there are too many repeaters with link members ids greater than this device
        /// </summary>
        MaxRepeaters,
        /// <summary>
        /// Returned if there are no more link member ids for this device's link
        /// </summary>
        NoRemainingLinkAddresses,
        /// <summary>
        /// Returned if InvalidHomeNodeId response is received from device
        /// </summary>
        Failed,
        /// <summary>
        /// Returned if the target device does not support remote device addressing
        /// </summary>
        UnsupportedDevice,
        /// <summary>
        /// Returned if system is in another mode (e.g. association or shade limit) when addressing is to commence
        /// </summary>
        InAnotherMode,
        /// <summary>
        /// Extraction had not been completed for the Unassociated Device.
        /// </summary>
        ExtractionIncomplete,
        /// <summary>
        /// Returned when there is no matching Device in the Cloud Network that has the same Serial Number as the target requested.
        /// </summary>
        DeviceInDatabaseNotAssigned,
        /// <summary>
        /// Serial number of the device has already been activated in system.
        /// </summary>
        SerialNumberAlreadyActivated,
        // members named by 047, written here; numbers not in the first commit
        CommunicationWithTheDeviceFailed = 17,
        DeviceAlreadyActivated = 18,
        DeviceAlreadyActivatedInDifferentDevice = 19,
        DeviceAlreadyActivatedInDifferentLink = 20,
        DeviceIsBlocking = 21,
        DeviceLockedWaitingForUpgrade = 22,
        EnclosureSynchronizationState = 23,
        MacroInProgress = 24,
        PartitionSynchronizationState = 25,
        ProcessorSleeping = 26,
        RFInterferenceDetected = 27,
        RepeaterActivationFailed = 28,
        SerialNumberInvalid = 29,
        SynchronizationInProgress = 30,
        UnableToActivateMultipleRfDevicesInSameDeviceGroup = 31,
        UpgradePackageIsActive = 32
    }
}
