/*
 * Written here (not in the first commit): the group a history row belongs to, written from
 * ProcessorNetworkDiagnosticViewModel and NetworkDiagnosticsSessionItem. A single session is a group
 * of its own; a Test All run is one batch group, named by its start time, whose rollup is recounted
 * from its rows' outcomes (a failed row whose session the processor created has problems, one it did
 * not create could not start), in the words of the Test All summary.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public sealed class NetworkDiagnosticsHistoryGroup : INotifyPropertyChanged
{
    private const string PartSeparator = " · ";
    private string summary = string.Empty;

    private NetworkDiagnosticsHistoryGroup(bool isBatch, string startedAt)
    {
        IsBatch = isBatch;
        StartedAt = startedAt;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public bool IsBatch { get; }

    public string StartedAt { get; }

    public string DisplayTime => NetworkDiagnosticsSessionItem.FormatStartedAt(StartedAt);

    public string Summary
    {
        get => summary;
        private set
        {
            if (summary != value)
            {
                summary = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Summary)));
            }
        }
    }

    public static NetworkDiagnosticsHistoryGroup ForSingleSession() => new(false, string.Empty);

    public static NetworkDiagnosticsHistoryGroup ForBatch(string startedAt) => new(true, startedAt);

    public void UpdateSummary(IEnumerable<(NetworkDiagnosticsSessionOutcome Outcome, bool Verdict)> rows)
    {
        var list = rows.ToList();
        int passed = list.Count(row => row.Outcome == NetworkDiagnosticsSessionOutcome.Passed);
        int problems = list.Count(row => row.Outcome == NetworkDiagnosticsSessionOutcome.Failed && row.Verdict);
        int couldNotStart = list.Count(row => row.Outcome == NetworkDiagnosticsSessionOutcome.Failed && !row.Verdict);
        if (passed == 0 && problems == 0 && couldNotStart == 0)
        {
            Summary = string.Empty;
            return;
        }

        var parts = new List<string>();
        if (list.All(row => row.Outcome != NetworkDiagnosticsSessionOutcome.Running))
        {
            parts.Add(NetworkDiagnosticsStrings.Get("networkDiagnostics.startAll.outcomeDone"));
        }

        if (passed > 0)
        {
            parts.Add(NetworkDiagnosticsStrings.Get("networkDiagnostics.startAll.outcomePassed", passed));
        }

        if (problems > 0)
        {
            parts.Add(NetworkDiagnosticsStrings.Get("networkDiagnostics.startAll.outcomeWithProblems", problems));
        }

        if (couldNotStart > 0)
        {
            parts.Add(NetworkDiagnosticsStrings.Get("networkDiagnostics.startAll.outcomeCouldNotStart", couldNotStart));
        }

        Summary = string.Join(PartSeparator, parts);
    }
}
