/*
 * Hosts the active notification's web content in an embedded web view and controls where that web
 * view may navigate. When the view model publishes a show message (Data true), the handler points
 * the web view at the active notification's ExternalUri. For banners, it also makes the background
 * transparent and trims page margins once the control loads. Handlers are swapped after the first
 * page finishes loading, so any later navigation is cancelled and opened in the default browser
 * instead. UIContext is kept in the control's resources, where XAML can resolve it.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Notifications;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Web.WebView2.Core;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// Interaction logic for NotificationView.xaml
    /// </summary>
    [BelridorLogging]
    public partial class NotificationView : UserControl, IView, IUIContextAware, IDisposable
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        private bool disposedValue;

        public NotificationView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so elements built from the XAML
            // can already find the "UIContext" resource.
            UIContext = uiContext;
            this.InitializeComponent();
            // The filter only passes messages whose Data is the boolean true, so the hide messages
            // the view model publishes with false never reach this handler. The handler is called
            // directly with null event args, which is fine because it only uses the sender.
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent(
            this,
            args =>
            {
                NotificationWebView_Loaded(NotificationBannerWebView, null);
            }, UICommunicationType.NotificationBannerHideShow, args => args != null && args.Data is bool && (bool)args.Data
           );
        }


        private void NotificationWebView_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is not EmbeddedWebView currentWebView)
            {
                return;
            }

            var notificationData = (DataContext as NotificationViewModel)?.ActiveNotification;
            // With no active notification, or one whose ExternalUri is null, the web view is left
            // on whatever it showed before.
            if (notificationData?.ExternalUri is not string url)
            {
                Log.LogInformation("GUI-WebView | not initializing the web view");
                return;
            }

            currentWebView.SourceUrl = url;
            currentWebView.InitializeView(notificationData.MessageId);

            if (notificationData.DisplayType == NotificationDisplayType.Banner && 
                currentWebView.EmbeddedWebViewContentControl.Content is Microsoft.Web.WebView2.Wpf.WebView2 notificationWebView)
            {
                notificationWebView.DefaultBackgroundColor = System.Drawing.Color.Transparent;

                // This method runs on every show message, so each handler is removed before it is
                // added to keep a single subscription. Removing WebView_Navigate also returns the
                // control to its initial-load state, so the new URL itself is allowed to load.
                notificationWebView.Loaded -= WebView_RemoveMargins;
                notificationWebView.Loaded += WebView_RemoveMargins;
                notificationWebView.NavigationStarting -= WebView_Navigate;
                notificationWebView.NavigationCompleted -= WebView_InitialLoadComplete;
                notificationWebView.NavigationCompleted += WebView_InitialLoadComplete;
            }
        }

        private async void WebView_RemoveMargins(object sender, RoutedEventArgs e)
        {
            if (sender is Microsoft.Web.WebView2.Wpf.WebView2 notificationWebView)
            {
                // The core must exist before scripts can run. ConfigureAwait(true) keeps the
                // script calls on the UI thread that owns the control.
                await notificationWebView.EnsureCoreWebView2Async().ConfigureAwait(true);
                
                await notificationWebView.ExecuteScriptAsync("document.querySelector('body').style.margin=0");
                await notificationWebView.ExecuteScriptAsync("document.querySelector('p').style.margin=0");
                await notificationWebView.ExecuteScriptAsync("document.querySelector('body').style.overflow='hidden'");
                await notificationWebView.ExecuteScriptAsync("document.querySelector('body').style.marginTop=3");
            }
        }

        /// <summary>
        /// Runs once, after the first page has finished loading, and then unhooks itself.
        /// </summary>
        private void WebView_InitialLoadComplete(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            if (sender is Microsoft.Web.WebView2.Wpf.WebView2 notificationWebView)
            {
                // Don't hijack on the first navigation (we're loading the initial page)
                notificationWebView.NavigationStarting -= WebView_Navigate;
                notificationWebView.NavigationCompleted -= WebView_InitialLoadComplete;

                // Now redirect all other navigation to the default browser
                notificationWebView.NavigationStarting += WebView_Navigate;
            }
        }

        private void WebView_Navigate(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // Cancelling keeps the banner on the notification page, while the target URL opens in
            // an external process.
            e.Cancel = true;
            QuantumResiUtilities.StartProcessWithURL(e.Uri);
        }

        public UIContext UIContext
        {
            // Returns null if the resource key is missing or holds another type.
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
