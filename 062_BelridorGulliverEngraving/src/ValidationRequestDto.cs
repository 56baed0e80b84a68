/*
 * One request item pairing a personalization with the model it is checked against.
 * ValidationInfoDto extends it with the result.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Engraving;
public class ValidationRequestDto
{
    [JsonProperty("ENGRAVING_ID")]
    public string? EngravingID { get; set; }

    [JsonProperty("PSTORE_MODEL")]
    public string? ModelNumber { get; set; }
}
