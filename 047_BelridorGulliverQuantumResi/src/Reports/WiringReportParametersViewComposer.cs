/*
 * Pairs the wiring report parameters view model with its view, obtaining the view from the service
 * locator instead of constructing it directly.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
	using Belridor.Gulliver.UIFramework.WpfCore;

	/// <summary>
	///     ViewComposer for the WiringReportParametersView.
	/// </summary>
	public class WiringReportParametersViewComposer : ViewComposer
	{
		#region Construction and Finalization

		/// <summary>
		///     Initializes a new instance of the <see cref="WiringReportParametersViewComposer" /> class.
		/// </summary>
		/// <param name="wiringReportParametersViewModel">the view model</param>
		public WiringReportParametersViewComposer( WiringReportParametersViewModel wiringReportParametersViewModel ) : base( wiringReportParametersViewModel )
		{
		}

		#endregion

		#region Methods

		/// <summary>
		///     Creates the view.
		/// </summary>
		/// <returns>
		///     The view.
		/// </returns>
		protected override IView CreateView()
		{
			// The view is resolved by type through the composer's service locator.
			return this.ServiceLocator.GetView( typeof( WiringReportParametersView ) );
		}

		#endregion
	}
}
