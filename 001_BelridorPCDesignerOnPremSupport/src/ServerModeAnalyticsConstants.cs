/*
 * Event names all share the "Server Mode |" prefix, while the property names and the Success and
 * Failed values carry no prefix and are plain words.
 */
namespace Belridor.PCDesigner.OnPremSupport
{
    /// <summary>
    /// Analytics event/value constants for server-mode telemetry.
    /// </summary>
    public static class ServerModeAnalyticsConstants
    {
        public const string Event_MigratedToServerMode = "Server Mode | Migrated To Server Mode";
        public const string Event_MigratedToBelridorCloud = "Server Mode | Migrated Project To Belridor Cloud";
        public const string Event_UploadToServer = "Server Mode | Upload To Server";

        /// <summary>
        /// Property keys for the upload event; the status key is meant to take one of the two
        /// values below.
        /// </summary>
        public const string EventProperty_UploadToServerTimeTakenSeconds = "Upload Time Taken Seconds";
        public const string EventProperty_IsInternetAvailable = "Internet Available";
        public const string EventProperty_UploadToServerStatus = "Upload Status";

        public const string EventValue_UploadToServerSucceeded = "Success";
        public const string EventValue_UploadToServerFailed = "Failed";
    }
}
