/*
 * Drives ballast addressing on one selected loop: commands for entering, initializing, assigning,
 * unassigning, flashing, finalizing and exiting go out through the processor model view or the
 * loop's ballast addressing communicator, and their results come back through the
 * IBallastAddressingCallback methods, which queue each response onto the dispatcher before
 * handling it. One AddressingModeWaitTimer is re-armed before each command with a timeout for that
 * command, and currentAddressingCommandMode records which command is outstanding so
 * AddressingModeTimeOutHandler knows what to report. Ballasts assigned in this session are kept in
 * initialisedBallasts with the zero-based index the processor used, and later unassign and flash
 * commands reuse that index. Activation verification steps a System.Timers.Timer through the
 * activated ballasts and flashes each in turn. UI requests arrive as ActivationEvents and
 * OnBallastAddressingActivationEvents routes them by the type of their payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using System.Runtime.Versioning;
using Belridor.Gulliver.QuantumResi.Common;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure;
using System.Timers;
using System.Threading;
using Status = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceOrLinkCommandStatusCommand.Status;
using DeviceOrLinkCommandResult = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceOrLinkCommandStatusCommand.DeviceOrLinkCommandResult;
using static Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DevOrLinkInitializeCommand;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// View for addressing and activating ballasts.
    /// </summary>
    [BelridorLogging]
    public class ActivateBallastsDetailsViewModel : ActivateBallastsViewModelBase, IBallastAddressingCallback
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Current mode in which addressing command is being sent.
        /// </summary>
        private CurrentAddressingCommandMode currentAddressingCommandMode;

        /// <summary>
        /// Timer for response sent to Compact Processor regarding various commands.
        /// </summary>
        private System.Threading.Timer commandSentToProcessorTimer;

        /// <summary>
        /// This will be used to map the ballast and its index in the addressing response
        /// </summary>
        private Dictionary<LinkNodeModelView, int> initialisedBallasts = new Dictionary<LinkNodeModelView, int>();

        /// <summary>
        /// Finalize addressing timeout
        /// </summary>
        private readonly int FinalizeAddressingTimeoutInMilliSecond = 1020000;

        /// <summary>
        /// 720000 ms is 12 minutes. It is armed as a one-shot (period Timeout.Infinite) when
        /// StartActivation enters addressing mode, and again when HandleExitAddressingModeResponse
        /// goes back to entering after an idle rejection.
        /// </summary>
        private readonly int EnterAddressingTimeOutInMilliSecond = 720000;

        /// <summary>
        /// 120000 ms is 2 minutes. Besides the exit command, this value also bounds the wait for
        /// assign and unassign commands in SendCommandToActivate and SendCommandToDeActivate, and
        /// the exit retry armed by the two-argument UpdateDisplayOnAddressingModeError.
        /// </summary>
        private readonly int ExitAddressingTimeOutInMilliSecond = 120000;

        /// <summary>
        /// String Id which will be used to display message for Failure in Addressing Mode.
        /// </summary>
        private const int FinalizeFailedErrorStringId = 18677;

        /// <summary>
        /// String Id of the message shown when the processor rejects an addressing command.
        /// </summary>
        private const int AddressingCommandRejectedErrorStringId = 7736;

        /// <summary>
        /// String Id of the message shown when an addressing command fails.
        /// </summary>
        private const int AddressingCommandFailedErrorStringId = 9738;

        /// <summary>
        /// Represents currently selected ActivationSection, if any.
        /// </summary>
        private ActivationSection currentActivationSection;

        /// <summary>
        /// Timer for triggering verification of each ballast at a fixed interval.
        /// </summary>
        private System.Timers.Timer activationVerificationTimer;
        /// <summary>
        /// To Know the response status.
        /// </summary>
        private bool isWaitingForResponse;
        /// <summary>
        /// Integer refers the delay between each ballast verification.
        /// </summary>
        private readonly int IntervalBetweenEachBallastVerification = 3500;

        /// <summary>
        /// Activation State of Ballast Verification
        /// </summary>
        private ActivationState currentActivationState = ActivationState.InitiateActivationVerification;

        /// <summary>
        /// To get loops selected loop
        /// </summary>
        private LinkNodeModelView selectedLoop;

        /// <summary>
        /// Static, so every instance shares this one lock. HandleActivationVerification calls are
        /// therefore serialized across all instances, which keeps a timer tick on a pool thread and
        /// a manual start from changing SelectedBallast and flashing at the same time.
        /// </summary>
        private static object lockObject = new object();

        /// <summary>
        /// To get the Ballast light level when the Activation Verification editor is active.
        /// </summary>
        private BallastAddressingLightLevel selectedBallastLightLevel_oldValue;

        /// <summary>
        /// Initializes an instance of the ActivateBallastsDetailsViewModel class.
        /// </summary>
        public ActivateBallastsDetailsViewModel()
        {
        }

        /// <summary>
        /// Gets the value indicating if ballasts activated by Lamp type or by Tune Ballasts type.
        /// </summary>
        public bool IsCustomizedColumnVisible
        {
            get
            {
                // Read from the global configuration on every access. Nothing in this class raises
                // a change notification for it, so a binding only sees a new value when it reads
                // the property again.
                return GulliverConfiguration.Instance.ProductType.IsQuantumProduct();
            }
        }

        /// <summary>
        /// Gets or sets the value indicating the current Activation Section.
        /// </summary>
        public ActivationSection CurrentActivationSection
        {
            get
            {
                return this.currentActivationSection;
            }

            set
            {
                // Notifications are raised only on a real change, so setting the same section
                // twice does not refresh the bindings.
                if (this.currentActivationSection != value)
                {
                    this.currentActivationSection = value;
                    // HideColumnWhenVerifyingActivation has no backing field and is computed from
                    // this section, so its notification must be raised here or bound columns would
                    // keep their old visibility.
                    this.RaisePropertyChangedEvent("HideColumnWhenVerifyingActivation");
                    this.RaisePropertyChangedEvent("CurrentActivationSection");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value for the current activation state
        /// </summary>
        public ActivationState CurrentActivationState
        {
            get
            {
                return this.currentActivationState;
            }

            set
            {
                // Same change-only rule as CurrentActivationSection. IsBallastBeingVerified is
                // derived from this state and is notified with it.
                if (this.currentActivationState != value)
                {
                    this.currentActivationState = value;
                    this.RaisePropertyChangedEvent("CurrentActivationState");
                    this.RaisePropertyChangedEvent("IsBallastBeingVerified");
                }
            }
        }
        /// <summary>
        /// Gets the value of "HideColumnWhenVerifyingActivation"
        /// </summary>
        public bool HideColumnWhenVerifyingActivation
        {
            get
            {
                // True only for VerifyActivationSection. Every other section, including the
                // default value, shows the columns.
                return this.CurrentActivationSection == ActivationSection.VerifyActivationSection;
            }
        }

        /// <summary>
        /// Gets the root area model view
        /// </summary>
        public AreaModelView RootAreaModelView
        {
            get
            {
                // Resolved through the application singleton on each read instead of being cached.
                // The selected root area therefore always reflects the current application state.
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            }
        }
        /// <inheritdoc />
        public override LinkNodeModelView SelectedLoop
        {
            get
            {
                return this.selectedLoop;
            }
            set
            {
                // Changing loops moves the property-change subscription from the old
                // LinkAssignedTo to the new one. Device-count changes on a loop that is no longer
                // shown then stop raising SelectedLoopHasBallasts here.
                if (this.selectedLoop != value)
                {
                    //If previously selected loop is not null then remove property change event else only assign new loop
                    if (this.selectedLoop != null && this.selectedLoop.LinkAssignedTo != null)
                    {
                        // This must run before the field is overwritten, because after the
                        // assignment the old LinkAssignedTo can no longer be reached to detach
                        // LinkAssignedTo_PropertyChanged.
                        base.RemovePropertyChangeListener(this.selectedLoop.LinkAssignedTo, LinkAssignedTo_PropertyChanged);
                    }

                    this.selectedLoop = value;

                    if (this.selectedLoop != null && this.selectedLoop.LinkAssignedTo != null)
                    {
                        // A loop with no LinkAssignedTo is still accepted as SelectedLoop; it
                        // simply gets no listener.
                        base.AddPropertyChangeListener(this.selectedLoop.LinkAssignedTo, LinkAssignedTo_PropertyChanged);
                    }

                    this.RaisePropertyChangedEvent("SelectedLoop");
                    // Derived from the loop, so it is refreshed together with SelectedLoop.
                    this.RaisePropertyChangedEvent("SelectedLoopHasBallasts");
                }
            }
        }

        /// <summary>
        /// Gets the value of SelectedLoopHasBallasts
        /// </summary>
        public bool SelectedLoopHasBallasts
        {
            get
            {
                // Example: a loop with three assigned device nodes gives true. A null SelectedLoop
                // gives false through short-circuiting, so LinkAssignedTo is never read in that
                // case.
                return (SelectedLoop != null) && (SelectedLoop.LinkAssignedTo.AssignedDeviceNodes.Count > 0);
            }
        }

        /// <summary>
        /// LinkNode of ballast on which command is being sent
        /// </summary>
        public LinkNodeModelView BallastWaitingForResponse
        {
            // Set by SendCommandToActivate and SendCommandToDeActivate and read later by the
            // response handlers on the dispatcher. IsCommandInProgress allows only one outstanding
            // command, so this single slot names the ballast the pending response belongs to.
            get;
            set;
        }
        /// <summary>
        /// Gets a value indicating if ballast is being verified.
        /// </summary>
        public bool IsBallastBeingVerified
        {
            get
            {
                // Initiate, Pause and Exit all count as not verifying. Only an actively running or
                // resumed cycle returns true.
                return this.CurrentActivationState == ActivationState.StartActivationVerification || this.CurrentActivationState == ActivationState.ResumeActivationVerification;
            }
        }

        /// <summary>
        /// Gets a value indicating if a command is waiting for a response.
        /// </summary>
        private bool IsCommandInProgress
        {
            get
            {
                // True if either this view model's own flag or the loop communicator's in-progress
                // flag is set, and either one blocks new assign, unassign and flash commands. The
                // communicator is looked up by SelectedLoop.LinkNode, so SelectedLoop must not be
                // null when this is read.
                return this.isWaitingForResponse || BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(this.SelectedLoop.LinkNode).IsCommandInProgress;
            }
        }

        private void LinkAssignedTo_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Only the device count affects SelectedLoopHasBallasts. Other property changes on the
            // assigned link are ignored.
            if (eventArgs.Value.PropertyName == "NumberOfAssignedDevices")
            {
                this.RaisePropertyChangedEvent("SelectedLoopHasBallasts");
            }
        }
        /// <summary>
        /// Save and Transfer the project
        /// </summary>
        /// <param name="processorModelView">Processor model view</param>
        protected override bool SaveAndTransferProject(ProcessorModelView processorModelView)
        {
            // Makes sure the transfer tab is loaded before anything else. The UI is then disabled
            // so no addressing command can be issued while the ping and any OS upgrade run; this
            // method leaves it disabled on both the success and the failure path.
            this.EnsureTransferTabLoaded();

            bool isPingSuccessfull = true;
            this.DisableUI();
            if (!this.PingAndUpgradeOSIfNeeded(processorModelView))
            {
                isPingSuccessfull = false;
            }
            // False means the ping or upgrade step failed. True means it passed.
            return isPingSuccessfull;
        }

        /// <inheritdoc />
        protected override void HandleReceivedCommand(IncomingCommandValue incomingCommand)
        { }

        /// <inheritdoc />
        protected override void HandleCommandTimeout()
        {
            // A command timeout needs no work of its own: it takes the same path as a processor
            // timeout, which resets the display to the non-addressing state.
            this.HandleCommandSentToProcessorTimeout(null);
        }

        /// <inheritdoc />
        protected override void HandleProcessorNotCommunicating()
        {
            // The dialog is shown before the reset so the user sees why the screen leaves
            // addressing mode.
            this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(ProcessorNotCommunicatingErrorStringId, this.processorModelView.DeviceName), null, false);
            this.UpdateDisplayOnAddressingModeError();
        }

        /// <inheritdoc />
        protected override void StartActivation()
        {
            Log.LogInformation("Starting activation process by moving into addressing mode.");

            // Cleared so that a fresh entry is not taken for the idle-retry path that
            // HandleExitAddressingModeResponse checks when an exit response arrives.
            this.isEnterAddressinModeFailedDueToIdleState = false;
            this.DisableUI();

            // Set before the timer is armed. If the 12-minute wait expires,
            // AddressingModeTimeOutHandler falls to its default branch and resets the display.
            this.currentAddressingCommandMode = CurrentAddressingCommandMode.EnterAddressingModeCommand;
            this.AddressingModeWaitTimer.Change(this.EnterAddressingTimeOutInMilliSecond, Timeout.Infinite);

            // Passes this instance as the callback, so the answer arrives through
            // ProcessEnterAddressingModeResponse and is handled in
            // HandleEnterAddressingModeResponse.
            BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(this.SelectedLoop.LinkNode).EnterAddressingMode(this.initializeBallastState, this);
        }

        /// <inheritdoc />
        protected override void ExitActivation()
        {
            // Mode and 2-minute timer are set before the send, so a missing reply is reported
            // through the timeout handler's default branch.
            this.currentAddressingCommandMode = CurrentAddressingCommandMode.ExitingAddressingMode;
            AddressingModeWaitTimer.Change(ExitAddressingTimeOutInMilliSecond, Timeout.Infinite);
            // False means the exit command could not be sent at all. The user is told and the
            // display is reset right away instead of waiting for the timer.
            if (!this.processorModelView.ExitAddressingModeCommandForESN(this.SelectedLoop, this))
            {
                this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(ProcessorNotCommunicatingErrorStringId, this.processorModelView.DeviceName));
                this.UpdateDisplayOnAddressingModeError();
            }
        }

        /// <inheritdoc />
        protected override void SendCommandToDeActivate(object addressableEntity)
        {
            // A request that arrives while another command is outstanding is dropped without any
            // message.
            if (!this.IsCommandInProgress)
            {
                // Set first so a second double-click during this send is rejected by
                // IsCommandInProgress.
                isWaitingForResponse = true;
                this.BallastWaitingForResponse = addressableEntity as LinkNodeModelView;
                // Default index is the one-based AddressOnLink minus one; for example,
                // AddressOnLink 5 gives 4. The cast to ushort keeps only the low 16 bits of the
                // result.
                UInt16 addressOnLink = (ushort)(this.BallastWaitingForResponse.AddressOnLink - 1);

                if (initialisedBallasts.ContainsKey(this.BallastWaitingForResponse))
                {
                    // A ballast assigned in this session uses the index recorded when its assign
                    // was accepted. That index is the flashing ballast's index, which can differ
                    // from its row address.
                    addressOnLink = (UInt16)initialisedBallasts.First(p => p.Key.Equals(this.BallastWaitingForResponse)).Value;
                }

                // Recorded so that a timeout is reported as an unassign failure with the
                // connection message.
                this.currentAddressingCommandMode = CurrentAddressingCommandMode.UnassignComponentNumberOfDevice;
                this.AddressingModeWaitTimer.Change(this.ExitAddressingTimeOutInMilliSecond, Timeout.Infinite);
                // Sends ComponentNumberToUnAssignBallast as the new component number of the device
                // at addressOnLink.
                if (!this.processorModelView.ChangeComponentNumberOfDevice(this.SelectedLoop, addressOnLink, this.ComponentNumberToUnAssignBallast))
                {
                    this.MessageDialogService.ShowInformation(this.ESNForSelectedLoop.Name + ":\n" + ViewModelBase.languageManager.GetString(ConnectionToProcessorFailedErrorStringId));
                    // Leaves before the light level and row status are changed, so the row keeps
                    // its addressed look.
                    return;
                }

                // Set Unaddressed Ballasts Light Level
                SendBallastsToLevel(unaddressedBallastLightLevel, addressOnLink);
                // The row is shown as unaddressed before the response arrives.
                // HandleUnassignComponentNumberResponse sets the same status again when the
                // unassign is accepted.
                BallastWaitingForResponse.SetAddressingAndDeviceStatus(false, DeviceActivationStates.None);
            }
        }
        /// <inheritdoc />
        protected override void SendCommandToActivate(object addressableEntity, UInt32 serialNumberOrComponentNumber)
        {
            if (!this.IsCommandInProgress)
            {
                isWaitingForResponse = true;
                this.BallastWaitingForResponse = addressableEntity as LinkNodeModelView;
                // Recorded so that a timeout shows the connection message without leaving
                // addressing mode.
                this.currentAddressingCommandMode = CurrentAddressingCommandMode.ChangeComponentNumberOfDeviceCommand;
                this.AddressingModeWaitTimer.Change(this.ExitAddressingTimeOutInMilliSecond, Timeout.Infinite);
                // Assigns the clicked row's number to whichever ballast is flashing: with flashing
                // index 7 and a row whose AddressOnLink is 3, this sends
                // ChangeComponentNumberOfDevice(loop, 7, 3). Casting to UInt16 drops any bits
                // above 16.
                if (!this.processorModelView.ChangeComponentNumberOfDevice(this.SelectedLoop, (UInt16)this.currentlyFlashingBallastIndex, (UInt16)serialNumberOrComponentNumber))
                {
                    this.MessageDialogService.ShowInformation(this.ESNForSelectedLoop.Name + ":\n" + ViewModelBase.languageManager.GetString(ConnectionToProcessorFailedErrorStringId));
                    // On a send failure the row is marked Failed. Its addressing flag is
                    // left unchanged.
                    this.BallastWaitingForResponse.DeviceStatus = DeviceActivationStates.Failed;
                    return;
                }

                // Set Addressed Ballasts Light Level
                SendBallastsToLevel(addressedBallastLightLevel, (ushort)this.currentlyFlashingBallastIndex);
                // The row is shown as addressed before the reply arrives.
                // HandleChangeComponentNumberResponse confirms it or marks it Failed.
                BallastWaitingForResponse.SetAddressingAndDeviceStatus(true, DeviceActivationStates.Good);
            }
        }

        /// <summary>
        /// Timeout occurs due to no message received from Processor
        /// </summary>
        protected override void AddressingModeTimeOutHandler(Object stateObject)
        {
            // The callback receives a state object, and UI work inside it goes through
            // Dispatcher.Invoke so that the dialogs run on the UI thread.
            // currentAddressingCommandMode decides which command the timeout is reported for.
            switch (this.currentAddressingCommandMode)
            {
                // An assign timeout only informs the user. Addressing mode stays active so the
                // user can try again.
                case CurrentAddressingCommandMode.ChangeComponentNumberOfDeviceCommand:
                    this.Dispatcher.Invoke(new System.Action(() =>
                    {
                        this.MessageDialogService.ShowInformation(this.ESNForSelectedLoop.Name + ":\n" + ViewModelBase.languageManager.GetString(ConnectionToProcessorFailedErrorStringId));
                    }));
                    break;

                // A finalize timeout is fatal to the session. It shows the finalize-failed message
                // and resets the display.
                case CurrentAddressingCommandMode.FinalizeAddressingModeCommand:
                    this.Dispatcher.Invoke(new System.Action(() =>
                    {
                        this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(FinalizeFailedErrorStringId));
                        this.UpdateDisplayOnAddressingModeError();
                    }));
                    break;

                // An unassign timeout is handled like an assign timeout: a message is shown and
                // the session is kept.
                case CurrentAddressingCommandMode.UnassignComponentNumberOfDevice:
                    this.Dispatcher.Invoke(new System.Action(() =>
                    {
                        this.MessageDialogService.ShowInformation(this.ESNForSelectedLoop.Name + ":\n" + ViewModelBase.languageManager.GetString(ConnectionToProcessorFailedErrorStringId));
                    }));
                    break;

                // Enter, initialize, exit and not-in-addressing modes all end here and reset the
                // display straight away.
                default:
                    this.UpdateDisplayOnAddressingModeError();
                    break;
            }
            // Runs for every mode: it clears the local wait flag, restores the cursor and tells
            // the loop's communicator to stop receiving and sending commands.
            isWaitingForResponse = false;
            this.Dispatcher.Invoke(new System.Action(() => { UtilityFunctions.SetDefaultCursor(); }));
            BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(this.SelectedLoop.LinkNode).StopReceivingAndSendingCommands();
        }

        /// <inheritdoc />
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Double-click or key handling toggles a ballast between assigned and unassigned.
            this.ActivateDeactivateFlashBallastCommand = new DelegateCommand<LinkNodeModelView>(this.ActivateDeactivateFlashBallast, null, true);
            this.FlashSelectedBallastCommand = new DelegateCommand<object>(this.FlashCurrentlySelectedBallast);
            this.ResetSelectedBallastCommand = new DelegateCommand<object>(this.ResetSelectedBallast);
        }

        /// <inheritdoc />
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter lets the handler run only when the chosen action is something other than
            // ActivateBallasts. Moving away from this screen therefore ends any running
            // verification.
            this.SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(
                args => 
                    {
                        this.OnActivateActionChanged(args);
                        
                    },
                    args => !args.Data.Equals(ActivateAction.ActivateBallasts));
            // A single subscription covers every ActivationEvents message.
            // OnBallastAddressingActivationEvents then routes each one by the type of its payload.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(args 
                => this.OnBallastAddressingActivationEvents(args), (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents);
        }

        /// <summary>
        /// This will be used to set the lights for flashing Ballast and other ballasts
        /// </summary>
        protected void OnBallastAddressingSelection(UICommunicationEventArgs eventArgs)
        {
            // The list order is addressed, selected, unaddressed. A null payload or any count
            // other than 3 falls back to High, Flash and Low; a two-item list, for example, gets
            // the defaults.
            List<BallastAddressingLightLevel> optionList = eventArgs.Data as List<BallastAddressingLightLevel>;

            if (optionList != null && optionList.Count == 3)
            {
                addressedBallastLightLevel = optionList[0];
                selectedBallastLightLevel = optionList[1];
                unaddressedBallastLightLevel = optionList[2];
            }
            else
            {
                addressedBallastLightLevel = BallastAddressingLightLevel.High;
                selectedBallastLightLevel = BallastAddressingLightLevel.Flash;
                unaddressedBallastLightLevel = BallastAddressingLightLevel.Low;
            }
        }

        /// <summary>
        /// This will be used to select Ballast for flashing
        /// </summary>
        protected void OnBallastAddressingSelectBallastChange(UICommunicationEventArgs eventArgs)
        {
            // The cast relies on OnBallastAddressingActivationEvents calling this only for a
            // BallastAddressingLightLevel payload. The ballast that is flashing now is flashed
            // again with the new level, outside the verification timer.
            selectedBallastLightLevel = (BallastAddressingLightLevel)eventArgs.Data;
            FlashSelectedBallast(currentlyFlashingBallastIndex, isFlashingForActivationVerification: false);
        }

        /// <inheritdoc />
        protected override void OnDispose()
        {
            // The communicator is keyed by the loop's link node, so there is nothing to reset when
            // no loop is selected.
            if (SelectedLoop != null)
            {
                BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(this.SelectedLoop.LinkNode).ReSetExpectancyParametersAsNeeded();
            }
        }

        #region Command Handlers

        /// <summary>
        /// Handles toggling of Activation and Deactivation on double clicking the Ballast
        /// </summary>
        /// <param name="linkNodeOfSelectedBallast">link node of the Ballast for which Activation or Deactivation is done[activated Ballast]</param>
        private void ActivateDeactivateFlashBallast(LinkNodeModelView linkNodeOfSelectedBallast)
        {
            // The wait cursor is restored by the response handlers or the timeout handler.
            UtilityFunctions.SetWaitCursor();
            // An addressed row is unassigned. An unaddressed row is assigned only while a ballast
            // is flashing, because the assign targets the flashing ballast's index.
            if (linkNodeOfSelectedBallast.IsBallastAddressed)
            {
                this.SendCommandToDeActivate(linkNodeOfSelectedBallast);
            }
            else if (this.IsAnyBallastFlashingInSpace && !linkNodeOfSelectedBallast.IsBallastAddressed)
                this.SendCommandToActivate(linkNodeOfSelectedBallast, linkNodeOfSelectedBallast.AddressOnLink.Value);
        }

        /// <summary>
        /// Handles Click of FlashSelectedBallastCommand
        /// </summary>
        private void FlashCurrentlySelectedBallast(object obj)
        {
            // Dropped without a message while a command is outstanding.
            if (!this.IsCommandInProgress)
            {
                // -1 means nothing is flashing. Otherwise the current ballast is stopped first so
                // that only one ballast flashes.
                if (this.currentlyFlashingBallastIndex != -1 && !this.processorModelView.BallastStopFlashing(this.SelectedLoop, (UInt16)this.currentlyFlashingBallastIndex))
                {
                    this.MessageDialogService.ShowInformation(this.ESNForSelectedLoop.Name + ":\n" + ViewModelBase.languageManager.GetString(ConnectionToProcessorFailedErrorStringId));
                }

                // Same index rule as SendCommandToDeActivate: the row address minus one, unless
                // initialisedBallasts holds the index used when the ballast was assigned.
                ushort address = (ushort)(this.SelectedBallast.AddressOnLink - 1);
                
                if (initialisedBallasts.ContainsKey(this.SelectedBallast))
                {
                    address = (ushort)initialisedBallasts.First(p => p.Key.Equals(this.SelectedBallast)).Value;
                }

                if (!this.processorModelView.BallastStartFlashing(this.SelectedLoop, address))
                {
                    this.MessageDialogService.ShowInformation(this.ESNForSelectedLoop.Name + ":\n" + ViewModelBase.languageManager.GetString(ConnectionToProcessorFailedErrorStringId));
                }
                else
                {
                    // On success the flashing index points at this ballast and
                    // IsAnyBallastFlashingInSpace is cleared. ActivateDeactivateFlashBallast will
                    // not assign an unaddressed row until that flag is set true again.
                    this.IsAnyBallastFlashingInSpace = false;
                    this.currentlyFlashingBallastIndex = address;
                }

                // Ballast properties are logged only when the row has a device model view.
                if (this.SelectedBallast != null && this.SelectedBallast.DeviceModelView != null)
                {
                    this.WriteLogForInvalideBallastAddressingProperties(this.SelectedBallast);
                }
            }
        }

        /// <summary>
        /// This will be used to reset the selected Ballast.
        /// </summary>
        private void ResetSelectedBallast(object obj)
        {
            // The reset command is sent for the whole SelectedLoop. Only after it is accepted for
            // sending is the selected ballast unassigned through SendCommandToDeActivate, which
            // still obeys the one-command-at-a-time rule.
            if (this.processorModelView.ResetBallastToFactoryDefaults(this.SelectedLoop))
            {
                this.SendCommandToDeActivate(this.SelectedBallast);
            }
            else
            {
                this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(ProcessorNotCommunicatingErrorStringId, this.processorModelView.DeviceName));
            }
        }

        #endregion Command Handlers

        #region Event Handlers

        /// <summary>
        /// To perform operations on object selection
        /// </summary>
        /// <param name="eventArguments">source and data from dispatched event</param>
        /// <inheritdoc />
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // The base class runs first. Only ballast-type link nodes selected in the
            // ActivateBallasts context change the loop.
            base.OnObjectSelected(eventArguments);
            if (eventArguments.UIContext == QuantumResiUIContext.ActivateBallasts)
            {
                LinkNodeModelView linkNode = eventArguments.Data as LinkNodeModelView;
                if (linkNode != null && linkNode.IsLinkTypeBallast)
                {
                    this.SelectedLoop = linkNode;
                    // Every command in this class goes through processorModelView, so it has to be
                    // resolved from the loop's controlling processor as soon as the loop changes.
                    this.processorModelView = (ProcessorModelView)this.ESNForSelectedLoop.LinkNodeOnControllingProcessor.DeviceModelView;
                    // Update Selected OS version
                    this.SetSelectedProcessorSystemModelView(this.processorModelView.AssignedProcessorSystemModelView);
                }
            }
        }

        /// <inheritdoc />
        protected override void OnActivateActionChanged(UIEventArgs<ActivateAction> args)
        {
            // Forced exit: the verification timer is disposed and ExitActivationVerification is
            // published so the other views leave verification too.
            base.OnActivateActionChanged(args);
            this.ExitActivationVerification(true, true);
        }

        /// <summary>
        /// Leaving the activate tab stops verification in the same forced way.
        /// </summary>
        protected override void OnActivateTabDeSelected(UIEventArgs args)
        {
            base.OnActivateTabDeSelected(args);
            this.ExitActivationVerification(true, true);
        }

        /// <summary>
        /// Verification is cleaned up before CheckForRunningTasksAndCancelClose decides whether the
        /// close goes ahead.
        /// </summary>
        protected override void OnCloseProject(UICommunicationEventArgs args)
        {
            base.OnActivateTabDeSelected(args);
            this.ExitActivationVerification(true, true);
            this.CheckForRunningTasksAndCancelClose(args);
        }
        /// <inheritdoc />
        protected override void OnProcessorSystemChanging(UIEventArgs args)
        {
            // A processor system change invalidates the loop being verified, so verification is
            // ended forcefully.
            base.OnProcessorSystemChanging(args);
            this.ExitActivationVerification(true, true);
        }

        /// <summary>
        /// To perform operations on object deselection.
        /// </summary>
        /// <param name="eventArguments">source and data from dispatched event</param>
        /// <inheritdoc />
        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            base.OnObjectDeSelected(eventArguments);
            // Reacts only to deselection in the ActivateBallasts context, and only for the
            // model-view types listed below.
            bool uiContextCorrect = eventArguments.UIContext == QuantumResiUIContext.ActivateBallasts;
            if (uiContextCorrect)
            {
                object item = eventArguments.Data;
                uiContextCorrect = (item is LinkNodeModelView ||
                                    item is AreaModelView ||
                                    item is ProcessorModelView ||
                                    item is EnclosureModelView ||
                                    item is EnclosureDeviceModelView);
            }
            if (uiContextCorrect)
            {
                // Verification is stopped before addressing mode is left.
                this.ExitActivationVerification(true, true);
                if (this.IsInAddressingMode)
                {
                    // Session-assigned ballasts are reset to unaddressed and None first.
                    if (initialisedBallasts.Count > 0)
                    {
                        foreach (var ballast in this.initialisedBallasts)
                        {
                            ballast.Key.SetAddressingAndDeviceStatus(false, DeviceActivationStates.None);
                        }
                    }
                    // The filter runs after the loop above, so the ballasts just reset are
                    // included. For example, a ballast assigned this session becomes unaddressed
                    // above and is then set back to addressed and Good here.
                    foreach (LinkNodeModelView ballast in this.SelectedLoop.LinkAssignedTo.AssignedDeviceNodes.Where(p => !p.IsBallastAddressed).ToList())
                    {
                        ballast.SetAddressingAndDeviceStatus(true, DeviceActivationStates.Good);
                    }
                    // The processor's answer is handled in HandleExitAddressingModeResponse.
                    this.ExitActivation();
                }

                // Cleared last, because ExitActivation and the loops above all read SelectedLoop.
                // The setter also detaches the LinkAssignedTo listener.
                this.SelectedLoop = null;
            }
        }
        #endregion Event Handlers

        /// <summary>
        /// ProcessorSystemModelView of selected link/device from ActivateTab
        /// </summary>
        private ProcessorSystemModelView SelectedProcessorSystemModelView { get; set; }

        /// <summary>
        /// This method will be used to set the SelectedProcessorSystemModelView
        /// </summary>
        /// <param name="newProcessorSystemModelView">New ProcessorSystemModelView that has be set for this project</param>
        private void SetSelectedProcessorSystemModelView(ProcessorSystemModelView newProcessorSystemModelView)
        {
            if (newProcessorSystemModelView != null)
            {
                // Only a different system Id triggers the refresh. Reselecting a loop on the same
                // system starts no new version query.
                if (this.SelectedProcessorSystemModelView == null || this.SelectedProcessorSystemModelView.Id != newProcessorSystemModelView.Id)
                {
                    this.SelectedProcessorSystemModelView = newProcessorSystemModelView;

                    // Update running version of processor
                    List<ProcessorSystem> processorSystems = new List<ProcessorSystem>();
                    processorSystems.Add(this.SelectedProcessorSystemModelView.ProcessorSystem);

                    // The version query runs as a background task that cancellationToken can
                    // cancel. The list holds just the one selected system.
                    this.StartTask(() => ProcessorVersionManager.UpdateIPLVersionForProcessorSystemsAsync(processorSystems, cancellationToken.Token), cancellationToken);
                }
            }

        }

        /// <summary>
        /// Sends all ballasts on the selected loop to high end.
        /// </summary>
        /// <param name="obj"></param>
        private void OnSendingBallastsToHighEnd(object obj)
        {
            //Send all Ballasts to specified Level.
            if (!this.processorModelView.SendBallastsToHighEnd(this.SelectedLoop))
            {
                // A send failure is reported as the processor not communicating.
                this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(ProcessorNotCommunicatingErrorStringId, this.processorModelView.DeviceName));
            }
        }

        /// <summary>
        /// Sends all ballasts on the selected loop to low end.
        /// </summary>
        /// <param name="obj"></param>
        private void OnSendingBallastsToLowEnd(object obj)
        {
            // The success value is dropped here. StartActivationVerification calls
            // SendBallastsToLowEnd directly when it needs the result.
            this.SendBallastsToLowEnd(obj);
        }

        /// <summary>
        /// Sends all ballasts on the selected loop to low end and reports whether it succeeded.
        /// </summary>
        private bool SendBallastsToLowEnd(object obj)
        {
            // Starts as false so that only a successful send returns true.
            // StartActivationVerification uses false to cancel verification.
            bool succeeded = false;
            if (!this.processorModelView.SendBallastsToLowEnd(this.SelectedLoop))
            {
                this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(ProcessorNotCommunicatingErrorStringId, this.processorModelView.DeviceName));
            }
            else
            {
                succeeded = true;
            }
            return succeeded;
        }

        /// <summary>
        /// Sends all ballasts on the selected loop to off.
        /// </summary>
        /// <param name="obj"></param>
        private void OnSendingBallastsToOff(object obj)
        {
            // Returns early with a log entry when no processor model view has been resolved yet,
            // for example before any loop has been selected.
            if (this.processorModelView == null)
            {
                Log.LogInformation("OnSendingBallastsToOff : Unable to send all ballasts to off as ProcessorModelView is coming null");
                return;
            }
            if (!this.processorModelView.SendBallastsToOff(this.SelectedLoop))
            {
                this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(ProcessorNotCommunicatingErrorStringId, this.processorModelView.DeviceName));
            }
        }

        /// <summary>
        /// Finalizes addressing when activation mode is exited.
        /// </summary>
        /// <param name="obj">Unused</param>
        private void OnExitingActivationMode(object obj)
        {
            //Finalize addressing
            this.FinaliseBallastAddressing();
        }

        /// <summary>
        /// When user selects the Activation Verification section, Start Ballast Verification
        /// </summary>
        private void OnInitiatingActivationVerification(UICommunicationEventArgs args)
        {
            // Initiating only prepares the run. The timer is created here but is not started until
            // StartActivationVerification.
            this.CurrentActivationState = ActivationState.InitiateActivationVerification;
            this.IsActivationVerificationInProgress = true;
            // Takes the first addressed ballast in collection order, not sorted by address. If
            // none is addressed, SelectedBallast becomes null.
            this.SelectedBallast = this.SelectedLoop.LinkAssignedTo.AssignedDeviceNodes.FirstOrDefault(deviceNode => deviceNode.IsLinkTypeBallast && deviceNode.IsBallastAddressed);
            // The timer is created only once and kept across pause and resume. It is discarded
            // only when ExitActivationVerification is asked to dispose it.
            if (this.activationVerificationTimer == null)
            {
                this.activationVerificationTimer = new System.Timers.Timer();
                // One ballast is shown every 3500 ms.
                this.activationVerificationTimer.Interval = this.IntervalBetweenEachBallastVerification;
                this.activationVerificationTimer.Elapsed += this.activationVerificationTimer_Elapsed;
            }
        }

        /// <summary>
        /// trigger on timer to continue flashing ballasts from first to last at a fixed interval
        /// </summary>
        private void activationVerificationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so a tick can arrive
            // just after Stop. Checking Enabled drops such late ticks.
            if (activationVerificationTimer.Enabled)
            {
                if (SelectedBallast != null)
                {
                    // If the user has selected a different addressed ballast than the one
                    // flashing, that ballast is flashed without advancing. For example, with index
                    // 2 flashing and a ballast whose zero-based address is 5 selected, 5 flashes
                    // and the next tick advances from there.
                    if (SelectedBallast.AddressOnLinkZeroBased != (long?)currentlyFlashingBallastIndex && SelectedBallast.IsBallastAddressed)
                    {
                        this.HandleActivationVerification(false);
                        return;
                    }
                }
                this.HandleActivationVerification(true);
            }
        }

        /// <summary>
        /// Handle the ActivationVerification based on SelectedAddressingLightLevels in LightOutput
        /// </summary>
        /// <param name="selectNextBallast">true if next ballast should be selected else false</param>
        private void HandleActivationVerification(bool selectNextBallast)
        {
            // Selection and flash happen as one step under the shared lock, so a tick and a manual
            // start cannot interleave.
            lock (ActivateBallastsDetailsViewModel.lockObject)
            {
                if (selectNextBallast)
                {
                    SelectNextActivatedBallast();
                }
            
                // The index comes from the ballast's own zero-based address, not from
                // initialisedBallasts. SelectedBallast must be set before this call.
                this.FlashSelectedBallast((int)SelectedBallast.AddressOnLinkZeroBased, isFlashingForActivationVerification: true);
            }
        }

        private void SelectNextActivatedBallast()
        {
            // The cycle runs over the addressed ballasts sorted by AddressOnLink. If
            // SelectedBallast is not in the list, IndexOf gives -1 and the cycle restarts at the
            // first ballast.
            List<LinkNodeModelView> ballasts = this.SelectedLoop.LinkAssignedTo.AssignedDeviceNodes.Where(deviceNode => deviceNode.IsLinkTypeBallast && deviceNode.IsBallastAddressed).OrderBy(deviceNode => deviceNode.AddressOnLink).ToList();
            int index = ballasts.IndexOf(SelectedBallast) + 1;
            // Wrap-around: with 4 ballasts and the last one selected, index becomes 4, equal to
            // Count, and is reset to 0. An empty list also reaches ballasts[0], which throws
            // ArgumentOutOfRangeException, so at least one addressed ballast is required.
            if (index == ballasts.Count)
            {
                index = 0;
            }
            SelectedBallast = ballasts[index];
        }

        /// <summary>
        /// When user changes activation state
        /// </summary>
        /// <param name="args">EventArgs holding the new activation state</param>
        private void OnProcessingActivationVerification(UICommunicationEventArgs args)
        {
            // Set first so that IsBallastBeingVerified is current before the timer starts or
            // stops.
            this.CurrentActivationState = (ActivationState)args.Data;

            switch (this.CurrentActivationState)
            {
                case ActivationState.StartActivationVerification:
                    // The user's level is saved before it is forced to Flash, and restored on
                    // Exit.
                    selectedBallastLightLevel_oldValue = selectedBallastLightLevel;
                    selectedBallastLightLevel = BallastAddressingLightLevel.Flash;
                    // Re-enters addressing mode so ballasts can be flashed.
                    // HandleEnterAddressingModeResponse skips the initialize request while
                    // verification is in progress.
                    BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(this.SelectedLoop.LinkNode).EnterAddressingMode(this.initializeBallastState, this);
                    this.StartActivationVerification(args);
                    break;

                case ActivationState.ResumeActivationVerification:
                    this.StartActivationVerification(args);
                    break;

                case ActivationState.PauseActivationVerification:
                    // Pause stops the timer and the flashing but keeps the timer and the
                    // in-progress flag, so Resume can start the same timer again.
                    this.ExitActivationVerification(false, false);
                    break;


                case ActivationState.ExitActivationVerification:
                    // None stands for no saved level, so the current level is kept.
                    if(BallastAddressingLightLevel.None != selectedBallastLightLevel_oldValue)
                    {
                        selectedBallastLightLevel = selectedBallastLightLevel_oldValue;
                    }
                    this.processorModelView.ExitAddressingModeCommandForESN(this.SelectedLoop, this);
                    // The timer is disposed but nothing is published. Publishing here would raise
                    // another ExitActivationVerification event for this same subscription to
                    // handle.
                    this.ExitActivationVerification(true, false);
                    break;
            }
        }

        /// <summary>
        /// handles stopping of activation and exiting of addressing mode on processor
        /// </summary>
        /// <param name="disposeTimer">true if the verification timer should be disposed</param>
        /// <param name="exitVerificationForcefully">true if the exit of verification should be published</param>
        protected override void ExitActivationVerification(bool disposeTimer, bool exitVerificationForcefully)
        {
            // Does nothing unless verification is running, so callers such as tab or action
            // changes can call it freely.
            if (IsActivationVerificationInProgress)
            {
                activationVerificationTimer.Stop();
                if (currentlyFlashingBallastIndex != -1)
                {
                    // Stops the ballast that is flashing now so it does not keep flashing after
                    // verification.
                    this.processorModelView.BallastStopFlashing(SelectedLoop, (ushort)currentlyFlashingBallastIndex);
                }
                // Only a disposing exit clears IsActivationVerificationInProgress. A pause leaves
                // it set so that a later exit still finds the timer to clean up.
                if (disposeTimer)
                {
                    activationVerificationTimer.Stop();
                    activationVerificationTimer.Close();
                    activationVerificationTimer.Dispose();
                    activationVerificationTimer = null;
                    this.IsActivationVerificationInProgress = false;
                }
                // A forced exit also forgets the flashing index and tells the other views to leave
                // verification.
                if (exitVerificationForcefully)
                {
                    currentlyFlashingBallastIndex = -1;
                    UICommunicationEventArgs exitVerificationState = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.ActivationEvents, ActivationState.ExitActivationVerification);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(exitVerificationState);
                }
                // Runs on every exit path, including a pause.
                BallastAddressingCommunicationsManager.Instance.ClearCommunicators();
            }
        }

        private void StartActivationVerification(UICommunicationEventArgs args)
        {
            // All ballasts are sent to low end first so the flashing one stands out. If that
            // fails, the event is cancelled and verification ends forcefully.
            if (this.SendBallastsToLowEnd(null))
            {
                if (!this.activationVerificationTimer.Enabled)
                {
                    // Guarded so that resuming an already running timer does not start it twice.
                    this.activationVerificationTimer.Start();
                }
                // Flashes the current ballast right away instead of waiting 3500 ms for the first
                // tick.
                this.HandleActivationVerification(false);
            }
            else
            {
                ((UIEventArgs<object>)args).Cancel = true;
                this.ExitActivationVerification(false, true);
            }
        }

        private void OnCurrentActivationSectionChanged(UICommunicationEventArgs args)
        {
            // A null payload leaves the section unchanged.
            if (args != null)
            {
                this.CurrentActivationSection = (ActivationSection)args.Data;
            }
        }

        #region DelegateCommands

        /// <summary>
        /// Gets the command to deactivate(by pressing space) or activate(by pressing enter) ballast.
        /// </summary>
        public ICommand ActivateDeactivateFlashBallastCommand { get; private set; }

        /// <summary>
        /// Gets the command to flash a ballast(based on down key press) or (based on right key press) for next ballast.
        /// </summary>
        public ICommand FlashSelectedBallastCommand { get; private set; }

        /// <summary>
        /// Gets the command to reset the SelectedBallast it to FactoryDefaults
        /// </summary>
        public ICommand ResetSelectedBallastCommand { get; private set; }

        #endregion DelegateCommands

        #region Event subscriptions

        /// <summary>
        /// Method handling events published by other listeners
        /// </summary>
        /// <param name="args">EventArgs for the event</param>
        private void OnBallastAddressingActivationEvents(UICommunicationEventArgs args)
        {
            // Activation state, section and initialize messages are acted on only in the
            // ActivateBallasts context.
            if (args.UIContext == QuantumResiUIContext.ActivateBallasts)
            {
                if (args.Data is ActivationState)
                {
                    switch ((ActivationState)args.Data)
                    {
                        case ActivationState.SendingBallastsToHighEnd:
                            OnSendingBallastsToHighEnd(args);
                            break;

                        case ActivationState.SendingBallastsToLowEnd:
                            OnSendingBallastsToLowEnd(args);
                            break;

                        case ActivationState.SendingBallastsToOff:
                            OnSendingBallastsToOff(args);
                            break;

                        // Both directions share one handler, which reads the direction from the
                        // args.
                        case ActivationState.FlashingNextBallast:
                        case ActivationState.FlashingPreviousBallast:
                            OnFlashingBallast(args);
                            break;

                        case ActivationState.InitiateActivationVerification:
                            OnInitiatingActivationVerification(args);
                            break;

                        case ActivationState.StartActivationVerification:
                        case ActivationState.PauseActivationVerification:
                        case ActivationState.ResumeActivationVerification:
                        case ActivationState.ExitActivationVerification:
                            OnProcessingActivationVerification(args);
                            break;

                        // Closing addressing properly starts with finalizing. The exit follows
                        // only after the finalize is accepted.
                        case ActivationState.ExitingAddressingModeCorrectly:
                            OnExitingActivationMode(args);
                            break;
                    }
                }
                else if(args.Data is ActivationSection)
                {
                    OnCurrentActivationSectionChanged(args);
                }
                else if (args.Data is InitializeState)
                {
                    this.OnEnteringActivationMode(args);
                }
            }
            // Light-level payloads are handled whatever the context: a list sets all three levels,
            // a single level changes the flashing ballast.
            if (args.Data is List<BallastAddressingLightLevel>)
            {
                OnBallastAddressingSelection(args);
            }
            if (args.Data is BallastAddressingLightLevel)
            {
                OnBallastAddressingSelectBallastChange(args);
            }
        }

        #endregion Event subscriptions

        #region Command methods

        /// <summary>
        /// Resets the addressing status of all ballasts on the SelectedLoop
        /// </summary>
        private void ReInitializeAllBallasts()
        {
            // Used for a full initialize, where every ballast on the loop starts again as
            // unaddressed and None.
            foreach (LinkNodeModelView ballast in this.SelectedLoop.LinkAssignedTo.AssignedDeviceNodes)
            {
                ballast.SetAddressingAndDeviceStatus(false, DeviceActivationStates.None);
            }
        }

        /// <summary>
        /// Finalizes addressing and unselects the SelectedBallast
        /// </summary>
        private void FinaliseBallastAddressing()
        {
            // Mode, a 17-minute wait (1020000 ms) and a disabled UI are set before anything is
            // sent, so a missing reply ends through the finalize branch of the timeout handler.
            this.currentAddressingCommandMode = CurrentAddressingCommandMode.FinalizeAddressingModeCommand;
            AddressingModeWaitTimer.Change(FinalizeAddressingTimeoutInMilliSecond, Timeout.Infinite);
            this.DisableUI();

            // A failure to stop flashing resets the display, but the finalize command is still
            // sent afterwards.
            if (currentlyFlashingBallastIndex != -1 && !this.processorModelView.BallastStopFlashing(this.SelectedLoop, (UInt16)this.currentlyFlashingBallastIndex))
            {
                this.MessageDialogService.ShowInformation(this.ESNForSelectedLoop.Name + ":\n" + ViewModelBase.languageManager.GetString(ConnectionToProcessorFailedErrorStringId));
                this.UpdateDisplayOnAddressingModeError();
            }
            // The answer arrives in HandleFinalizeAddressingResponse, which then starts the exit.
            if (!this.processorModelView.FinalizeAddressingModeCommand(this.SelectedLoop))
            {
                this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(FinalizeFailedErrorStringId));
                this.UpdateDisplayOnAddressingModeError();
            }
        }

        #endregion Command methods

        #region Event Handlers

        /// <summary>
        /// Handle command sent to processor timeout
        /// </summary>
        /// <param name="obj">Unused</param>
        private void HandleCommandSentToProcessorTimeout(object obj)
        {
            this.UpdateDisplayOnAddressingModeError();
        }

        #endregion Event Handlers

        /// <inheritdoc />
        protected override void DisposeTimerAndStopWaitingForResponse()
        {
            // The base cleanup runs first, then this class's own processor timer is disposed and
            // cleared so it cannot fire afterwards.
            base.DisposeTimerAndStopWaitingForResponse();
            if (this.commandSentToProcessorTimer != null)
            {
                this.commandSentToProcessorTimer.Dispose();
                this.commandSentToProcessorTimer = null;
            }
        }

        /// <summary>
        /// Used to reset the color of the ballasts in the collection
        /// </summary>
        private void UpdateBallastStatus()
        {
            // Brings the rows in line with the processor's addressed flags, which are indexed by
            // AddressOnLink minus one. For example, a row with AddressOnLink 4 shown as addressed
            // while addressedBallasts[3] is false is reset to None. Every row needs an
            // AddressOnLink value, or Value throws.
            foreach (LinkNodeModelView ballast in this.SelectedLoop.LinkAssignedTo.AssignedDeviceNodes)
            {
                if (ballast.IsBallastAddressed &&
                    !addressedBallasts[(int)ballast.AddressOnLink.Value - 1])
                {
                    ballast.SetAddressingAndDeviceStatus(false, DeviceActivationStates.None);
                }
                else if (!ballast.IsBallastAddressed &&
                    addressedBallasts[(int)ballast.AddressOnLink.Value - 1])
                {
                    ballast.SetAddressingAndDeviceStatus(true, DeviceActivationStates.Good);
                }
            }
        }

        /// <summary>
        /// Initializes addressing on the SelectedLoop
        /// </summary>
        private void InitialiseAddressing()
        {
            // Unlike the other commands, no wait timer is armed here. The result depends only on
            // whether the send succeeds and on the later initialize response.
            this.currentAddressingCommandMode = CurrentAddressingCommandMode.InitializeAddressingModeCommand;
            if (!this.processorModelView.InitializeAddressingModeCommand(this.SelectedLoop, this.initializeBallastState))
            {
                this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(ProcessorNotCommunicatingErrorStringId, this.processorModelView.DeviceName));
                this.UpdateDisplayOnAddressingModeError();
            }
        }

        #region IBallastAddressingCallback Callbacks

        /// <summary>
        /// Required by IBallastAddressingCallback. This screen takes no action on this report.
        /// </summary>
        public void ProcessAddressedBallastsReponse(List<EnclosureDevice> addressedBallasts)
        {
        }

        public void ProcessFailedBallastsResponse(List<EnclosureDevice> failedBallasts)
        {
        }

        /// <summary>
        /// BeginInvoke queues the handling on the UI thread and returns at once. The caller is not
        /// held up, and the handler runs in arrival order with the other queued responses.
        /// </summary>
        public void ProcessUnaddressedBallastsResponse(Dictionary<LinkNode, List<bool>> unaddressedBallasts)
        {
            Dispatcher.BeginInvoke(new System.Action(() => this.HandleUnaddressedBallastsResponse(unaddressedBallasts)));
        }

        /// <summary>
        /// Queued to the UI thread like the other responses, because the handler shows dialogs and
        /// changes bound rows.
        /// </summary>
        public void ProcessEnterAddressingModeResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            Dispatcher.BeginInvoke(new System.Action(() => this.HandleEnterAddressingModeResponse(commandStatus)));
        }

        public void ProcessInitializeAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            Dispatcher.BeginInvoke(new System.Action(() => this.HandleInitializeAddressingResponse(commandStatus)));
        }

        public void ProcessUnassignComponentNumberResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            Dispatcher.BeginInvoke(new System.Action(() => this.HandleUnassignComponentNumberResponse(commandStatus)));
        }

        public void ProcessChangingComponentNumberResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            Dispatcher.BeginInvoke(new System.Action(() => this.HandleChangeComponentNumberResponse(commandStatus)));
        }

        public void ProcessFinalizeAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            Dispatcher.BeginInvoke(new System.Action(() => this.HandleFinalizeAddressingResponse(commandStatus)));
        }

        public void ProcessExitAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            Dispatcher.BeginInvoke(new System.Action(() => this.HandleExitAddressingModeResponse(commandStatus)));
        }

        public void ProcessAreasAffectedByFailedBallastsResponse(List<uint> areasAffected)
        {
        }

        #endregion IBallastAddressingCallback Callbacks

        #region Handle Responses

        /// <summary>
        /// The map is indexed by the selected loop's link node, so a map without that key throws
        /// KeyNotFoundException. A null list for the key is taken to mean that the processor is not
        /// communicating.
        /// </summary>
        private void HandleUnaddressedBallastsResponse(Dictionary<LinkNode, List<bool>> unaddressedBallastsMap)
        {
            if (unaddressedBallastsMap[this.SelectedLoop.LinkNode] != null)
            {
                // From here on the screen counts as being in addressing mode. The communicator's
                // total and addressed lists and this loop's unaddressed list become the working
                // lists that the assign and unassign handlers change by index.
                this.IsInAddressingMode = true;
                totalBallastsOnLoop = BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(this.SelectedLoop.LinkNode).TotalBallastsOnLoop;
                addressedBallasts = BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(this.SelectedLoop.LinkNode).AddressedBallasts;
                unaddressedBallasts = unaddressedBallastsMap[this.SelectedLoop.LinkNode];
                // A full initialize clears every row. Otherwise the rows are reconciled with the
                // addressed flags the processor reported.
                if (this.initializeBallastState == InitializeState.BallastInitialize)
                {
                    this.ReInitializeAllBallasts();
                }
                else
                {
                    this.UpdateBallastStatus();
                }
                this.PublishInactivatedBallastsCount();
                UICommunicationEventArgs initialized = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.ActivationEvents, ActivationState.BallastsPreparedForActivation);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(initialized);
                // Sets the unaddressed ballasts to their chosen level: Low sends them to low end,
                // and any value not listed also falls back to low end. None sends no level.
                switch (this.unaddressedBallastLightLevel)
                {
                    case BallastAddressingLightLevel.High:
                        this.OnSendingBallastsToHighEnd(new object());
                        break;

                    case BallastAddressingLightLevel.Low:
                        this.OnSendingBallastsToLowEnd(new object());
                        break;

                    case BallastAddressingLightLevel.Off:
                        this.OnSendingBallastsToOff(new object());
                        break;
                    case BallastAddressingLightLevel.None:
                        // No level is sent; flashing is started below.
                        break;
                    default:
                        this.OnSendingBallastsToLowEnd(new object());
                        break;
                }

                // The UI is enabled before flashing starts, so the user can assign the first
                // flashing ballast right away.
                this.EnableUI();
                FlashBallast(ActivationState.FlashingNextBallast);
            }
            else
            {
                this.UpdateDisplayOnAddressingModeError(ViewModelBase.languageManager.GetString(ProcessorNotCommunicatingErrorStringId, this.processorModelView.DeviceName), false);
            }
        }

        /// <param name="commandStatus">Hashtable having command status sent by processor.</param>
        private void HandleEnterAddressingModeResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            // Same null convention as the other handlers: a missing entry means the processor did
            // not answer for this loop.
            if (commandStatus[this.SelectedLoop.LinkNode] != null)
            {
                // The status and the processor's reason text are both read from the response. The
                // reason text is appended after a blank line to any dialog shown.
                Status enterAddressingModeStatus = (Status)Convert.ToUInt32(commandStatus[this.SelectedLoop.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DeviceOrLinkCommandStatus));
                string enterAddressingRejectReasonDescription = Convert.ToString(commandStatus[this.selectedLoop.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.UserDefinedResponseText));
                switch (enterAddressingModeStatus)
                {
                    case Status.Accepted:
                        // During verification addressing mode is entered only for flashing, so the
                        // initialize step is skipped.
                        if (!IsActivationVerificationInProgress)
                        {
                            BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(this.SelectedLoop.LinkNode).RequestInitializeAddressingModeCommand(this.initializeBallastState);
                        }
                        break;

                    case Status.Rejected:
                    case Status.Refused:
                        string messageSuffix = Environment.NewLine + Environment.NewLine + enterAddressingRejectReasonDescription;
                        this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(AddressingCommandRejectedErrorStringId) + messageSuffix, null, false);
                        this.UpdateDisplayOnAddressingModeError();
                        break;

                    case Status.Timeout:
                        this.DisposeTimerAndStopWaitingForResponse();
                        // A timeout while the device or link is waiting for a response takes the
                        // exit-and-retry path with no dialog. Any other timeout shows the failure
                        // text and resets.
                        if (Convert.ToByte(commandStatus[this.selectedLoop.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DeviceOrLinkCommandResult)) == (byte)DeviceOrLinkCommandResult.DeviceOrLinkWaitingForResponse)
                        {
                            // With true, the idle flag is set, a 2-minute wait is armed and the
                            // mode becomes exit. HandleExitAddressingModeResponse then returns to
                            // entering instead of announcing the exit.
                            this.UpdateDisplayOnAddressingModeError(enterAddressingRejectReasonDescription, true);
                        }
                        else
                        {
                            this.UpdateDisplayOnAddressingModeError(enterAddressingRejectReasonDescription, false);
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                this.UpdateDisplayOnAddressingModeError(ViewModelBase.languageManager.GetString(ProcessorNotCommunicatingErrorStringId, this.processorModelView.DeviceName), false);
            }
        }

        /// <param name="commandStatus">Hashtable having command status sent by processor.</param>
        private void HandleInitializeAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            if (commandStatus[this.SelectedLoop.LinkNode] != null)
            {
                // Accepted takes the default branch and changes nothing here. Rejected, Refused
                // and Timeout show their own message and then reset the display.
                Status commandStatusValue = (Status)Convert.ToUInt32(commandStatus[this.SelectedLoop.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DeviceOrLinkCommandStatus));
                string commandRejectReasonDescription = Convert.ToString(commandStatus[this.selectedLoop.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.UserDefinedResponseText));
                switch (commandStatusValue)
                {
                    case Status.Rejected:
                    case Status.Refused:
                        string messageSuffix = Environment.NewLine + Environment.NewLine + commandRejectReasonDescription;
                        this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(AddressingCommandRejectedErrorStringId) + messageSuffix, null, false);
                        this.UpdateDisplayOnAddressingModeError();
                        break;

                    case Status.Timeout:
                        messageSuffix = Environment.NewLine + Environment.NewLine + commandRejectReasonDescription;
                        this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(AddressingCommandFailedErrorStringId) + messageSuffix, null, false);
                        this.UpdateDisplayOnAddressingModeError();
                        break;

                    default:
                        break;
                }
            }
            else
            {
                this.UpdateDisplayOnAddressingModeError(ViewModelBase.languageManager.GetString(ProcessorNotCommunicatingErrorStringId, this.processorModelView.DeviceName), false);
            }
        }

        /// <param name="commandStatus"></param>
        private void HandleUnassignComponentNumberResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            if (commandStatus[this.SelectedLoop.LinkNode] != null)
            {
                // The wait timer is disposed first so that a timeout cannot fire while this
                // response is being applied.
                this.DisposeTimerAndStopWaitingForResponse();
                Status unaddressBallastCommandStatus = (Status)Convert.ToUInt32(commandStatus[this.SelectedLoop.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DeviceOrLinkCommandStatus));
                string unaddressBallastRejectReasonDescription = Convert.ToString(commandStatus[this.selectedLoop.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.UserDefinedResponseText));
                switch (unaddressBallastCommandStatus)
                {
                    case Status.Accepted:
                        int index;
                        // Index resolution matches SendCommandToDeActivate. The map entry is
                        // removed, so a later assign of the same row can add it again.
                        UInt32 addressOnLink = (uint)(this.BallastWaitingForResponse.AddressOnLink - 1);
                        if (initialisedBallasts.ContainsKey(this.BallastWaitingForResponse))
                        {
                            addressOnLink = (UInt32)initialisedBallasts.First(p => p.Key.Equals(this.BallastWaitingForResponse)).Value;
                            initialisedBallasts.Remove(this.BallastWaitingForResponse);
                        }
                        else if (this.BallastWaitingForResponse.IsBallastAddressed)
                        {
                            this.BallastWaitingForResponse.DeviceStatus = DeviceActivationStates.None;
                        }
                        index = (int)addressOnLink;
                        // For example, for a ballast stored at index 6, the total and unaddressed
                        // flags at 6 become true and the addressed flag false, and the published
                        // count of ballasts not yet activated goes up.
                        totalBallastsOnLoop[index] = true;
                        addressedBallasts[index] = false;
                        unaddressedBallasts[index] = true;
                        this.PublishInactivatedBallastsCount();
                        BallastWaitingForResponse.SetAddressingAndDeviceStatus(false, DeviceActivationStates.None);
                        this.IsAnyBallastFlashingInSpace = false;
                        // The just-unassigned ballast is flashed so the user can see which fixture
                        // it is.
                        this.FlashSelectedBallast(index, false);
                        this.WriteLogForInvalideBallastAddressingProperties(BallastWaitingForResponse);
                        break;

                    case Status.Refused:
                    case Status.Rejected:
                        // A refusal shows the processor-not-communicating message. The rows are
                        // left unchanged.
                        this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(ProcessorNotCommunicatingErrorStringId, this.processorModelView.DeviceName), null, false);
                        break;

                    case Status.Timeout:
                        string messageSuffix = Environment.NewLine + Environment.NewLine + unaddressBallastRejectReasonDescription;
                        this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(AddressingCommandFailedErrorStringId) + messageSuffix, null, false);
                        break;

                    default:
                        break;
                }
                // Only when a response entry exists are the wait flag and cursor cleared. The null
                // branch leaves that to the full reset.
                this.isWaitingForResponse = false;
                this.Dispatcher.Invoke(new System.Action(() => { UtilityFunctions.SetDefaultCursor(); }));
            }
            else
            {
                this.UpdateDisplayOnAddressingModeError(ViewModelBase.languageManager.GetString(ProcessorNotCommunicatingErrorStringId, this.processorModelView.DeviceName), false);
            }
        }
        /// <summary>
        /// This will be used to set the light level for ballasts
        /// </summary>
        /// <param name="commandStatus">Response of the change component number command</param>
        private void HandleChangeComponentNumberResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            if (commandStatus[this.SelectedLoop.LinkNode] != null)
            {
                // The timer is disposed before the status is read, so a late timeout cannot also
                // report this command.
                this.DisposeTimerAndStopWaitingForResponse();

                Status changeComponentNumberStatus = (Status)Convert.ToUInt32(commandStatus[this.SelectedLoop.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DeviceOrLinkCommandStatus));
                string assignAddressingRejectReasonDescription = Convert.ToString(commandStatus[this.selectedLoop.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.UserDefinedResponseText));
                switch (changeComponentNumberStatus)
                {
                    case Status.Accepted:
                        
                        //Stop flashing
                        this.processorModelView.BallastStopFlashing(this.SelectedLoop, (UInt16)this.currentlyFlashingBallastIndex);
                        this.IsAnyBallastFlashingInSpace = false;
                        // update the local data
                        totalBallastsOnLoop[currentlyFlashingBallastIndex] = false;
                        addressedBallasts[currentlyFlashingBallastIndex] = true;
                        unaddressedBallasts[currentlyFlashingBallastIndex] = false;
                        this.PublishInactivatedBallastsCount();
                        BallastWaitingForResponse.SetAddressingAndDeviceStatus(true, DeviceActivationStates.Good);
                        // For example, assigning a row with AddressOnLink 3 while index 7 is
                        // flashing stores 7, and later unassign and flash commands for that row
                        // use 7. Dictionary.Add throws on a duplicate key, so the row must first
                        // be removed by an accepted unassign.
                        initialisedBallasts.Add(this.BallastWaitingForResponse, currentlyFlashingBallastIndex);
                        // Moves straight on to flash the next ballast, so assigning can go on
                        // ballast after ballast.
                        this.FlashBallast(ActivationState.FlashingNextBallast);
                        this.WriteLogForInvalideBallastAddressingProperties(BallastWaitingForResponse);
                        break;

                    case Status.Refused:
                    case Status.Rejected:
                        // A refusal marks the row Failed without a dialog. A timeout also
                        // explains the failure.
                        BallastWaitingForResponse.DeviceStatus = DeviceActivationStates.Failed;
                        break;

                    case Status.Timeout:
                        BallastWaitingForResponse.DeviceStatus = DeviceActivationStates.Failed;
                        string messageSuffix = Environment.NewLine + Environment.NewLine + assignAddressingRejectReasonDescription;
                        this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(AddressingCommandFailedErrorStringId) + messageSuffix, null, false);
                        break;

                    default:
                        break;
                }
                this.isWaitingForResponse = false;
                this.Dispatcher.Invoke(new System.Action(() => { UtilityFunctions.SetDefaultCursor(); }));
            }
            else
            {
                this.UpdateDisplayOnAddressingModeError(ViewModelBase.languageManager.GetString(ProcessorNotCommunicatingErrorStringId, this.processorModelView.DeviceName), false);
            }
        }

        /// <param name="commandStatus">Hashtable having command status sent by processor.</param>
        private void HandleFinalizeAddressingResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            if (commandStatus[this.SelectedLoop.LinkNode] != null)
            {
                // Disposed first so that a late finalize timeout cannot reset the display after
                // this response has been handled.
                DisposeTimerAndStopWaitingForResponse();
                Status commandStatusValue = (Status)Convert.ToUInt32(commandStatus[this.SelectedLoop.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DeviceOrLinkCommandStatus));
                string commandRejectReasonDescription = Convert.ToString(commandStatus[this.selectedLoop.LinkNode].GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.UserDefinedResponseText));
                switch (commandStatusValue)
                {
                    case Status.Accepted:
                        // On acceptance, unaddressed rows go to None and the ballasts assigned
                        // in this session keep the addressed look before the exit command is sent.
                        foreach (LinkNodeModelView linkNode in this.SelectedLoop.LinkAssignedTo.AssignedDeviceNodes.Where(p => !p.IsBallastAddressed).ToList())
                        {
                            linkNode.SetAddressingAndDeviceStatus(false, DeviceActivationStates.None);
                        }
                        foreach (var ballast in this.initialisedBallasts)
                        {
                            ballast.Key.SetAddressingAndDeviceStatus(true, DeviceActivationStates.Good);
                        }
                        // The exit response arrives through ProcessExitAddressingResponse and
                        // finishes the session in HandleExitAddressingModeResponse.
                        this.ExitActivation();
                        AddressingModeWaitTimer.Change(this.ExitAddressingTimeOutInMilliSecond, Timeout.Infinite);
                        break;

                    case Status.Refused:
                    case Status.Rejected:
                        // A refused or rejected finalize shows the finalize-failed message and
                        // resets the display, leaving addressing mode locally.
                        this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(FinalizeFailedErrorStringId));
                        this.UpdateDisplayOnAddressingModeError();
                        break;

                    case Status.Timeout:
                        string messageSuffix = Environment.NewLine + Environment.NewLine + commandRejectReasonDescription;
                        this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(AddressingCommandFailedErrorStringId) + messageSuffix, null, false);
                        this.UpdateDisplayOnAddressingModeError();
                        break;

                    default:
                        break;
                }
            }
            else
            {
                this.UpdateDisplayOnAddressingModeError(ViewModelBase.languageManager.GetString(ProcessorNotCommunicatingErrorStringId, this.processorModelView.DeviceName), false);
            }
        }

        /// <param name="commandStatus">Hashtable with command statusas received from Processor.</param>
        private void HandleExitAddressingModeResponse(Dictionary<LinkNode, IncomingCommandValue> commandStatus)
        {
            // Reads the first entry instead of looking up SelectedLoop, so the selected loop does
            // not have to be a key. An empty dictionary makes First throw
            // InvalidOperationException.
            if (commandStatus.First().Value != null)
            {
                DisposeTimerAndStopWaitingForResponse();
                this.EnableUI();
                // Flashing state and the local flag lists are cleared, and the session's index map
                // is dropped, before deciding whether to announce the exit.
                this.ResetBallastStatusToDefault();
                if (initialisedBallasts.Count > 0)
                {
                    initialisedBallasts.Clear();
                }
                this.currentAddressingCommandMode = CurrentAddressingCommandMode.NotInAddressingMode;
                // If the response has no status parameter, neither branch runs and nothing is
                // published.
                if (commandStatus.First().Value.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.DeviceOrLinkCommandStatus))
                {
                    // Workaround to ensure that NACKCode = Idle is ignored in case of Enter Addressing Mode
                    if (Convert.ToUInt32(commandStatus.First().Value.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DeviceOrLinkCommandStatus)) == 0 &&
                        this.isEnterAddressinModeFailedDueToIdleState == true)
                    {
                        this.isEnterAddressinModeFailedDueToIdleState = false;
                        this.DisableUI();
                        this.currentAddressingCommandMode = CurrentAddressingCommandMode.EnterAddressingModeCommand;
                        this.AddressingModeWaitTimer.Change(EnterAddressingTimeOutInMilliSecond, Timeout.Infinite);
                    }
                    else
                    {
                        // Tells the other views that addressing mode has ended.
                        UICommunicationEventArgs exitAddressingModeSuccessful = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeExited);
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(exitAddressingModeSuccessful);
                    }
                }
            }
            else
            {
                this.UpdateDisplayOnAddressingModeError(ViewModelBase.languageManager.GetString(ProcessorNotCommunicatingErrorStringId, this.processorModelView.DeviceName), false);
            }
        }


        /// <summary>
        /// With true, the screen is only prepared for the exit-and-retry path and no dialog is
        /// shown. With false, the failed-command message is shown with the given text after a blank
        /// line and the display is fully reset.
        /// </summary>
        private void UpdateDisplayOnAddressingModeError(string data, bool exitAddressingMode)
        {
            if (exitAddressingMode)
            {
                isEnterAddressinModeFailedDueToIdleState = true;
                AddressingModeWaitTimer.Change(ExitAddressingTimeOutInMilliSecond, Timeout.Infinite);
                this.currentAddressingCommandMode = CurrentAddressingCommandMode.ExitingAddressingMode;
            }
            else
            {
                string messageSuffix = String.Empty;
                messageSuffix = Environment.NewLine + Environment.NewLine + data;
                this.MessageDialogService.ShowInformation(ViewModelBase.languageManager.GetString(AddressingCommandFailedErrorStringId) + messageSuffix, null, false);
                this.UpdateDisplayOnAddressingModeError();
            }
        }

        /// <summary>
        /// Full local reset after any failure: the UI is enabled, the communicator is stopped,
        /// flashing and flag lists are cleared, and session-assigned ballasts are marked
        /// Failed and unaddressed.
        /// </summary>
        protected override void UpdateDisplayOnAddressingModeError()
        {
            this.EnableUI();
            this.IsInAddressingMode = false;
            BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(this.SelectedLoop.LinkNode).StopReceivingAndSendingCommands();
            this.ResetBallastStatusToDefault();
            if (initialisedBallasts.Count > 0)
            {
                foreach (var ballast in this.initialisedBallasts)
                {
                    ballast.Key.SetAddressingAndDeviceStatus(false, DeviceActivationStates.Failed);
                }
                initialisedBallasts.Clear();
            }
            // Activated but unaddressed rows are shown as addressed with Good status. Every node
            // needs a DeviceModelView here, because IsActivated is read without a null check.
            foreach (LinkNodeModelView ballast in this.SelectedLoop.LinkAssignedTo.AssignedDeviceNodes.Where(p => p.DeviceModelView.IsActivated && !p.IsBallastAddressed).ToList())
            {
                ballast.SetAddressingAndDeviceStatus(true, DeviceActivationStates.Good);
            }
            this.currentAddressingCommandMode = CurrentAddressingCommandMode.NotInAddressingMode;
            // Published with Background priority through BeginInvoke, so the AddressingModeExited
            // event runs after the UI work already queued instead of inside this call.
            this.Dispatcher.BeginInvoke(new DispatcherOperationCallback((object param) =>
                {
                UICommunicationEventArgs exitAddressingModeSuccessful = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeExited);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(exitAddressingModeSuccessful);
                 return null;
                }
            ),DispatcherPriority.Background,new object());
        }

        /// <summary>
        /// Used to reset the color of all the ballasts in the collection
        /// </summary>
        private void ResetBallastStatusToDefault()
        {
            this.IsInAddressingMode = false;
            // -1 marks that no ballast is flashing, which the stop-flashing checks elsewhere rely
            // on.
            this.currentlyFlashingBallastIndex = -1;
            this.IsAnyBallastFlashingInSpace = false;
            // Each list is cleared only if it exists, since before the first unaddressed-ballasts
            // report both are still unset. unaddressedBallasts is left as it is.
            if (addressedBallasts != null)
            {
                addressedBallasts.Clear();
            }
            if (totalBallastsOnLoop != null)
            {
                totalBallastsOnLoop.Clear();
            }
        }

        #endregion Handle Responses
    }
}
