/*
 * Sign-in states. UserNotAuthenticated is 0, the default, and later members number on implicitly
 * from 1 to 5, so inserting one shifts the rest.
 */
namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
    public enum AuthenticationStatus
    {
        UserNotAuthenticated = 0,
        UserAuthenticated,
        CannotAuthenticateNoInternetConnection,
        CannotAuthenticateUserLocked,
        CannotAuthenticateServerNotResponding,
        CannotAuthenticateInvalidAuthCode
    }
}
