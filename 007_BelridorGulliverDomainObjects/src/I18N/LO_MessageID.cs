/*
 * String table LO_MessageID: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): a caller casts or assigns its members to int ids, so they are int
 * constants numbered from 1 (a number converts to an I18NStringKey implicitly). Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class LO_MessageID
    {
        public const int ChannelNumberUnassignedForSwitchLeg = 1;
        public const int ChannelNumberUnassignedForSwitchLegError = 2;
        public const int checkForUnpoweredDevicesMsg = 3;
        public const int HeatValueLessThanCoolValueLowerBound = 4;
        public const int HeatValueLessThanCoolValueUpperBound = 5;
        public const int ishmiPanelLastOn = 6;
        public const int ishmiPanelLastOnIPSensor = 7;
        public const int OverlappingEventTimesErrorDescription = 8;
        public const int unpoweredDevice = 9;
    }
}
