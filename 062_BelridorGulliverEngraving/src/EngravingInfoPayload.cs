/*
 * Payload of the fetch response: the shared status fields plus one EngravingInfo per
 * personalization.
 */
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Engraving;

public class EngravingInfoPayload:Payload
{
    [JsonProperty(PropertyName = "data")]
    public IList<EngravingInfo>? EngravingInfos { get; set; }    
}
