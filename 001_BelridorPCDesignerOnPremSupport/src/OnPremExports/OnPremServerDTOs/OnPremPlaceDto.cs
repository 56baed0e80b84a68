/*
 * Maps a place's Xid and Name to the JSON keys id and name. Both default to empty strings.
 */
using Newtonsoft.Json;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremServerDTOs;

public class OnPremPlaceDto
{
    [JsonProperty("id")]
    public string Xid { get; set; } = string.Empty;

    [JsonProperty("name")]
    public string Name { get; set; } = string.Empty;
}
