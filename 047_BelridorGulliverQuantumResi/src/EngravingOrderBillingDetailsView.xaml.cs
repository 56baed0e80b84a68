/*
 * Code-behind for the billing details step: the constructor stores the given UIContext in the
 * control's resources before loading the markup, and IView.DataContext forwards to the control's
 * own DataContext.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi;

public partial class EngravingOrderBillingDetailsView : UserControl, IView, IUIContextAware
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

	public EngravingOrderBillingDetailsView(UIContext uiContext)
	{
		UIContext = uiContext;
		InitializeComponent();
	}

	object IView.DataContext
	{
		get
		{
			return base.DataContext;
		}
		set
		{
			base.DataContext = value;
		}
	}
}
