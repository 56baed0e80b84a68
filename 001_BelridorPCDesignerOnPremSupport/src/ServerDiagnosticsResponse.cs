/*
 * Health-check reply carrying the schema and server versions and one record per check; a missing
 * schemaVersion reads as 0.
 */
namespace Belridor.PCDesigner.OnPremSupport
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class ServerDiagnosticsResponse
    {
        [JsonProperty("schemaVersion")]
        public int SchemaVersion { get; set; }

        [JsonProperty("serverVersion")]
        public string ServerVersion { get; set; }

        [JsonProperty("checks")]
        public IEnumerable<ServerDiagnosticsRecord> Checks { get; set; }
    }
}
