/*
 * Hosts a shared WebView2, fetched by key from GUIWebView, inside a ContentControl and keeps its
 * Source in step with SourceUrl. SourceUrl and DataProcessor are read only when InitializeView
 * runs, so they must be set first. After that, URL changes go straight to the hosted WebView2.
 * When GUIWebView reports that all instances are disposed, the control drops its content. Later
 * URL changes then do nothing until InitializeView runs again.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.WebViewCommunication;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main
{
	[BelridorLogging]
	public partial class EmbeddedWebView : UserControl
	{
		/// <summary>
		/// The coerce callback runs on every set, even when the value is unchanged. Setting "a"
		/// again, when it is already "a", passes the coerce equality check and re-navigates.
		/// Setting "b" fails that check, so only SourceUrlChanged navigates, once.
		/// </summary>
		public static readonly DependencyProperty SourceUrlProperty = DependencyProperty.Register(
			"SourceUrl", typeof(string), typeof(EmbeddedWebView), new PropertyMetadata(string.Empty, SourceUrlChanged, SourceUrlChangedWithSameValue));

		public static readonly DependencyProperty DataProcessorProperty = DependencyProperty.Register(
			"DataProcessor", typeof(IWebViewRequestService), typeof(EmbeddedWebView));

		private static ILogger<EmbeddedWebView> Log => BelridorLogging<EmbeddedWebView>.Log;

		public EmbeddedWebView()
		{
			InitializeComponent();
			this.Loaded += OnLoaded;
			this.Unloaded += OnUnloaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Removing the handler before adding it keeps repeated Loaded events, such as
			// re-entering the visual tree, from subscribing twice.
			GUIWebView.InstancesDisposed -= OnAllWebViewInstancesDisposed;
			GUIWebView.InstancesDisposed += OnAllWebViewInstancesDisposed;
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			// The event is reached through the type, so the subscription would otherwise keep this
			// control reachable after it leaves the tree.
			GUIWebView.InstancesDisposed -= OnAllWebViewInstancesDisposed;
		}

		private void OnAllWebViewInstancesDisposed()
		{
			// Detach the stale WebView2 from the visual tree on the UI thread so WPF's layout/render
			// pipeline never touches a disposed control.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				// Clearing the content also makes SourceUrlChanged and the coerce callback find no
				// WebView2, so URL changes stop taking effect.
				EmbeddedWebViewContentControl.Content = null;
			}));
		}

		#region Dependency properties

		public string SourceUrl
		{
			// A null stored value is read as the empty string, so callers such as the coerce
			// callback can call Equals without a null check.
			get { return (string)GetValue(SourceUrlProperty) ?? string.Empty; }
			set { SetValue(SourceUrlProperty, value); }
		}

		private static void SourceUrlChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			// This does nothing before InitializeView has placed a WebView2, or after the content
			// has been cleared.
			if (args.NewValue is string url && dependencyObject is EmbeddedWebView view &&
				view.EmbeddedWebViewContentControl.Content is WebView2 webView2)
			{
				TrySetSource(webView2, url);
			}
		}

		private static object SourceUrlChangedWithSameValue(DependencyObject dependencyObject, object args)
		{
			if (args is string url && dependencyObject is EmbeddedWebView view && view.SourceUrl.Equals(url) &&
				view.EmbeddedWebViewContentControl.Content is WebView2 webView2)
			{
				TrySetSource(webView2, url);
			}

			return args;
		}

		/// <summary>
		/// Guards against "Cannot invoke deferred methods on System.RuntimeType, CoreWebView2 has been disposed"
		/// which is thrown when Source is set on a WebView2 whose underlying CoreWebView has been torn down.
		/// </summary>
		private static void TrySetSource(WebView2 webView2, string url)
		{
			try
			{
				webView2.Source = new Uri(url);
			}
			catch (ObjectDisposedException ex)
			{
				// Only ObjectDisposedException is caught and logged. Any other exception from
				// building the Uri or setting Source reaches the caller.
				Log.LogWarning(ex, "GUI-WebView | Skipped Source assignment on a disposed WebView2 for URL: {Url}", url);
			}
		}

		public IWebViewRequestService DataProcessor
		{
			get { return (IWebViewRequestService)GetValue(DataProcessorProperty); }
			set { SetValue(DataProcessorProperty, value); }
		}
		#endregion Dependency properties

		public void InitializeView(string screenViewName)
		{
			// The instance comes from a lookup shared across views by key, so two controls that
			// pass the same key get the same instance.
			var webView2Instance = GUIWebView.GetInstance(screenViewName);

			if (webView2Instance == null)
			{
				// On failure, the existing content is left as it was.
				Log.LogError("GUI-WebView | Failed to obtain a web view instance for key: {Key}", screenViewName);
				return;
			}

			// The theme is set before GetView so the view is built with the current theme.
			webView2Instance.SelectedTheme = ThemeManager.SelectedTheme.GetWebViewTheme();
			EmbeddedWebViewContentControl.Content = webView2Instance.GetView(SourceUrl, DataProcessor);
			Log.LogInformation("GUI-WebView | Embeded web view content control is set : {Content}", EmbeddedWebViewContentControl.Content);
		}

		/// <summary>
		/// This methods calls <see cref="IWebView.ReloadView(string)"/> with the appropriate key value. 
		/// </summary>
		/// <param name="key">Key value to fetch appropriate web view.</param>
		public void ReloadEmbeddedWebView(string key)
		{
			// An unknown key does nothing and logs nothing. The same key is used both for the
			// lookup and for the reload call.
			IWebView instance = GUIWebView.GetInstance(key);

			if (instance is not null)
			{
				instance.ReloadView(key);
			}
		}
	}
}
