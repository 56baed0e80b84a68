/*
 * Composer for the HVAC scheduling detail screen. It binds the given view model and creates the
 * detail view on demand.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HvacSchedulingDetailViewComposer : ViewComposer
    {
        public HvacSchedulingDetailViewComposer(HvacSchedulingDetailViewModel viewModel) : base(viewModel)
        {
        }

        #region Overriden Methods

        protected override IView CreateView()
        {
            // Passes no view name here, unlike the GPD composers.
            return ServiceLocator.GetView(typeof(HvacSchedulingDetailView));
        }

        #endregion
    }
}
