/*
 * Hosts the legacy-support preferences as a WPF user control, keeps its UIContext in the control's
 * resources under "UIContext", and passes DataContext through IView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting;

public partial class LegacySupportPreferenceView : UserControl, IView, IUIContextAware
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

	public LegacySupportPreferenceView(UIContext uiContext)
	{
		// Set before InitializeComponent so the "UIContext" resource exists when the XAML loads.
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
