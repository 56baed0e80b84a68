/*
 * String table OPC_Phrases: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 033's StringID): each member is a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class OPC_Phrases
    {
        public const string ActivateDeviceModel = "ActivateDeviceModel";
        public const string ActivatePaneActivateProjectButtonContent = "ActivatePaneActivateProjectButtonContent";
        public const string NotificationBoxActivationSaveBeforeActivate = "NotificationBoxActivationSaveBeforeActivate";
    }
}
