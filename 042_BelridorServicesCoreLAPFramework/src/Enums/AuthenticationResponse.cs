/*
 * Overall result of authenticating against command processors. Unknown is zero, so an unset result
 * never reads as Successful.
 */
namespace Belridor.Services.Core.LAPFramework.Enums
{
    public enum AuthenticationResponse
    {
        // for any default occurrences, such as timeouts or exceptions
        Unknown,

        // only returned after all relevant CmdProcs have returned 200-OK
        Successful,

        // only returned if an error other than 401-InvalidAuthenticationToken is returned
        SomeHubsDisconnected
    }
}
