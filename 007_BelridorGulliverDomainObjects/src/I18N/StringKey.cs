/*
 * String table StringKey: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class StringKey
    {
        public const string ControlStationLimitCanNotChangeToVisor_ErrMsg = "ControlStationLimitCanNotChangeToVisor_ErrMsg";
        public const string ControlStationLimitStratosKeypad_ErrMsg = "ControlStationLimitStratosKeypad_ErrMsg";
        public const string SpecControllerColorStainlessNotAllowedGang_ErrMsg = "SpecControllerColorStainlessNotAllowedGang_ErrMsg";
        public const string SpecControllerStainlessColorNotAllowedGang_ErrMsg = "SpecControllerStainlessColorNotAllowedGang_ErrMsg";
        public const string NORESID_SAVE_FAILURE_ON_CLOUD = "NORESID_SAVE_FAILURE_ON_CLOUD";
        public const string NORESID_AUTO_SAVE_FAILURE_ON_CLOUD = "NORESID_AUTO_SAVE_FAILURE_ON_CLOUD";
        public const string EnumValNameDisabled = "EnumValNameDisabled";
        public const string TxtEnabled = "TxtEnabled";
        // named by 047's device screen (split-zone change prompts)
        public const string Device_SplitZoneAssignmentExists = "Device_SplitZoneAssignmentExists";
        public const string Device_SplitZoneConfigurationRevert = "Device_SplitZoneConfigurationRevert";
    }
}
