/*
 * Starts the browser sign-in and sign-out flows and waits for their outcome. Each call creates a
 * TaskCompletionSource, prepares the login dialog and publishes an OAuthAuthorizationFlowEventArgs
 * carrying the URL and that source, then shows the dialog, all on the UI dispatcher. The dialog's
 * view model resolves the source when it sees a redirect, an error, the sign-out marker or the
 * dialog going away, and the awaiting method then returns. Sign-in hands back the OAuthResult;
 * sign-out only waits.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Main.Login
{
    [BelridorLogging]
    public class WebView2AuthorizationFlowService : IAuthorizationFlowService
    {
        private readonly IDialogService dialogService;

        public WebView2AuthorizationFlowService(IDialogService dialogService)
        {
            // Rejecting null here means the flows never fail later on a missing dialog service.
            this.dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));
        }

        /// <summary>
        /// Looked up on every use rather than stored.
        /// </summary>
        private UIFramework.WpfCore.Events.IUIEventMessenger EventMessenger
            => ServiceLocator.Instance.GetEventMessenger();

        public async Task<OAuthResult> StartAuthorizationFlowAsync(string authorizationUrl)
        {
            // An empty or whitespace URL returns a failure without opening any dialog.
            if (string.IsNullOrWhiteSpace(authorizationUrl))
            {
                Log.LogInformation("OAuth authorization URL is null or empty");
                return new OAuthResult { IsSuccess = false, ErrorMessage = "Invalid authorization URL" };
            }

            try
            {
                Log.LogInformation("Showing OAuth dialog for URL: {AuthorizationUrl}", authorizationUrl);

                // Completed by the dialog's view model, or by the catch below if the dialog cannot
                // be shown.
                var completionSource = new TaskCompletionSource<OAuthResult>();

                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    try
                    {
                        // The event is published after the dialog is prepared and before it is
                        // shown, so the view model holds the URL and completion source by the time
                        // the dialog is displayed.
                        var dialogHandle = dialogService.PrepareDialog("OAuthLoginDialogView");

                        var flowArgs = new OAuthAuthorizationFlowEventArgs(authorizationUrl, completionSource);
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(flowArgs);
                        dialogService.ShowDialog(dialogHandle, string.Empty);
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "Failed to show OAuth dialog");
                        // TrySetResult keeps any result the dialog already set before the failure.
                        completionSource.TrySetResult(new OAuthResult
                        {
                            IsSuccess = false,
                            ErrorMessage = $"Failed to show login dialog: {ex.Message}"
                        });
                    }
                });

                // Completes only when some path resolves the source; there is no timeout here.
                var dialogResult = await completionSource.Task;

                Log.LogInformation("OAuth dialog completed with success: {IsSuccess}", dialogResult?.IsSuccess);
                // A null result is replaced by a plain failure, so callers never receive null.
                return dialogResult ?? new OAuthResult { IsSuccess = false };
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception in ShowOAuthDialogAsync");
                return new OAuthResult
                {
                    IsSuccess = false,
                    ErrorMessage = $"Unexpected error: {ex.Message}"
                };
            }
        }

        /// <summary>
        /// Follows the same sequence with isSignOutMode set, so the view model ends the flow on the
        /// sign-out marker instead of the sign-in redirect. It returns no value, and failures are
        /// only logged.
        /// </summary>
        public async Task StartSignOutFlowAsync(string signOutUrl)
        {
            if (string.IsNullOrWhiteSpace(signOutUrl))
            {
                Log.LogInformation("Sign out URL is null or empty");
                return;
            }

            try
            {
                Log.LogInformation("Showing Sign Out dialog for URL: {SignOutUrl}", signOutUrl);

                var completionSource = new TaskCompletionSource<OAuthResult>();

                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    try
                    {
                        var dialogHandle = dialogService.PrepareDialog("OAuthLoginDialogView");

                        var flowArgs = new OAuthAuthorizationFlowEventArgs(signOutUrl, completionSource, isSignOutMode: true);
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(flowArgs);
                        dialogService.ShowDialog(dialogHandle, string.Empty);
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "Failed to show Sign Out dialog");
                        // Resolving the source here keeps the await below from waiting on a dialog
                        // that never opened.
                        completionSource.TrySetResult(new OAuthResult { IsSuccess = false });
                    }
                });

                await completionSource.Task;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception in ShowSignOutDialogAsync");
            }
        }

        private static Microsoft.Extensions.Logging.ILogger<WebView2AuthorizationFlowService> Log => BelridorLogging<WebView2AuthorizationFlowService>.Log;
    }
}
