/*
 * String table StringKeys: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// Every member is a const string equal to its own name, so InvalidLinkType yields
    /// "InvalidLinkType". C# forbids duplicate member names, and together with that rule this means
    /// no two keys here share a value. Const values are compiled into each referencing assembly, so
    /// a changed value takes effect in a caller only after it is rebuilt. Members are grouped under
    /// the notes that name their callers, and a new key should join the group of the code that
    /// names it.
    /// </summary>
    public static class StringKeys
    {
        /// <summary>
        /// From here to UnableToPasteKeypadToDynamicKeypadString, names run in ordinal order, where
        /// upper-case letters sort before lower-case ones. CLIMATE precedes
        /// ClassNotImplementedForLoadType because 'L' comes before 'l', and LIGHTS precedes
        /// LandXPwHasNoBallastForLtype for the same reason.
        /// </summary>
        public const string ADD_SWITCHLEG_WITH_ISSUE_MANUAL_FIX = "ADD_SWITCHLEG_WITH_ISSUE_MANUAL_FIX";
        public const string ADD_SWITCHLEG_WITH_MANUAL_OVERRIDE_LEVEL_ISSUE_MANUAL_FIX = "ADD_SWITCHLEG_WITH_MANUAL_OVERRIDE_LEVEL_ISSUE_MANUAL_FIX";
        /// <summary>
        /// AUDIO_VIDEO and AUDIO_VISUAL are two separate keys with different values, so code that
        /// names one never receives the other's string.
        /// </summary>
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
        /// <summary>
        /// This key sits outside the sorted run, after SHADES rather than among the O names; moving
        /// it changes nothing, since only its name and value matter.
        /// </summary>
        public const string OBJECTAUTOFIX_PROPERTY_SET = "OBJECTAUTOFIX_PROPERTY_SET";
        public const string STR_LOX_DOS_310 = "STR_LOX_DOS_310";
        public const string StairwellLoadMustBeAssignedToAStairwellFixtureDevice = "StairwellLoadMustBeAssignedToAStairwellFixtureDevice";
        public const string UnableToPasteKeypadToDynamicKeypadString = "UnableToPasteKeypadToDynamicKeypadString";
        // named by 033 (DevicePropertiesHelper)
        public const string CLEAR_PROGRAMMING_CONFIRM = "CLEAR_PROGRAMMING_CONFIRM";
        /// <summary>
        /// These confirmation keys differ only in MODEL or MODULE and in LOST_ALL, LOST_SOME or
        /// LOST_NONE, so a one-word slip selects a different message without any compile error;
        /// check the full name when choosing one.
        /// </summary>
        public const string MODEL_CHANGED_WILL_ERASE_PROGRAMMING_LOST_SOME_CONFIRMATION_MSG = "MODEL_CHANGED_WILL_ERASE_PROGRAMMING_LOST_SOME_CONFIRMATION_MSG";
        public const string MODULE_CHANGED_WILL_ERASE_PROGRAMMING_LOST_NONE_CONFIRMATION_MSG = "MODULE_CHANGED_WILL_ERASE_PROGRAMMING_LOST_NONE_CONFIRMATION_MSG";
        public const string MODULE_CHANGED_WILL_ERASE_PROGRAMMING_LOST_SOME_CONFIRMATION_MSG = "MODULE_CHANGED_WILL_ERASE_PROGRAMMING_LOST_SOME_CONFIRMATION_MSG";
        public const string NUMBER_OF_ZONES_CHANGED_WILL_ERASE_PROGRAMMING_LOST_ALL_CONFIRMATION_MSG = "NUMBER_OF_ZONES_CHANGED_WILL_ERASE_PROGRAMMING_LOST_ALL_CONFIRMATION_MSG";
        /// <summary>
        /// The value keeps the full member name, suffix included: it is "SECONDS_UNIT_STRING_KEY",
        /// not "SECONDS_UNIT", so a comparison against a shortened form would not match.
        /// </summary>
        public const string SECONDS_UNIT_STRING_KEY = "SECONDS_UNIT_STRING_KEY";
        public const string STANDALONE_QS_NUMBER_OF_ZONES_CHANGED_WILL_ERASE_PROGRAMMING_LOST_ALL_CONFIRMATION_MSG = "STANDALONE_QS_NUMBER_OF_ZONES_CHANGED_WILL_ERASE_PROGRAMMING_LOST_ALL_CONFIRMATION_MSG";
        public const string PreviousPSource = "PreviousPSource";
        public const string ProcessorLinkMessage = "ProcessorLinkMessage";
        public const string SectionAppender = "SectionAppender";
        public const string ToPageMessage = "ToPageMessage";
        // named by 047, written here (keys equal to their names, as the string tables write them)
        public const string EQUIPMENT_LOCATION_LINK_DOES_NOT_SUPPORT_WIRELESS_SENSOR_ERROR_MESSAGE = "EQUIPMENT_LOCATION_LINK_DOES_NOT_SUPPORT_WIRELESS_SENSOR_ERROR_MESSAGE";
        // named by 047's export to My Projects (ExportToMyProjectViewModel)
        public const string CSVFileName = "CSVFileName";
        /// <summary>
        /// The export keys after CSVFileName are alphabetical among themselves.
        /// GetMyProjectsListErrorResponse comes before GetMyProjectsListGenericError because 'E'
        /// precedes 'G'. Keep new export keys in that run.
        /// </summary>
        public const string GetMyProjectsListErrorResponse = "GetMyProjectsListErrorResponse";
        public const string GetMyProjectsListGenericError = "GetMyProjectsListGenericError";
        public const string NoInternetHeading = "NoInternetHeading";
        public const string ProjectDisplayIdInParenthesesLabelEndLineTaskInformationView = "ProjectDisplayIdInParenthesesLabelEndLineTaskInformationView";
        public const string ProjectDisplayIdInParenthesesLabelStartLineTaskInformationView = "ProjectDisplayIdInParenthesesLabelStartLineTaskInformationView";
        public const string SR30WindowsProductName = "SR30WindowsProductName";
        public const string ShowErrorsWindowHeading = "ShowErrorsWindowHeading";
        public const string UploadToMyProjectsNoErrorsOccuredWhileReportingErrorsViewModel = "UploadToMyProjectsNoErrorsOccuredWhileReportingErrorsViewModel";
        public const string UploadToMyProjectsServiceIsOfflineMessageExportViewModel = "UploadToMyProjectsServiceIsOfflineMessageExportViewModel";
        /// <summary>
        /// The MSG_PROGRAM_ keys from here to the end are alphabetical by name, so
        /// CONFIGURE_IR_BUTTON precedes CONFIGURE_PRESET and the three SELECT_ keys come before
        /// SENSORLOGIC; place new MSG_PROGRAM_ keys in that order.
        /// </summary>
        public const string MSG_PROGRAM_COMMAND_PARAMETER_PRESETS_CAN_BE_ASSIGNED_VIA_DEVICE_DETAILS = "MSG_PROGRAM_COMMAND_PARAMETER_PRESETS_CAN_BE_ASSIGNED_VIA_DEVICE_DETAILS";
        public const string MSG_PROGRAM_CONFIGURE_IR_BUTTON_OPTION_VIA_DEVICE_DETAILS = "MSG_PROGRAM_CONFIGURE_IR_BUTTON_OPTION_VIA_DEVICE_DETAILS";
        public const string MSG_PROGRAM_CONFIGURE_PRESET_PROGRAMMING = "MSG_PROGRAM_CONFIGURE_PRESET_PROGRAMMING";
        public const string MSG_PROGRAM_DAYLIGHT_SENSOR_PRESETS_CAN_BE_ASSIGNED_VIA_SENSOR_DETAILS = "MSG_PROGRAM_DAYLIGHT_SENSOR_PRESETS_CAN_BE_ASSIGNED_VIA_SENSOR_DETAILS";
        public const string MSG_PROGRAM_INFRARED_SENSOR_PRESETS_CAN_BE_ASSIGNED_VIA_SENSOR_DETAILS = "MSG_PROGRAM_INFRARED_SENSOR_PRESETS_CAN_BE_ASSIGNED_VIA_SENSOR_DETAILS";
        public const string MSG_PROGRAM_PRESETS_FOR_SENSORS_CAN_BE_ASSIGNED_FROM_SENSOR_DETAILS_VIEW = "MSG_PROGRAM_PRESETS_FOR_SENSORS_CAN_BE_ASSIGNED_FROM_SENSOR_DETAILS_VIEW";
        public const string MSG_PROGRAM_SELECT_BUTTON_CREATED_FOR_DEVICE = "MSG_PROGRAM_SELECT_BUTTON_CREATED_FOR_DEVICE";
        public const string MSG_PROGRAM_SELECT_CONTACT_CLOSURE_INPUT_FOR_KEYPAD = "MSG_PROGRAM_SELECT_CONTACT_CLOSURE_INPUT_FOR_KEYPAD";
        public const string MSG_PROGRAM_SELECT_LUTRONDEVICE_BUTTON_TO_APPLY_PRESET = "MSG_PROGRAM_SELECT_LUTRONDEVICE_BUTTON_TO_APPLY_PRESET";
        public const string MSG_PROGRAM_SENSORLOGIC_DOORSENSOR_APPLIED = "MSG_PROGRAM_SENSORLOGIC_DOORSENSOR_APPLIED";
        /// <summary>
        /// This key holds its own full value and is not built from the shorter key above it, so
        /// renaming or changing one leaves the other untouched.
        /// </summary>
        public const string MSG_PROGRAM_SENSORLOGIC_DOORSENSOR_APPLIED_READONLY = "MSG_PROGRAM_SENSORLOGIC_DOORSENSOR_APPLIED_READONLY";
    }
}
