/*
 * Extends the new-ballast addressing view model for the ReplacedAddressNewBallast mode. An event
 * carrying a list of BallastInfo starts the step: the list is kept, the loop's addressing
 * communicator is pointed at this view model, state is reset and the mode is announced. Later
 * events carrying an ActivationState either flash ballasts or exit. The kept ballasts' devices are
 * reactivated when the step is left still in its starting state, or when an error occurs outside
 * status fetching. The UI is disabled while addressing runs and re-enabled when responses are
 * finalized or an error is shown.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.ModelViews;
using System;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    public class ReplacedAddressNewBallastViewModel : AddressNewBallastViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Ballasts handed over in the start event. The field is null until OnStart runs, and
        /// MarkAllDevicesAsActivated does nothing while it is null.
        /// </summary>
        private List<BallastInfo> ballastsUnaddressed = null;

        #endregion Private Fields

        #region Protected Methods

        protected override void OnAdvanceBallastAddressing(Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationEventArgs args)
        {
            base.OnAdvanceBallastAddressing(args);

            // The event data decides the action. A ballast list starts the step, an
            // ActivationState flashes or exits, and any other data reaches only the base handler.
            if (args.Data is List<BallastInfo>)
            {
                OnStart(args);
            }
            else if (args.Data is QuantumResi.Activate.ActivationState)
            {
                var state = (QuantumResi.Activate.ActivationState)args.Data;
                if (state == QuantumResi.Activate.ActivationState.FlashingNextBallast || state == QuantumResi.Activate.ActivationState.FlashingPreviousBallast)
                {
                    FlashTheBallasts(args);
                }
                else if (state == QuantumResi.Activate.ActivationState.ExitingAddressingModeCorrectly)
                {
                    OnExitingActivationMode(args);
                }
            }
        }

        protected override void OnExitingActivationMode(object obj)
        {
            // Acts only when ReplacedAddressNewBallast is the current mode.
            if (IsCurrentViewActive())
            {
                // If the state is still the one OnStart set, the devices of the kept ballasts are
                // reactivated before the base exit runs.
                if (ActivationState == BallastActivationState.BallastStatusFetched)
                {
                    MarkAllDevicesAsActivated();
                }
                base.OnExitingActivationMode(obj);
            }
        }

        protected override void OnAddressingBallastsStarted()
        {
            DisableUI();
        }

        protected override void OnAddressingResponseFinalized()
        {
            base.OnAddressingResponseFinalized();
            PublishZeroInactivatedBallastsCount();
            EnableUI();
        }

        protected override void UpdateDisplayOnAddressingModeError()
        {
            base.UpdateDisplayOnAddressingModeError();
            EnableUI();

            // Skipped while the loop's communicator is in FetchBallastStatus mode; otherwise
            // devices are reactivated and a zero count is published. Both actions are queued on
            // the dispatcher in that order, so the count follows the reactivation.
            if (SelectedLoop != null
                && BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(SelectedLoop.LinkNode).CurrentAddressingCommandMode != CurrentAddressingCommandMode.FetchBallastStatus)
            {
                MarkAllDevicesAsActivated();
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    PublishZeroInactivatedBallastsCount();
                }));
            }
        }

        private void MarkAllDevicesAsActivated()
        {
            if (ballastsUnaddressed == null)
            {
                return;
            }

            // Queued asynchronously on the UI thread. The switch-leg path reaches the device
            // through its controller, and the emitter path skips the call when the device model
            // view is null.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var unaddressedballast in ballastsUnaddressed)
                {
                    if (unaddressedballast.OwnerZonable is SwitchLegModelView switchLeg)
                    {
                        switchLeg.SwitchLegControllerAssignedTo.DeviceModelView.ActivateDevice();
                    }
                    else if (unaddressedballast.OwnerZonable is EmitterModelView emitter)
                    {
                        emitter.EmitterControllerModelView.DeviceModelView?.ActivateDevice();
                    }
                }
            }));
        }

        protected override bool IsCurrentViewActive()
        {
            // The current addressing mode, not the view's visibility, decides whether this view
            // model acts.
            return SelectedBallastAddressingMode == BallastAddressingMode.ReplacedAddressNewBallast;
        }

        protected override void ResetActivationState()
        {
            base.ResetActivationState();
            // AssignableBallasts is cleared along with the base state.
            AssignableBallasts = null;
        }

        private void OnStart(Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationEventArgs args)
        {
            ballastsUnaddressed = args.Data as List<BallastInfo>;
            // Without a selected loop, only the ballast list is stored.
            if (SelectedLoop != null)
            {
                // Routes the loop's addressing responses to this view model before the mode and
                // state are set.
                BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(SelectedLoop.LinkNode).ChangeReceiver(this);
                SelectedBallastAddressingMode = BallastAddressingMode.ReplacedAddressNewBallast;
                IsInAddressingMode = true;
                ResetActivationState();
                ActivationState = BallastActivationState.BallastStatusFetched;
                EnableUI();
                // The inactive count is published before the unaddressed ballasts are populated,
                // and before the ActivationEvents message announces the ReplacedAddressNewBallast
                // mode.
                PublishInactivatedBallastsCount();
                PopulateUnaddressedBallasts();
                UICommunicationEventArgs ballastActivationModesUIMessageEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, Common.BallastActivationMode.ReplacedAddressNewBallast);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(ballastActivationModesUIMessageEventArgs);
            }
        }

        #endregion Protected Methods
    }
}
