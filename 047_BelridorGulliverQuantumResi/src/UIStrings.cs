/*
 * String table UIStrings: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as Id and 033's StringID): each member is a string key equal to its own name.
 * Only the members that the callers (the shell's dialog titles and messages) name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class UIStrings
    {
        public const string ID10_CREATE_QUOTE_NO_ACCESS = "ID10_CREATE_QUOTE_NO_ACCESS";
        public const string ID10_CANT_CREATE_QUOTE = "ID10_CANT_CREATE_QUOTE";
        public const string AS_BUILT_SYSTEM_WIZARD = "AS_BUILT_SYSTEM_WIZARD";
        public const string DALI_PARAMETER_TITLE = "DALI_PARAMETER_TITLE";
        public const string FAILED_GET_FIELD_MAPPING_DATA = "FAILED_GET_FIELD_MAPPING_DATA";
        public const string HELP_ME_CHOOSE = "HELP_ME_CHOOSE";
        public const string POWER_BOOST_PERCENTAGE = "POWER_BOOST_PERCENTAGE";
        public const string PROJECT_SETTINGS_TITLE = "PROJECT_SETTINGS_TITLE";
        public const string PROPMPT_TO_SAVE_CUST_SUPP_FILE = "PROPMPT_TO_SAVE_CUST_SUPP_FILE";
        public const string REPORT_CENTRE = "REPORT_CENTRE";
        public const string SAVED_CONSOLE_COLORS_WINDOW_TITLE = "SAVED_CONSOLE_COLORS_WINDOW_TITLE";
        public const string WHERE_PROG_VIEW_TITLE = "WHERE_PROG_VIEW_TITLE";
    }
}
