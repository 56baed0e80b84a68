/*
 * String table StringKeys: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class StringKeys
    {
        public const string ADD_SWITCHLEG_WITH_ISSUE_MANUAL_FIX = "ADD_SWITCHLEG_WITH_ISSUE_MANUAL_FIX";
        public const string ADD_SWITCHLEG_WITH_MANUAL_OVERRIDE_LEVEL_ISSUE_MANUAL_FIX = "ADD_SWITCHLEG_WITH_MANUAL_OVERRIDE_LEVEL_ISSUE_MANUAL_FIX";
        public const string APPLIANCES = "APPLIANCES";
        public const string AUDIO_VIDEO = "AUDIO_VIDEO";
        public const string AUDIO_VISUAL = "AUDIO_VISUAL";
        public const string ButtonsCannotBeAdded = "ButtonsCannotBeAdded";
        public const string CLIMATE = "CLIMATE";
        public const string ClassNotImplementedForLoadType = "ClassNotImplementedForLoadType";
        public const string DOMAINOBJECTS_GENERICMESSAGE_OBJECT_TYPE_AND_NOT_SUPPORTED = "DOMAINOBJECTS_GENERICMESSAGE_OBJECT_TYPE_AND_NOT_SUPPORTED";
        public const string ExceptionStringMessage = "ExceptionStringMessage";
        public const string FavoriteDynamicButtonName = "FavoriteDynamicButtonName";
        public const string HOSPITALITY = "HOSPITALITY";
        public const string IncompatibletBallastLinkLoadInterface = "IncompatibletBallastLinkLoadInterface";
        public const string InvalidLinkType = "InvalidLinkType";
        public const string LIGHTS = "LIGHTS";
        public const string LandXPwHasNoBallastForLtype = "LandXPwHasNoBallastForLtype";
        public const string OTHERS = "OTHERS";
        public const string OffDynamicButtonName = "OffDynamicButtonName";
        public const string OnDynamicButtonName = "OnDynamicButtonName";
        public const string SCENES = "SCENES";
        public const string SHADES = "SHADES";
        public const string OBJECTAUTOFIX_PROPERTY_SET = "OBJECTAUTOFIX_PROPERTY_SET";
        public const string STR_LOX_DOS_310 = "STR_LOX_DOS_310";
        public const string StairwellLoadMustBeAssignedToAStairwellFixtureDevice = "StairwellLoadMustBeAssignedToAStairwellFixtureDevice";
        public const string UnableToPasteKeypadToDynamicKeypadString = "UnableToPasteKeypadToDynamicKeypadString";
        // named by 033 (DevicePropertiesHelper)
        public const string CLEAR_PROGRAMMING_CONFIRM = "CLEAR_PROGRAMMING_CONFIRM";
        public const string MODEL_CHANGED_WILL_ERASE_PROGRAMMING_LOST_SOME_CONFIRMATION_MSG = "MODEL_CHANGED_WILL_ERASE_PROGRAMMING_LOST_SOME_CONFIRMATION_MSG";
        public const string MODULE_CHANGED_WILL_ERASE_PROGRAMMING_LOST_NONE_CONFIRMATION_MSG = "MODULE_CHANGED_WILL_ERASE_PROGRAMMING_LOST_NONE_CONFIRMATION_MSG";
        public const string MODULE_CHANGED_WILL_ERASE_PROGRAMMING_LOST_SOME_CONFIRMATION_MSG = "MODULE_CHANGED_WILL_ERASE_PROGRAMMING_LOST_SOME_CONFIRMATION_MSG";
        public const string NUMBER_OF_ZONES_CHANGED_WILL_ERASE_PROGRAMMING_LOST_ALL_CONFIRMATION_MSG = "NUMBER_OF_ZONES_CHANGED_WILL_ERASE_PROGRAMMING_LOST_ALL_CONFIRMATION_MSG";
        public const string SECONDS_UNIT_STRING_KEY = "SECONDS_UNIT_STRING_KEY";
        public const string STANDALONE_QS_NUMBER_OF_ZONES_CHANGED_WILL_ERASE_PROGRAMMING_LOST_ALL_CONFIRMATION_MSG = "STANDALONE_QS_NUMBER_OF_ZONES_CHANGED_WILL_ERASE_PROGRAMMING_LOST_ALL_CONFIRMATION_MSG";
        public const string PreviousPSource = "PreviousPSource";
        public const string ProcessorLinkMessage = "ProcessorLinkMessage";
        public const string SectionAppender = "SectionAppender";
        public const string ToPageMessage = "ToPageMessage";
    }
}
