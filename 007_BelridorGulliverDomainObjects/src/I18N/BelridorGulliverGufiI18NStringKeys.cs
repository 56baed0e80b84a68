/*
 * String table BelridorGulliverGufiI18NStringKeys: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class BelridorGulliverGufiI18NStringKeys
    {
        public const string BelridorResource_Daylight_SetPointNumber_Not_Supported = "BelridorResource_Daylight_SetPointNumber_Not_Supported";
        public const string BelridorResource_DeviceClassType_MonitorNotApplicableToNonLeafArea = "BelridorResource_DeviceClassType_MonitorNotApplicableToNonLeafArea";
        public const string DeviceClassType_MonitorNotApplicableToArea = "DeviceClassType_MonitorNotApplicableToArea";
        public const string DeviceClassType_MonitorNotApplicableToLeafArea = "DeviceClassType_MonitorNotApplicableToLeafArea";
        public const string DomainObjectIsNotLeaf = "DomainObjectIsNotLeaf";
        public const string Updating_Configuration_PropertyNumber_NotSupported = "Updating_Configuration_PropertyNumber_NotSupported";
        public const string Updating_Runtime_PropertyNumber_NotSupported = "Updating_Runtime_PropertyNumber_NotSupported";
    }
}
