/*
 * Pairs the save-with-notes view model with its view, resolving the view by type through the
 * service locator when asked.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main;

public class SaveWithNotesViewComposer : ViewComposer
{
	public SaveWithNotesViewComposer(SaveWithNotesViewModel saveWithNotesViewModel) : base(saveWithNotesViewModel)
	{
	}

	protected override IView CreateView()
	{
		return this.ServiceLocator.GetView(typeof(SaveWithNotesView));
	}
}
