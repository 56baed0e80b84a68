/*
 * Outcome of an OAuth sign-in attempt; the string fields start empty rather than null.
 */
namespace Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;

public record OAuthResult
{
    public bool IsSuccess { get; set; }
    public string Code { get; set; } = string.Empty;
    public string State { get; set; } = string.Empty;
    public bool IsCanceled { get; set; }
    public string ErrorMessage { get; set; } = string.Empty;
}
