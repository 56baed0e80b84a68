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
    }
}
