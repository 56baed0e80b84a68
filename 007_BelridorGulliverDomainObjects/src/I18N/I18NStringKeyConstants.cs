/*
 * String table I18NStringKeyConstants: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class I18NStringKeyConstants
    {
        public const string IDM_DALI_LOOP_X_OF_THE_ENCLOSURE_X_HAS_Y_ZONES_MORE_THAN_THE_ALLOWED_25_ZONES_OF_A_LOOP_CALL_TECNICAL_SERVICE = "IDM_DALI_LOOP_X_OF_THE_ENCLOSURE_X_HAS_Y_ZONES_MORE_THAN_THE_ALLOWED_25_ZONES_OF_A_LOOP_CALL_TECNICAL_SERVICE";
        public const string IDS_CANT_ADD_CONTROL_STATION_DEVICE_TO_X_FACEPLATE_SYSTEM_AS_CGANGSIZE_EXCEEDED_X = "IDS_CANT_ADD_CONTROL_STATION_DEVICE_TO_X_FACEPLATE_SYSTEM_AS_CGANGSIZE_EXCEEDED_X";
        public const string IDS_LT_GT_SERIES = "IDS_LT_GT_SERIES";
        public const string IDS_OPERATION_NOT_ALLOWED_AS_MAX_NUM_FIXTURES_PER_SWITCHLEG_X = "IDS_OPERATION_NOT_ALLOWED_AS_MAX_NUM_FIXTURES_PER_SWITCHLEG_X";
        public const string IDS_SWITCH_LEG_IN_SWITCHLEG_GROUP_CANNOT_BE_INCLUDED_MORE_THAN_2_TIMES_BY_DIFFERENT_ZONES = "IDS_SWITCH_LEG_IN_SWITCHLEG_GROUP_CANNOT_BE_INCLUDED_MORE_THAN_2_TIMES_BY_DIFFERENT_ZONES";
        public const string InvalidArgumentOfClassType = "InvalidArgumentOfClassType";
        // named by 047, written here (keys equal to their names, as the string tables write them)
        public const string GEN_LEARNMORE = "GEN_LEARNMORE";
        public const string ctlccx_buttonText_ChangeChannels = "ctlccx_buttonText_ChangeChannels";
        public const string ctlccx_warning_ConfirmationCheckbox = "ctlccx_warning_ConfirmationCheckbox";
        public const string ctlccx_warning_UnknownSerialNumbers = "ctlccx_warning_UnknownSerialNumbers";
        public const string ctlccx_warning_changeChannelsConfirmationPromptCaption = "ctlccx_warning_changeChannelsConfirmationPromptCaption";
        public const string ctlccx_warning_channelChangeCompleted = "ctlccx_warning_channelChangeCompleted";
        public const string ctlccx_warning_offlineDevicesWillNotBeChangedNote = "ctlccx_warning_offlineDevicesWillNotBeChangedNote";
        public const string ctlccx_warning_warnAboutChangingChannelSelectChanged = "ctlccx_warning_warnAboutChangingChannelSelectChanged";
        public const string ctlccx_warning_warnAboutChangingChannelSelectChangedQR = "ctlccx_warning_warnAboutChangingChannelSelectChangedQR";
        // named by 047, written here (each a key equal to its name)
        public const string Error_BallastNotSelected = "Error_BallastNotSelected";
        public const string OverrideIRSensorGroupSensorWithDaylightSensorGroupMessage = "OverrideIRSensorGroupSensorWithDaylightSensorGroupMessage";
        public const string OverrideSensorGroup = "OverrideSensorGroup";
        public const string Panel_Enclosure_Selection_0_10V_ScrewlessMessage = "Panel_Enclosure_Selection_0_10V_ScrewlessMessage";
        public const string QPO_ScrewlessNotCompatible = "QPO_ScrewlessNotCompatible";
    }
}
