/*
 * Connects the per-room occupancy timeout view model to its view, which is resolved by type from
 * the service locator.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HWQSDefineOccupancyViewComposer : ViewComposer
    {
        public HWQSDefineOccupancyViewComposer(HWQSDefineOccupancyViewModel hwqsDefineOccupancyViewModel)
            : base(hwqsDefineOccupancyViewModel)
        {
        }

        protected override IView CreateView()
        {
            // The view is looked up only by its type, with no view name.
            return this.ServiceLocator.GetView(typeof(HWQSDefineOccupancyView));
        }
    }
}
