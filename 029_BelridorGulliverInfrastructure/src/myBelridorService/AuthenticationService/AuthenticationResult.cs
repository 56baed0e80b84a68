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
        UserCancelled,
        // named by 047's login screen (LoginViewModel), which shows its own message for each
        DatabaseAccessNotAllowed = 12,
        UnableToRetrieveUserInformation = 13,
        QuantumLogicalModelUnsupported = 14,
        FetchRolesFromServerFailed = 15,
        QuantumLogicalModelNotEnabled = 16,
        DbEditingTemporarilyBlocked = 17
    }
}
