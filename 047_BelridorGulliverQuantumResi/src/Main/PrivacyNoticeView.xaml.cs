/*
 * Code-behind for the privacy notice view; the view interface's data context is forwarded to the
 * control's own DataContext, so bindings see it.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main;

public partial class PrivacyNoticeView : UserControl, IView
{
	public PrivacyNoticeView()
	{
		this.InitializeComponent();
	}

	#region IView Explicit Interface implementation
	object IView.DataContext
	{
		get => DataContext;
		set => DataContext = value;
	}
	#endregion
}
