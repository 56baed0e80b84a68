/*
 * String table StringKeyDefinitions: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as Id and 033's StringID): each member is a string key equal to its own name.
 * Only the members that the callers (the shell's support-file, recovery, terminal and firmware messages) name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class StringKeyDefinitions
    {
        public const string ID_S_FILE_CRASH_ERROR = "ID_S_FILE_CRASH_ERROR";
        public const string ID_S_FIRMWARE_UPDATE = "ID_S_FIRMWARE_UPDATE";
        public const string ID_S_GSM_NO_PROCESSOR_SYS_ERR_MSG = "ID_S_GSM_NO_PROCESSOR_SYS_ERR_MSG";
        public const string ID_S_MAIN_TITLE = "ID_S_MAIN_TITLE";
        public const string ID_S_NETWORK_DIAGNOSTICS = "ID_S_NETWORK_DIAGNOSTICS";
        public const string ID_S_OFFLINE_SYSTEM_SUPPORT = "ID_S_OFFLINE_SYSTEM_SUPPORT";
        public const string ID_S_OFFLINE_TERMINAL_ERROR = "ID_S_OFFLINE_TERMINAL_ERROR";
        public const string ID_S_OK = "ID_S_OK";
        public const string ID_S_PROCESSOR_UNREACHABLE = "ID_S_PROCESSOR_UNREACHABLE";
        public const string ID_S_PROGRESS_GENERATING_SUPPORT_FILE = "ID_S_PROGRESS_GENERATING_SUPPORT_FILE";
        public const string ID_S_RECOVER_FAILED_TO_EXIST = "ID_S_RECOVER_FAILED_TO_EXIST";
        public const string ID_S_SUPPORT_FILE_PREFIX = "ID_S_SUPPORT_FILE_PREFIX";
    }
}
