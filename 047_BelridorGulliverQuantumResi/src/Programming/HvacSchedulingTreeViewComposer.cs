/*
 * Ties HvacSchedulingTreeViewModel to its view: the base ViewComposer receives the view model, and
 * CreateView asks the service locator for an HvacSchedulingTreeView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;


namespace Belridor.Gulliver.QuantumResi.Programming
{
	/// <summary>
	/// Provides logic for composing the HVAC Scheduling Tree View.
	/// </summary>
	public class HvacSchedulingTreeViewComposer : ViewComposer
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="HvacSchedulingTreeViewComposer"/> class.
		/// </summary>
		/// <param name="viewModel">The logical model of the view being composed.</param>
		public HvacSchedulingTreeViewComposer(HvacSchedulingTreeViewModel viewModel) : base(viewModel)
		{
		}


		/// <summary>
		/// Creates the Views.
		/// </summary>
		/// <returns>The view for this view model.</returns>
		protected override IView CreateView()
		{
			return ServiceLocator.GetView(typeof(HvacSchedulingTreeView));
		}
	}
}
