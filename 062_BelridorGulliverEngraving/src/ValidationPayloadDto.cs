/*
 * Payload of the validate response: the shared status fields plus one result per personalization
 * and model pair.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Engraving;
public class ValidationPayloadDto : Payload
{
    [JsonProperty(PropertyName = "data")]
    public IList<ValidationInfoDto>? ValidationInfos { get; set; }
}
