/*
 * Builds the BACnet configuration popup from its view model and puts one child composer into each
 * of the view's two regions. The region name strings must match the RegionName values declared in
 * the view's markup, or the child views have nowhere to appear.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.ConfigureIntegration;

namespace Belridor.Gulliver.QuantumResi
{
    public class ConfigureBACnetIntegrationMainViewComposer : CompositeViewComposer<ConfigureBACnetIntegrationMainView>
    {
        public ConfigureBACnetIntegrationMainViewComposer(ConfigureBACnetIntegrationMainViewModel viewModel, BACnetViewComposer objBACnetViewComposer, BACnetNetworkSettingsViewComposer bACnetNetworkSettingsViewViewComposer) : base(viewModel)
        {
            AddViewComposerToRegion("BACnetRegion", objBACnetViewComposer);
            AddViewComposerToRegion("BACnetNetworkSettingsRegion", bACnetNetworkSettingsViewViewComposer);
        }
    }
}
