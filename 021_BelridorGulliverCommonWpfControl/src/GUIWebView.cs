/*
 * Keeps one embedded WebView2 browser per string key in a static dictionary, so callers asking for
 * the same key share one view. GetView sets the start URL and request service and starts
 * initialization, which builds the browser environment, navigates, and hooks events. Page messages
 * go to the request service's ProcessRequest, and its ResponseCreated strings go back into the
 * page through window.postMessage. Application events drive theme changes, disposal on close, and
 * cache clearing plus disposal of every view on logout. A failed browser process triggers
 * re-initialization when the view reads as disposed.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.WebViewCommunication;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System.IO;
using CoreWebView2 = Microsoft.Web.WebView2.Wpf.WebView2;

namespace Belridor.Gulliver.CommonWpfControls;

/// <summary>
/// Instances come only from GetInstance, so each key maps to at most one registered GUIWebView
/// whose webView2 field may be swapped for a fresh control during re-initialization.
/// </summary>
[BelridorLogging]
public class GUIWebView : IWebView, IDisposable
{
    /// <summary>
    /// Shared by all keys across threads; Dispose and RemoveInstance take entries out so that a
    /// later GetInstance for that key builds a new instance.
    /// </summary>
    private static ConcurrentDictionary<string, GUIWebView> guiWebViewInstanceDictionary = [];
    /// <summary>
    /// Used both as the first navigation target and as the target origin argument of every
    /// postMessage script.
    /// </summary>
    private string SourceUrl = string.Empty;
    private string key = string.Empty;
    private CoreWebView2 webView2 = new();

#pragma warning disable CA1054

    /// <summary>
    /// Format slots: {0} takes the message text as a raw script expression, {1} the target origin;
    /// for message {"a":1} and SourceUrl U the script becomes window.postMessage({"a":1}, 'U').
    /// </summary>
    private readonly string postMessageScript = "window.postMessage({0}, '{1}')";

#pragma warning restore CA1054

    /// <summary>
    /// Set in Dispose's finally block and cleared again when InitializeWebViewAsync creates a
    /// replacement control.
    /// </summary>
    private bool isDisposed = false;
    /// <summary>
    /// Remembered even before the browser core exists, so InitializeWebViewAsync can apply it once
    /// settings are reachable.
    /// </summary>
    private bool contextMenuEnabled = false;

    private GUIWebView()
    {
    }

    public CoreWebView2PreferredColorScheme SelectedTheme { get; set; }

    private static ILogger<GUIWebView> Log => BelridorLogging<GUIWebView>.Log;

    /// <summary>
    /// Resolved through the service locator on every access rather than cached.
    /// </summary>
    private IUIEventMessenger EventMessenger => Singleton<ServiceLocator>.Instance.GetEventMessenger();

    public event EventHandler<bool> NavigationCompleted;

    public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;

    /// <summary>
    /// Reuses the registered instance for the key unless its control reads as disposed, in which
    /// case the entry is dropped and a new instance is registered; the result is null only when
    /// another caller registered the key between the removal and TryAdd.
    /// </summary>
    public static GUIWebView GetInstance(string key)
    {
        GUIWebView instance = null;

        if (guiWebViewInstanceDictionary.ContainsKey(key))
        {
            instance = guiWebViewInstanceDictionary[key];
            Log.LogInformation("GUI-WebView | Received GUI web view instance for {Key}", key);

            // CheckIfWebViewDisposed also returns true for a control whose browser core has not
            // been created yet.
            if (instance.webView2 == null || instance.CheckIfWebViewDisposed())
            {
                RemoveInstance(key);
                instance = null;
            }
        }

        if (instance == null)
        {
            instance = AddNewWebViewInstance(key);
        }

        return instance;
    }

    private static void RemoveInstance(string key)
    {
        if (guiWebViewInstanceDictionary.ContainsKey(key))
        {
            try
            {
                guiWebViewInstanceDictionary.TryRemove(key, out _);

                Log.LogInformation("GUI-WebView | Removed web view instance for {Key}", key);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "GUI-WebView | Failed to remove web view instance for {Key}", key);
            }
        }
    }

    /// <summary>
    /// Returns the WPF control to place in the UI, or null when no control exists; the request
    /// service becomes the control's DataContext, which the page-message and response handlers read
    /// later.
    /// </summary>
    public object GetView(string url, IWebViewRequestService dataContext)
    {
        if (webView2 == null)
        {
            return null;
        }

        SourceUrl = url.Trim();
        webView2.DataContext = dataContext;
        // Not awaited: control returns here at the method's first await, and failures are logged
        // inside the method instead of reaching the caller.
        InitializeWebViewAsync();
        webView2.DataContext = dataContext;
        Log.LogInformation("GUI-WebView | DataContext is set of web view: {DataContext}", dataContext);
        return webView2;
    }

    private async Task InitializeWebViewAsync()
    {
        try
        {
            Log.LogInformation("GUI-WebView | Web view initialization start");

            // Builds a fresh control after a crash or disposal and clears the disposed flag so
            // later checks treat this instance as live again.
            if (webView2 == null || CheckIfWebViewDisposed())
            {
                Log.LogInformation("GUI-WebView | Web view is null: {WebView2}", webView2);
                webView2 = new CoreWebView2();
                isDisposed = false;
                Log.LogInformation("GUI-WebView | Web view created: {WebView2}", webView2);
            }

            // Each handler is removed before it is added so repeated initializations on the same
            // control never attach it twice.
            webView2.CoreWebView2InitializationCompleted -= OnCoreWebView2InitializationCompleted;
            webView2.CoreWebView2InitializationCompleted += OnCoreWebView2InitializationCompleted;

            webView2.NavigationCompleted -= OnNavigationCompleted;
            webView2.NavigationCompleted += OnNavigationCompleted;

            webView2.SourceChanged -= OnSourceChanged;
            webView2.SourceChanged += OnSourceChanged;
            Log.LogInformation("GUI-WebView | Web view navigation hooked");

            if (!webView2.IsInitialized)
            {
                // Browser profile data lives in the configured common folder, or in the system
                // temp folder when that setting is empty.
                var userDataFolder = GulliverCoreConfiguration.Instance.ApplicationIndependentCommonFolderPathWRTApplicationData;
                if (string.IsNullOrEmpty(userDataFolder))
                {
                    userDataFolder = Path.GetTempPath();
                }

                var webView2Environment = await CoreWebView2Environment.CreateAsync(userDataFolder: userDataFolder, options: CreateWV2EnvironmentOptions());
                Log.LogInformation("GUI-WebView | Web view coreWebView2 environment: {WebView2Environment} at path {UserDataFolder}", webView2Environment, userDataFolder);

                // The core must exist before Source is set and before CoreWebView2 members below
                // are touched.
                await webView2.EnsureCoreWebView2Async(webView2Environment);
                Log.LogInformation("GUI-WebView | Web view setting source url: {SourceUrl}", SourceUrl);
                // A blank or relative SourceUrl makes the Uri constructor throw, which the general
                // catch below logs.
                webView2.Source = new Uri(SourceUrl);
            }
            else
            {
                // An already initialized control is reloaded instead of being navigated to
                // SourceUrl again.
                webView2.Reload();
                Log.LogInformation("GUI-WebView | Web view is reloaded: {WebView2}", webView2);
            }

            Log.LogInformation("GUI-WebView | Web view is initialized with url: {SourceUrl}", SourceUrl);

            webView2.CoreWebView2.WebMessageReceived -= OnBrowserJavascriptMessageReceived;
            webView2.CoreWebView2.WebMessageReceived += OnBrowserJavascriptMessageReceived;

            webView2.CoreWebView2.ProcessFailed -= CoreWebView2_ProcessFailed;
            webView2.CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;

            // Response and source-URL events of the request service are hooked only when a
            // DataContext is present at this point.
            if (webView2.DataContext != null)
            {
                ((IWebViewRequestService)webView2.DataContext).ResponseCreated -= OnResponseCreated;
                ((IWebViewRequestService)webView2.DataContext).ResponseCreated += OnResponseCreated;
                ((IWebViewRequestService)webView2.DataContext).SourceUrlSet -= OnSourceUrlSet;
                ((IWebViewRequestService)webView2.DataContext).SourceUrlSet += OnSourceUrlSet;
            }

            // Applies the flag stored by EnableContextMenu, including one set before the core
            // existed.
            webView2.CoreWebView2.Settings.AreDefaultContextMenusEnabled = contextMenuEnabled;

            SetWebViewTheme(webView2, SelectedTheme);
            Log.LogInformation("GUI-WebView | Web view initialization complete");
        }
        catch (WebView2RuntimeNotFoundException ex)
        {
            Log.LogError(ex, "GUI-WebView | Encounter an exception while initializing the Webview2 runtime environment");
            // Shows a localized error message to the user when no WebView2 runtime is installed on
            // the machine.
            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.WEB_VIEW2_DOWNLOAD_URI));
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "GUI-WebView | Encounter an exception while initializing the web view");
        }
    }

    /// <summary>
    /// Returns null when no extra browser arguments are configured, which lets CreateAsync use its
    /// default options.
    /// </summary>
    private CoreWebView2EnvironmentOptions CreateWV2EnvironmentOptions()
    {
        var additionalArguments = GulliverConfiguration.Instance.AdditionalWebView2BrowserArguments;
        if (string.IsNullOrEmpty(additionalArguments))
        {
            return null;
        }

        return new CoreWebView2EnvironmentOptions(additionalArguments);
    }

    /// <summary>
    /// Counts the control as gone when it is null, flagged disposed, has no core, or throws
    /// ObjectDisposedException or InvalidOperationException when its core is read.
    /// </summary>
    private bool CheckIfWebViewDisposed()
    {
        if (webView2 == null)
        {
            return true;
        }

        if (isDisposed)
        {
            return true;
        }

        try
        {
            return webView2.CoreWebView2 == null;
        }
        catch (ObjectDisposedException ex)
        {
            Log.LogError(ex, "GUI-WebView | WebView2 process is no longer valid: {Message}", ex.Message);
            return true;
        }
        catch (InvalidOperationException ex)
        {
            Log.LogError(ex, "GUI-WebView | WebView2 process is no longer valid: {Message}", ex.Message);
            return true;
        }
    }

    /// <summary>
    /// Subscribes to application events only when TryAdd succeeds, so an instance that lost the
    /// race for its key never receives them.
    /// </summary>
    private static GUIWebView AddNewWebViewInstance(string key)
    {
        GUIWebView guiWebView = new();
        guiWebView.key = key;

        if (guiWebViewInstanceDictionary.TryAdd(key, guiWebView))
        {
            guiWebView.ConfigureEventSubscriptions();
            Log.LogInformation("GUI-WebView | Created GUI web view instance for {Key}", key);
        }
        else
        {
            Log.LogInformation("GUI-WebView | AddNewWebViewInstance instance is null for {Key}", key);
            guiWebView = null;
        }

        return guiWebView;
    }

    public void Dispose()
    {
        Dispose(true);

        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Repeat calls return at once; the flag is set in finally, so an instance whose cleanup threw
    /// is still treated as disposed.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (isDisposed)
            return;

        if (disposing)
        {
            try
            {
                // Control event unhooking runs only while the core is alive; unsubscription, removal
                // and disposal of the control always run.
                if (!CheckIfWebViewDisposed() && (webView2 != null))
                {
                    webView2.NavigationCompleted -= OnNavigationCompleted;
                    webView2.CoreWebView2.WebMessageReceived -= OnBrowserJavascriptMessageReceived;
                    webView2.CoreWebView2InitializationCompleted -= OnCoreWebView2InitializationCompleted;
                    webView2.CoreWebView2.ProcessFailed -= CoreWebView2_ProcessFailed;
                    if (webView2.DataContext != null)
                    {
                        ((IWebViewRequestService)webView2.DataContext).ResponseCreated -= OnResponseCreated;
                        ((IWebViewRequestService)webView2.DataContext).SourceUrlSet -= OnSourceUrlSet;
                    }
                }

                EventMessenger.UnsubscribeAll(this);
                // Removing the key here lets the next GetInstance for it build a new instance.
                RemoveInstance(key);
                webView2?.Dispose();
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "GUI-WebView | An error occurred while disposing GUI Web View.");
            }
            finally
            {
                isDisposed = true;
            }
        }
    }

    private void OnSourceChanged(object sender, CoreWebView2SourceChangedEventArgs e)
    {
        // The pattern variable shadows the field, so the source is read from the control that
        // raised the event.
        if (sender is CoreWebView2 webView2 &&
            webView2.Source != null &&
            webView2.DataContext is IWebViewRequestService dataContext)
        {
            var sourceUrl = webView2.Source.ToString();
            dataContext.HandleSourceChanged(sourceUrl);
        }
    }

    /// <summary>
    /// Appends the request service's fragment or path to the current address unless the address
    /// already contains it; for address A and args "#x" the view navigates to "A#x".
    /// </summary>
    private void OnSourceUrlSet(object sender, string args)
    {
        if (webView2 == null)
        {
            return;
        }

        if (!string.IsNullOrEmpty(args) && !webView2.Source.AbsoluteUri.Contains(args))
        {
            var targetUrl = webView2.Source.AbsoluteUri + args;
            webView2.Source = new Uri(targetUrl);
        }
    }

    private void OnCoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
    {
        CoreWebView2InitializationCompleted?.Invoke(this, e);
    }

    private void ConfigureEventSubscriptions()
    {
        EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(
            recipient: this,
            action: OnApplicationClosed,
            UICommunicationType.ApplicationClosed);

        EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(
            recipient: this,
            action: OnWebviewThemeChange,
            UICommunicationType.WebviewThemeChange);

        EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(
           recipient: this,
           action: OnUserLogout,
           UICommunicationType.Logout);
    }

    /// <summary>
    /// Applies the new theme only to a loaded control; the event data must be a Themes value, and
    /// any failing cast or setting is logged.
    /// </summary>
    private void OnWebviewThemeChange(UICommunicationEventArgs obj)
    {
        try
        {
            if (webView2?.IsLoaded ?? false)
            {
                CoreWebView2PreferredColorScheme webView2Theme = ((Themes)obj.Data).GetWebViewTheme();
                SetWebViewTheme(webView2, webView2Theme);
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
        }
    }

    private void OnApplicationClosed(UICommunicationEventArgs obj)
    {
        Dispose();// call GUIWebView dispose
    }

    /// <summary>
    /// Every registered instance receives this event and each runs the static clear-all and
    /// dispose-all; instances already disposed return early from Dispose.
    /// </summary>
    private async void OnUserLogout(UICommunicationEventArgs obj)
    {
        // Disposal runs once cache clearing has finished.
        await ClearAllWebViewCachesAsync();
        DisposeAllWebViewInstances();
    }

    /// <summary>
    /// Stores the choice first so a later initialization uses it, then applies it at once only to a
    /// live, initialized control.
    /// </summary>
    public void EnableContextMenu(bool enable)
    {
        contextMenuEnabled = enable;
        if (CheckIfWebViewDisposed())
        {
            return;
        }

        if (webView2 is not { IsInitialized: true })
        {
            return;
        }

        webView2.CoreWebView2.Settings.AreDefaultContextMenusEnabled = enable;
    }

    /// <summary>
    /// Looks the key up in the shared dictionary, so any instance can reload the view registered
    /// under another key.
    /// </summary>
    public void ReloadView(string key)
    {
        if (!string.IsNullOrEmpty(key) &&
            guiWebViewInstanceDictionary.ContainsKey(key))
        {
            var webView2 = guiWebViewInstanceDictionary[key].webView2;

            if ((webView2 != null) && webView2.IsInitialized)
            {
                webView2.Reload();
                Log.LogInformation("GUI-WebView | Web view is reloaded with the key: {Key}", key);
            }
        }
    }

    /// <summary>
    /// Does nothing without a request service; the service's GetFilteredLogMessage supplies the
    /// text written to the log.
    /// </summary>
    private async Task PostMessage(string message)
    {
        if (webView2?.DataContext is not IWebViewRequestService webViewRequestService)
        {
            return;
        }

        var messageWithPostMessageScript = string.Format(postMessageScript, message, SourceUrl);
        var logMessage = webViewRequestService.GetFilteredLogMessage(message);
        Log.LogInformation("GUI-WebView | Sending message to the PWA: {LogMessage}", logMessage);
        await webView2.ExecuteScriptAsync(messageWithPostMessageScript);
    }

    /// <summary>
    /// Forwards the page's string message to the request service; TryGetWebMessageAsString yields
    /// text only when the page posted a string.
    /// </summary>
    private void OnBrowserJavascriptMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs args)
    {
        if (webView2?.DataContext is not IWebViewRequestService webViewRequestService)
        {
            return;
        }

        var jsonRequestData = args.TryGetWebMessageAsString();
        Log.LogInformation("GUI-WebView | Message received from the PWA: {JsonData}", jsonRequestData);
        webViewRequestService.ProcessRequest(jsonRequestData);
    }

    /// <summary>
    /// The response is sent without awaiting, so failures in script execution do not reach the
    /// request service.
    /// </summary>
    private void OnResponseCreated(object sender, string e)
    {
        _ = PostMessage(e);
    }

    private void OnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
    {
        NavigationCompleted?.Invoke(this, e.IsSuccess);
    }

    private static void SetWebViewTheme(CoreWebView2 webview2, CoreWebView2PreferredColorScheme webview2Theme)
    {
        // The colour scheme is set on the shared browser profile rather than on a single page.
        webview2.CoreWebView2.Profile.PreferredColorScheme = webview2Theme;
    }

    private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
    {
        Log.LogInformation("GUI-WebView | WebView2 process failed. " +
            "ProcessFailedKind: {ProcessFailedKind}, " +
            "ExitCode: {ExitCode}, " +
            "FailureSourceModulePath: {FailureSourceModulePath}, " +
            "Reason: {Reason}",
            e.ProcessFailedKind,
            e.ExitCode,
            e.FailureSourceModulePath,
            e.Reason);

        // Re-initializes only when the control reads as disposed; a failure that leaves the core
        // alive is just logged.
        if (CheckIfWebViewDisposed())
        {
            _ = InitializeWebViewAsync();
            Log.LogInformation("GUI-WebView | re initialize the GUI-webView, when older one is disposed");
        }
    }

    /// <summary>
    /// Clears browsing data of the profile of a live control; errors are logged and not rethrown.
    /// </summary>
    public async Task ClearCacheAsync()
    {
        try
        {
            if (!CheckIfWebViewDisposed())
            {
                if (webView2?.CoreWebView2?.Profile != null)
                {
                    await webView2.CoreWebView2.Profile.ClearBrowsingDataAsync();
                    Log.LogInformation("GUI-WebView | Browser cache cleared for key: {Key}", key);
                }
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "GUI-WebView | Failed to clear browser cache for key: {Key}", key);
        }
    }

    public static async Task ClearAllWebViewCachesAsync()
    {
        Log.LogInformation("GUI-WebView | Clearing all WebView caches");

        // Enumerating a ConcurrentDictionary tolerates entries being added or removed meanwhile,
        // so disposals during the loop do not break it.
        foreach (var kvp in guiWebViewInstanceDictionary)
        {
            try
            {
                await kvp.Value.ClearCacheAsync();
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "GUI-WebView | Failed to clear cache for instance: {Key}", kvp.Key);
            }
        }

        Log.LogInformation("GUI-WebView | Finished clearing all WebView caches");
    }

    /// <summary>
    /// Raised once after DisposeAllWebViewInstances has gone through every registered instance.
    /// </summary>
    public static event Action InstancesDisposed;

    public static void DisposeAllWebViewInstances()
    {
        Log.LogInformation("GUI-WebView | Disposing all WebViews");

        // Dispose removes entries from the dictionary while this loop runs, which the
        // ConcurrentDictionary enumerator permits.
        foreach (var kvp in guiWebViewInstanceDictionary)
        {
            try
            {
                kvp.Value.Dispose();
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "GUI-WebView | Failed to dispose instance: {Key}", kvp.Key);
            }
        }

        Log.LogInformation("GUI-WebView | Finished disposing all WebView instances");

        var handlers = InstancesDisposed;
        if (handlers != null)
        {
            // Each subscriber is called separately so one that throws is logged and does not stop
            // the rest.
            foreach (Action handler in handlers.GetInvocationList())
            {
                try { handler(); }
                catch (Exception ex) { Log.LogError(ex, "GUI-WebView | Exception raised from InstancesDisposed subscriber"); }
            }
        }
    }
}
