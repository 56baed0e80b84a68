namespace Belridor.Gulliver.ModelViews.Utilities
{
    /// <summary>
    /// States of PegasusDeviceUpdater
    /// </summary>
    public enum PegasusDeviceUpdaterState
    {
        /// <summary>
        /// Unknown State
        /// </summary>
        Unknown,

        /// <summary>
        /// Firmware upload is complete
        /// </summary>
        UploadComplete,

        /// <summary>
        /// Upload operation was cancelled.
        /// </summary>
        UploadCancelled = 3,

        /// <summary>
        /// Firmware has been installed successfully.
        /// </summary>
        InstallComplete = 4
    }
}
