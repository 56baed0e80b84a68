/*
 * Bucket size of report data points; values follow declaration order rather than length, so Minute
 * (5) is above Monthly (4).
 */
#nullable disable

namespace Belridor.Services.Protocol.ProtocolDataContract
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
        Weekly
    }
}
