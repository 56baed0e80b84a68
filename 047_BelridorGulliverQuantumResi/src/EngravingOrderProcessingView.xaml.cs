/*
 * Code-behind for the order processing step: the constructor stores the given UIContext in the
 * control's resources before loading the markup, and IView.DataContext forwards to the control's
 * DataContext.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi;

public partial class EngravingOrderProcessingView : UserControl, IView, IUIContextAware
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

	public EngravingOrderProcessingView(UIContext uiContext)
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
