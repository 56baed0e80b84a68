/*
 * Builds the link-assigned items panel for its view model by asking the base class's service
 * locator for a LinkAssignedItemsGraphView registered under this composer's view name.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LinkAssignedItemsGraphViewComposer : ViewComposer
    {
        public LinkAssignedItemsGraphViewComposer(LinkAssignedItemsGraphViewModel linkAssignedItemsGraphViewModel) : base(linkAssignedItemsGraphViewModel) {}

        /// <summary>
        /// Construct a view
        /// </summary>
        /// <returns></returns>
        protected override IView CreateView()
        {

            return this.ServiceLocator.GetView(typeof(LinkAssignedItemsGraphView), ViewName);
        }
    }
}
