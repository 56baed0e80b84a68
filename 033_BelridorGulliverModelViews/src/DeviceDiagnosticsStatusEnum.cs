/*
 * Lists the diagnostics outcomes a device can show, from not started and refreshing through up to
 * date, update required, not responding and not activated.
 */
namespace Belridor.Gulliver.ModelViews {
    /// <summary>
    /// Members take implicit values, so NotStarted is 0 and is the default of an unset field, and
    /// inserting a member renumbers every member after it.
    /// </summary>
    public enum DeviceDiagnosticsStatusEnum {
        /// <summary>
        /// NotStarted.
        /// </summary>
        NotStarted,
        /// <summary>
        /// Refreshing.
        /// </summary>
        Refreshing,
        /// <summary>
        /// FirmwareUpToDate.
        /// </summary>
        FirmwareUpToDate,
        /// <summary>
        /// FirmwareUpdateRequired.
        /// </summary>
        FirmwareUpdateRequired,
        /// <summary>
        /// NotResponding.
        /// </summary>
        NotResponding,
        /// <summary>
        /// NotActivated.
        /// </summary>
        NotActivated,

        /// <summary>
        /// Indicates that the device's status is currently unknown - such a device may or may not need upgrade. This is used when Device Heard indicates that
        /// the device is responding but a request to retrieve the device's firmware information has timed out, or the device firmware is not a verified version. 
        /// </summary>
        Unknown,
        // members named by 047, written here; numbers not in the first commit
        Aborted = 7,
        Issue = 13,
        NotApplicable = 17,
        Offline = 19,
        Skipped = 21,
        UpdateInProgress = 22
    }
}
