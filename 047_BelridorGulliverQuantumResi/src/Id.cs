/*
 * String table Id: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 033's StringID): each member is a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Because every member is a const, the compiler copies each value into the code that reads it,
    /// so changing a value takes effect only after those callers are rebuilt; the class holds no
    /// state and cannot be instantiated.
    /// </summary>
    public static class Id
    {
        /// <summary>
        /// Members are listed in ordinal character order, in which uppercase letters sort before
        /// the underscore and the underscore before lowercase letters, so IDS_ALL comes first and
        /// IDS_VARIABLE last.
        /// </summary>
        public const string IDS_ALL = "IDS_ALL";
        public const string IDS_BACNET_IDS = "IDS_BACNET_IDS";
        public const string IDS_COMMUNICATION_FAILED = "IDS_COMMUNICATION_FAILED";
        public const string IDS_COMPLETED = "IDS_COMPLETED";
        public const string IDS_CONVERTING = "IDS_CONVERTING";
        public const string IDS_DIMMER_SWITCHES = "IDS_DIMMER_SWITCHES";
        public const string IDS_FANS = "IDS_FANS";
        public const string IDS_FLASH = "IDS_FLASH";
        public const string IDS_FROM_THE_PC = "IDS_FROM_THE_PC";
        public const string IDS_FTP_COMM_COMPLETED = "IDS_FTP_COMM_COMPLETED";
        public const string IDS_FTP_COMM_FAILED = "IDS_FTP_COMM_FAILED";
        public const string IDS_FTP_COMM_INITIATING = "IDS_FTP_COMM_INITIATING";
        public const string IDS_FTP_COMM_PENDING = "IDS_FTP_COMM_PENDING";
        public const string IDS_HIGH = "IDS_HIGH";
        /// <summary>
        /// IDS_HVACZONE and IDS_HVAC_ZONE_ID are two distinct keys that differ only by an
        /// underscore; ordinal order puts 'Z' before '_', which is why IDS_HVACZONE is listed
        /// first.
        /// </summary>
        public const string IDS_HVACZONE = "IDS_HVACZONE";
        public const string IDS_HVAC_ZONE_ID = "IDS_HVAC_ZONE_ID";
        public const string IDS_IMPORTING = "IDS_IMPORTING";
        public const string IDS_IP_ADDRESS = "IDS_IP_ADDRESS";
        /// <summary>
        /// IDS_Integration is the only mixed-case key, and its value keeps that exact casing;
        /// lowercase 'n' sorts after uppercase 'P', which places it after IDS_IP_ADDRESS.
        /// </summary>
        public const string IDS_Integration = "IDS_Integration";
        public const string IDS_LOW = "IDS_LOW";
        public const string IDS_MIGRATING = "IDS_MIGRATING";
        public const string IDS_NETWORK_SETTINGS = "IDS_NETWORK_SETTINGS";
        public const string IDS_NONE = "IDS_NONE";
        public const string IDS_OFF = "IDS_OFF";
        public const string IDS_PRESSING_DEVICE_BUTTONS = "IDS_PRESSING_DEVICE_BUTTONS";
        public const string IDS_PROCESSOR_SYSTEM = "IDS_PROCESSOR_SYSTEM";
        public const string IDS_SAVE_STATUS_SUCCESSFUL = "IDS_SAVE_STATUS_SUCCESSFUL";
        public const string IDS_SAVING = "IDS_SAVING";
        public const string IDS_SENDING = "IDS_SENDING";
        public const string IDS_SHADES = "IDS_SHADES";
        public const string IDS_SUPPLY_AIR_TEMPERATURE_SENSOR = "IDS_SUPPLY_AIR_TEMPERATURE_SENSOR";
        public const string IDS_TELNET_LOGINS = "IDS_TELNET_LOGINS";
        public const string IDS_THERMOSTAT_MODE = "IDS_THERMOSTAT_MODE";
        public const string IDS_THIRD_PARTY_COMMAND_SETS = "IDS_THIRD_PARTY_COMMAND_SETS";
        public const string IDS_TIMECLOCK = "IDS_TIMECLOCK";
        public const string IDS_TIMECLOCK_EVENT = "IDS_TIMECLOCK_EVENT";
        public const string IDS_TYPED_IN_SERIAL_NUMBERS = "IDS_TYPED_IN_SERIAL_NUMBERS";
        public const string IDS_USB_FILE_TRANSFER = "IDS_USB_FILE_TRANSFER";
        public const string IDS_USING_MANUAL_FILE_TRANSFER = "IDS_USING_MANUAL_FILE_TRANSFER";
        public const string IDS_USING_MOBILE_APP = "IDS_USING_MOBILE_APP";
        public const string IDS_USING_NEXT_PREVIOUS = "IDS_USING_NEXT_PREVIOUS";
        public const string IDS_USING_PC = "IDS_USING_PC";
        public const string IDS_USING_USB_SYNC = "IDS_USING_USB_SYNC";
        public const string IDS_VALIDATING = "IDS_VALIDATING";
        /// <summary>
        /// A new key goes at its ordinal position in this list, with a value spelled exactly like
        /// its member name, as every existing entry is.
        /// </summary>
        public const string IDS_VARIABLE = "IDS_VARIABLE";
    }
}
