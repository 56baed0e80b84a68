/*
 * Written for the build: ValidatePreferenceValueRule singles out preferences of the common preference group by
 * id through this table, which the first commit declares nowhere. The callers cast the members to the preference
 * id, so the enum is numbered from 1, in the order the rule names them; the stored ids are not in the first
 * commit. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects.Preferences
{
    public static class PreferenceKeys
    {
        public enum CommonPreferenceGroupId : uint
        {
            AreaMode = 1,
            OtherAreaMode = 2,
            LowAreaMode = 3,
            ScreenWidth = 4,
            ScreenHeight = 5,
            BackLightLevel = 6,
        }
    }
}
