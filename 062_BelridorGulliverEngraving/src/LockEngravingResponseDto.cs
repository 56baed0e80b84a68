/*
 * Lock response. The outer object and its nested payload both derive from Payload, and the
 * payload's data lists the lock status returned for each personalization.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Belridor.Gulliver.Engraving;

public class LockEngravingResponseDto : Payload
{
    [JsonProperty(PropertyName = "payload")]
    public LockEngravingPayLoad? Payload { get; set; }
}

public class LockEngravingPayLoad : Payload
{
    [JsonProperty(PropertyName = "data")]
    public IList<LockEngravingStatusInfo>? LockEngravingStatusInfos { get; set; }
}

public class LockEngravingStatusInfo
{
    [JsonProperty("ENGRAVING_ID")]
    public string? EngravingID { get; set; }

    [JsonProperty("Lock_Status")]
    public string? LockStatus { get; set; }
}
