/*
 * Product selection view that keeps the UI context it is constructed with and forwards its data
 * context to the view interface.
 */
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main;

public partial class ProductSelectionView : UserControl, IView, IUIContextAware
{
	public ProductSelectionView(UIContext uiContext)
	{
		this.InitializeComponent();
		this.UIContext = uiContext;
	}

	#region Properties

	/// <summary>
	/// The context is kept in the control's resources under the UIContext key, so XAML can reach it
	/// as a resource. The getter yields null if that entry is missing or holds another type.
	/// </summary>
	public UIContext UIContext
	{
		get => Resources["UIContext"] as UIContext;
		private set => Resources["UIContext"] = value;
	}

	#endregion

	#region IView Explicit Interface implementation
	object IView.DataContext
	{
		get => DataContext;
		set => DataContext = value;
	}
	#endregion
}
