/*
 * Written for the build: naturalShow switches on a BelridorTime's Id through this table, which the first commit
 * declares nowhere. Each member is the Id of the BelridorTime of the same name (BelridorTime.cs: FixedTime 0,
 * BeforeSunrise 1 ... AfterSunset 6). Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum BelridorTimeId : byte
    {
        FixedTime = 0,
        BeforeSunriseTime = 1,
        AtSunriseTime = 2,
        AfterSunriseTime = 3,
        BeforeSunsetTime = 4,
        AtSunsetTime = 5,
        AfterSunsetTime = 6,
    }
}
