/*
 * Composes the equipment-locations view with its view model, places the available-components
 * composer in the AvailableComponentsRegion, and registers the properties,
 * integration-command-set, DMX color table, advanced-settings and baud-rate dialogs as popups,
 * each under a string name.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Design.BaudRateSettings;
using Belridor.Gulliver.QuantumResi.IntegrationCommandSets;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class EquipmentLocationsViewComposer : CompositeViewComposer<EquipmentLocationsView>
    {
        public EquipmentLocationsViewComposer(EquipmentLocationsViewModel equipmentLocationsViewModel, AvailableComponentsViewComposer availableComponentsViewComposer)
            : base(equipmentLocationsViewModel)
        {            
            this.AddViewComposerToRegion("AvailableComponentsRegion", availableComponentsViewComposer);
            this.RegisterViewAsPopUp<EquipmentLocationPropertiesViewComposer>("EquipmentLocationPropertiesView");
            this.RegisterViewAsPopUp<IntegrationCommandSetsMainViewComposer>("IntegrationCommandSetsMainView");
            this.RegisterViewAsPopUp<DMXColorTableViewModel, DMXColorTableView>("DMXColorTableView");
            this.RegisterViewAsPopUp<EquipmentAdvancedSettingsViewModel, EquipmentAdvancedSettingsView>("EquipmentAdvancedSettingsView");

            // The delete-module confirmation popup is registered only when the configured product
            // type passes IsRadioRa3Product, so other product types have no view under that name.
            var radioRa3Product = Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType.IsRadioRa3Product();
            if (radioRa3Product)
            {
                this.RegisterViewAsPopUp<DeleteModuleConfirmationPopupViewModel, DeleteModuleConfirmationPopupView>("DeleteModuleConfirmationPopupView");
            }
            RegisterViewAsPopUp<BaudRateSettingViewModel, BaudRateSettingView>(nameof(BaudRateSettingView));
        }
    }
}
