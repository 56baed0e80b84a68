/*
 * Kinds of diagnostic datum, counters and trackers; Unknown is 0.
 */
namespace Belridor.Gulliver.Infrastructure.Diagnostics
{
public enum DiagnosticDatumType
{
    Unknown = 0,
    IncidentCounter = 1,
    HighWaterMarkTracker = 2,
    UpperThresholdTracker = 3
}
}
