/*
 * Classifies a time span as working hours, non-working hours, or both.
 */
#nullable disable

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    public enum TimeClassificationType
    {
        Unknown,
        WorkingHours,
        NonWorkingHours,
        Both
    }
}
