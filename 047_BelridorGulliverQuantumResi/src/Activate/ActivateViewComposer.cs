/*
 * Builds the activation screen from tabbed regions whose tabs are keyed by ActivateAction: a left
 * navigation region, a details region and, only when the NewCcaCcxDeviceActivationScreen flag is on, a top
 * area region. It also registers the ballast-addressing and daylighting pop-ups. References to
 * selected tab contents are kept in fields so that activation events can show a panel directly,
 * without a tab switch. Ballast events pick a details panel from the BallastActivationMode. Events
 * for CCA and CCX devices carry a bool that picks which left tree to show.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions.ResolveDuplicateAddressView;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions.RemapBallastAddressView;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.VerifyBallastCommunication;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class ActivateViewComposer : ActionSelectCompositeViewComposer<ActivateView, ActivateAction>
    {
        /// <summary>
        /// This is the ActivateDevices left tree, also shown under the CCA and CCX tab when the
        /// activation choice is false.
        /// </summary>
        private TabbedContent devicesTreeContent;
        private TabbedContent oblaniaDevicesTreeContent;
        private TabbedContent oblaniaDevicesDetailContent;
        /// <summary>
        /// Stays null when the flag is off, because the top area region is never registered then.
        /// </summary>
        private TabbedContent oblaniaDevicesTopContent;
        /// <summary>
        /// These three panels are created without an action key, so they appear only when a ballast
        /// activation-mode event shows them.
        /// </summary>
        private TabbedContent advanceBallastAddressingDetailContent;
        private TabbedContent replacedUnaddressBallastContent;
        private TabbedContent replacedAddressNewBallastContent;
        /// <summary>
        /// The default ballast details panel, shown for any mode other than the three special ones.
        /// </summary>
        private TabbedContent activateBallastsDetailContent;

        /// <summary>
        /// Returns true only for the processors details content; every other tab gets false.
        /// </summary>
        protected override bool IsEagerLoad(TabbedContent content)
        {
            return content is TabbedContent<ActivateProcessorsRightViewComposer>;
        }

        public ActivateViewComposer(ActivateViewModel activateViewModel)
            : base(activateViewModel)
        {
            RegisterTabbedRegion("ActivateLeftNavigationRegion", ConfigureActivateLeftRegion);
            RegisterTabbedRegion("ActivateDetailsRegion", ConfigureActivateDetailsRegion);
            // The top area region exists only while the flag is on, so
            // ConfigureActivateTopAreaRegion does not run otherwise.
            if (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.NewCcaCcxDeviceActivationScreen))
            {
                RegisterTabbedRegion("ActivateTopAreaRegion", ConfigureActivateTopAreaRegion);
            }

            //pop up views
            RegisterViewAsPopUp<DaylightingCalibrationWizardViewComposer>("DaylightingCalibrationWizardView");
            // These names are the same strings that Initialize passes to PrepareDialog for three
            // of these pop-ups.
            RegisterViewAsPopUp<VerifyBallastCommunicationViewComposer>("VerifyBallastCommunicationView");
            RegisterViewAsPopUp<AdvanceAddressingOptionsViewComposer>("AdvanceAddressingOptionsView");
            RegisterViewAsPopUp<UnaddressBallastViewComposer>("UnaddressBallastView");
            RegisterViewAsPopUp<RemapBallastAddressViewComposer>("RemapBallastAddressView");
            RegisterViewAsPopUp<ResolveDuplicateAddressViewComposer>("ResolveDuplicateAddressView");
        }

        protected virtual void ConfigureActivateLeftRegion(TabbedRegion region)
        {
            // The returned content is stored so OnActivationChoiceChanged can show it in place of
            // the Oblania tree.
            devicesTreeContent = region.RegisterTab<ActivateDevicesTreeViewComposer>(ActivateAction.ActivateDevices, "ActivateDevicesTreeView");
            region.RegisterTab<ActivateProcessorsLeftViewComposer>(ActivateAction.ActivateProcessors, "ActivateProcessorsLeftView");
            region.RegisterTab<ActivateBallastsTreeViewModel, ActivateBallastsTreeView>(ActivateAction.ActivateBallasts, "ActivateBallastsTreeView");
            region.RegisterTab<ActivateQSMDevicesTreeViewModel, ActivateQSMDevicesTreeView>(ActivateAction.ActivateQSMDevices, "ActivateQSMDevicesTreeView");
            region.RegisterTab<DaylightingCalibrationTreeViewModel, DaylightingCalibrationTreeView>(ActivateAction.Daylighting, "DaylightingCalibrationTreeView");
            // The same composer is keyed to ActivateCcaAndCcxDevices when the flag is on, and to
            // ActivateOblaniaDevices when it is off. The details region must use the same rule, so
            // the left and details tabs share an action.
            if (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.NewCcaCcxDeviceActivationScreen))
            {
                oblaniaDevicesTreeContent = region.RegisterTab<ActivateOblaniaDevicesLeftViewComposer>(ActivateAction.ActivateCcaAndCcxDevices, "ActivateOblaniaDevicesLeftView");
            }
            else
            {
                oblaniaDevicesTreeContent = region.RegisterTab<ActivateOblaniaDevicesLeftViewComposer>(ActivateAction.ActivateOblaniaDevices, "ActivateOblaniaDevicesLeftView");
            }
        }

        protected virtual void ConfigureActivateDetailsRegion(TabbedRegion region)
        {
            region.RegisterTab<ActivateDevicesDetailsViewComposer>(ActivateAction.ActivateDevices, "ActivateDevicesDetailsView");
            region.RegisterTab<ActivateProcessorsRightViewComposer>(ActivateAction.ActivateProcessors, "ActivateProcessorsRightView");
            activateBallastsDetailContent = region.RegisterTab<ActivateBallastsDetailsViewModel, ActivateBallastsDetailsView>(ActivateAction.ActivateBallasts, "ActivateBallastsDetailsView");
            region.RegisterTab<ActivateQSMDevicesDetailsViewModel, ActivateQSMDevicesDetailsView>(ActivateAction.ActivateQSMDevices, "ActivateQSMDevicesDetailsView");
            region.RegisterTab<DaylightingCalibrationDetailsViewModel, DaylightingCalibrationDetailsView>(ActivateAction.Daylighting, "DaylightingCalibrationDetailsView");
            if (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.NewCcaCcxDeviceActivationScreen))
            {
                oblaniaDevicesDetailContent = region.RegisterTab<ActivateOblaniaDevicesDetailsViewComposer>(ActivateAction.ActivateCcaAndCcxDevices, "ActivateOblaniaDevicesDetailsView");
            }
            else
            {
                oblaniaDevicesDetailContent = region.RegisterTab<ActivateOblaniaDevicesDetailsViewComposer>(ActivateAction.ActivateOblaniaDevices, "ActivateOblaniaDevicesDetailsView");
            }
            // GetOrCreateContent takes no action, so these panels are not tabs a user can select.
            advanceBallastAddressingDetailContent = region.GetOrCreateContent<AdvanceBallastAddressingDetailViewModel, AdvanceBallastAddressingDetailView>("AdvanceBallastAddressingDetailView");
            replacedUnaddressBallastContent = region.GetOrCreateContent<ReplacedUnaddressBallastViewComposer>("ReplacedUnaddressBallastView");
            replacedAddressNewBallastContent = region.GetOrCreateContent<ReplacedAddressNewBallastViewComposer>("ReplacedAddressNewBallastView");
        }

        protected virtual void ConfigureActivateTopAreaRegion(TabbedRegion region)
        {
            // Only the CCA and CCX action has a top-area tab.
            oblaniaDevicesTopContent = region.RegisterTab<ActivateOblaniaDevicesTopViewComposer>(ActivateAction.ActivateCcaAndCcxDevices, "ActivateOblaniaDevicesTopView");
        }

        public override void Initialize()
        {
            // Base initialization runs before the dialogs are prepared.
            base.Initialize();
            ServiceLocator.GetDialogService().PrepareDialog("RemapBallastAddressView");
            ServiceLocator.GetDialogService().PrepareDialog("UnaddressBallastView");
            ServiceLocator.GetDialogService().PrepareDialog("ResolveDuplicateAddressView");
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // All activation events reach one handler, which branches on the event's UIContext.
            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnCurrentActivationModeChanged, (UICommunicationType) QuantumResiUICommunicationType.ActivationEvents);
        }

        private void OnCurrentActivationModeChanged(UICommunicationEventArgs eventArgs)
        {
            // Events for ballasts choose which details panel to show, based on the
            // BallastActivationMode in the event data. Data that is not a BallastActivationMode is
            // ignored.
            if (eventArgs.UIContext == QuantumResiUIContext.ActivateBallasts)
            {
                object data = eventArgs.Data;
                if (data is BallastActivationMode activationMode)
                {
                    TabbedContent tabbedContent;

                    switch (activationMode)
                    {
                        case BallastActivationMode.Advanced:
                            tabbedContent = advanceBallastAddressingDetailContent;
                            break;
                        case BallastActivationMode.ReplacedUnAddressBallast:
                            tabbedContent = replacedUnaddressBallastContent;
                            break;
                        case BallastActivationMode.ReplacedAddressNewBallast:
                            tabbedContent = replacedAddressNewBallastContent;
                            break;
                        // Any mode not listed falls back to the standard ballast details panel.
                        // For example, Advanced shows the advanced addressing panel, while any
                        // other value shows activateBallastsDetailContent.
                        default:
                            tabbedContent = activateBallastsDetailContent;
                            break;
                    }

                    // The fields stay null until ConfigureActivateDetailsRegion has run, so the
                    // null-conditional call skips showing in that case.
                    tabbedContent?.Show();
                }
            }else if (eventArgs.UIContext == QuantumResiUIContext.ActivateCcaAndCcxDevices)
            {
                object data = eventArgs.Data;
                // Only bool data is acted on; any other payload is ignored.
                if (data is bool activationChoice)
                {
                    OnActivationChoiceChanged(activationChoice);
                }
            }
        }

        private void OnActivationChoiceChanged(bool activationChoice)
        {
            // The event changes nothing unless the CCA and CCX tab is the one currently selected.
            if (SelectedTab == ActivateAction.ActivateCcaAndCcxDevices)
            {
                oblaniaDevicesDetailContent?.Show();
                // The null-conditional call matters here because the top content is null whenever
                // the flag is off.
                oblaniaDevicesTopContent?.Show();

                // A false choice shows the shared devices tree (devicesTreeContent), and a true
                // choice shows the Oblania tree, while the details and top panels stay the same.
                if (!activationChoice)
                {
                    devicesTreeContent?.Show();
                }
                else
                {
                    oblaniaDevicesTreeContent?.Show();
                }
            }
        }
    }
}
