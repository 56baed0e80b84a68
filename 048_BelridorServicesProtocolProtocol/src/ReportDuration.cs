/*
 * Selects the time span a report covers: fixed windows, comparison windows, a custom range and a
 * GreenGlance set. Values follow declaration order from Unknown at 0, so inserting a member
 * anywhere but the end would renumber every member after it.
 */
#nullable disable

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    public enum ReportDuration
    {
        Unknown,
        LastHour,
        TwentyFourHours,
        SevenDays,
        ThirtyDays,
        OneYear,
        FromStart,
        TwentyFourHoursCompare,
        SevenDaysCompare,
        ThirtyDaysCompare,
        OneYearCompare,
        Custom,
        OneHour,
        MidnightToMidnight,
        LastTenDays,
        ThreeHours,
        SixHours,
        TwelveHours,
        LastThirtyDays,
        GreenGlanceLastThreeHours,
        GreenGlanceLastTwentyFourHours,
        GreenGlanceLastSevenDays,
        GreenGlanceLastThirtyDays,
        GreenGlanceLastYear,
        GreenGlanceFromStart,
    }
}
