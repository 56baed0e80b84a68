/*
 * States of an authorization request. RequestNotSent is implicitly 0 and so the default.
 */
namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
    public enum AuthorizationRequestStatus
    {
        RequestNotSent, 
        RequestSent,
        NoInternetConnection
    }
}
