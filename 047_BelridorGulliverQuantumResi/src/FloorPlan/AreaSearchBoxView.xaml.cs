/*
 * Code-behind for the area search box view, which keeps the UIContext passed to its constructor in
 * the control's own resources under the "UIContext" key.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.FloorPlan;

/// <summary>
/// Interaction logic for AreaSearchBoxView.xaml
/// </summary>
public partial class AreaSearchBoxView : UserControl, IView
{
	public AreaSearchBoxView(UIContext uiContext)
	{
		InitializeComponent();

		UIContext = uiContext;
	}


	public UIContext UIContext
	{
		get => Resources["UIContext"] as UIContext;
			private set => Resources["UIContext"] = value;
	}
}
