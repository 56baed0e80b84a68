/*
 * Writes the transcript line by line. It starts with a title and label-padded fields for target,
 * session, start, status and errors, then adds an optional customer summary section. It ends with
 * endpoint rows or a no-endpoints line. Blank optional fields are skipped, while a blank target or
 * state prints a localized placeholder instead. The result is trimmed of trailing whitespace.
 */
using System;
using System.Text;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

/// <summary>
/// Builds the plain-text transcript handed over by copy or saved by export.
/// </summary>
public static class NetworkDiagnosticsSupportText
{
    /// <summary>
    /// Labels are padded to nine characters so the values line up, and a longer label is not cut
    /// but pushes its value to the right.
    /// </summary>
    private const int LabelColumnWidth = 9;

    public static string Build(NetworkDiagnosticsSupportSnapshot snapshot)
    {
        StringBuilder builder = new();
        builder.AppendLine(NetworkDiagnosticsStrings.Get("networkDiagnostics.supportText.title"));
        AppendField(builder, "networkDiagnostics.supportText.targetLabel", Blankify(snapshot.Target));
        if (!string.IsNullOrWhiteSpace(snapshot.SessionId))
        {
            AppendField(builder, "networkDiagnostics.supportText.sessionLabel", snapshot.SessionId);
        }

        if (!string.IsNullOrWhiteSpace(snapshot.StartedAt))
        {
            AppendField(builder, "networkDiagnostics.supportText.startedLabel", snapshot.StartedAt);
        }

        // The status line shows the state, then " - " and the status text when there is one.
        string detail = string.IsNullOrWhiteSpace(snapshot.StatusText) ? string.Empty : " - " + snapshot.StatusText;
        AppendField(builder, "networkDiagnostics.supportText.statusLabel", Blankify(snapshot.StateText) + detail);

        if (!string.IsNullOrWhiteSpace(snapshot.ErrorText))
        {
            AppendField(builder, "networkDiagnostics.supportText.errorsLabel", snapshot.ErrorText);
        }

        if (snapshot.CustomerGroups is { Count: > 0 })
        {
            builder.AppendLine();
            builder.AppendLine(NetworkDiagnosticsStrings.Get("networkDiagnostics.supportText.summaryHeading"));
            if (!string.IsNullOrWhiteSpace(snapshot.BannerText))
            {
                builder.AppendLine($"  {snapshot.BannerText}");
            }

            foreach (NetworkDiagnosticsCustomerGroup group in snapshot.CustomerGroups)
            {
                builder.AppendLine($"  - {group.Label}: {group.StatusText}");
                // The count line and steps are written only for groups flagged ShowSteps, indented
                // below the group's own line.
                if (group.ShowSteps)
                {
                    if (!string.IsNullOrWhiteSpace(group.CountLine))
                    {
                        builder.AppendLine($"      {group.CountLine}");
                    }

                    foreach (string step in group.Steps)
                    {
                        builder.AppendLine($"      - {step}");
                    }
                }
            }
        }

        // A blank line always separates the endpoint section from the lines above it.
        builder.AppendLine();
        if (snapshot.Endpoints is { Count: > 0 })
        {
            builder.AppendLine(NetworkDiagnosticsStrings.Get("networkDiagnostics.supportText.endpointsHeading"));
            foreach (NetworkDiagnosticsResultItem endpoint in snapshot.Endpoints)
            {
                string resolved = string.IsNullOrWhiteSpace(endpoint.ResolvedIPAddress) ? string.Empty : "  (" + endpoint.ResolvedIPAddress + ")";
                // The result label is left-aligned in at least four columns, followed by two
                // spaces, the endpoint, and the resolved IP in parentheses when it is known.
                builder.AppendLine($"  {endpoint.ResultText,-4}  {endpoint.Endpoint}{resolved}");
            }
        }
        else
        {
            builder.AppendLine(NetworkDiagnosticsStrings.Get("networkDiagnostics.supportText.endpointsNone"));
        }

        // TrimEnd removes the final newline that AppendLine leaves behind.
        return builder.ToString().TrimEnd();
    }

    private static void AppendField(StringBuilder builder, string labelKey, string value)
        => builder.AppendLine(NetworkDiagnosticsStrings.Get(labelKey).PadRight(LabelColumnWidth) + value);

    private static string Blankify(string value)
        => string.IsNullOrWhiteSpace(value) ? NetworkDiagnosticsStrings.Get("networkDiagnostics.supportText.none") : value;
}
