/*
 * Fixed event and property names used to record auto-update analytics such as snoozing, whether
 * the app runs as a Windows package, and its channel.
 */
namespace Belridor.Gulliver.AppAutoUpdater
{
    public static class AutoUpdateAnalyticsConstants
    {
        public const string Event_App_Auto_Update = "App Auto Update";
        public const string EventProperty_Snoozed = "Snoozed";
        public const string EventProperty_AppRunMode = "App Run Mode";
        public const string EventValue_WindowsPackage = "Windows Package";
        public const string EventValue_NotWindowsPackage = "Not Windows Package";
        public const string EventProperty_MSIX_ChannelType = "MSIX Channel Type";
    }
}
