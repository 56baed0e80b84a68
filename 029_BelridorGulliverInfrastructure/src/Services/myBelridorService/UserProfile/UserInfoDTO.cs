/*
 * Identity reply whose JSON "sub" field is read into Ref.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.Infrastructure.Services.myBelridorService.UserProfile;

[Serializable]
public record UserInfoDTO
{
    [JsonProperty("sub")]
    public required string Ref { get; init; }
}
