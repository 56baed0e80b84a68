/*
 * Authentication outcomes; AuthenticationSuccess is zero, so an unset value reads as success.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public enum myBelridorAuthenticationResult
    {
        AuthenticationSuccess,
        AuthenticationFailure,
        TokenExpired,
        TokenInvalid,
        ServerError,
        UnAuthorize,
        Unknown
    }
}
