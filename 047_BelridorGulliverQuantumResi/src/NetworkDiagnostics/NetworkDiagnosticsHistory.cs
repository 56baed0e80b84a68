/*
 * Written here (not in the first commit): the Processor Connection tool's session history, written from
 * ProcessorNetworkDiagnosticViewModel. Record puts a new row for a session at the top; with the history
 * at its cap the oldest row the options allow to remove makes room, and when none may go no row is
 * recorded (null).
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public static class NetworkDiagnosticsHistory
{
    public static NetworkDiagnosticsSessionItem? Record(
        Collection<NetworkDiagnosticsSessionItem> history, string? sessionId, string target, string startedAt, string summary,
        int maxRows, NetworkDiagnosticsRecordOptions options)
    {
        while (history.Count >= maxRows)
        {
            var removable = history.LastOrDefault(row => options.CanRemove?.Invoke(row) ?? true);
            if (removable is null)
            {
                return null;
            }

            history.Remove(removable);
        }

        var item = new NetworkDiagnosticsSessionItem
        {
            Group = options.Group ?? NetworkDiagnosticsHistoryGroup.ForSingleSession(),
        };
        item.Identify(sessionId ?? string.Empty, target, startedAt, options.Name);
        item.Summary = summary;
        history.Insert(0, item);
        return item;
    }
}
