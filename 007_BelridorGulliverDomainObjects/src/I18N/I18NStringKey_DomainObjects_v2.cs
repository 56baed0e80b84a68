/*
 * String table I18NStringKey_DomainObjects_v2: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class I18NStringKey_DomainObjects_v2
    {
        public const string CannotUnassignOrDeleteLastThirdPartyHVACZone = "CannotUnassignOrDeleteLastThirdPartyHVACZone";
        public const string ComponentInfoEmpty = "ComponentInfoEmpty";
        public const string EventTimeHoursValidityMessage = "EventTimeHoursValidityMessage";
        public const string EventTimeMinutesValidityMessage = "EventTimeMinutesValidityMessage";
        public const string HvacDailyScheduleDefaultName = "HvacDailyScheduleDefaultName";
        public const string HvacEventTimeUniqueCheckValidityMessage = "HvacEventTimeUniqueCheckValidityMessage";
        public const string HvacScheduleEventsChangeMade = "HvacScheduleEventsChangeMade";
        public const string InAccurateHvacCoolSetPointMessage = "InAccurateHvacCoolSetPointMessage";
        public const string InAccurateHvacHeatSetPointMessage = "InAccurateHvacHeatSetPointMessage";
        public const string Max1000ThirdPartyHVACZonesOnDevice = "Max1000ThirdPartyHVACZonesOnDevice";
        public const string PhantomHVACZoneNotUnique = "PhantomHVACZoneNotUnique";
        public const string SwitchLegControllerAssignRules = "SwitchLegControllerAssignRules";
    }
}
