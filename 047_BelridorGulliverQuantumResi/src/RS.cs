/*
 * String table RS (generated resource strings, grouped by screen): absent from the first commit, so it
 * is written here in its plainest working form (as 033's StringID): each member is a string key equal
 * to its own name. Only the groups and members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class RS
    {
        public static class ActivateMessages
        {
            public const string RestartProcessorUsingActivatedIPFailed = "RestartProcessorUsingActivatedIPFailed";
        }

        public static class NetworkSettingsStrings
        {
            public const string AdvanceNetworkSettingsWarningMessage = "AdvanceNetworkSettingsWarningMessage";
        }
    }
}
