/*
 * String key table UrcLanguageData, declared nowhere in the first commit: written here in its plainest working form, as
 * the other parts write their string tables: each member is a string key equal to its own name (the I18N reader
 * turns it into text). Only the members that the callers name are listed (Common/PegasusFirmwareUpgradeProcessorSelectionViewModel.cs).
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class UrcLanguageData
    {
        public const string DEVICESINTERNETCONNSTATE_ALLCONNOFFLINE_MSG = "DEVICESINTERNETCONNSTATE_ALLCONNOFFLINE_MSG";
        public const string UIN_STR_DEVICE_INTERNET_CONNECTION_STATUS_CAPTION2 = "UIN_STR_DEVICE_INTERNET_CONNECTION_STATUS_CAPTION2";
        public const string UIN_STR_DEVICE_INTERNET_CONNECTION_STATUS_CAPTION1 = "UIN_STR_DEVICE_INTERNET_CONNECTION_STATUS_CAPTION1";
        public const string UIN_STR_YES = "UIN_STR_YES";
        public const string UIN_STR_NO = "UIN_STR_NO";
    }
}
