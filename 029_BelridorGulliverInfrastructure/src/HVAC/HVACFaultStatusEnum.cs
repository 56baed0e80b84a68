/*
 * Three-state fault indicator whose Yes and No reuse the occupancy advanced-reporting text; zero
 * is Unknown rather than No.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.HVAC
{
    public enum HVACFaultStatusEnum
    {
        [I18NInformation(ResourceIndex.UnknownString)]
        Unknown = 0,
        [I18NInformation(ResourceIndex.OccupancyAdvancedReportingYES)]
        Yes = 1,
        [I18NInformation(ResourceIndex.OccupancyAdvancedReportingNO)]
        No = 2
    }
}
