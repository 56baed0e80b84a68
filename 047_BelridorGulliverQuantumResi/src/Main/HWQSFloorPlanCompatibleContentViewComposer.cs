/*
 * Composes the main content for one product variant that offers a floor-plan canvas. It derives
 * from ContentViewComposer directly, not from FloorPlanCompatibleContentViewComposer, so it
 * inherits only the base pop-ups and registers its own set, several under the same keys as that
 * sibling. Its event handling matches the sibling: a switch-view request reloads the content
 * region with the canvas or list composer, a completed transition destroys the replaced view, and
 * every subscription is dropped on Destroy.
 */
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.FirmwareUpgrade;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public class HWQSFloorPlanCompatibleContentViewComposer : ContentViewComposer
    {
        
        public HWQSFloorPlanCompatibleContentViewComposer(ContentViewModel contentViewModel) : base(contentViewModel)
        {
            RegisterViewAsPopUp<LinkAndDeviceTypeSelectionViewModel, LinkAndDeviceTypeSelectionView>(
                "LinkAndDeviceTypeSelectionView");
            RegisterViewAsPopUp<FirmwareUpgradeProgressViewModel, FirmwareUpgradeProgressView>(
                "FirmwareUpgradeProgressView");
            RegisterViewAsPopUp<PegasusFirmwareUpgradeWizardViewComposer>("PegasusFirmwareUpgradeWizardView");
            RegisterViewAsPopUp<WhereProgrammedViewComposer>("WhereProgrammedView");
            RegisterViewAsPopUp<EngravingReportReviewViewComposer>("EngravingReportReviewView");
            RegisterViewAsPopUp<ConfigureIntegrationMainViewComposer>("ConfigureIntegrationMainView");
            RegisterViewAsPopUp<ConfigureBACnetIntegrationMainViewComposer>("ConfigureBACnetIntegrationMainView");
            RegisterViewAsPopUp<RemoteLimitsDialogViewComposer>("RemoteLimitsDialogView");
            RegisterViewAsPopUp<RemoteIHADialogViewComposer>("RemoteIHADialogView");
            // From here to SensorSettingsPopupView the keys repeat registrations of
            // FloorPlanCompatibleContentViewComposer, but that class's licence, riser colour
            // picker, RFI and disclaimer pop-ups are not registered here.
            RegisterViewAsPopUp<AddAnnotationsViewModel, AddAnnotationsView>("AddAnnotationsView");
            RegisterViewAsPopUp<Belridor.Gulliver.QuantumResi.Design.AreaTemplateViewComposer>("AreaTemplateView");
            RegisterViewAsPopUp<Belridor.Gulliver.QuantumResi.Design.AreaTemplateSettingsViewComposer>("AreaTemplateSettingsView");
            RegisterViewAsPopUp<ColorPickerPopupViewModel, ColorPickerPopupView>("ColorPickerPopupView");
            // A single LoadDetailsView instance, created when this composer is constructed, is
            // registered rather than a type pair.
            RegisterUserControlAsPopUp("LoadDetails", new LoadDetailsView());
            RegisterViewAsPopUp<UserDefinedShadeTemplatesViewModel, UserDefinedShadeTemplatesView>("UserDefinedShadeTemplatesView");
            RegisterViewAsPopUp<BasedOnDocumentViewModel, BasedOnDocumentView>("BasedOnDocumentView");
            RegisterViewAsPopUp<SensorSettingsPopupViewComposer>("SensorSettingsPopupView");
            RegisterViewAsPopUp<DeleteModuleConfirmationPopupViewModel, DeleteModuleConfirmationPopupView>("DeleteModuleConfirmationPopupView");
            RegisterViewAsPopUp<AuditResultsViewModel, AuditResultsView>("AuditResultsView");
        }

        protected override void ConfigureEventSubscriptions()
        {
            // Base subscriptions are set up first; the two added here mirror those of the sibling
            // floor-plan composer.
            base.ConfigureEventSubscriptions();

            EventMessenger
                .SubscribeToUICommunicationEvent<UICommunicationEvent>(this, SwitchProjectMode, (UICommunicationType)QuantumResiUICommunicationType.SwitchApplicationView);
            EventMessenger
                .SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnTransitionComplete, (UICommunicationType)QuantumResiUICommunicationType.ViewTransitionComplete);
        }

        private void SwitchProjectMode(UICommunicationEventArgs args)
        {
            LoadContent();
        }

        private void OnTransitionComplete(UICommunicationEventArgs args)
        {
            // Destroys the replaced view that ContentView sent as event data; ContentView never
            // sends that data as null, and it must implement IView for the cast to succeed.
            DestroyViewInRegion("ContentRegion", (IView)args.Data);
        }

        internal override void LoadContent()
        {
            // Example: with CurrentApplicationView set to GraphicalView, the region gets
            // CanvasContentViewComposer under the key CanvasContentView; any other value yields
            // ClassicContentViewComposer under ClassicContentView.
            if (ApplicationViewModel.Instance.CurrentApplicationView == PreferenceEnumerations.ApplicationView.GraphicalView)
            {
                CreateViewComposer<CanvasContentViewComposer>("ContentRegion", "CanvasContentView");
            }
            else
            {
                CreateViewComposer<ClassicContentViewComposer>("ContentRegion", "ClassicContentView");
            }

            // Raised after either branch, so listeners are told once per load whichever layout was
            // chosen.
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ContentViewLoaded));
        }

        #region Unsubscribe Events

        private void ClearEventSubscriptions()
        {
            // Drops every subscription registered with this composer as subscriber.
            EventMessenger.UnsubscribeAll(this);
        }

        #endregion

        #region Object overrides
        
        public override void Destroy()
        {
            // Unsubscribing after the base teardown keeps the messenger from delivering switch or
            // transition events to a destroyed composer.
            base.Destroy();
            ClearEventSubscriptions();
        }

        #endregion        
    }
}
