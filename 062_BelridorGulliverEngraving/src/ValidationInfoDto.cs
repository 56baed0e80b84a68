/*
 * Validation result for one personalization and model, adding the isValid flag to the request
 * fields.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Engraving;

public class ValidationInfoDto : ValidationRequestDto
{
    [JsonProperty("isValid")]
    public bool IsValid { get; set; }
}
