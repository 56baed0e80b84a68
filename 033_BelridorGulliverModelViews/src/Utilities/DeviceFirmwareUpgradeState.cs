namespace Belridor.Gulliver.ModelViews.Utilities
{
    /// <summary>
    /// Defines the firmware upgrade states of device.
    /// </summary>
    public enum DeviceFirmwareUpgradeState
    {
        /// <summary>
        /// None or not applicable.
        /// </summary>
        None,

        /// <summary>
        /// The firmware is currently being uploaded.
        /// </summary>
        UploadingFirmware,

        /// <summary>
        /// The firmware is currently being installed.
        /// </summary>
        InstallingFirmware,

        /// <summary>
        /// The upgrade for firmware is complete.
        /// </summary>
        UpgradeComplete,
        // members named by 047, written here; numbers not in the first commit
        Finalizing = 4,
        ReSyncing = 6
    }
}
