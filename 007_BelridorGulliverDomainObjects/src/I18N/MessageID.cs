/*
 * String table MessageID: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class MessageID
    {
        public const string FeedAndControllableOutputNumberCannotBeEmpty = "FeedAndControllableOutputNumberCannotBeEmpty";
        public const string SwitchlegsOfSameZoneAssignedToDiffrentDMXDevices = "SwitchlegsOfSameZoneAssignedToDiffrentDMXDevices";
        public const string SwitchlegsOfSameZoneAssignedToDiffrentDMXDevicesInfo = "SwitchlegsOfSameZoneAssignedToDiffrentDMXDevicesInfo";
        public const string SwitchlegsWithZeroWattage = "SwitchlegsWithZeroWattage";
        public const string SwitchlegsWithZeroWattageInfo = "SwitchlegsWithZeroWattageInfo";
    }
}
