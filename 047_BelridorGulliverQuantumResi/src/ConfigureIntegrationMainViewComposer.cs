/*
 * Assembles the integration popup from its view model and four child composers, each placed in a
 * named region of the view. The Command Sets tab hosts two of them side by side, a left navigation
 * list and a details pane, while the Integration and Telnet Logins tabs host one each. Every
 * region name here must match one declared in the markup.
 */
using Belridor.Gulliver.QuantumResi.IntegrationCommandSets;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi;
using Belridor.Gulliver.QuantumResi.Programming;

namespace Belridor.Gulliver.QuantumResi
{
    public class ConfigureIntegrationMainViewComposer : CompositeViewComposer<ConfigureIntegrationMainView>
    {
        public ConfigureIntegrationMainViewComposer(ConfigureIntegrationMainViewModel viewModel,
            IntegrationIdsTreeViewComposer integrationIdsTreeViewComposer,
            TelnetLoginsViewComposer telnetLoginsViewComposer, 
            ViewComposer<IntegrationCommandSetsLeftNavViewModel, IntegrationCommandSetsLeftNavView> integrationCommandSetsLeftNavigationViewComposer,
            ViewComposer<IntegrationCommandSetDetailsViewModel, IntegrationCommandSetDetailsView> integrationCommandSetDetailsViewComposer) : base(viewModel)
        {
            AddViewComposerToRegion("IntegrationRegion", integrationIdsTreeViewComposer);
            AddViewComposerToRegion("IntegrationCommandSetsLeftNavRegion", integrationCommandSetsLeftNavigationViewComposer);
            AddViewComposerToRegion("IntegrationCommandSetDetailsRegion", integrationCommandSetDetailsViewComposer);
            AddViewComposerToRegion("TelnetLoginsRegion", telnetLoginsViewComposer);
        }
    }
}
