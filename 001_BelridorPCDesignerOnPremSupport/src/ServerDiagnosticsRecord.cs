/*
 * One health-check result from the server, with its status, message, any blocking check and
 * suggested remedies.
 */
namespace Belridor.PCDesigner.OnPremSupport
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;

    public class ServerDiagnosticsRecord
    {
        private const string StatusPass = "pass";
        private const string StatusFail = "fail";

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("blockedBy")]
        public string BlockedBy { get; set; }

        [JsonProperty("remediation")]
        public IEnumerable<ServerDiagnosticsRemediation> Remediation { get; set; }

        /// <summary>
        /// Both flags compare the status case-insensitively, so "PASS" counts as a pass. Any other
        /// status, such as "warn" or null, makes both flags false, so they are not opposites.
        /// </summary>
        public bool IsPass
        {
            get => string.Equals(Status, StatusPass, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsFail
        {
            get => string.Equals(Status, StatusFail, StringComparison.OrdinalIgnoreCase);
        }
    }
}
