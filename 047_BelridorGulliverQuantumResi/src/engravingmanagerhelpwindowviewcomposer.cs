/*
 * Builds the help view for the composer framework: its only override, CreateView, asks the service
 * locator for an EngravingManagerHelpWindowView instead of constructing one.
 */
namespace Belridor.Gulliver.QuantumResi
{
	using Belridor.Gulliver.UIFramework.WpfCore;

	/// <summary>
	/// A view composer that is responsible for creating and setting up the EngravingManagerHelpWindowView
	/// </summary>
	public class EngravingManagerHelpWindowViewComposer : ViewComposer
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public EngravingManagerHelpWindowViewComposer()
		{
		}

		/// <summary>
		/// Creates the view that this composer sets up.  
		/// </summary>
		/// <remarks>
		/// The view itself is created by the service locator layer.
		/// </remarks>
		/// <returns>the view created by the service locator layer</returns>
		protected override IView CreateView()
		{
			// The result is whatever the locator returns for that type, typed only as IView.
			return this.ServiceLocator.GetView(typeof(EngravingManagerHelpWindowView));
		}
	}
}
