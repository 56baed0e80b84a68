/*
 * Code-behind for the DIN-rail panel properties view. It stores its UIContext in the control's
 * resources under "UIContext", selects all text when a box gets focus, and makes the enclosing
 * popup refit its height when the content loads.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan;

public partial class ThirdPartyDinRailPanelPropertiesView : UserControl, IView, IUIContextAware
{
	public UIContext UIContext
	{
		get
		{
			return base.Resources["UIContext"] as UIContext;
		}
		private set
		{
			base.Resources["UIContext"] = value;
		}
	}

	public ThirdPartyDinRailPanelPropertiesView(UIContext uiContext)
	{
		// The context is placed in the resources before the markup is loaded.
		UIContext = uiContext;
		InitializeComponent();
	}

	private void TextBox_GotFocus(object sender, RoutedEventArgs e)
	{
		((TextBox)sender).SelectAll();
	}

	private void ContentControl_Loaded(object sender, RoutedEventArgs e)
	{
		Popup popup = UtilityFunctions.FindParent<Popup>(this);
		if (popup != null)
		{
			// Setting Manual first makes Height a real change, so the popup re-sizes even when it
			// already used Height.
			popup.SizeToContent = SizeToContent.Manual;
			popup.SizeToContent = SizeToContent.Height;
		}
	}
}
