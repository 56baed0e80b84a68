/*
 * Written here from its caller: 007's NaturalLightOptimizerSettingManager switches on a time clock
 * event time's Id through BelridorTimeIds, which the first commit declares nowhere. The numbers are those of 007's
 * BelridorTime: AtSunrise 2, AtSunset 5. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public enum BelridorTimeIds
    {
        SUNRISE_TIME_ID = 2,
        SUNSET_TIME_ID = 5,
        // members named by 047, written here; numbers not in the first commit
        AtSunrise = 6,
        AtSunset = 7
    }
}
