/*
 * Holds one history row for a diagnostics session and raises change notifications for WPF
 * bindings. Identity fields have internal setters, and Identify replaces them together once the
 * server assigns the session. Summary and Outcome change as the test runs. Title, Detail and
 * ToolTipText are computed on read and fall back from the session name to the raw target.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public class NetworkDiagnosticsSessionItem : INotifyPropertyChanged
{
    private string summary = string.Empty;
    private NetworkDiagnosticsSessionOutcome outcome;

    /// <summary>
    /// Raised when <see cref="Summary"/> or <see cref="Outcome"/> changes.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    public string SessionId { get; internal set; } = string.Empty;

    public string Target { get; internal set; } = string.Empty;

    public NetworkDiagnosticsSessionName? Name { get; internal set; }

    public string Title => this.Name?.ShortName ?? this.Target;

    public string StartedAt { get; internal set; } = string.Empty;

    public NetworkDiagnosticsHistoryGroup Group { get; init; } = NetworkDiagnosticsHistoryGroup.ForSingleSession();

    public string Detail
    {
        get
        {
            string time = this.DisplayTime;
            // In a batch group the row shows the processor address in place of the start time, and
            // it shows an empty string when no name is set.
            if (this.Group.IsBatch)
            {
                time = this.Name?.Address ?? string.Empty;
            }

            // With no time or address the row shows the bare summary; otherwise the localized
            // row-detail format joins the two.
            return time.Length == 0 ? this.Summary : NetworkDiagnosticsStrings.Get("networkDiagnostics.history.rowDetail", time, this.Summary);
        }
    }

    public string ToolTipText => this.Name?.FullPathWithAddress ?? this.Target;

    public string Summary
    {
        get => this.summary;
        set
        {
            if (this.summary != value)
            {
                this.summary = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Summary)));
                // Detail embeds Summary, so bound cells that show Detail need their own
                // notification to refresh.
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Detail)));
            }
        }
    }

    public NetworkDiagnosticsSessionOutcome Outcome
    {
        get => this.outcome;
        set
        {
            if (this.outcome != value)
            {
                this.outcome = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Outcome)));
            }
        }
    }

    /// <summary>
    /// Applies identity fields once the server has assigned the session, notifying every bound
    /// property so a row first shown as a provisional "Session" heading updates in place.
    /// </summary>
    internal void Identify(string newSessionId, string newTarget, string newStartedAt, NetworkDiagnosticsSessionName? newName)
    {
        // An identity that has not changed returns early and so avoids a notification that
        // refreshes everything.
        if (this.SessionId == newSessionId
            && this.Target == newTarget
            && this.StartedAt == newStartedAt
            && Equals(this.Name, newName))
        {
            return;
        }

        this.SessionId = newSessionId;
        this.Target = newTarget;
        this.StartedAt = newStartedAt;
        this.Name = newName;
        // An empty property name tells WPF that all properties changed, so Title, Detail,
        // DisplayTime and ToolTipText refresh along with the fields set above.
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
    }

    public string DisplayTime => FormatStartedAt(this.StartedAt);

    public static string FormatStartedAt(string? startedAt)
    {
        // The text is parsed with the invariant culture and shown in local time as an abbreviated
        // month, the day, and 12-hour time with seconds in the current culture.
        if (DateTimeOffset.TryParse(startedAt, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTimeOffset parsed))
        {
            return parsed.ToLocalTime().ToString("MMM d, h:mm:ss tt", CultureInfo.CurrentCulture);
        }

        // Text that cannot be parsed is shown as it is, and null or blank input shows the
        // localized session fallback.
        return string.IsNullOrWhiteSpace(startedAt) ? NetworkDiagnosticsStrings.Get("networkDiagnostics.history.sessionFallback") : startedAt!;
    }
}
