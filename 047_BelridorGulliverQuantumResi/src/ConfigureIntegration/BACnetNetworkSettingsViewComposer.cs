/*
 * Composes the network settings screen for the listed products. One view model backs both the main
 * view and its apply pop-up, so both show the same state.
 */
namespace Belridor.Gulliver.QuantumResi.ConfigureIntegration
{
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.Utilities;


    [ValidProductTypes(ProductTypes = new[] { ProductType.CentralHub, ProductType.Quantum, ProductType.Home, ProductType.QuantumTouch12 })]
    public class BACnetNetworkSettingsViewComposer : CompositeViewComposer
    {
        public BACnetNetworkSettingsViewComposer(BACnetNetworkSettingsViewModel bacnetNetworkSettingsViewModel,
                                      ApplyBACnetNetworkSettingsView applyBACnetNetworkSettingsView)
            : base(bacnetNetworkSettingsViewModel)
        {
            // The pop-up gets the same view model instance that is passed to the base class, so
            // edits made in either view reach one shared model.
            applyBACnetNetworkSettingsView.DataContext = bacnetNetworkSettingsViewModel;
            RegisterUserControlAsPopUp("ApplyBACnetNetworkSettingsView", applyBACnetNetworkSettingsView);
        }

        protected override IView CreateView()
        {
            // The view is resolved by type and key through ServiceLocator rather than created
            // here.
            return ServiceLocator.GetView(typeof(BACnetNetworkSettingsView), "BACnetNetworkSettingsView");
        }
    }
}
