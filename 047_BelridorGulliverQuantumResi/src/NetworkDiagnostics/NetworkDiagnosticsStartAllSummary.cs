/*
 * Turns per-session Test All results into an ordered list of parts, with plain text runs
 * interleaved with one link per failed session. Failures are split into those whose session was
 * created and those that could not start, and each group is listed by name in input order. Passes
 * are only counted. Text between links builds up in pendingText and is flushed as a plain part
 * just before each link. Any remaining text is flushed at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

/// <summary>
/// Renders a Test All outcome, naming the sessions that did not pass. A passing session is counted,
/// not listed.
/// </summary>
public static class NetworkDiagnosticsStartAllSummary
{
    private const string PartSeparator = " · ";
    private const string NameSeparator = ", ";
    private const string NamesOpen = " (";
    private const string NamesClose = ")";

    public static IReadOnlyList<NetworkDiagnosticsSummaryPart> Build(
        IReadOnlyList<(string Name, NetworkDiagnosticsSessionOutcome Outcome, bool Created, object? Session)> sessions)
    {
        int passed = sessions.Count(session => session.Outcome == NetworkDiagnosticsSessionOutcome.Passed);
        // Only Failed outcomes are indexed, so an outcome that is neither Passed nor Failed
        // appears in no count.
        List<int> problems = Indexes(sessions, created: true);
        List<int> couldNotStart = Indexes(sessions, created: false);

        // With nothing to report, even the "done" text is left out and an empty list is returned.
        if (passed == 0 && problems.Count == 0 && couldNotStart.Count == 0)
        {
            return new List<NetworkDiagnosticsSummaryPart>();
        }

        List<NetworkDiagnosticsSummaryPart> parts = new();
        string pendingText = NetworkDiagnosticsStrings.Get("networkDiagnostics.startAll.outcomeDone");

        if (passed > 0)
        {
            pendingText += PartSeparator + NetworkDiagnosticsStrings.Get("networkDiagnostics.startAll.outcomePassed", passed);
        }

        if (problems.Count > 0)
        {
            pendingText += PartSeparator + NetworkDiagnosticsStrings.Get("networkDiagnostics.startAll.outcomeWithProblems", problems.Count) + NamesOpen;
            // For example, problems named A and B give a plain part ending "(", a link A, a plain
            // ", ", and a link B, and ")" stays pending.
            AddNames(parts, ref pendingText, sessions, problems);
            pendingText += NamesClose;
        }

        if (couldNotStart.Count > 0)
        {
            pendingText += PartSeparator + NetworkDiagnosticsStrings.Get("networkDiagnostics.startAll.outcomeCouldNotStart", couldNotStart.Count) + NamesOpen;
            AddNames(parts, ref pendingText, sessions, couldNotStart);
            pendingText += NamesClose;
        }

        if (pendingText.Length > 0)
        {
            parts.Add(NetworkDiagnosticsSummaryPart.Plain(pendingText));
        }

        return parts;
    }

    private static List<int> Indexes(IReadOnlyList<(string Name, NetworkDiagnosticsSessionOutcome Outcome, bool Created, object? Session)> sessions, bool created)
        => Enumerable.Range(0, sessions.Count)
            .Where(index => sessions[index].Outcome == NetworkDiagnosticsSessionOutcome.Failed && sessions[index].Created == created)
            .ToList();

    /// <summary>
    /// Each link is preceded by a plain part holding the text built up before it. pendingText is
    /// then cleared, so separators and closing text start a fresh run.
    /// </summary>
    private static void AddNames(
        List<NetworkDiagnosticsSummaryPart> parts,
        ref string pendingText,
        IReadOnlyList<(string Name, NetworkDiagnosticsSessionOutcome Outcome, bool Created, object? Session)> sessions,
        List<int> indexes)
    {
        for (int index = 0; index < indexes.Count; index++)
        {
            if (index > 0)
            {
                pendingText += NameSeparator;
            }

            parts.Add(NetworkDiagnosticsSummaryPart.Plain(pendingText));
            parts.Add(NetworkDiagnosticsSummaryPart.Link(sessions[indexes[index]].Name, sessions[indexes[index]].Session!));
            pendingText = string.Empty;
        }
    }
}
