/*
 * Builds the residential loads view. The switch-legs view always goes into LoadsViewRegion, and
 * the HVAC loads grid goes into HvacLoadsViewRegion only for products that are not RadioRa3. The
 * HWQS details composer places this composer in its own LoadsDetailsRegion under the name
 * LoadsView.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.Design
{

    /// <summary>
    /// Provides view composition services for the Loads view.
    /// </summary>
    [ValidProductTypesAttribute(ProductTypes = [Infrastructure.Configuration.ProductType.QuantumResi, Infrastructure.Configuration.ProductType.RadioRA2])]
    public class LoadsViewComposer : CompositeViewComposer<LoadsView>
    {

        #region Constructors

        /// <summary>
        /// Constructor that initializes the view composer with specific input parameters.
        /// </summary>
        /// <param name="loadsViewModel">The input view model.</param>
        /// <param name="switchLegsViewComposer">Switch legs sub view composer.</param>
        /// <param name="hvacLoadsGridViewComposer">HvacLoadsGridViewComposer sub view composer.</param>
        public LoadsViewComposer(LoadsViewModel loadsViewModel, ViewComposer<SwitchLegsViewModel, SwitchLegsView> switchLegsViewComposer, ViewComposer<HvacLoadsGridViewModel, HvacLoadsGridView> hvacLoadsGridViewComposer)
            : base(loadsViewModel)
        {
            AddViewComposerToRegion("LoadsViewRegion", switchLegsViewComposer);
            switchLegsViewComposer.ViewName = "SwitchLegsView";
            // Applies the same product check as LoadsViewModel.IsHVACTabVisible, so the HVAC grid
            // is composed exactly when that property reports true. For RadioRa3 products the
            // injected grid composer is neither added nor named.
            if (!GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                AddViewComposerToRegion("HvacLoadsViewRegion", hvacLoadsGridViewComposer);
                hvacLoadsGridViewComposer.ViewName = "HvacLoadsGridView";
            }
        }
        #endregion

    }
}
