/*
 * Display models for the diagnostics view: a status banner with a tone, and a result group with
 * its label, status, optional steps and endpoint items. Both are set once through init properties,
 * and their localized text is resolved from string keys through NetworkDiagnosticsStrings.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics
{
    public sealed class NetworkDiagnosticsBanner
    {
        /// <summary>
        /// Tone is a free string; these constants are the values the class defines, and muted is
        /// the default.
        /// </summary>
        public const string MutedTone = "muted";
        public const string OkTone = "ok";
        public const string WarnTone = "warn";
        public const string InfoTone = "info";

        public string TextKey { get; init; } = string.Empty;

        public string Text { get; init; } = string.Empty;

        public string Tone { get; init; } = MutedTone;

        /// <summary>
        /// Text is resolved once, at build time, with the replacement values substituted; TextKey
        /// keeps the key the text came from.
        /// </summary>
        internal static NetworkDiagnosticsBanner Build(string stringKey, string tone, params object[] tokenReplacementValues)
        {
            return new NetworkDiagnosticsBanner
            {
                TextKey = stringKey,
                Text = NetworkDiagnosticsStrings.Get(stringKey, tokenReplacementValues),
                Tone = tone
            };
        }
    }

    public sealed class NetworkDiagnosticsCustomerGroup
    {
        public const string OkStatus = "ok";
        public const string FailStatus = "fail";
        public const string NotCheckedStatus = "notchecked";
        public const string CheckingStatus = "checking";

        public bool ShowSteps { get; init; }

        public string LabelKey { get; init; } = string.Empty;

        public string Label { get; init; } = string.Empty;

        public string Blurb { get; init; } = string.Empty;

        public string StatusText { get; init; } = string.Empty;

        /// <summary>
        /// A group counts as not checked until a status is assigned.
        /// </summary>
        public string StatusKind { get; init; } = NotCheckedStatus;

        public string Note { get; init; } = string.Empty;

        public string CountLine { get; init; } = string.Empty;

        /// <summary>
        /// Both lists default to empty so HasSteps and HasEndpoints read false; assigning null
        /// would make them throw.
        /// </summary>
        public IReadOnlyList<string> Steps { get; init; } = new List<string>();

        public IReadOnlyList<NetworkDiagnosticsResultItem> Endpoints { get; init; } = new List<NetworkDiagnosticsResultItem>();

        public bool HasEndpoints => Endpoints.Count > 0;

        public bool HasSteps => Steps.Count > 0;

        /// <summary>
        /// Computed on each read by formatting the current Label into a localized template.
        /// </summary>
        public string MoreInformationName =>
            NetworkDiagnosticsStrings.Get("networkDiagnostics.results.moreInformationName", Label);
    }
}
