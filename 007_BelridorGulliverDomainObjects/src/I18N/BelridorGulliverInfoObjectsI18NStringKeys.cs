/*
 * String table BelridorGulliverInfoObjectsI18NStringKeys: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class BelridorGulliverInfoObjectsI18NStringKeys
    {
        public const string BelridorResource_Area_None = "BelridorResource_Area_None";
        public const string BelridorResource_Light_Level_Cannot_Be_Null = "BelridorResource_Light_Level_Cannot_Be_Null";
        public const string BelridorResource_SetTargetSetpoint_From_NonLeafArea = "BelridorResource_SetTargetSetpoint_From_NonLeafArea";
        public const string Devices_MonitorableProperty_Invalid = "Devices_MonitorableProperty_Invalid";
        public const string lblSLandPS_UpdateInProgress = "lblSLandPS_UpdateInProgress";
    }
}
