/*
 * Lists report granularities; values number by position from Unknown = 0, so inserting a member
 * renumbers every later one.
 */
namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    public enum ReportResolution
    {
        Unknown,
        Hourly,
        QuarterDaily,
        Daily,
        Monthly,
        Minute,
        QuarterHour,
        QuarterYearly,
        Yearly,
        HalfYearly,
        Weekly,
        // members named by 007, written here; numbers not in the first commit
        FullResolution
    }
}
