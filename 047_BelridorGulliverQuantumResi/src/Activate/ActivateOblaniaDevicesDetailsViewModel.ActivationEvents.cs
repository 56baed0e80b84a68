/*
 * Routes UI communication events for the device-activation screen to handlers that enter or leave
 * addressing mode, switch views and process processor replies, and keeps device status and
 * repeater counts in step with those replies. OnActivationEvents picks a handler from the event's
 * UI context and the runtime type of its data. HandleReceivedCommand then dispatches each incoming
 * reply on the shared currentAddressingCommandMode field, with one path for Pegasus (Oblania) link
 * nodes and another for CCA/QS links. Assign and unassign replies flow into the status-update
 * methods, which recompute the addressing mode, select the next unactivated device and publish a
 * status-changed event. The shared flags IsWaitingForResponse, IsCurrentlyInActivationCycle and
 * isSendingAllDevicesForActivation decide whether the next device is sent automatically or the
 * activation cycle ends.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activation;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Services.Core.LAPFramework;
using System.Linq;
using Microsoft.Extensions.Logging;
using System;
using Status = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DeviceOrLinkCommandStatusCommand.Status;
using EnclosureDeviceType = Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class ActivateOblaniaDevicesDetailsViewModel : ActivateDevicesDetailsBase, ILeapCommandReceiver
    {
        /// <summary>
        /// Dispatches on UI context first and data type second. The branches are exclusive, so an
        /// event whose context matches the top view but carries other data falls through to the
        /// later checks. Events for other contexts are ignored.
        /// </summary>
        private void OnActivationEvents(UICommunicationEventArgs args)
        {
            if (args.UIContext == QuantumResiUIContext.ActivateOblaniaDevicesTopView &&
                args.Data is ActivateOblaniaDevicesTopViewState)
            {
                // Only the top-view state is copied here; switching the visible screen follows
                // from the TopViewState property.
                OnSwitchingTopViewScreen(args);
            }
            else if (QuantumResiUIContext.IsUIContextForActivateOblaniaOrCcaDevices(args.UIContext) &&
                args.Data is ActivationState)
            {
                // Only entering addressing mode and exiting it correctly are handled here; other
                // ActivationState values for this context produce no action in this branch.
                if (((ActivationState)args.Data) == ActivationState.EnteringAddressingMode)
                {
                    OnStartActivation(args);
                }
                else if (((ActivationState)args.Data) == ActivationState.ExitingAddressingModeCorrectly)
                {
                    OnCorrectlyExitingActivation(args);
                }
            }
            else if (args.UIContext == QuantumResiUIContext.ActivateOblaniaDevices)
            {
                // Runs before the type checks below so that AddressingModeExited and
                // RetryActivation states are handled whatever else this context carries.
                HandleActivationStateData(args);
                if (args.Data is ActivationMode)
                {
                    OnSelectedActivationModeChanged(args);
                }
                else if (args.Data is ActivationSection)
                {
                    OnCurrentActivationSectionChanged(args);
                }
                else if (args.Data is object[] &&
                    ((object[])args.Data)[0] is CurrentAddressingCommandMode &&
                    ((object[])args.Data)[1] is IncomingCommandValue)
                {
                    // The data must be a two-element array holding the current addressing mode and
                    // the incoming reply, in that order, for the reply to reach the command
                    // handler.
                    OnIncomingCommandReceived(args);
                }
            }
            else if (args.UIContext == QuantumResiUIContext.ActivateCcaAndCcxDevices)
            {
                // USB sync starts only when the event data is UsbSyncEventData, the CCX method is
                // UsingUSBSync and the isUsbSync flag is set; any other data in this context is
                // ignored.
                var usbSyncEventData = args.Data as UsbSyncEventData;
                if (usbSyncEventData != null &&
                    usbSyncEventData.activationMethodForCCX == ActivationMethodForCCX.UsingUSBSync &&
                    usbSyncEventData.isUsbSync)
                    OnStartUsbSync(args);
            }
        }

        /// <summary>
        /// Reacts to two ActivationState values: an addressing-mode exit caused by timeout and a
        /// retry request. Other states, and data that is not an ActivationState, are left alone.
        /// </summary>
        private void HandleActivationStateData(UICommunicationEventArgs args)
        {
            if (args.Data is ActivationState)
            {
                if (((ActivationState)args.Data) == ActivationState.AddressingModeExited)
                {
                    OnRFLinkExittedOnTimeout(args);
                }
                else if (((ActivationState)args.Data) == ActivationState.RetryActivation)
                {
                    OnRetryingActivation(args);
                }
            }
        }

        private void OnSwitchingTopViewScreen(UICommunicationEventArgs args)
        {
            TopViewState = (ActivateOblaniaDevicesTopViewState)args.Data;
        }

        /// <summary>
        /// The base handling runs first. Then, for this screen's context only, the selection that
        /// matches the deselected object's type is cleared.
        /// </summary>
        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            base.OnObjectDeSelected(eventArguments);
            if (eventArguments.UIContext == QuantumResiUIContext.ActivateOblaniaDevices)
            {
                if (eventArguments.Data is AreaModelView)
                {
                    OnAreaDeSelected(eventArguments);
                }
                else if (eventArguments.Data is PegasusLinkNodeModelView)
                {
                    // Both the generic and the processor-specific Pegasus selections are cleared
                    // together, so neither is left pointing at a node that is no longer selected.
                    SelectedPegasusDevice = null;
                    SelectedProcPegasusLinkNodeModelView = null;
                }
            }
        }

        /// <summary>
        /// Clears the device, link-node and model-view selections in one step; the event arguments
        /// are not read.
        /// </summary>
        private void OnObjectDeSelectedFromTopView(UIEventArgs args)
        {
            SelectedDevice = null;
            SelectedProcLinkNodeModelView = null;
            SelectedModelView = null;
        }

        /// <summary>
        /// Sends a deactivate command only for a device that has a nonzero serial number and is
        /// currently activated. A device with serial number 0 is treated as never addressed and
        /// gets no command.
        /// </summary>
        private void DeactivateDevice(IActivatableObjectModelView selectedDevice)
        {
            if ((selectedDevice.SerialNumber != 0) && selectedDevice.IsActivated)
            {
                // On the new CCA/CCX screen, the Pegasus-specific selection is filled from the
                // generic link-node selection before sending, so the deactivate path has the
                // Pegasus node to work with.
                if (IsNewCcaCcxDeviceActivationScreenEnabled && SelectedProcLinkNodeModelView is PegasusLinkNodeModelView)
                {
                    SelectedProcPegasusLinkNodeModelView = (PegasusLinkNodeModelView)SelectedProcLinkNodeModelView;
                }
                SendCommandToDeActivate(selectedDevice);
            }
            // Raised whether or not a command was sent, so bindings on IsActivated refresh even
            // when nothing changed.
            RaisePropertyChangedEvent("IsActivated");

        }
        protected override void ActivateDevices(DataGridCellArgs parameter)
        {
            // LogAppCenterEvents
            DomainObjects.DaldeVoUtilities.LogAppCenterEvent($"Cca Device Activation started from new cca ccx screen");
            // The event is logged before the base class starts the activation work.
            base.ActivateDevices(parameter);
        }
        /// <summary>
        /// Pegasus links start activation directly. Other links must first pass the CCA
        /// precondition check for the selected mode, and if that fails the addressing-mode error
        /// display is shown instead. Exceptions are logged and not rethrown, so a failure leaves
        /// the screen in whatever state it had reached.
        /// </summary>
        protected override void ProceedWithActivation()
        {
            try
            {
                if (SelectedProcLinkNodeModelView is PegasusLinkNodeModelView)
                {
                    StartActivation();
                }
                else
                {
                    if (CanProceedForCcaLinkActivation(selectedActivationMode))
                    {
                        ProceedWithCcaActivation();
                    }
                    else
                    {
                        UpdateDisplayOnAddressingModeError();
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "Error occurred while proceeding with activation");
            }
        }
        /// <summary>
        /// Counts the repeaters expected on a CCA link, then starts activation only if the OS
        /// upgrade has completed.
        /// </summary>
        protected void ProceedWithCcaActivation() {
            // Counts the filtered link nodes whose device is a repeater. For example, three
            // repeater nodes give 3; if the processor is an RA2Gateway the step below adds the
            // processor itself, giving 4.
            totalRepeatersCount = DeviceNodesOnAssignedLinkFiltered.Count(p => p.DeviceModelView is DeviceModelViewBase deviceModelViewBase && deviceModelViewBase.DeviceFamilyType == DeviceFamily.Repeater);
            // When there is no processor model view, the count stays at the number of repeater
            // nodes alone.
            if (processorModelView != null)
            {
                var processorTypeForRepeaterCount = processorModelView!.DeviceType;
                if (processorTypeForRepeaterCount is EnclosureDeviceType.RadioRA2MainRepeater)
                    totalRepeatersCount++;
            }
            if (IsOSUpgradeDoneSuccessfully)
            {
                StartActivation();
            }
            else
            {
                // A failed OS upgrade blocks activation and shows the same addressing-mode error
                // as a failed CCA precondition.
                UpdateDisplayOnAddressingModeError();
            }
        }
        /// <summary>
        /// Routes each processor reply to the handler for the command currently outstanding, as
        /// recorded in currentAddressingCommandMode. That mode must therefore be set before the
        /// command is sent, or the reply is matched to the wrong handler.
        /// </summary>
        protected override void HandleReceivedCommand(IncomingCommandValue incomingCommand)
        {
            if (SelectedProcLinkNodeModelView is PegasusLinkNodeModelView)
            {
                try
                {
                    // On Pegasus links only command-response packets are processed; every other
                    // packet type is logged and dropped.
                    if (incomingCommand.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.DeviceOrLinkCommandStatus)
                    {
                        switch (currentAddressingCommandMode)
                        {
                            case CurrentAddressingCommandMode.EnteringAddressingMode:
                                HandleEnterAddressingModeCommandResponse(incomingCommand);
                                break;
                            case CurrentAddressingCommandMode.ExitingAddressingMode:
                                HandleExitAddressingModeCommandResponse(incomingCommand);
                                break;
                            case CurrentAddressingCommandMode.DeviceAssignCommand:
                                HandleDeviceAssignCommandResponse(incomingCommand);
                                break;
                            case CurrentAddressingCommandMode.DeviceDeactivateCommand:
                                HandleDeviceDeactivateCommandResponse(incomingCommand);
                                break;
                            default:
                                // A mode with no handler on this link type produces an error
                                // dialog rather than being silently ignored.
                                MessageDialogService.ShowError("Unrecognized command");
                                break;
                        }
                    }
                    else
                    {
                        Log.LogInformation("{IncomingCommandType} received but not processed during Oblania RF devices activation", incomingCommand.IncomingCommandIdentifier.IncomingCommandType);
                    }
                }
                catch (Exception e)
                {
                    // Any failure in a handler, including a serial-number validation error
                    // rethrown during activation, clears the waiting, cycle and send-all flags so
                    // that the screen stops expecting further replies and sending further devices.
                    IsWaitingForResponse = false;
                    IsCurrentlyInActivationCycle = false;
                    IsSendingAllDevicesForActivation = false;
                    Log.LogError(e);
                    MessageDialogService.ShowError(e.Message);
                }
            }
            else
            {
                // CCA/QS links process every incoming packet type, because button-press
                // identification arrives as unsolicited reports and not only as command responses.
                try
                {
                    switch (currentAddressingCommandMode)
                    {
                        case CurrentAddressingCommandMode.EnteringAddressingMode:
                            HandleEnterAddressingModeCommandResponse(incomingCommand);
                            break;
                        case CurrentAddressingCommandMode.ExitingAddressingMode:
                            HandleExitAddressingModeCommandResponse(incomingCommand);
                            break;
                        case CurrentAddressingCommandMode.SendingQSAssignCommandMode:
                            HandleQSAssignCommandResponse(incomingCommand);
                            break;
                        case CurrentAddressingCommandMode.SendingQSUnAssignCommandMode:
                            HandleQSUnAssignCommandResponse(incomingCommand);
                            break;
                        case CurrentAddressingCommandMode.ReadyToIdentifyQSDevicesFromSpaceMode:
                        case CurrentAddressingCommandMode.ReadyToIdentifyRFDevicesFromSpaceMode:
                        case CurrentAddressingCommandMode.IdentifyingDevice:
                            // The button-press wait timer is created once, lazily, with a 5000 ms
                            // interval, and its Elapsed handler is attached only at creation so
                            // that it never fires twice per tick.
                            if (rfDeviceButtonPressCommandWaitTimer == null)
                            {
                                rfDeviceButtonPressCommandWaitTimer = new System.Timers.Timer(5000);
                                rfDeviceButtonPressCommandWaitTimer.Elapsed += rfDeviceButtonPressCommandWaitTimer_Elapsed;
                            }
                            // The QS-specific handling runs only when the shared RF and QS
                            // processing reports that it applies to this packet.
                            if (ProcessReadyToIdentifyRFAndQSDevicesFromSpaceMode(incomingCommand))
                            {
                                HandleReadyToIdentifyQSDevicesFromSpaceModeCommandResponse(incomingCommand);
                            }
                            break;
                        case CurrentAddressingCommandMode.QueryingCurrentQSDevicesOnLinkMode:
                            HandleQueryingCurrentQSDevicesOnLinkMode(incomingCommand);
                            break;
                        case CurrentAddressingCommandMode.IdentifyingPottedDevice:
                        case CurrentAddressingCommandMode.QsPartiallyIdentified:
                            // For potted or partially identified devices, any reply stops the wait
                            // timer and returns the mode to the one the current activation mode
                            // calls for.
                            DisposeTimerAndStopWaitingForResponse();
                            currentAddressingCommandMode = GetCurrentAddressingCommandMode();
                            break;
                        default:
                            MessageDialogService.ShowError("Unrecognized command");
                            break;
                    }
                }
                catch (Exception e)
                {
                    IsWaitingForResponse = false;
                    IsCurrentlyInActivationCycle = false;
                    IsSendingAllDevicesForActivation = false;
                    Log.LogError(e);
                    MessageDialogService.ShowError(e.Message);
                }
            }
        }

        /// <summary>
        /// Ignores the reply unless addressing mode is still active. Otherwise it stops the wait
        /// timer and then either exits addressing mode on timeout or switches to identifying the
        /// reported device.
        /// </summary>
        private void HandleReadyToIdentifyQSDevicesFromSpaceModeCommandResponse(IncomingCommandValue incomingCommand)
        {
            if (IsInAddressingMode)
            {
                DisposeTimerAndStopWaitingForResponse();
                // A CommandStatus of 2 is handled as the auto-exit timeout; the status is checked
                // before the serial number, so that case wins even if a serial number is also
                // present.
                if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.CommandStatus) &&
                    Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.CommandStatus)) == 2)
                {
                    // Checked again because stopping the timer above can change the
                    // addressing-mode state before this point is reached.
                    if (IsInAddressingMode)
                    {
                        AutoExitAddressingModeOnTimeout();
                    }
                }
                else if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.DeviceSerialNumber))
                {
                    currentAddressingCommandMode = CurrentAddressingCommandMode.IdentifyingDevice;
                    UpdateDisplayOnDeviceIdentified(incomingCommand);
                }
            }
        }

        /// <summary>
        /// Updates the display to its timeout state before showing the message, so the screen
        /// already reflects the exit while the dialog is open.
        /// </summary>
        private void AutoExitAddressingModeOnTimeout()
        {
            UpdateDisplayOnAddressingModeTimeout();
            MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.AutoExitAddressingModeTimeout), null, false);
        }
        /// <summary>
        /// Refresh replies can span several packets. Each packet is passed to the shared refresh
        /// helper, and the mode moves on to identifying devices only when the last packet number
        /// equals the total packet count.
        /// </summary>
        private void HandleQueryingCurrentQSDevicesOnLinkMode(IncomingCommandValue incomingCommand)
        {
            var listQSDevices = RefreshDevicesHelper.Instance.HandleRefreshCommandResponseForConnectedStatus(incomingCommand, ActivationMode.PressingDeviceButtons, currentAddressingCommandMode).ToList();

            if (RefreshDevicesHelper.Instance.PacketNumber == RefreshDevicesHelper.Instance.TotalNumberOfPackets)
            {
                currentAddressingCommandMode = CurrentAddressingCommandMode.IdentifyingDevice;
            }
        }

        /// <summary>
        /// Handles the reply to a QS unassign. The device acted on is always
        /// deviceCommandSentForCca, the device recorded when the command was sent; the reply
        /// identifies it only by the number read below.
        /// </summary>
        private void HandleQSUnAssignCommandResponse(IncomingCommandValue incomingCommand)
        {
            DisposeTimerAndStopWaitingForResponse();
            if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.CommandStatus))
            {
                Status status = (Status)Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.CommandStatus));
                // This value is what gets compared with the identified device's serial number
                // further down.
                uint serialNumber = Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.OriginalCommandSequenceNumber));

                switch (status)
                {
                    // An interim "accepted and executing" reply changes nothing; the final status
                    // arrives in a later reply.
                    case Status.AcceptedAndExecuting:
                        return;
                    case Status.Accepted:

                        UpdateDeviceStatusOnDeActivation(deviceCommandSentForCca, serialNumber);
                        break;
                    // Both a timeout and a refusal caused by another device in universal-assign
                    // mode reset the device to not activated. Any other status is ignored.
                    case Status.Timeout:
                        UpdateDeviceStatusOnErrorDeActivating(deviceCommandSentForCca);
                        break;
                    case Status.RefusedOtherDeviceInUniversalAssignMode:
                        UpdateDeviceStatusOnErrorDeActivating(deviceCommandSentForCca);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Applies a confirmed deactivation: updates the model, the repeater count and the
        /// heard-device state, publishes the change, then ends the activation cycle.
        /// </summary>
        private void UpdateDeviceStatusOnDeActivation(ILinkAssignableModelView deviceModelView, uint serialNumber)
        {
            deviceModelView.DeactivateDevice();
            var deviceModelViewBase = deviceModelView as DeviceModelViewBase;
            if (deviceModelViewBase != null && deviceModelViewBase.IsWORD)
            {
                // The countdown timer restarts only for devices flagged IsWORD.
                CountDownTimer.Start();
            }
            // In button-press mode the mode is recomputed and selection moves to the next
            // unactivated device, so the user can go on pressing buttons without reselecting.
            if (IsInButtonPressActivationMode())
            {
                currentAddressingCommandMode = GetCurrentAddressingCommandMode();
                SelectNextUnactivatedDeviceInOrder(deviceModelView, false, DeviceNodesOnAssignedLinkFiltered);
            }
            IsEntryInDevicesDictionary(deviceModelView, deviceModelView.SerialNumber);
            // Mirrors the increment made when a CCA repeater is activated, so the
            // activated-repeater count stays in step with the repeaters actually addressed.
            if (IsCcaLink)
            {
                DeviceModelViewBase deviceModelViewBase1 = deviceModelView as DeviceModelViewBase;
                if (deviceModelViewBase1 != null && deviceModelViewBase1.DeviceFamilyType == DeviceFamily.Repeater)
                    ActivatedRepeaterCount--;
            }
            // If the device just deactivated is the one most recently heard, the heard-device
            // state is cleared through OnHeardDeviceDeactivated.
            if (HeardAndAlreadyActivatedDevice != null &&
                deviceIdentified != null &&
                deviceIdentified.SerialNumberOfDevice == serialNumber)
            {
                OnHeardDeviceDeactivated();
            }
            ActivationStatusChanged(deviceModelView, serialNumber);
            IsCurrentlyInActivationCycle = false;

            // The selected link node is refreshed only when the device really ended up not
            // activated.
            if (deviceModelView.DeviceStatus == DeviceActivationStates.NotActivated)
            {
                RaisePropertySelectedProcLinkNodeModelView();
            }
        }
        /// <summary>
        /// Publishes a status-changed event for the details view carrying the device and its serial
        /// number, so other views can update without polling.
        /// </summary>
        private void ActivationStatusChanged(ILinkAssignableModelView deviceModelViewBase, uint serialNumber)
        {
            UICommunicationEventArgs deviceDeactivatedEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevicesDetailsView,
                                                                  QuantumResiUICommunicationType.DeviceActivationStatusChanged,
                                                                  deviceModelViewBase, serialNumber);
            EventMessenger.PublishUICommunicationEvent(deviceDeactivatedEventArgs);
        }

        /// <summary>
        /// Rolls back a failed unassign: the device is marked not activated, the cycle ends, and
        /// the device dictionary and repeater count are recalculated from scratch rather than
        /// adjusted by one.
        /// </summary>
        private void UpdateDeviceStatusOnErrorDeActivating(DeviceModelViewBase deviceModelView)
        {
            if (IsInButtonPressActivationMode())
            {
                currentAddressingCommandMode = GetCurrentAddressingCommandMode();
            }
            deviceModelView.DeactivateDevice();
            deviceModelView.DeviceStatus = DeviceActivationStates.NotActivated;
            IsCurrentlyInActivationCycle = false;
            UpdateDevicesDictionaryAndRepeaterCount(true);
            if (deviceModelView.DeviceStatus == DeviceActivationStates.NotActivated)
            {
                RaisePropertySelectedProcLinkNodeModelView();
            }
        }

        /// <summary>
        /// Handles the reply to a QS assign. The status and the number used as the serial are read
        /// first, and the assigned device number defaults to 0 when the reply does not carry one.
        /// </summary>
        private void HandleQSAssignCommandResponse(IncomingCommandValue incomingCommand)
        {
            DisposeTimerAndStopWaitingForResponse();
            if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.CommandStatus))
            {
                Status status = (Status)Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.CommandStatus));
                uint serialNumber = Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.OriginalCommandSequenceNumber));
                ushort qedAddress = 0;

                if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.AssignedDeviceNumber))
                {
                    qedAddress = Convert.ToUInt16(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.AssignedDeviceNumber));
                }
                switch (status)
                {
                    // The interim reply returns early, leaving the device untouched until the
                    // final status arrives.
                    case Status.AcceptedAndExecuting:
                        return;
                    case Status.Accepted:
                        UpdateDeviceStatusOnActivation(deviceCommandSentForCca, serialNumber, qedAddress);
                        break;
                    // A timeout and a universal-assign refusal are handled alike as activation
                    // errors; other statuses are ignored.
                    case Status.Timeout:
                        UpdateDeviceStatusOnErrorActivating(deviceCommandSentForCca);
                        break;
                    case Status.RefusedOtherDeviceInUniversalAssignMode:
                        UpdateDeviceStatusOnErrorActivating(deviceCommandSentForCca);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The status is set to Activated before the serial number is written, so the serial-number
        /// step can move it back to NotActivated if validation fails.
        /// </summary>
        private void SetDevicePropertiesOnActivation(ILinkAssignableModelView deviceModelView, uint serialNumber, ushort qedAddress)
        {
            deviceModelView.DeviceStatus = DeviceActivationStates.Activated;

            UpdateDeviceSerialNumberOnActivation(deviceModelView, serialNumber);
        }
        /// <summary>
        /// Writes the serial number and then marks the device activated. A PreValidationException
        /// for a zero serial number or one that does not match the addendum resets the status and
        /// is rethrown, and the caller's catch then clears the activation flags. Other validation
        /// codes are swallowed and the device is still activated.
        /// </summary>
        private void UpdateDeviceSerialNumberOnActivation(ILinkAssignableModelView deviceModelView, uint serialNumber)
        {
            try
            {
                deviceModelView.SerialNumber = serialNumber;
            }
            catch (PreValidationException e)
            {
                if (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SerialNumberIsZero
                    || e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SerialNumberDoesNotMatchAddendum)
                {
                    deviceModelView.DeviceStatus = DeviceActivationStates.NotActivated;
                    throw;
                }
            }
            deviceModelView.ActivateDevice();
        }

        /// <summary>
        /// Applies a confirmed activation in a fixed order: set status and serial, copy the
        /// hardware revision, update selection, send the next device, and log. The selection step
        /// comes before WiggleNextDevice, so the next device is already chosen when it is sent.
        /// </summary>
        private void UpdateDeviceStatusOnActivation(ILinkAssignableModelView deviceModelView, uint serialNumber, ushort outputNumbeOnLink)
        {
            SetDevicePropertiesOnActivation(deviceModelView, serialNumber, outputNumbeOnLink);
            var deviceModelViewBase = deviceModelView as DeviceModelViewBase;
            // The hardware revision can only be copied to a DeviceModelViewBase that has
            // heard-device info; in every other case the skip is logged and activation carries on.
            if (deviceModelViewBase == null)
            {
                Log.LogInformation(
                    "[Activation] Skipped setting HardwareRevision — deviceModelView is not DeviceModelViewBase. Actual type: {DeviceModelViewType}",
                    deviceModelView?.GetType().Name);
            }
            else if (deviceHeardInfo == null)
            {
                Log.LogInformation(
                    "[Activation] Skipped setting HardwareRevision — deviceHeardInfo is null. Possible one-way device activation? DeviceClassType={DeviceClassType}",
                    deviceModelViewBase.DeviceClassType);
            }
            else
            {
                deviceModelViewBase.HardwareRevision = deviceHeardInfo.HardwareRevision;
                Log.LogInformation(
                    "[Activation] Set HardwareRevision={HardwareRevision} from DeviceHeardInfo for device DeviceClassType={DeviceClassType}. HeardInfo: SerialHex={SerialHex}, DeviceClass={DeviceClass}",
                    deviceHeardInfo.HardwareRevision,
                    deviceModelViewBase.DeviceClassType,
                    deviceHeardInfo.SerialNumberInHex,
                    deviceHeardInfo.DeviceClass);
            }
            UpdateDeviceStatusOnActivation(deviceModelView, serialNumber);
            WiggleNextDevice(deviceModelView);
            ActivateDevicesLogging.Instance.LogActivationActivity(deviceModelView.GetLinkAssignableObject());
        }

        /// <summary>
        /// Decides what follows a successful activation. On CCA links an activated repeater raises
        /// ActivatedRepeaterCount. If all devices are being sent, the next one is sent; otherwise
        /// ActivateAllDevices is started with the current proceed-anyway choice. For non-repeaters
        /// and non-CCA links, the next device is sent or the activation cycle ends.
        /// </summary>
        private void WiggleNextDevice(ILinkAssignableModelView deviceModelView)
        {
            if (IsCcaLink)
            {
                DeviceModelViewBase deviceModelViewBase = deviceModelView as DeviceModelViewBase;
                if (deviceModelViewBase != null && deviceModelViewBase.DeviceFamilyType == DeviceFamily.Repeater)
                {
                    ActivatedRepeaterCount++;
                    // The countdown restarts after a repeater activation only when proceeding
                    // anyway is currently allowed.
                    if (CanProceedAnyway)
                        CountDownTimer.Start();

                    if (isSendingAllDevicesForActivation)
                    {
                        SendNextDeviceForActivation();
                    }
                    else
                    {
                        // The proceed-anyway choice is captured before ActivateAllDevices runs, so
                        // that call sees the value that held at this repeater's activation.
                        doesUserWishToProceedAnyway = CanProceedAnyway;
                        ActivateAllDevices();
                    }
                }
                else
                {
                    if (isSendingAllDevicesForActivation)
                    {
                        SendNextDeviceForActivation();
                    }
                    else
                    {
                        IsCurrentlyInActivationCycle = false;
                    }
                }
            }
            else
            {
                if (isSendingAllDevicesForActivation)
                {
                    SendNextDeviceForActivation();
                }
                else
                {
                    IsCurrentlyInActivationCycle = false;
                }
            }
        }
        /// <summary>
        /// Updates selection after activation. In button-press mode, a match with the identified
        /// device resets the heard class and publishes a DeviceHeardEvent with no mode. In other
        /// modes it resets the heard class and publishes the status-changed event. Both paths then
        /// recompute the addressing mode and select the next unactivated device.
        /// </summary>
        private void UpdateDeviceStatusOnActivation(ILinkAssignableModelView deviceModelView, uint serialNumber)
        {
            if (IsInButtonPressActivationMode())
            {
                if (deviceIdentified != null && deviceIdentified.SerialNumberOfDevice == serialNumber)
                {
                    HeardDeviceClassType = DeviceClass.Unknown;
                    DeviceHeardEventArgs deviceHeardEventArgs = new DeviceHeardEventArgs(UIContext, data: null);
                    EventMessenger.PublishEvent<DeviceHeardEvent, DeviceHeardEventArgs>(deviceHeardEventArgs);
                }
                currentAddressingCommandMode = GetCurrentAddressingCommandMode();
                SelectNextUnactivatedDeviceInOrder(deviceModelView, isSendingAllDevicesForActivation, DeviceNodesOnAssignedLinkFiltered);
            }
            else
            {
                if (deviceIdentified != null && deviceIdentified.SerialNumberOfDevice == serialNumber)
                {
                    HeardDeviceClassType = DeviceClass.Unknown;
                }
                ActivationStatusChanged(deviceModelView, serialNumber);
                currentAddressingCommandMode = GetCurrentAddressingCommandMode();
                SelectNextUnactivatedDeviceInOrder(deviceModelView, isSendingAllDevicesForActivation, DeviceNodesOnAssignedLinkFiltered);
            }
        }

        /// <summary>
        /// Both overrides have empty bodies, so a command timeout or a processor that stops
        /// communicating causes no action from this class.
        /// </summary>
        protected override void HandleCommandTimeout()
        {
        }
        protected override void HandleProcessorNotCommunicating()
        {
        }
    }
}
