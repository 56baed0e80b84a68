/*
 * String table String_ID: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class String_ID
    {
        public const string IDS_BALLAST_SENSORS = "IDS_BALLAST_SENSORS";
        public const string IDS_CONNECTED = "IDS_CONNECTED";
        public const string IDS_CREATE_NEW_AREA = "IDS_CREATE_NEW_AREA";
        public const string IDS_DEVICES_AND_EQUIPMENTS = "IDS_DEVICES_AND_EQUIPMENTS";
        public const string IDS_FUNCTIONS = "IDS_FUNCTIONS";
        public const string IDS_GOOD = "IDS_GOOD";
        public const string IDS_INPUT_OUTPUT_LINKED = "IDS_INPUT_OUTPUT_LINKED";
        public const string IDS_LINE_ITEMS = "IDS_LINE_ITEMS";
        public const string IDS_LOAD_SCHEDULE = "IDS_LOAD_SCHEDULE";
        public const string IDS_LOCATIONS = "IDS_LOCATIONS";
        public const string IDS_NOT_CONNECTED = "IDS_NOT_CONNECTED";
        public const string IDS_NOT_IN_DATABSE = "IDS_NOT_IN_DATABSE";
        public const string IDS_NOT_RESPONDING = "IDS_NOT_RESPONDING";
        public const string IDS_OUTPUTS = "IDS_OUTPUTS";
        public const string IDS_PROBLEM = "IDS_PROBLEM";
        public const string IDS_SHADES_SCHEDULE = "IDS_SHADES_SCHEDULE";
        public const string IDS_UNKNOWN = "IDS_UNKNOWN";
        public const string IDS_WIRED_INPUTS = "IDS_WIRED_INPUTS";
        public const string IDS_WIRELESS_INPUTS = "IDS_WIRELESS_INPUTS";
    }
}
