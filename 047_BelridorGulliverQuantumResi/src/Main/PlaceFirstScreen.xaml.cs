/*
 * Hosts the place-first web view, decides when it gets initialized, and reacts to messenger events
 * that reload it or change its address. Initialization can start from two places: the web view's
 * Loaded event, and its visibility changes after loading. In both cases it runs only while the
 * application is in place-first mode and this screen is visible. Subscriptions are made in the
 * constructor, so events can arrive before the view has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Main;

/// <summary>
/// This screen hosts the embedded web UI (via EmbeddedWebView control) for place-first mode
/// </summary>
[BelridorLogging]
public partial class PlaceFirstScreen : UserControl
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

	public PlaceFirstScreen()
	{
		this.InitializeComponent();
		this.ConfigureEventSubscriptions();
	}

	private void PlaceFirstWebView_VisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
	{
		// Initialize WebView on Visibility change explicitly, as this logic is not supported in Loaded event
		if (sender is EmbeddedWebView embeddedWebView && IsLoaded && ShouldInitializeWebView())
		{
			// Every visibility change that passes the check initializes the view again, not only
			// the first one.
			InitializeWebView(embeddedWebView);
		}
	}

	private void PlaceFirstWebView_Loaded(object sender, RoutedEventArgs e)
	{
		if(sender is EmbeddedWebView embeddedWebView && ShouldInitializeWebView())
		{
			InitializeWebView(embeddedWebView);
		}
	}

	/// <summary>
	/// Besides pointing the view at the place-first screen, this sets the global configured product
	/// type to Unknown (no product), so initializing has an application-wide side effect.
	/// </summary>
	private void InitializeWebView(EmbeddedWebView embeddedWebView)
	{ 
		embeddedWebView.InitializeView(PlaceFirstUtilities.PlaceFirstScreen);
		GulliverConfiguration.Instance.SetProductType(ProductType.Unknown);
	}

	private bool ShouldInitializeWebView()
	{
		// IsVisible here is this screen's own visibility, not the web view's.
		return ApplicationViewModel.Instance.IsInPlaceFirstMode && IsVisible;
	}

	private void ConfigureEventSubscriptions()
	{
		ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent(this, OnReloadGuiWebView, UICommunicationType.RefreshPlaceScreen);
		ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent(this, OnSetSourceUrl, UICommunicationType.SetSourceUrl);
	}

	private void OnReloadGuiWebView(UICommunicationEventArgs obj)
	{
		// Adding null and default placeholder provided as URL typed param is not needed as of now
		string? productOption = (string?)obj.Data;
		// The payload must be a string or null, because any other type fails the cast with an
		// exception; a null option is passed straight to the reload.
		PlaceFirstWebView.ReloadEmbeddedWebView(productOption);
	}

	private void OnSetSourceUrl(UICommunicationEventArgs obj)
	{
		// A null payload or one that is not a string is ignored silently and leaves the current
		// source unchanged.
		string? url = obj.Data as string;
		if (url != null)
		{
			Log.LogInformation("Place-First | Setting WebView Source URL to {Url}", url);
			PlaceFirstWebView.SourceUrl = url;
		}
	}
}
