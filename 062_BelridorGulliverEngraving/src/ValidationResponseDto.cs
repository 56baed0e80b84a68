/*
 * Top-level validate response, wrapping the payload that holds the per-item results.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Engraving;
public class ValidationResponseDto
{
    [JsonProperty(PropertyName = "payload")]
    public ValidationPayloadDto? Payload { get; set; }
}
