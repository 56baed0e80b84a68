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
    public string AuthorizationUrl { get; }
    public TaskCompletionSource<OAuthResult> CompletionSource { get; }
    public bool IsSignOutMode { get; }
}
