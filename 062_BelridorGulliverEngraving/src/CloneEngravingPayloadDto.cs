/*
 * Payload of a copy response: the shared status fields plus one entry per copied personalization.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.Engraving;
public class CloneEngravingPayloadDto:Payload
{
    [JsonProperty(PropertyName = "data")]
    public IList<CloneEngravingInfoDto>? CloneEngravingInfos { get; set; }
}
