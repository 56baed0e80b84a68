/*
 * Outcomes of an authentication attempt, numbered implicitly from Unknown = 0 to UserCancelled =
 * 11. Inserting a member renumbers every later one.
 */
namespace Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService
{
    public enum AuthenticationResult
    {
        Unknown = 0,
        AuthenticationSuccess,
        AuthenticationFailure,
        TokenExpired,
        TokenInvalid,
        ServerError,
        AccountLocked,
        Timeout,
        UnAuthorize,
        BadRequest,
        InternalError,
        UserCancelled
    }
}
