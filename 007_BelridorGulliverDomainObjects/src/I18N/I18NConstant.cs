/*
 * String table I18NConstant: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class I18NConstant
    {
        public const string DEFAULT_SEASON_DESCRIPTION = "DEFAULT_SEASON_DESCRIPTION";
        public const string DomainFwkInvalidMethodcall = "DomainFwkInvalidMethodcall";
        public const string DomainFwkNullArgument = "DomainFwkNullArgument";
        public const string IDS_STR_AREA_CONTROL_MODE = "IDS_STR_AREA_CONTROL_MODE";
        public const string IDS_STR_AREA_CONTROL_STOP = "IDS_STR_AREA_CONTROL_STOP";
        public const string IDS_STR_ASQ_ACTION_CMD_ASQ_PLAYBACK_PRESET = "IDS_STR_ASQ_ACTION_CMD_ASQ_PLAYBACK_PRESET";
        public const string IDS_STR_NON_EGRESS_DOOR_BUTTON_NO_CHANGE = "IDS_STR_NON_EGRESS_DOOR_BUTTON_NO_CHANGE";
        public const string InfraFwkInvalidArgument = "InfraFwkInvalidArgument";
    }
}
