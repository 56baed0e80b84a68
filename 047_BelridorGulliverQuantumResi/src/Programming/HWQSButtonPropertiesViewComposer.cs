/*
 * Written for the build (not in the first commit): the composer that the first commit's HWQS time clock and occupancy
 * screens take, and that the HWQS and RadioRA 3 application contexts imply by registering HWQSButtonPropertiesView
 * under the names those screens give it. Builds the HWQS button properties view for its view model, fetching it from
 * the service locator by view type and name, as ButtonPropertiesViewComposer does for ButtonPropertiesView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HWQSButtonPropertiesViewComposer : ViewComposer
    {
        public HWQSButtonPropertiesViewComposer(HWQSButtonPropertiesViewModel buttonPropertiesViewModel) : base(buttonPropertiesViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(HWQSButtonPropertiesView), ViewName);
        }
    }
}
