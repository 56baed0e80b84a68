/*
 * Maps a system cluster's Xid, name and system type to the JSON keys logical_system_id, name and
 * system_type. Each defaults to an empty string.
 */
using Newtonsoft.Json;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremServerDTOs;

public class OnPremSystemClusterDto
{
    [JsonProperty("logical_system_id")]
    public string Xid { get; set; } = string.Empty;

    [JsonProperty("name")]
    public string Name { get; set; } = string.Empty;

    [JsonProperty("system_type")]
    public string SystemType { get; set; } = string.Empty;
}
