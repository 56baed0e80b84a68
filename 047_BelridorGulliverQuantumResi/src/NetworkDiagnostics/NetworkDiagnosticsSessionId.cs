/*
 * Reduces a session href or a bare id to its last path segment for display.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public static class NetworkDiagnosticsSessionId
{
    public static string DisplayId(string hrefOrId)
    {
        // Null becomes empty and trailing slashes are dropped, so "sessions/42/" yields "42".
        string normalized = (hrefOrId ?? string.Empty).Trim().TrimEnd('/');
        if (normalized.Length == 0)
        {
            return string.Empty;
        }

        int separator = normalized.LastIndexOf('/');
        return separator < 0
            ? normalized
            : normalized.Substring(separator + 1);
    }
}
