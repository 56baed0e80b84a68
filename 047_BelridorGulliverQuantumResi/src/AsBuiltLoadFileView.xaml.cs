/*
 * Code-behind for the view that both load-file regions use; it keeps the UI context as a resource
 * named UIContext so the markup can refer to it.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi;

/// <summary>
/// Interaction logic for AsBuiltLoadFileView.xaml
/// </summary>
public partial class AsBuiltLoadFileView : UserControl, IView, IUIContextAware
{
	public AsBuiltLoadFileView(UIContext uiContext)
	{
		InitializeComponent();
		UIContext = uiContext;
	}

	public UIContext UIContext
	{
		get { return this.Resources["UIContext"] as UIContext; }
		private set { this.Resources["UIContext"] = value; }
	}

	/// <summary>
	/// The explicit IView implementation routes to the control's own DataContext.
	/// </summary>
	object IView.DataContext
	{
		get { return base.DataContext; }
		set { base.DataContext = value; }
	}
}
