/*
 * String key table VisIdI18NMessageStringKey, declared nowhere in the first commit: written here in its plainest working form, as
 * the other parts write their string tables: each member is a string key equal to its own name (the I18N reader
 * turns it into text). Only the members that the callers name are listed (Common/AssignableObjectTreeViewModel.cs).
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class VisIdI18NMessageStringKey
    {
        public const string cannot_select = "cannot_select";
        public const string keypad_group_not_supported = "keypad_group_not_supported";
        public const string cannot_select_sslr_sequences = "cannot_select_sslr_sequences";
        public const string hw_illum_wall_station_hold_time_confirmation_message = "hw_illum_wall_station_hold_time_confirmation_message";
    }
}
