/*
 * Adds a fixed set of pop-up dialogs, each under a string key, on top of the floor-plan-compatible
 * base work area. It registers no tabs of its own. Some entries name a view composer that builds
 * its own view. Others name a view-model/view pair joined at registration. The registration order
 * has no effect that the shown code depends on.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.FirmwareUpgrade;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class QuantumFloorPlanCompatibleContentViewComposer : FloorPlanCompatibleContentViewComposer
	{
		public QuantumFloorPlanCompatibleContentViewComposer(ContentViewModel contentViewModel) : base(contentViewModel)
		{
			// Each string key here is the name the dialog is later requested by, so renaming a key
			// without renaming its callers breaks that lookup.
			RegisterViewAsPopUp<WhereProgrammedViewComposer>("WhereProgrammedView");
			RegisterViewAsPopUp<AuditResultsViewModel, AuditResultsView>("AuditResultsView");
			RegisterViewAsPopUp<ConfigureIntegrationMainViewComposer>("ConfigureIntegrationMainView");
			RegisterViewAsPopUp<ConfigureBACnetIntegrationMainViewComposer>("ConfigureBACnetIntegrationMainView");
			RegisterViewAsPopUp<HyperionSettingsWizardViewComposer>("HyperionSettingsWizardView");
			RegisterViewAsPopUp<LinkAndDeviceTypeSelectionViewModel, LinkAndDeviceTypeSelectionView>("LinkAndDeviceTypeSelectionView");
			RegisterViewAsPopUp<FirmwareUpgradeProgressViewModel, FirmwareUpgradeProgressView>("FirmwareUpgradeProgressView");
			RegisterViewAsPopUp<RemoteLimitsDialogViewComposer>("RemoteLimitsDialogView");
			RegisterViewAsPopUp<RemoteIHADialogViewComposer>("RemoteIHADialogView");
			RegisterViewAsPopUp<PegasusFirmwareUpgradeWizardViewComposer>("PegasusFirmwareUpgradeWizardView");
			RegisterViewAsPopUp<ApplyPostActivationSettingsViewModel, ApplyPostActivationSettingsView>("ApplyPostActivationSettingsView");
			// The Design namespace qualifier picks these popup types out of the sibling Design
			// namespace.
			RegisterViewAsPopUp<Design.DeleteModuleConfirmationPopupViewModel, Design.DeleteModuleConfirmationPopupView>("DeleteModuleConfirmationPopupView");
		}
	}
}
