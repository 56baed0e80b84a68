/*
 * Replaces the content composer for layouts that offer a floor-plan canvas. Besides registering
 * its own pop-ups, it listens for two messenger events: a switch-view request reloads the content
 * region with the canvas or list composer, and a completed transition destroys the view that was
 * replaced. Each load publishes a content-loaded event, and every subscription this composer holds
 * is dropped when it is destroyed.
 */
using System.Windows;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.QuantumResi.ProjectSetting;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public class FloorPlanCompatibleContentViewComposer : ContentViewComposer
    {
        public FloorPlanCompatibleContentViewComposer(ContentViewModel contentViewModel) : base(contentViewModel)
        {
            RegisterViewAsPopUp<LicensesAndServicesViewModel, LicensesAndServicesView>("LicensesAndServicesView");
            RegisterViewAsPopUp<AddAnnotationsViewModel, AddAnnotationsView>("AddAnnotationsView");
            RegisterViewAsPopUp<global::Belridor.Gulliver.QuantumResi.Design.AreaTemplateViewComposer>("AreaTemplateView");
            RegisterViewAsPopUp<global::Belridor.Gulliver.QuantumResi.Design.AreaTemplateSettingsViewComposer>("AreaTemplateSettingsView");
            // The same view-model and view pair is registered under two keys, which gives two
            // separately addressable colour-picker pop-ups.
            RegisterViewAsPopUp<ColorPickerPopupViewModel, ColorPickerPopupView>("ColorPickerPopupView");
            RegisterViewAsPopUp<ColorPickerPopupViewModel, ColorPickerPopupView>("RiserColorPickerPopupView");
            // Registers a view instance built once, when this composer is constructed, rather than
            // a type pair.
            RegisterUserControlAsPopUp("LoadDetails", new LoadDetailsView());
            RegisterViewAsPopUp<UserDefinedShadeTemplatesViewModel, UserDefinedShadeTemplatesView>("UserDefinedShadeTemplatesView");
            RegisterViewAsPopUp<RFIViewModel, RFIView>("RFIView");
            RegisterViewAsPopUp<BasedOnDocumentViewModel, BasedOnDocumentView>("BasedOnDocumentView");
            RegisterViewAsPopUp<RFIAreaTreeViewModel, RFIAreaTreeView>("RFIAreaTreeView");
            RegisterViewAsPopUp<EmergencyPowPakDisclaimerViewModel, DisclaimerView>("EmergencyPowPakDisclaimerView");
            RegisterViewAsPopUp<SensorSettingsPopupViewComposer>("SensorSettingsPopupView");
        }

        protected override void ConfigureEventSubscriptions()
        {
            // Calling the base first keeps the base composer's subscriptions in place before these
            // two are added.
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
            // args.Data is the old content that ContentView attaches, and ContentView sends it
            // only when it is non-null; it must implement IView or the cast throws.
            DestroyViewInRegion("ContentRegion", (IView)args.Data);
        }

        internal override void LoadContent()
        {
            // Any value other than GraphicalView falls through to the list layout.
            if (ApplicationViewModel.Instance.CurrentApplicationView == PreferenceEnumerations.ApplicationView.GraphicalView)
            {
                CreateViewComposer<CanvasContentViewComposer>("ContentRegion", "CanvasContentView");
            }
            else
            {
                CreateViewComposer<ClassicContentViewComposer>("ContentRegion", "ClassicContentView");
            }

            // Published after the new composer is created, so subscribers can rely on the region's
            // new content already existing.
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ContentViewLoaded));
        }

        #region Unsubscribe Events

        private void ClearEventSubscriptions()
        {
            // Removes every subscription held with this composer as subscriber, so no further
            // switch or transition events reach it.
            EventMessenger.UnsubscribeAll(this);
        }

        #endregion

        #region Object overrides
        
        public override void Destroy()
        {
            // Subscriptions are cleared after the base teardown; without this, the messenger would
            // still route switch and transition events to this destroyed composer.
            base.Destroy();
            ClearEventSubscriptions();
        }

        #endregion
    }
}
