/*
 * Written here (not in the first commit): which kind of processor log the activity report reads,
 * written from the two log strategies that return it and the view model that switches on it.
 */
namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Logs
{
    public enum ProcessorLogType
    {
        Gulliver = 0,
        Athena = 1,
    }
}
