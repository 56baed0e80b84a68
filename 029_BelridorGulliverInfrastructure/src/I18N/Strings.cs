/*
 * String table Strings: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// Each member is a const string whose value equals its own name, so a key typed as a literal
    /// matches the constant. Being const, each value is compiled into the assemblies that use it,
    /// and they see a changed value only once rebuilt.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Alpha, Beta and Development stand alone as keys beside the prefixed groups below.
        /// </summary>
        public const string Alpha = "Alpha";
        public const string Beta = "Beta";
        /// <summary>
        /// The BusRules_ keys are error messages. A suffix such as _WithRepeater makes a separate
        /// key, not a form of the one before it, so name and value must stay identical letter for
        /// letter.
        /// </summary>
        public const string BusRules_AssignedLink_Added_Max_Allowed_ErrorMsg = "BusRules_AssignedLink_Added_Max_Allowed_ErrorMsg";
        public const string BusRules_Link_AddressAlreadyTaken_ErrorMsg = "BusRules_Link_AddressAlreadyTaken_ErrorMsg";
        public const string BusRules_Link_DynamicAddress_ErrorMsg = "BusRules_Link_DynamicAddress_ErrorMsg";
        public const string BusRules_Link_MustMeetSpecs_ErrorMsg = "BusRules_Link_MustMeetSpecs_ErrorMsg";
        public const string BusRules_Link_NoFreeAddress_ErrorMsg = "BusRules_Link_NoFreeAddress_ErrorMsg";
        public const string BusRules_Link_NoFreeAddress_ErrorMsg_WithRepeater = "BusRules_Link_NoFreeAddress_ErrorMsg_WithRepeater";
        public const string BusRules_Link_NotSupportedLinkType_ErrorMsg = "BusRules_Link_NotSupportedLinkType_ErrorMsg";
        public const string BusRules_RF_AssignNodes_ErrorMsg = "BusRules_RF_AssignNodes_ErrorMsg";
        public const string Development = "Development";
        /// <summary>
        /// Each of the seven days has a full key and an Abbr key. The declaration order is
        /// alphabetical, not weekday order, so no weekday sequence can be read from it.
        /// </summary>
        public const string Friday = "Friday";
        public const string FridayAbbr = "FridayAbbr";
        public const string Monday = "Monday";
        public const string MondayAbbr = "MondayAbbr";
        public const string MYROOM_RADIORA2_DOORSTATUS = "MYROOM_RADIORA2_DOORSTATUS";
        /// <summary>
        /// The _FROM_LINKASSIGNMENT key below is a key of its own, not derived from this one.
        /// </summary>
        public const string NRES_NOTIFICATION_OMNIKEET_FIRMWARE_UPDATE_NEEDED = "NRES_NOTIFICATION_OMNIKEET_FIRMWARE_UPDATE_NEEDED";
        public const string NRES_NOTIFICATION_OMNIKEET_FIRMWARE_UPDATE_NEEDED_FROM_LINKASSIGNMENT = "NRES_NOTIFICATION_OMNIKEET_FIRMWARE_UPDATE_NEEDED_FROM_LINKASSIGNMENT";
        /// <summary>
        /// The RULE_ keys keep their spelling exactly as written, underscores or none, because the
        /// string value is the key that is looked up. Respelling a member without its value, or the
        /// reverse, makes the two disagree.
        /// </summary>
        public const string RULE_CANNOT_ASSIGN_PARTITIONSENSOR_WITH_PHOTOCELL = "RULE_CANNOT_ASSIGN_PARTITIONSENSOR_WITH_PHOTOCELL";
        public const string RULE_CHKAPPLICABELSENSOR = "RULE_CHKAPPLICABELSENSOR";
        public const string RULE_FC_INPUT_OUTPUT_AREA = "RULE_FC_INPUT_OUTPUT_AREA";
        public const string RULE_OCCUPANCYVACANCY_COMPATIBLE_WITH_NON_ECODEVICE = "RULE_OCCUPANCYVACANCY_COMPATIBLE_WITH_NON_ECODEVICE";
        public const string RULE_PHOTOCELLCOMPATIBLEWITHDEVICE = "RULE_PHOTOCELLCOMPATIBLEWITHDEVICE";
        public const string RULE_POWERSUPPLY = "RULE_POWERSUPPLY";
        public const string RULE_SINGLE_ROOM_LINK_RESTRICTIONS = "RULE_SINGLE_ROOM_LINK_RESTRICTIONS";
        public const string RULEPICOIRWALLCONTROL = "RULEPICOIRWALLCONTROL";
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
