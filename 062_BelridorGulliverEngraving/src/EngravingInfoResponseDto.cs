/*
 * Top-level fetch response that wraps the payload.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;


namespace Belridor.Gulliver.Engraving;


public class EngravingInfoResponseDto
{
    [JsonProperty(PropertyName = "payload")]
    public EngravingInfoPayload? Payload { get; set; }

    /// <summary>
    /// Serializes only the payload, with System.Text.Json, which ignores the Newtonsoft
    /// JsonProperty names.
    /// </summary>
    public override string ToString()
    {
        return System.Text.Json.JsonSerializer.Serialize(Payload);
    }
}
