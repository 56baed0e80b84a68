/*
 * A wizard step that lets the installer start or leave addressing mode for a processor link. The
 * link is picked elsewhere and arrives through selected and deselected events. It sets whether the
 * proceed command is enabled, and a flag recording whether addressing mode is active decides what
 * proceeding does. Starting and exiting are only requested by publishing activation events. The
 * flag becomes true only when an AddressingModeEntered event comes back from the
 * ActivateOblaniaDevicesDetailsView context, not when the request is sent. Going back publishes the
 * ClaimDataSync task so the previous step is shown.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using BelridorEvent = Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Works as one step of a stepped activation flow; its two commands and the BLEActivateTask
    /// value come from IBleapStepViewModel.
    /// </summary>
    public class FinalizeDevicesViewModel : ViewModelBase, IBleapStepViewModel
    {
        /// <summary>
        /// Set true only by OnActivationModeEntered; cleared by ExitActivation or
        /// OnExitedActivation, so a start request alone never sets it.
        /// </summary>
        private bool isActivationStarted;
        /// <summary>
        /// Null when no link node is selected; a non-null value is what enables the next command
        /// while activation has not started.
        /// </summary>
        private PegasusLinkNodeModelView selectedProcessorLinkNode;

        public bool IsActivationStarted
        {
            get { return isActivationStarted; }

            private set
            {
                // The equality check keeps bindings from getting change notifications when an
                // event repeats the same state.
                if (isActivationStarted != value)
                {
                    isActivationStarted = value;
                    this.RaisePropertyChangedEvent("IsActivationStarted");
                    ((DelegateCommand<object>)this.ProceedToNextStepCommand).RaiseCanExecuteChanged();
                }
            }
        }

        public PegasusLinkNodeModelView SelectedProcessorLinkNode
        {
            get { return selectedProcessorLinkNode; }
            private set
            {
                if (selectedProcessorLinkNode != value)
                {
                    selectedProcessorLinkNode = value;
                    // The next command is re-queried after the notification because
                    // CanProceedToNextStep reads this property; the cast needs
                    // ProceedToNextStepCommand to still be the DelegateCommand<object> made in
                    // ConfigureCommands.
                    this.RaisePropertyChangedEvent("SelectedProcessorLinkNode");
                    ((DelegateCommand<object>)this.ProceedToNextStepCommand).RaiseCanExecuteChanged();
                }
            }
        }

        #region IBleapStepViewModel Members

        /// <summary>
        /// Always DeviceActivation, which marks this view model as the device-activation step.
        /// </summary>
        public BLEActivateTask BLEActivateTask
        {
            get { return BLEActivateTask.DeviceActivation; }
        }

        public System.Windows.Input.ICommand ProceedToNextStepCommand { get; set; }
        public System.Windows.Input.ICommand ProceedToPreviousStepCommand { get; set; }

        #endregion IBleapStepViewModel Members

        #region EventsSetup & RespectiveMethods

        /// <summary>
        /// Both selection subscriptions filter on an activate context and PegasusLinkNodeModelView
        /// data, so selecting any other kind of object never changes the selected link.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            base.SubscribeToUICommunicationEvent<UICommunicationEvent>(new Action<UICommunicationEventArgs>(OnActivationEvents), (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents);
            base.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(new Action<UIEventArgs>(OnObjectSelected), args => QuantumResiUIContext.IsUIContextForActivateOblaniaOrCcaDevices(args.UIContext) && args.Data is PegasusLinkNodeModelView);
            base.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(new Action<UIEventArgs>(OnObjectDeSelected), args => QuantumResiUIContext.IsUIContextForActivateOblaniaOrCcaDevices(args.UIContext) && args.Data is PegasusLinkNodeModelView);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The can-execute function gates only the next command; the previous command is always
            // enabled.
            this.ProceedToNextStepCommand = new DelegateCommand<object>(new Action<object>(ProceedToNextStep), new Func<object, bool>(CanProceedToNextStep));
            this.ProceedToPreviousStepCommand = new DelegateCommand<object>(new Action<object>(ProceedToPreviousStep));
        }

        /// <summary>
        /// While activation is running the command stays enabled so the installer can always exit.
        /// Otherwise a link is required: not started and no link gives false, not started with a
        /// link gives true.
        /// </summary>
        private bool CanProceedToNextStep(object arg)
        {
            bool flag = true;
            if (!IsActivationStarted)
            {
                flag = SelectedProcessorLinkNode != null;
            }
            return flag;
        }

        /// <summary>
        /// One command toggles between the two actions, choosing by the current flag.
        /// </summary>
        private void ProceedToNextStep(object obj)
        {
            if (IsActivationStarted)
            {
                //this may cancel the addressing/association, if not completed fully
                ExitActivation();
            }
            else
            {
                StartActivation();
            }
        }

        private void ExitActivation()
        {
            // The flag is cleared at once, before the exit request is published, whereas starting
            // waits for confirmation.
            IsActivationStarted = false;
            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevices, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, ActivationState.ExitingAddressingModeCorrectly);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        private void ProceedToPreviousStep(object obj)
        {
            // The payload is a BLEActivateTask rather than an ActivationState, so this class's own
            // OnActivationEvents ignores it.
            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevices, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, (object)BLEActivateTask.ClaimDataSync);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Publishes the enter request for ActivateOblaniaDevices and then
        /// AfterEnteringAddressingMode, which has no context, in that order. The guard stops a
        /// second request while the flag is already set.
        /// </summary>
        private void StartActivation()
        {
            if (!IsActivationStarted)
            {
                UICommunicationEventArgs eventArgsToPublish = new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevices, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, ActivationState.EnteringAddressingMode);
                base.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgsToPublish);

                eventArgsToPublish = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.AfterEnteringAddressingMode);
                base.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgsToPublish);
            }
        }

        private void OnActivationEvents(UICommunicationEventArgs args)
        {
            // Only ActivationState payloads are handled. Each state is also tied to one context,
            // so the same state sent from another context is ignored.
            if (args.Data is ActivationState eventData)
            {
                switch (eventData)
                {
                    // A forced exit from ActivateOblaniaDevices reaches a handler that changes
                    // nothing, so the flag is cleared only by AddressingModeExited or by
                    // ExitActivation.
                    case ActivationState.ExitingAddressingModeForcefully:
                        if (args.UIContext == QuantumResiUIContext.ActivateOblaniaDevices)
                        {
                            OnExitingActivation(args);
                        }
                        break;

                    case ActivationState.AddressingModeEntered:
                        if (args.UIContext == QuantumResiUIContext.ActivateOblaniaDevicesDetailsView)
                        {
                            OnActivationModeEntered(args);
                        }
                        break;

                    case ActivationState.AddressingModeExited:
                        if (args.UIContext == QuantumResiUIContext.ActivateOblaniaDevicesDetailsView)
                        {
                            OnExitedActivation(args);
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        private void OnExitingActivation(UICommunicationEventArgs obj)
        {
            // do nothing
        }

        private void OnActivationModeEntered(UICommunicationEventArgs obj)
        {
            IsActivationStarted = true;
        }

        private void OnExitedActivation(UICommunicationEventArgs args)
        {
            IsActivationStarted = false;
        }

        private void OnObjectSelected(UIEventArgs args)
        {
            // The cast succeeds because the subscription filter admits only
            // PegasusLinkNodeModelView data.
            SelectedProcessorLinkNode = (PegasusLinkNodeModelView)args.Data;
        }

        private void OnObjectDeSelected(UIEventArgs args)
        {
            // Clears the link whichever node was deselected, which disables the next command
            // unless activation has started.
            SelectedProcessorLinkNode = null;
        }

        #endregion EventsSetup & RespectiveMethods
    }
}
