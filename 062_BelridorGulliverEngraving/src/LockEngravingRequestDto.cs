/*
 * One request item for locking a personalization to a project; the lock endpoint receives a list
 * of these.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Engraving;


public class LockEngravingRequestDto
{
    [JsonProperty(PropertyName = "ENGRAVING_ID")]
    public string? EngravingID { get; set; }

    [JsonProperty(PropertyName = "PROJECT_NUMBER")]
    public string? ProjectNumber { get; set; }
}
