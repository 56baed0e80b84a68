/*
 * String tables I18NStrings and I18NSystemSyncKeys: the generated tables are absent from the first commit, so they
 * are written here in their plainest working form (as 029 wrote its tables), in the namespace of the system sync whose files name them: each member is a string key equal to
 * its own name. Only the members that the callers (the system sync's remedies) name are listed.
 */
namespace Belridor.PCDesigner.SystemSync
{
    public static class I18NStrings
    {
        public const string EngravingText_FailedToRemoveInvalidCharacters = "EngravingText_FailedToRemoveInvalidCharacters";
        public const string EngravingText_RemovedInvalidCharacters = "EngravingText_RemovedInvalidCharacters";
        public const string Sync_Action_AbsoluteMinLevelFixFailed = "Sync_Action_AbsoluteMinLevelFixFailed";
        public const string Sync_Action_InvalidAbsoluteMinLevelFixed = "Sync_Action_InvalidAbsoluteMinLevelFixed";
    }

    public static class I18NSystemSyncKeys
    {
        public const string RaiseLowerConfigFailedMessage = "RaiseLowerConfigFailedMessage";
        public const string RaiseLowerConfigureRemedyMessage = "RaiseLowerConfigureRemedyMessage";
        public const string ZoneDescriptionRecoverableMessageForUser = "ZoneDescriptionRecoverableMessageForUser";
        public const string ZoneDescriptionRemedyMessage = "ZoneDescriptionRemedyMessage";
    }
}
