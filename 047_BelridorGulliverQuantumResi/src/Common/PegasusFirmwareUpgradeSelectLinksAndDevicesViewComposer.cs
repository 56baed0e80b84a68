/*
 * Builds the select-links-and-devices wizard page as a composite. The page view model goes to the
 * base class. Two child composers, one for the link tree and one for the device tree, are placed
 * into named regions of that page.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class PegasusFirmwareUpgradeSelectLinksAndDevicesViewComposer : CompositeViewComposer<PegasusFirmwareUpgradeSelectLinksAndDevicesView>
    {
        public PegasusFirmwareUpgradeSelectLinksAndDevicesViewComposer(PegasusFirmwareUpgradeSelectLinksAndDevicesViewModel pegasusFirmwareUpgradeSelectLinksAndDevicesViewModel,
            ViewComposer<PegasusFirmwareUpgradeLinkSelectionTreeViewModel, PegasusFirmwareUpgradeLinkSelectionTreeView> linkSelectionViewComposer,
            ViewComposer<PegasusFirmwareUpgradeDeviceSelectionTreeViewModel, PegasusFirmwareUpgradeDeviceSelectionTreeView> deviceSelectionViewComposer)
            : base(pegasusFirmwareUpgradeSelectLinksAndDevicesViewModel)
        {
            // Each child composer is added to its own region and then named; both calls act on the
            // same instance, so the registered composer carries the view name.
            AddViewComposerToRegion(QuantumResiConstants.PegasusFirmwareUpgradeLinkSelectionRegion, linkSelectionViewComposer);
            linkSelectionViewComposer.ViewName = QuantumResiConstants.PegasusFirmwareUpgradeLinkSelectionTreeView;

            AddViewComposerToRegion(QuantumResiConstants.PegasusFirmwareUpgradeDeviceSelectionRegion, deviceSelectionViewComposer);
            deviceSelectionViewComposer.ViewName = QuantumResiConstants.PegasusFirmwareUpgradeDeviceSelectionTreeView;
        }
    }
}
