/*
 * Builds the left navigation panel by placing eight button- and input-selector view composers in
 * one region and naming each. It then shows only the selector that handles the device currently
 * selected for programming. When an ObjectSelectedEvent carries a domain object in the Programming
 * context, each selector in the region is asked in turn whether it supports that device, and the
 * first that does becomes the single active view. The IR remote input-number help view is
 * registered as a pop-up that shares the panel's view model. Its control is destroyed when the
 * project closes, and the help view is detached and disposed when the composer is destroyed.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming.Devices.LeftNavButtonSelector.ProgrammableButtonSelector;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class LeftNavButtonSelectorViewComposer : CompositeViewComposer<LeftNavButtonSelectorView>
    {
        /// <summary>
        /// Kept so Destroy can detach and dispose the help view; set to null there, so a second
        /// Destroy skips that step.
        /// </summary>
        private IRRemoteInputNumberHelpView irRemoteInputNumberHelpViewInternal;

        public LeftNavButtonSelectorViewComposer(
            LeftNavButtonSelectorViewModel leftNavButtonSelectorViewModel,
            DeviceButtonSelectorViewComposer deviceButtonSelectorViewComposer,
            ProgrammableButtonSelectorViewComposer<EnclosureDeviceButtonSelectorViewModel, EnclosureDeviceButtonSelectorView> enclosureDeviceButtonSelectorViewComposer,
            ProgrammableButtonSelectorViewComposer<PhantomButtonSelectorViewModel, PhantomButtonSelectorView> phantomButtonSelectorViewComposer,
            ProgrammableButtonSelectorViewComposer<VingCardInputSelectorViewModel, VingCardInputSelectorView> vingCardButtonSelectorViewComposer,
            ProgrammableButtonSelectorViewComposer<WCIButtonSelectorViewModel, WCIButtonSelectorView> wciButtonSelectorViewComposer,
            DynamicKeypadButtonSelectorViewComposer dynamicKeyPadViewComposer,
            ProgrammableButtonSelectorViewComposer<SensorInputSelectorViewModel, SensorInputSelectorView> sensorInputSelectorViewComposer,
            IRRemoteInputNumberHelpView irRemoteInputNumberHelpView,
            ProgrammableButtonSelectorViewComposer<ThirdPartyControlSelectorViewModel, ThirdPartyControlSelectorView> thirdPartyControlSelectorViewComposer)
            : base(leftNavButtonSelectorViewModel)

        {
            // All eight selectors share one region. OnDeviceChanged deactivates every view in it
            // before activating one, so at most one selector is shown at a time.
            this.AddViewComposerToRegion("ProgrammableButtonSelectorRegion", enclosureDeviceButtonSelectorViewComposer);
            this.AddViewComposerToRegion("ProgrammableButtonSelectorRegion", phantomButtonSelectorViewComposer);
            this.AddViewComposerToRegion("ProgrammableButtonSelectorRegion", deviceButtonSelectorViewComposer);
            this.AddViewComposerToRegion("ProgrammableButtonSelectorRegion", dynamicKeyPadViewComposer);
            this.AddViewComposerToRegion("ProgrammableButtonSelectorRegion", vingCardButtonSelectorViewComposer);
            this.AddViewComposerToRegion("ProgrammableButtonSelectorRegion", wciButtonSelectorViewComposer);
            this.AddViewComposerToRegion("ProgrammableButtonSelectorRegion", sensorInputSelectorViewComposer);
            this.AddViewComposerToRegion("ProgrammableButtonSelectorRegion", thirdPartyControlSelectorViewComposer);

            // These names are what OnDeviceChanged passes to ActivateViewInRegion, read back from
            // the matching composer, and each selector gets a distinct one here.
            enclosureDeviceButtonSelectorViewComposer.ViewName = "EnclosureDeviceButtonSelectorView";
            phantomButtonSelectorViewComposer.ViewName = "PhantomButtonSelectorView";
            deviceButtonSelectorViewComposer.ViewName = "DeviceButtonSelectorView";
            dynamicKeyPadViewComposer.ViewName = "DynamicKeypadButtonSelectorView";
            vingCardButtonSelectorViewComposer.ViewName = "VingCardInputSelectorView";
            wciButtonSelectorViewComposer.ViewName = "WCIButtonSelectorView";
            sensorInputSelectorViewComposer.ViewName = "SensorInputSelectorView";
            thirdPartyControlSelectorViewComposer.ViewName = "ThirdPartyControlSelectorView";

            irRemoteInputNumberHelpViewInternal = irRemoteInputNumberHelpView;
            // The help view binds to the panel's own view model, not to a view model of its own.
            irRemoteInputNumberHelpView.DataContext = leftNavButtonSelectorViewModel;
            this.RegisterUserControlAsPopUp("IRRemoteInputNumberHelpView", irRemoteInputNumberHelpView);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only selections whose data is a DomainObjectModelViewBase and whose UIContext is
            // Programming reach OnDeviceChanged; selections made in other contexts are ignored.
            this.EventMessenger.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this, this.OnDeviceChanged, args => ((UIEventArgs<object>)args).Data is DomainObjectModelViewBase && ((UIEventArgs<object>)args).UIContext == UIContext.Programming, false);
            this.EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, this.OnCloseProject, UICommunicationType.CloseProject, null, false);
        }

        #region Public Methods

        /// <summary>
        /// The data context is cleared before disposing, so the help view no longer points at the
        /// shared view model; the base class then tears down the rest.
        /// </summary>
        public override void Destroy()
        {
            if (irRemoteInputNumberHelpViewInternal != null)
            {
                irRemoteInputNumberHelpViewInternal.DataContext = null;
                irRemoteInputNumberHelpViewInternal.Dispose();
                irRemoteInputNumberHelpViewInternal = null;
            }

            base.Destroy();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The keys of the region's map are the child composers, cast to
        /// IProgrammableButtonSelector. The first whose IsDeviceTypeSupported returns true is
        /// activated by its ViewName, and the loop stops there. If none supports the device, or the
        /// region has no children, nothing is deactivated and the selector already shown stays
        /// visible.
        /// </summary>
        private void OnDeviceChanged(UIEventArgs eventArgs)
        {
            var registeredKeys = GetChildrenViewComposers("ProgrammableButtonSelectorRegion");
            if (registeredKeys != null)
            {
                var specificDevice = (DomainObjectModelViewBase)((UIEventArgs<object>)eventArgs).Data;

                foreach (IProgrammableButtonSelector key in registeredKeys.Keys)
                {
                    if (key.IsDeviceTypeSupported(specificDevice))
                    {
                        this.DeActivateViewsInRegion("ProgrammableButtonSelectorRegion");
                        this.ActivateViewInRegion("ProgrammableButtonSelectorRegion", ((ViewComposer)key).ViewName);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Only the help pop-up's control is destroyed on project close; the selector views in the
        /// region are not touched here.
        /// </summary>
        private void OnCloseProject(UICommunicationEventArgs args)
        {
            DestroyUserControlInPopup("IRRemoteInputNumberHelpView");
        }

        #endregion
    }
}
