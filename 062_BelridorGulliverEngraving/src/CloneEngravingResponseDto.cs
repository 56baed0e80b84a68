/*
 * Top-level copy response, whose only field is the nested payload.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.Engraving;
public class CloneEngravingResponseDto
{
    [JsonProperty(PropertyName = "payload")]
    public CloneEngravingPayloadDto? Payload { get; set; }
}
