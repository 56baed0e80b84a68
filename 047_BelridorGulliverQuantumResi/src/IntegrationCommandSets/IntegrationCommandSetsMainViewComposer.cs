/*
 * Builds the integration command sets screen from the main view model and two child composers that
 * the container injects. The left navigator and the details view are each placed into a named
 * region of the main view, so the two stay separate views that are joined only through the regions
 * and the shared selection events. The attribute marks the composer as valid only for the listed
 * product types.
 */
namespace Belridor.Gulliver.QuantumResi.IntegrationCommandSets
{
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.QuantumResi.IntegrationCommandSets;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// View composer for AdvanceIntegration Group Main views.
    /// </summary>
    [ValidProductTypes(ProductTypes = new[] { ProductType.GrafikEye4K, ProductType.HomeWorksQSX, ProductType.Quantum, ProductType.QuantumResi })]
    public class IntegrationCommandSetsMainViewComposer : CompositeViewComposer<IntegrationCommandSetsMainView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntegrationCommandSetsMainViewComposer"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="integrationCommandSetsLeftNavViewComposer">The integrationCommandSets LeftNav view composer.</param>
        /// <param name="integrationcommandSetDetailsViewComposer">The integrationcommandSet details view composer.</param>
        public IntegrationCommandSetsMainViewComposer(IntegrationCommandSetsMainViewModel viewModel, ViewComposer<IntegrationCommandSetsLeftNavViewModel, IntegrationCommandSetsLeftNavView> integrationCommandSetsLeftNavViewComposer, ViewComposer<IntegrationCommandSetDetailsViewModel, IntegrationCommandSetDetailsView> integrationcommandSetDetailsViewComposer)
      : base(viewModel)
        {
            // The region names are plain strings and must match the regions the main view exposes;
            // a name that does not match would leave that child view without a place to appear.
            this.AddViewComposerToRegion("IntegrationCommandSetsLeftNavRegion", integrationCommandSetsLeftNavViewComposer);
            this.AddViewComposerToRegion("IntegrationCommandSetDetailsRegion", integrationcommandSetDetailsViewComposer);
        }
    }
}
