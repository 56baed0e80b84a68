/*
 * Carries a sign-in request through the UI event messenger: the URL to open, a completion source
 * for the OAuth result, and whether to sign out.
 */
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.Main.Login;

public class OAuthAuthorizationFlowEventArgs : UICommunicationEventArgs
{
    /// <summary>
    /// Published as StartOAuthAuthorizationFlow, the event the login dialog's view model listens
    /// for (the constructor is written from the sign-in flow service, its caller).
    /// </summary>
    public OAuthAuthorizationFlowEventArgs(string authorizationUrl, TaskCompletionSource<OAuthResult> completionSource, bool isSignOutMode = false)
        : base(QuantumResiUICommunicationType.StartOAuthAuthorizationFlow)
    {
        AuthorizationUrl = authorizationUrl;
        CompletionSource = completionSource;
        IsSignOutMode = isSignOutMode;
    }

    public string AuthorizationUrl { get; }
    public TaskCompletionSource<OAuthResult> CompletionSource { get; }
    public bool IsSignOutMode { get; }
}
