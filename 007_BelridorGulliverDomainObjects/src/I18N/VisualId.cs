/*
 * String table VisualId: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class VisualId
    {
        public const string AdvancedConditionalProgramDescription = "AdvancedConditionalProgramDescription";
        public const string AdvanceIRButtonInReport = "AdvanceIRButtonInReport";
        public const string AreaValue = "AreaValue";
        public const string DashSomeSpace = "DashSomeSpace";
        public const string Description = "Description";
        public const string InputAndSensorConnection = "InputAndSensorConnection";
        public const string OffCommand = "OffCommand";
        public const string OnCommand = "OnCommand";
        public const string PathSeparator = "PathSeparator";
        public const string ProgrammingModelThirdPartyDevice = "ProgrammingModelThirdPartyDevice";
        public const string RecallSharedScene = "RecallSharedScene";
        public const string ShadeKeyword = "ShadeKeyword";
        public const string SimpleConditionalProgrammingModelKeypadRpts = "SimpleConditionalProgrammingModelKeypadRpts";
        public const string Symbol = "Symbol";
        public const string TerminatePresetLabel = "TerminatePresetLabel";
        public const string TimeClockName = "TimeClockName";
        public const string CHANGE_PROGRAMMING_MODEL_FOR_SHARED_SCENE_CONFIRMATION = "CHANGE_PROGRAMMING_MODEL_FOR_SHARED_SCENE_CONFIRMATION";
        public const string CHANGE_SHADE_TOGGLE_CONFIRMATION = "CHANGE_SHADE_TOGGLE_CONFIRMATION";
        public const string KEYPAD_BUTTON_HOLD_TAB_DISABLE_CONFIRMATION = "KEYPAD_BUTTON_HOLD_TAB_DISABLE_CONFIRMATION";
        public const string MASTER_RAISE_LOWER_COMMAND_TYPE_SELECTED = "MASTER_RAISE_LOWER_COMMAND_TYPE_SELECTED";
        public const string MYROOM_CCO_LOAD_IN_SINGLESCENE_CONFIRMATION = "MYROOM_CCO_LOAD_IN_SINGLESCENE_CONFIRMATION";
        public const string RAISE_LOWER_SHADE_TOGGLE_NOT_SUPPORTED_BY_PRODUCT = "RAISE_LOWER_SHADE_TOGGLE_NOT_SUPPORTED_BY_PRODUCT";
        public const string SINGLESCENE_JOG_PROGRAMMING_COMMAND_TYPE_SELECTED = "SINGLESCENE_JOG_PROGRAMMING_COMMAND_TYPE_SELECTED";
    }
}
