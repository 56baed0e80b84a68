/*
 * String table Strings: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class Strings
    {
        public const string Alpha = "Alpha";
        public const string Beta = "Beta";
        public const string Development = "Development";
        public const string Friday = "Friday";
        public const string FridayAbbr = "FridayAbbr";
        public const string Monday = "Monday";
        public const string MondayAbbr = "MondayAbbr";
        public const string NRES_NOTIFICATION_OMNIKEET_FIRMWARE_UPDATE_NEEDED = "NRES_NOTIFICATION_OMNIKEET_FIRMWARE_UPDATE_NEEDED";
        public const string NRES_NOTIFICATION_OMNIKEET_FIRMWARE_UPDATE_NEEDED_FROM_LINKASSIGNMENT = "NRES_NOTIFICATION_OMNIKEET_FIRMWARE_UPDATE_NEEDED_FROM_LINKASSIGNMENT";
        public const string Saturday = "Saturday";
        public const string SaturdayAbbr = "SaturdayAbbr";
        public const string Sunday = "Sunday";
        public const string SundayAbbr = "SundayAbbr";
        public const string Thursday = "Thursday";
        public const string ThursdayAbbr = "ThursdayAbbr";
        public const string Tuesday = "Tuesday";
        public const string TuesdayAbbr = "TuesdayAbbr";
        public const string Wednesday = "Wednesday";
        public const string WednesdayAbbr = "WednesdayAbbr";
    }
}
