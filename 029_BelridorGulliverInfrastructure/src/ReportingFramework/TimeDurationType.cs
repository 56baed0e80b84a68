/*
 * Chooses the daily time span a report covers; Unknown uses raw resource id 2759, the same id
 * ReportTimePeriod.Unknown uses.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    public enum TimeDurationType
    {
        [I18NInformation(2759)]
        Unknown,
        [I18NInformation(I18NResourceDefine.Report_BetweenSunriseAndSunset_23832)]
        BetweenSunriseAndSunset,
        [I18NInformation(I18NResourceDefine.Report_TwentyFourHours_3893)]
        TwentyFourHours,
        // members named by 007, written here; numbers not in the first commit
        AFTER_DATA_COLLECTION_START_TIME
    }
}
