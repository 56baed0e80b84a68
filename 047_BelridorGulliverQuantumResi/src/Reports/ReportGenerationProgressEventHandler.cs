/*
 * Hears a fixed report document's progress through its generation stages.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.Infrastructure.ProgressNotifier;

    /// <summary>
    /// Hears a report's generation progress.
    /// </summary>
    public delegate void ReportGenerationProgressEventHandler(ReportGenerationProgressEventArgs eventArgs);
}
