/*
 * Runs the browser part of the sign-in and sign-out flows. Absent from the first commit; written from
 * myBelridorServiceManager, which calls it when the program has registered one, and from 047's
 * WebView2AuthorizationFlowService, which the program registers.
 */
namespace Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService
{
    public interface IAuthorizationFlowService
    {
        Task<OAuthResult> StartAuthorizationFlowAsync(string authorizationUrl);

        Task StartSignOutFlowAsync(string logoutUrl);
    }
}
