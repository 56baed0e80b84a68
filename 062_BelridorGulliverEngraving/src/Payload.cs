/*
 * Status fields shared by every response payload: a status string and a meta block with a message
 * and a numeric code. MetaData also serves as the per-item status of copy results.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Engraving;
public class MetaData
{
    [JsonProperty(PropertyName = "message")]
    public string? Message { set; get; }
    [JsonProperty(PropertyName = "status_code")]
    public int StatusCode { set; get; }
}

public class Payload
{
    [JsonProperty(PropertyName = "status")]
    public string? Status { get; set; }
    [JsonProperty(PropertyName = "meta")]
    public MetaData? MetaData { get; set; }
}
