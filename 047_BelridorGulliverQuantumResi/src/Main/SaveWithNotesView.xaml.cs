/*
 * Code-behind for the save-with-notes view; the view interface's data context is forwarded to the
 * control's own DataContext, so bindings see it.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main;

public partial class SaveWithNotesView : UserControl, IView
{
	public SaveWithNotesView()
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
