/*
 * Measures how long each PDF generation takes and reports it through an injected event delegate.
 * Start records a timestamp keyed by the destination path. Complete removes that entry and, if
 * asked, sends the elapsed time, while LogGeneration sends an already known duration directly. The
 * pending map is concurrent, so starts and completions may come from different threads. The time
 * source is injected, so elapsed time can be controlled from outside.
 */
using System.Collections.Concurrent;
using System.Globalization;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Tracks PDF generation timing and logs analytics events in a testable way.
/// Start timing sessions keyed by destination PDF path, then complete to log duration.
/// </summary>
public sealed class PdfGenerationAnalyticsTracker : IPdfGenerationAnalyticsTracker
{
    /// <summary>
    /// Keys ignore case, so two paths that differ only in letter case correlate to the same
    /// session.
    /// </summary>
    private readonly ConcurrentDictionary<string, PendingGeneration> pendingGenerations =
        new ConcurrentDictionary<string, PendingGeneration>(StringComparer.OrdinalIgnoreCase);
    private readonly Action<string, IDictionary<string, string>> logEvent;
    private readonly TimeProvider timeProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfGenerationAnalyticsTracker"/> class.
    /// </summary>
    /// <param name="logEvent">Delegate that sends the analytics event (e.g. to App Center / BelridorLogging).</param>
    /// <param name="timeProvider">Source for high-resolution timestamps (use <see cref="TimeProvider.System"/> in production).</param>
    public PdfGenerationAnalyticsTracker(Action<string, IDictionary<string, string>> logEvent, TimeProvider timeProvider)
    {
        this.logEvent = logEvent;
        this.timeProvider = timeProvider;
    }

    /// <summary>
    /// Starts timing a PDF generation session for the given output file.
    /// Call this before kicking off <see cref="IReportWriter.Write"/>.
    /// </summary>
    /// <param name="pdfFilePath">Destination PDF path (used as the correlation key).</param>
    /// <param name="reportTypeName">Report type name (e.g. <see cref="ReportType.Installation"/>.ToString()).</param>
    /// <param name="isBackgroundGeneration">True if the PDF was generated in the background.</param>
    public void Start(string pdfFilePath, string reportTypeName, bool isBackgroundGeneration)
    {
        // A null or empty path cannot serve as a key, so no session is recorded for it.
        if (string.IsNullOrEmpty(pdfFilePath))
        {
            return;
        }

        // The indexer overwrites any session already pending for this path, which restarts its
        // clock.
        pendingGenerations[pdfFilePath] = new PendingGeneration(
            reportTypeName,
            isBackgroundGeneration,
            timeProvider.GetTimestamp());
    }

    /// <summary>
    /// Completes timing for the given PDF path and optionally logs the duration event.
    /// </summary>
    /// <param name="pdfFilePath">Destination PDF path used with <see cref="Start"/>.</param>
    /// <param name="shouldLog">False to avoid double-logging when another layer emits the event.</param>
    public void Complete(string pdfFilePath, bool shouldLog)
    {
        // An unknown path, or a second Complete for the same path, does nothing, because the entry
        // is removed on the first completion.
        if (string.IsNullOrEmpty(pdfFilePath) || !pendingGenerations.TryRemove(pdfFilePath, out var pending))
        {
            return;
        }

        // The entry has already been removed when logging is skipped, so suppressed sessions never
        // stay pending.
        if (!shouldLog)
        {
            return;
        }

        LogGeneration(
            pending.ReportTypeName,
            timeProvider.GetElapsedTime(pending.StartTimestamp),
            pending.IsBackgroundGeneration);
    }

    /// <summary>
    /// Logs a PDF generation timing event using a pre-computed duration (no session lookup).
    /// </summary>
    public void LogGeneration(string reportTypeName, TimeSpan duration, bool isBackgroundGeneration)
    {
        // Duration is truncated to whole milliseconds, so 1234.9 ms is sent as 1234. It is
        // formatted with the invariant culture, so the text never carries culture-specific
        // separators.
        logEvent(
            "Report PDF Generated",
            new Dictionary<string, string>
            {
                { "Report Type", reportTypeName },
                { "Duration (ms)", ((long)duration.TotalMilliseconds).ToString(CultureInfo.InvariantCulture) },
                { "Is Background Generation", isBackgroundGeneration.ToString() }
            });
    }

    private sealed record PendingGeneration(
        string ReportTypeName,
        bool IsBackgroundGeneration,
        long StartTimestamp);
}
