/*
 * String table I18NStringIDs: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class I18NStringIDs
    {
        public const string April = "April";
        public const string August = "August";
        public const string December = "December";
        public const string February = "February";
        public const string FifthWeek = "FifthWeek";
        public const string FirstWeek = "FirstWeek";
        public const string FourthToLastWeek = "FourthToLastWeek";
        public const string FourthWeek = "FourthWeek";
        public const string Friday = "Friday";
        public const string January = "January";
        public const string July = "July";
        public const string June = "June";
        public const string LastWeek = "LastWeek";
        public const string March = "March";
        public const string May = "May";
        public const string Monday = "Monday";
        public const string November = "November";
        public const string October = "October";
        public const string Saturday = "Saturday";
        public const string SecondToLastWeek = "SecondToLastWeek";
        public const string SecondWeek = "SecondWeek";
        public const string September = "September";
        public const string Sunday = "Sunday";
        public const string Sunrise = "Sunrise";
        public const string Sunset = "Sunset";
        public const string ThirdToLastWeek = "ThirdToLastWeek";
        public const string ThirdWeek = "ThirdWeek";
        public const string Thursday = "Thursday";
        public const string Tuesday = "Tuesday";
        public const string Unknown = "Unknown";
        public const string Wednesday = "Wednesday";
        public const string db_conversion_message_switch_power_wattage_updated = "db_conversion_message_switch_power_wattage_updated";
        public const string db_conversion_message_switchleg_unassigned = "db_conversion_message_switchleg_unassigned";
        public const string db_conversion_message_upgraded_resimulated = "db_conversion_message_upgraded_resimulated";
    }
}
