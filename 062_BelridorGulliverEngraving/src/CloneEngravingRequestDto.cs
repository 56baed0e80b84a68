/*
 * One request item for the copy call. It names the personalization to copy and the model to copy
 * it onto, using the service's field names.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.Engraving;

public class CloneEngravingRequestDto
{
    [JsonProperty(PropertyName = "Personalization_ID")]
    public string? EngravingID { get; set; }
    [JsonProperty(PropertyName = "Target_PStore_Model")]
    public string? TargetModelNumber { get; set; }
}
