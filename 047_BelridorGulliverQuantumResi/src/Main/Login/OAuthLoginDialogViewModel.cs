/*
 * Drives the embedded browser dialog for both sign-in and sign-out. A StartOAuthAuthorizationFlow
 * event hands in the URL, the mode and a TaskCompletionSource. The view model then loads the
 * shared web view into WebViewContainer and watches every navigation. In sign-in mode, a
 * navigation to the loopback redirect address is cancelled and its query string becomes an
 * OAuthResult. In sign-out mode, an address containing the logout marker ends the flow. Every
 * outcome, including the view unloading first, resolves that completion source and closes the
 * dialog, while IsLoading, HasError and ErrorMessage drive the busy and error states.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService;
using Belridor.Gulliver.Infrastructure.WebViewCommunication;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Main.Login
{
    [BelridorLogging]
    public class OAuthLoginDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Sign-in redirect target. Any navigation whose address starts with this text, compared
        /// without case, ends sign-in and is never actually loaded.
        /// </summary>
        private const string RedirectUri = "http://127.0.0.1:58889/";
        /// <summary>
        /// Sign-out marker. It is matched with Contains anywhere in the address rather than as a
        /// prefix, and only while IsSignOutMode is set.
        /// </summary>
        private const string LogoutRedirectUri = "www.vendor.example";

        /// <summary>
        /// Key passed to GUIWebView.GetInstance to select the web view this dialog uses.
        /// </summary>
        private const string WebViewKey = "OAuthLoginWebView";
        /// <summary>
        /// Links with this prefix go to the system's default mail handler instead of the embedded
        /// browser.
        /// </summary>
        private const string MailToScheme = "mailto:";

        /// <summary>
        /// Replaced by each flow event and reused by OnRetry, so a retry reloads the last requested
        /// URL.
        /// </summary>
        private string authorizationUrl = string.Empty;

        /// <summary>
        /// Must be set before a flow starts; while it is null, InitializeWebView goes straight to
        /// the error state.
        /// </summary>
        public ContentControl WebViewContainer { get; set; }
        /// <summary>
        /// Chooses which check in WebView2_NavigationStarting ends the flow; every flow event
        /// overwrites it.
        /// </summary>
        public bool IsSignOutMode { get; set; }
        public bool IsStagingEnvironment => !BelridorServiceConnectionUrlProvider.IsInProductionEnvironment();

        /// <summary>
        /// Starts true so the view shows its busy state before the first navigation finishes.
        /// </summary>
        private bool isLoading = true;
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                // Notifies only on an actual change, so repeated assignments from the handlers
                // don't re-notify bindings.
                if (isLoading != value)
                {
                    isLoading = value;
                    RaisePropertyChangedEvent(nameof(IsLoading));
                }
            }
        }

        private bool hasError = false;
        public bool HasError
        {
            get => hasError;
            set
            {
                if (hasError != value)
                {
                    hasError = value;
                    RaisePropertyChangedEvent(nameof(HasError));
                }
            }
        }

        private string errorMessage = string.Empty;
        public string ErrorMessage
        {
            get => errorMessage;
            set
            {
                if (errorMessage != value)
                {
                    errorMessage = value;
                    RaisePropertyChangedEvent(nameof(ErrorMessage));
                }
            }
        }

        /// <summary>
        /// Shared with the flow service, which awaits its task. Every exit path here uses
        /// TrySetResult, so the first outcome wins and later ones are ignored.
        /// </summary>
        private TaskCompletionSource<OAuthResult> CompletionSource { get; set; }
        public ICommand RetryCommand { get; private set; }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // Lets the error view start the browser again with the stored URL and completion
            // source.
            RetryCommand = new DelegateCommand<object>(OnRetry);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Receives the per-flow arguments; without this subscription no page is ever loaded.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnStartOAuthAuthorizationFlow,
                QuantumResiUICommunicationType.StartOAuthAuthorizationFlow);
        }

        private void OnStartOAuthAuthorizationFlow(UICommunicationEventArgs args)
        {
            // Events with any other argument type are ignored, leaving a running flow untouched.
            if (args is not OAuthAuthorizationFlowEventArgs flowArgs)
            {
                return;
            }

            // All three values are stored before loading because the navigation handlers read them
            // as soon as the browser starts navigating.
            authorizationUrl = flowArgs.AuthorizationUrl;
            IsSignOutMode = flowArgs.IsSignOutMode;
            CompletionSource = flowArgs.CompletionSource;
            InitializeWebView();
        }

        /// <summary>
        /// Runs its body on the application dispatcher because it touches WPF controls and bound
        /// properties. It resets the busy and error flags, fetches the shared web view, rewires its
        /// handlers, asks for a view of authorizationUrl and places that view in the container.
        /// </summary>
        private void InitializeWebView()
        {
            try
            {
                UtilityFunctions.RunOnApplicationDispatcher(() =>
                {
                    IsLoading = true;
                    HasError = false;
                    if (WebViewContainer is null)
                    {
                        // A missing container or web view ends setup in the error state. The
                        // completion source stays pending until a retry or the view unloads.
                        ShowError("Failed to initialize browser component.");
                        return;
                    }

                    guiWebView = GUIWebView.GetInstance(WebViewKey);
                    if (guiWebView is null)
                    {
                        ShowError("Failed to initialize browser component.");
                        return;
                    }

                    // Clean up old subscription before adding a new one
                    guiWebView.CoreWebView2InitializationCompleted -= WebView2_CoreWebView2InitializationCompleted;
                    guiWebView.NavigationCompleted -= WebView2_NavigationCompleted;

                    // Subscribe to CoreWebView2 initialization completed event
                    guiWebView.CoreWebView2InitializationCompleted += WebView2_CoreWebView2InitializationCompleted;
                    guiWebView.NavigationCompleted += WebView2_NavigationCompleted;

                    // GetView receives the URL to load. The start-of-navigation hook can only be
                    // attached when the returned element is a WebView2 control.
                    var webViewInstance = guiWebView.GetView(authorizationUrl, null);

                    if (webViewInstance is Microsoft.Web.WebView2.Wpf.WebView2 webView)
                    {
                        // Removing before adding leaves exactly one handler when Retry or a later
                        // flow reruns this method, so a redirect is handled once.
                        webView.NavigationStarting -= WebView2_NavigationStarting;
                        webView.NavigationStarting += WebView2_NavigationStarting;
                    }

                    // Assigning the content puts the browser into the dialog's visual tree.
                    WebViewContainer.Content = webViewInstance;

                    Log.LogInformation("Starting WebView initialization for OAuth");
                });
            }
            catch (Exception ex)
            {
                // The message shown mentions the WebView2 runtime, since failing to create the
                // control is the case caught here.
                Log.LogError(ex, "Failed to initialize WebView for OAuth");
                ShowError("Failed to initialize browser component. Please ensure Microsoft Edge WebView2 Runtime is installed.");
            }
        }

        /// <summary>
        /// Called once the browser engine is ready or has failed. Success enables the context menu;
        /// failure logs the exception and shows the error state.
        /// </summary>
        private void WebView2_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            try
            {
                if (e.IsSuccess)
                {
                    Log.LogInformation("OAuth WebView initialized successfully");

                    // guiWebView is null if the dialog was unloaded and disposed before
                    // initialization finished.
                    guiWebView?.EnableContextMenu(true);
                }
                else
                {
                    Log.LogError(e.InitializationException, "WebView initialization failed for OAuth");
                    // InitializationException may be null, so the appended message part can be
                    // empty.
                    ShowError("Browser initialization failed: " + e.InitializationException?.Message);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error in WebView initialization completed handler");
                ShowError("An error occurred while initializing the browser.");
            }
        }

        /// <summary>
        /// Decides before each navigation whether the browser may proceed. Mail links are checked
        /// first, then the sign-in redirect or the sign-out marker depending on IsSignOutMode; any
        /// other address loads normally.
        /// </summary>
        private void WebView2_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            try
            {
                Log.LogInformation("OAuth navigation starting to: {Uri}", e.Uri.Split('?')[0]);

                // Recorded so WebView2_NavigationCompleted can tell a cancelled mail navigation
                // from a real load failure.
                lastNavigatingUri = e.Uri;
                if (e.Uri.StartsWith(MailToScheme, StringComparison.OrdinalIgnoreCase))
                {
                    // Cancelling keeps the embedded browser on its page while the shell opens the
                    // link.
                    e.Cancel = true;
                    Process.Start(new ProcessStartInfo(e.Uri) { UseShellExecute = true });
                }
                else if (!IsSignOutMode && e.Uri.StartsWith(RedirectUri, StringComparison.OrdinalIgnoreCase))
                {
                    // The redirect address is only a loopback target. Cancelling keeps the browser
                    // from requesting it, and the parameters are read from the address itself.
                    e.Cancel = true;
                    Log.LogInformation("OAuth redirect URI detected, canceling navigation and extracting parameters");
                    ExtractOAuthParameters(e.Uri);
                }
                else if (IsSignOutMode && e.Uri.Contains(LogoutRedirectUri, StringComparison.OrdinalIgnoreCase))
                {
                    Log.LogInformation("Sign out completed (detected navigation to {Uri}), closing dialog", e.Uri);
                    // A sign-out success carries no code or state. This navigation is not
                    // cancelled; the dialog simply closes.
                    CompletionSource?.TrySetResult(new OAuthResult { IsSuccess = true });
                    CloseDialog();
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error in WebView2 navigation starting handler");
                // A failure here, such as Process.Start throwing, shows the error state, and the
                // completion source stays pending.
                ShowError("An error occurred during authentication.");
            }
        }

        /// <summary>
        /// Last address seen by WebView2_NavigationStarting; it is null until the first navigation.
        /// </summary>
        private string lastNavigatingUri;
        /// <summary>
        /// Clears the busy state after every navigation. It shows the error state only when a load
        /// failed for a reason other than a mail link or an already finished flow; these exclusions
        /// keep cancelled mail and redirect navigations from showing the error view.
        /// </summary>
        private void WebView2_NavigationCompleted(object sender, bool isSuccess)
        {
            try
            {
                UtilityFunctions.RunOnApplicationDispatcher(() =>
                {
                    IsLoading = false;

                    // For example, after a redirect is caught the completion source is already
                    // resolved, so the unsuccessful end of that cancelled navigation returns here
                    // silently.
                    if (isSuccess || lastNavigatingUri?.StartsWith(MailToScheme, StringComparison.OrdinalIgnoreCase) is true
                    || CompletionSource?.Task.IsCompleted is true)
                    {
                        return;
                    }

                    Log.LogInformation("OAuth navigation failed");
                    // Show error when navigation truly fails
                    ShowError("Failed to load the sign-in page. Please check your internet connection.");
                });
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error in WebView navigation completed handler");
            }
        }

        /// <summary>
        /// Turns the redirect address into an OAuthResult. An error parameter wins; otherwise code
        /// and state must both be non-empty for success, and anything else counts as an invalid
        /// response. For example, ?code=abc&amp;state=xyz gives success with Code abc and State
        /// xyz, while ?error=access_denied without a description gives ErrorMessage "access_denied:
        /// ".
        /// </summary>
        private void ExtractOAuthParameters(string uri)
        {
            try
            {
                var parsedUri = new Uri(uri);
                // ParseQueryString URL-decodes the values; a key that appears more than once comes
                // back as its values joined by commas.
                var queryParams = HttpUtility.ParseQueryString(parsedUri.Query);

                var code = queryParams["code"];
                var state = queryParams["state"];
                var error = queryParams["error"];
                var errorDescription = queryParams["error_description"];

                OAuthResult result;
                if (!string.IsNullOrEmpty(error))
                {
                    Log.LogError("OAuth error received: {Error} - {ErrorDescription}", error, errorDescription);
                    result = new OAuthResult
                    {
                        IsSuccess = false,
                        ErrorMessage = $"{error}: {errorDescription}"
                    };

                    CompletionSource?.TrySetResult(result);
                    CloseDialog();
                }
                else if (!string.IsNullOrEmpty(code) && !string.IsNullOrEmpty(state))
                {
                    Log.LogInformation("OAuth code and state successfully extracted");
                    result = new OAuthResult
                    {
                        IsSuccess = true,
                        Code = code,
                        State = state
                    };
                }
                else
                {
                    // Reached when only one of code and state, or neither, is present.
                    Log.LogInformation("OAuth redirect missing code or state parameters");
                    result = new OAuthResult
                    {
                        IsSuccess = false,
                        ErrorMessage = "Invalid response from authentication server."
                    };
                }

                CompletionSource?.TrySetResult(result);
                CloseDialog();
            }
            catch (Exception ex)
            {
                // A malformed address makes new Uri throw. The flow still ends with a failure
                // result rather than leaving the caller waiting.
                Log.LogError(ex, "Failed to extract OAuth parameters");
                CompletionSource?.TrySetResult(new OAuthResult
                {
                    IsSuccess = false,
                    ErrorMessage = "Failed to process authentication response."
                });
                CloseDialog();
            }
        }

        /// <summary>
        /// The message argument is only logged; the user always sees the same localized text. The
        /// properties are set through the dispatcher so bindings change on the UI thread, whatever
        /// thread calls this.
        /// </summary>
        private void ShowError(string message)
        {
            Log.LogError("Error when loading OAuthLoginDialogViewModel: {Message}", message);
            UtilityFunctions.RunOnApplicationDispatcher(() =>
            {
                ErrorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MYL_L_OAUTH_ERROR_MESSAGE);
                HasError = true;
                IsLoading = false;
            });
        }

        /// <summary>
        /// If nothing has resolved the flow yet, for example because the user closed the window,
        /// the caller receives a cancelled result so its await ends. The browser cache is then
        /// cleared and the web view disposed.
        /// </summary>
        public void OnViewUnloaded()
        {
            if (CompletionSource?.Task.IsCompleted == false)
            {
                Log.LogInformation("OAuth dialog closed without completing — treating as cancellation");
                CompletionSource.TrySetResult(new OAuthResult
                {
                    IsSuccess = false,
                    IsCanceled = true,
                    ErrorMessage = "Login canceled by user"
                });
            }
            // Started without await, so this method returns before the cache is cleared; errors
            // are logged inside.
            ClearCacheAndDisposeAsync();
        }
        /// <summary>
        /// Clears the web view's cache, disposes it and drops the reference, so the handlers here
        /// see null afterwards.
        /// </summary>
        async private Task ClearCacheAndDisposeAsync()
        {
            try
            {
                if (guiWebView is not null)
                {
                    await guiWebView.ClearCacheAsync();
                    guiWebView.Dispose();
                    guiWebView = null;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error clearing WebView cache during cancel");
            }
        }

        /// <summary>
        /// Clears the error state and reruns setup with the stored URL and completion source. Setup
        /// removes the old handlers first, so they are not doubled.
        /// </summary>
        private void OnRetry(object parameter)
        {
            HasError = false;
            ErrorMessage = string.Empty;
            InitializeWebView();
        }

        /// <summary>
        /// Marshals the close onto the UI thread because navigation handlers and
        /// ExtractOAuthParameters call it directly.
        /// </summary>
        private void CloseDialog()
        {
            UtilityFunctions.RunOnApplicationDispatcher(() =>
            {
                base.CloseDialog("OAuthLoginDialogView");
            });
        }

        private static Microsoft.Extensions.Logging.ILogger<OAuthLoginDialogViewModel> Log => BelridorLogging<OAuthLoginDialogViewModel>.Log;

        /// <summary>
        /// Web view for the current flow; it is null before setup and after
        /// ClearCacheAndDisposeAsync.
        /// </summary>
        private GUIWebView guiWebView;
    }
}
