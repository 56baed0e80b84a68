/*
 * One result of a copy request. It links the source personalization and model to the new
 * personalization and target model, and carries a status for that item.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.Engraving;
public class CloneEngravingInfoDto
{
    [JsonProperty(PropertyName = "Source_Personalization_ID")]
    public string? SourceEngravingID { get; set; }
    [JsonProperty(PropertyName = "Target_Personalization_ID")]
    public string? NewEngravingID { get; set; }
    [JsonProperty(PropertyName = "Source_PStore_Model")]
    public string? SourceModelNumber { get; set; }
    [JsonProperty(PropertyName = "Target_PStore_Model")]
    public string? NewModelNumber { get; set; }
    /// <summary>
    /// This status belongs to this item alone, apart from the payload-level status fields.
    /// </summary>
    [JsonProperty(PropertyName = "Status")]
    public MetaData? Status { get; set; }
}
