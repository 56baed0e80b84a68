/*
 * Hosts the shade preset configuration layout and keeps the UIContext it was created with in its
 * own resources.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
	/// <summary>
	/// Interaction logic for ShadePresetConfigurationView.xaml
	/// </summary>
	public partial class ShadePresetConfigurationView : UserControl, IView, IUIContextAware
	{
		public ShadePresetConfigurationView(UIContext uiContext)
		{
			// The context is stored before InitializeComponent, so it is already in the resources
			// when the markup loads.
			UIContext = uiContext;
			InitializeComponent();
		}

		public UIContext UIContext
		{
			// Returns null if the resource entry is not a UIContext.
			get { return Resources["UIContext"] as UIContext; }
			private set { Resources["UIContext"] = value; }
		}
	}
}
