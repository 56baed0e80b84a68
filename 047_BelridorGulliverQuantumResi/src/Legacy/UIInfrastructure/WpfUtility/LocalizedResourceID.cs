/*
 * String table LocalizedResourceID: the generated table is absent from the first commit, so it is
 * written here in its plainest working form (as 033's StringID): each member is a string key equal to
 * its own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi.Legacy.UIInfrastructure.WpfUtility
{
    public static class LocalizedResourceID
    {
        public const string ACTIVATE_SYNC_DIALOG_TITLE = "ACTIVATE_SYNC_DIALOG_TITLE";
        public const string ACTIVATE_SYNC_OPTION_FOUR = "ACTIVATE_SYNC_OPTION_FOUR";
        public const string ACTIVATE_SYNC_OPTION_HEADER = "ACTIVATE_SYNC_OPTION_HEADER";
        public const string ACTIVATE_SYNC_OPTION_ONE = "ACTIVATE_SYNC_OPTION_ONE";
        public const string ACTIVATE_SYNC_OPTION_SELECTION = "ACTIVATE_SYNC_OPTION_SELECTION";
        public const string ACTIVATE_SYNC_OPTION_THREE = "ACTIVATE_SYNC_OPTION_THREE";
        public const string ACTIVATE_SYNC_OPTION_TWO = "ACTIVATE_SYNC_OPTION_TWO";
        public const string ACTIVATION_ABANDONED = "ACTIVATION_ABANDONED";
        public const string APPLICATION_SYNC_SUCCESS = "APPLICATION_SYNC_SUCCESS";
        public const string ActivationAppDownload_DownloadSuccessMessage = "ActivationAppDownload_DownloadSuccessMessage";
        public const string DESIGN_AND_ACTIVATION_EDITS_FINALIZE = "DESIGN_AND_ACTIVATION_EDITS_FINALIZE";
        public const string NO_PROCESSORS_ARE_ACTIVATED_UNABLE_TO_SYNC = "NO_PROCESSORS_ARE_ACTIVATED_UNABLE_TO_SYNC";
        public const string PROCESSOR_NOT_COMMUNICATING = "PROCESSOR_NOT_COMMUNICATING";
        public const string PROCESSOR_NOT_COMMUNICATING_ACTIVATE = "PROCESSOR_NOT_COMMUNICATING_ACTIVATE";
        public const string PROCESSOR_NOT_COMMUNICATING_WITH_PORT = "PROCESSOR_NOT_COMMUNICATING_WITH_PORT";
        public const string PROCESSOR_OS_NEEDS_UPGRADE = "PROCESSOR_OS_NEEDS_UPGRADE";
        public const string PROGRAM_LEAVING_AND_ABANDON_CHANGES = "PROGRAM_LEAVING_AND_ABANDON_CHANGES";
        public const string PROJECT_SAVE_FINALIZE_DATA = "PROJECT_SAVE_FINALIZE_DATA";
        public const string SAVE_AND_ACTIVATE = "SAVE_AND_ACTIVATE";
        public const string SYNC_AND_ACTIVATE = "SYNC_AND_ACTIVATE";
        public const string Unable_To_Exit_Screen = "Unable_To_Exit_Screen";
        public const string Warning_Server_Unreachable_Switch_To_Online = "Warning_Server_Unreachable_Switch_To_Online";
        public const string YESNO_No = "YESNO_No";
    }
}
