/*
 * Builds the support panel: the composer is created with SupportViewModel, and CreateView asks the
 * ServiceLocator for a SupportView to pair with it.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main;

/// <summary>
/// Class used to defines Properties and Methods to create and initialize
/// a View for a ViewModel, as well as to connect the Data except bindings with the View
/// </summary>
public class SupportViewComposer(SupportViewModel supportViewModel) : ViewComposer(supportViewModel)
{
	/// <summary>
	/// Creates View using ServiceLocator
	/// </summary>
	protected override IView CreateView()
	{
		return this.ServiceLocator.GetView(typeof(SupportView));
	}
}
