/*
 * Builds the Oblania device activation details view from its view model, then places the injected
 * device tree composer into the named navigation region.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class ActivateOblaniaDevicesDetailsViewComposer : CompositeViewComposer<ActivateOblaniaDevicesDetailsView>
    {
        public ActivateOblaniaDevicesDetailsViewComposer(ActivateOblaniaDevicesDetailsViewModel activateDevicesDetailsViewModel, ViewComposer<ActivateOblaniaDevicesTreeViewModel, ActivateOblaniaDevicesTreeView> activateOblaniaDevicesTreeViewComposer)
            : base(activateDevicesDetailsViewModel)
        {
            AddViewComposerToRegion("ActivateOblaniaLinkNavigationRegion", activateOblaniaDevicesTreeViewComposer);
            // The tree view is named after its own type name.
            activateOblaniaDevicesTreeViewComposer.ViewName = nameof(ActivateOblaniaDevicesTreeView);
        }
    }
}
