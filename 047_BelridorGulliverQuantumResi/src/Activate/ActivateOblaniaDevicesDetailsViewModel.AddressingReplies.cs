/*
 * Processes controller replies while devices on a link are addressed, checked for presence,
 * activated and deactivated, and keeps each device's status and the UI in step with them. Most
 * handlers take two paths: one when the selected link node is a PegasusLinkNodeModelView and one
 * for other links, which use the Cca presence check. Each handler reads STATUS_CODE, branches on
 * SUCCESS, TIMEOUT or ACTION_IS_COMPLETE, stops the pending timer and re-enables the UI. A
 * presence request records the device in deviceCommandSentForCca and starts a one-shot timer, and
 * the reply or the timeout then decides whether activation goes ahead. Activation results feed
 * ExitActivationIfFinalizeComplete, which ends the session once no device is still in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activation;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;
using CommandType = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;

namespace Belridor.Gulliver.QuantumResi.Activate;

public partial class ActivateOblaniaDevicesDetailsViewModel : ActivateDevicesDetailsBase
{
    /// <summary>
    /// Clears the last identified device, stops the timer and re-enables the UI before reading the
    /// status. A reply with no STATUS_CODE, or with an unlisted status, still gets this cleanup and
    /// nothing else. ACTION_IS_COMPLETE is shown as an addressing-mode error rather than as
    /// success.
    /// </summary>
    private void HandleExitAddressingModeCommandResponseForCca(IncomingCommandValue incomingCommand)
    {
        LastIdentifiedDevice = null;
        DisposeTimerAndStopWaitingForResponse();
        EnableUI();
        if(incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.STATUS_CODE))
        {
            switch (Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.STATUS_CODE)))
            {
                case (uint)CommandType.DeviceOrLinkCommandStatusCommand.Status.Success:
                    UpdateDisplayOnExitingAddressingModeForCca();
                    break;

                case (uint)CommandType.DeviceOrLinkCommandStatusCommand.Status.Timeout:
                    UpdateDisplayOnAddressingModeTimeout();
                    break;

                case (uint)CommandType.DeviceOrLinkCommandStatusCommand.Status.ACTION_IS_COMPLETE:
                    UpdateDisplayOnAddressingModeError();
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Runs the base cleanup, then disposes only the timer that belongs to the current link type:
    /// the link activation timer for Pegasus nodes, the presence-request timer otherwise. The other
    /// timer is left running. Setting the field to null makes repeated calls harmless through the
    /// null-conditional Dispose.
    /// </summary>
    protected override void DisposeTimerAndStopWaitingForResponse()
    {
        base.DisposeTimerAndStopWaitingForResponse();
        if (SelectedProcLinkNodeModelView is PegasusLinkNodeModelView)
        {
            linkActivationTimer?.Dispose();
            linkActivationTimer = null;
        }
        else
        {
            devicePresentRequestTimer?.Dispose();
            devicePresentRequestTimer = null;
        }
    }

    /// <summary>
    /// Devices left in Error are reset to None so a failed attempt does not stay marked after
    /// leaving addressing mode. The list may be null if ActivateAllDevices has not run yet.
    /// </summary>
    private void UpdateDisplayOnExitingAddressingModeForCca()
    {
        IsInAddressingMode = false;
        if (sortedListOnDeviceFamilyType is not null)
        {
            foreach (DeviceModelViewBase device in sortedListOnDeviceFamilyType)
            {
                if (device.DeviceStatus == DeviceActivationStates.Error)
                {
                    device.DeviceStatus = DeviceActivationStates.None;
                }
            }
        }

        // When the previous enter attempt failed because of the idle state, this exit is a step in
        // a retry. The flag is cleared and the enter command is sent again instead of publishing
        // the exit event. Clearing it first means the next exit publishes normally, unless the
        // flag is set again.
        if (!isEnterAddressinModeFailedDueToIdleState)
        {
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeExited);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }
        else
        {
            isEnterAddressinModeFailedDueToIdleState = false;
            SendEnterAddressingModeCommand();
        }
    }

    /// <summary>
    /// Unlike the Cca variant, this version always publishes AddressingModeExited and leaves device
    /// statuses alone. Clearing the retry flag drops any pending re-entry.
    /// </summary>
    private void UpdateDisplayOnExitingAddressingMode()
    {
        EnableUI();
        IsInAddressingMode = false;
        isEnterAddressinModeFailedDueToIdleState = false;
        UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeExited);
        EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
    }

    /// <summary>
    /// For non-Pegasus links, a SUCCESS reply whose flags equal SUBNET_DEFENSE_SUCCEEDED only
    /// stores the subnet address and RF channel on the link. The timer keeps running and the UI
    /// stays locked until a SUCCESS reply with other flags completes entry. Timeouts and
    /// ERROR_NO_LINK_CONNECTED show the timeout message and unlock the UI.
    /// </summary>
    private void HandleEnterAddressingModeCommandResponse(IncomingCommandValue incomingCommand)
    {
        if (SelectedProcLinkNodeModelView is not PegasusLinkNodeModelView)
        {
            if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.STATUS_CODE))
            {
                CommandType.DeviceOrLinkCommandStatusCommand.Status statusCode = (CommandType.DeviceOrLinkCommandStatusCommand.Status)Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.STATUS_CODE));
                string systemName = Convert.ToString(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.SYSTEM_NAME));
                switch (statusCode)
                {
                    case CommandType.DeviceOrLinkCommandStatusCommand.Status.Success:
                        if ((byte)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.COMPLETE_DESCRIPTION_FLAGS) == (byte)CommandType.CompleteDescriptions.SubnetDefenseSucceeded)
                        {
                            SelectedProcLinkNodeModelView.LinkAssignedTo.SubnetAddress = (ushort)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.COMPLETE_DESCRIPTION_PEGASUS_SUBNET_ADDRESS);
                            SelectedProcLinkNodeModelView.LinkAssignedTo.SystemRFChannel = (byte)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.COMPLETE_DESCRIPTION_SYSTEM_RF_CHANNEL);
                        }
                        else
                        {
                            DisposeTimerAndStopWaitingForResponse();
                            EnableUI();
                            UpdateDisplayOnEnteringAddressingModeForCca();
                        }

                        break;
                    case CommandType.DeviceOrLinkCommandStatusCommand.Status.Timeout:
                    case CommandType.DeviceOrLinkCommandStatusCommand.Status.ERROR_NO_LINK_CONNECTED:
                        UpdateDisplayOnAddressingModeTimeout();
                        DisposeTimerAndStopWaitingForResponse();
                        EnableUI();
                        break;
                    case CommandType.DeviceOrLinkCommandStatusCommand.Status.ACTION_IS_COMPLETE:
                        DisposeTimerAndStopWaitingForResponse();
                        // A flags value of 0x01 selects the isPegasusFailed form of the error
                        // message; any other value uses the plain form.
                        if ((byte)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.COMPLETE_DESCRIPTION_FLAGS) == 0x01)
                        {
                            UpdateDisplayOnAddressingModeError(systemName, exitAddressingMode: true);
                        }
                        else
                        {
                            UpdateDisplayOnAddressingModeError(systemName);
                        }

                        break;

                    default:
                        break;
                }
                // Runs after every reply that carries a status on this path, including the
                // intermediate subnet-defense reply and unlisted statuses.
                DisplayQ96InterfaceErrorsAfterEnteringActivation();
            }
        }
        else if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.STATUS_CODE))
        {
            CommandType.DeviceOrLinkCommandStatusCommand.Status statusCode = (CommandType.DeviceOrLinkCommandStatusCommand.Status)Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.STATUS_CODE));
            string systemName = Convert.ToString(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.SYSTEM_NAME));
            switch (statusCode)
            {
                case CommandType.DeviceOrLinkCommandStatusCommand.Status.Success:
                    var completeDescription = (CommandType.CompleteDescriptions)(byte)(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.COMPLETE_DESCRIPTION_FLAGS));
                    // The link assigned to the Pegasus node is expected to be a
                    // PegasusLinkModelView here. The null-forgiving operators below do not guard
                    // against it being something else.
                    var linkNode = SelectedProcPegasusLinkNodeModelView.LinkAssignedTo as PegasusLinkModelView;
                    if (completeDescription == CommandType.CompleteDescriptions.PEGASUS_SUBNET_DEFENSE_SUCCEEDED)
                    {
                        // The value of the COMPLETE_DESCRIPTION_PEGASUS_SUBNET_ADDRESS parameter
                        // is stored as the link's Channel, and no timer is stopped, so a later
                        // SUCCESS reply finishes entry.
                        linkNode!.Channel = (byte)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.COMPLETE_DESCRIPTION_PEGASUS_SUBNET_ADDRESS);
                        Log.LogInformation("{CompleteDescription} successfully updated for pegasus link {LinkName} of proc {ProcessorName}", completeDescription, linkNode!.Name, SelectedProcPegasusLinkNodeModelView.ControllingProcessor!.Name);
                    }
                    else
                    {
                        DisposeTimerAndStopWaitingForResponse();
                        EnableUI();
                        UpdateDisplayOnEnteringAddressingMode();
                        // A null Channel at this point means no subnet-defense reply was received
                        // earlier; this is only logged and entry still proceeds.
                        if (linkNode!.Channel == null)
                        {
                            Log.LogInformation("Addressing mode entered but PEGASUS_SUBNET_DEFENSE_SUCCEEDED not updated for {LinkName} of proc {ProcessorName}", linkNode!.Name, SelectedProcPegasusLinkNodeModelView.ControllingProcessor!.Name);
                        }
                    }
                    // Both SUCCESS sub-cases mark unactivated devices InProcess, including the
                    // intermediate reply that does not finish entry.
                    UpdateStatusOfUnActivatedDevices(DeviceActivationStates.InProcess);
                    break;

                case CommandType.DeviceOrLinkCommandStatusCommand.Status.Timeout:
                case CommandType.DeviceOrLinkCommandStatusCommand.Status.ERROR_NO_LINK_CONNECTED:
                    UpdateDisplayOnAddressingModeTimeout();
                    DisposeTimerAndStopWaitingForResponse();
                    EnableUI();
                    // Failed entry resets unactivated devices to NotStarted, which
                    // ExitActivationIfFinalizeComplete treats as not in progress.
                    UpdateStatusOfUnActivatedDevices(DeviceActivationStates.NotStarted);
                    break;

                case CommandType.DeviceOrLinkCommandStatusCommand.Status.ACTION_IS_COMPLETE:
                    DisposeTimerAndStopWaitingForResponse();
                    if ((byte)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.COMPLETE_DESCRIPTION_FLAGS) == 0x01)
                    {
                        UpdateDisplayOnAddressingModeError(systemName, exitAddressingMode: true);
                    }
                    else
                    {
                        UpdateDisplayOnAddressingModeError(systemName);
                    }
                    UpdateStatusOfUnActivatedDevices(DeviceActivationStates.NotStarted);
                    break;

                default:
                    break;
            }
        }

    }

    /// <summary>
    /// Yields null unless the selectedPegasusLinkNodeModelView field is set; callers rely on the
    /// null-conditional in UpdateStatusOfUnActivatedDevices. Devices with serial number 0 or
    /// already activated are excluded. The query is deferred, so each enumeration reflects the
    /// current IsActivated values.
    /// </summary>
    private IEnumerable<IActivatableObjectModelView> AvailableDevicesForActivation
    {
        get
        {
            IEnumerable<IActivatableObjectModelView> availableDevicesForActivation = null;
            if (selectedPegasusLinkNodeModelView != null)
            {
                availableDevicesForActivation = SelectedProcPegasusLinkNodeModelView.DeviceNodesOnAssignedLinkFiltered.Where((LinkNodeModelView device) => device.ActivatableParentModelView.SerialNumber != 0 && !device.ActivatableParentModelView.IsActivated).Select((LinkNodeModelView device) => device.ActivatableParentModelView);
            }
            return availableDevicesForActivation;
        }
    }

    private void UpdateStatusOfUnActivatedDevices(DeviceActivationStates status) => AvailableDevicesForActivation?.ForEach((IActivatableObjectModelView device) => device.DeviceStatus = status);

    /// <summary>
    /// Every reply with a status is logged. SUCCESS marks the device activated by serial number,
    /// and TIMEOUT or ACTION_IS_COMPLETE marks it as an activation error. The finish check then
    /// runs even for unlisted statuses, so a stray reply can still end the session if nothing is in
    /// progress.
    /// </summary>
    private void HandleDeviceAssignCommandResponse(IncomingCommandValue incomingCommand)
    {
        if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.STATUS_CODE))
        {
            CommandType.DeviceOrLinkCommandStatusCommand.Status status = (CommandType.DeviceOrLinkCommandStatusCommand.Status)Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.STATUS_CODE));
            uint serialNumber = Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DEVICE_SERIAL_NUMBER));
            Log.LogInformation("Activation status ({ActivationStatus}) received for device with serial number {SerialNumber}", status, serialNumber);
            switch (status)
            {
                case CommandType.DeviceOrLinkCommandStatusCommand.Status.Success:
                    UpdateDeviceStatusOnActivation(serialNumber);
                    break;
                case CommandType.DeviceOrLinkCommandStatusCommand.Status.Timeout:
                case CommandType.DeviceOrLinkCommandStatusCommand.Status.ACTION_IS_COMPLETE:
                    UpdateDeviceStatusOnErrorActivating(serialNumber);
                    break;
                default:
                    break;
            }
            ExitActivationIfFinalizeComplete();
        }
    }

    /// <summary>
    /// Only devices assigned to the processor are updated; failures pass isActivationSucceded as
    /// false. A serial number that matches no assigned device is logged and resets
    /// currentAddressingCommandMode to None, ending the current command mode.
    /// </summary>
    private void HandleDeviceDeactivateCommandResponse(IncomingCommandValue incomingCommand)
    {
        if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.STATUS_CODE))
        {
            CommandType.DeviceOrLinkCommandStatusCommand.Status statusCode = (CommandType.DeviceOrLinkCommandStatusCommand.Status)Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.STATUS_CODE));
            uint serialNumber = Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DEVICE_SERIAL_NUMBER));
            IActivatableObjectModelView? assignedDevice = GetAssignedDevicesWithSerialNumber(serialNumber);
            if (assignedDevice is not null)
            {
                switch (statusCode)
                {
                    case CommandType.DeviceOrLinkCommandStatusCommand.Status.Success:
                        UpdateDeviceStatusOnDeActivating(assignedDevice, deactivateDevice: true);
                        break;

                    case CommandType.DeviceOrLinkCommandStatusCommand.Status.Timeout:
                    case CommandType.DeviceOrLinkCommandStatusCommand.Status.ACTION_IS_COMPLETE:
                        UpdateDeviceStatusOnDeActivating(assignedDevice, deactivateDevice: false);
                        break;

                    default:
                        break;
                }
            }
            else
            {
                Log.LogInformation("Deactivate command received for serial number - {SerialNumber}, but it not assinged to proc", serialNumber);
                currentAddressingCommandMode = CurrentAddressingCommandMode.None;
            }
        }

    }

    /// <summary>
    /// Only devices with a non-zero serial number count. The session ends on timeout, or when every
    /// such device is NotStarted or DeviceActivationInterrupted. Example: statuses NotStarted,
    /// DeviceActivationInterrupted and InProcess make Any true, so nothing happens. The devices
    /// query is deferred, so the Count below is taken after ExitActivation runs.
    /// </summary>
    private void ExitActivationIfFinalizeComplete(bool isTimedOut = false)
    {
        if (SelectedProcPegasusLinkNodeModelView is not null)
        {
            IEnumerable<LinkNodeModelView> devices = SelectedProcPegasusLinkNodeModelView.DeviceNodesOnAssignedLinkFiltered.Where((LinkNodeModelView device) => device.ActivatableParentModelView.SerialNumber != 0);
            if (isTimedOut || !devices.Any((LinkNodeModelView device) => device.ActivatableParentModelView.DeviceStatus != DeviceActivationStates.NotStarted && device.ActivatableParentModelView.DeviceStatus != DeviceActivationStates.DeviceActivationInterrupted))
            {
                ExitActivation();

                // The all-activated message wins over the timeout message. For example, 4
                // activated devices on the link against 4 counted devices shows it even when
                // isTimedOut is true.
                if (SelectedProcPegasusLinkNodeModelView.LinkAssignedTo.NumberOfActivatedDevices == devices.Count())
                {
                    MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.LblAllDevicesActivatedMessage));
                }
                else if (isTimedOut)
                {
                    MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.LblTimedOutActivateDevicesAbortMessage, languageManager.GetString(I18NStringKey.LblProcess)));
                }
                else
                {
                    MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.LblNoStartedDevicesMessage, languageManager.GetString(I18NStringKey.LblProcess)));
                }
            }
        }
    }

    /// <summary>
    /// Returns false with no message when no Pegasus node is selected. Otherwise it compares the
    /// assigned link's NumberOfActivatedDevices with the count of devices that have a non-zero
    /// serial number. Example: 5 of 5 returns false and shows the all-activated message; 3 of 5
    /// returns true.
    /// </summary>
    private bool CheckAnyUnactivatedDeviceAvailable()
    {
        bool isUnactivatedDevicesAvailable = false;
        if (SelectedProcPegasusLinkNodeModelView is not null)
        {
            int deviceCount = SelectedProcPegasusLinkNodeModelView.DeviceNodesOnAssignedLinkFiltered.Where((LinkNodeModelView device) => device.ActivatableParentModelView.SerialNumber != 0).Count();
            isUnactivatedDevicesAvailable = (SelectedProcPegasusLinkNodeModelView.LinkAssignedTo.NumberOfActivatedDevices != deviceCount);
            if (!isUnactivatedDevicesAvailable)
            {
                MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.LblAllDevicesActivatedMessage));
            }
        }

        return isUnactivatedDevicesAvailable;
    }

    /// <summary>
    /// If the manager rejects the request, a communication error is shown and no state changes. On
    /// acceptance, the waiting flags are set, the device is marked InProcess and a timeout is
    /// armed. The device is remembered in deviceCommandSentForCca so the later response can be
    /// matched against it.
    /// </summary>
    protected override bool RequestDevicePresentCommand(DeviceModelViewBase deviceModelViewBase)
    {
        bool result = false;

        var serialNumber = deviceModelViewBase.SerialNumber;

        if (!CcaDeviceActivationManagerInstance.RequestDevicePresentStatus(SelectedProcLinkNodeModelView!, serialNumber, this))
        {
            ShowCommErrorMessageBox(deviceModelViewBase.Name);
        }
        else
        {
            IsWaitingForResponse = true;
            IsCurrentlyInActivationCycle = true;
            isWaitingForDeviceHeardEvent = true;
            deviceModelViewBase.DeviceStatus = DeviceActivationStates.InProcess;
            // A period of -1 makes the timer fire once. The serial number is boxed as its state
            // and cast back to uint in the callback. Disposing this timer through
            // DisposeTimerAndStopWaitingForResponse cancels the timeout.
            devicePresentRequestTimer = new Timer(HandleDevicePresentRequestTimeout, serialNumber, DevicePresentRequestTimeOutInMilliSeconds, -1);

            deviceCommandSentForCca = deviceModelViewBase;
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Picks the first device in the selected area that is not yet activated, or returns null if
    /// there is none. A DeviceModelView that does not implement IActivatableObjectModelView would
    /// make the cast throw.
    /// </summary>
    protected override LinkNodeModelView? GetFirstUnactivatedDevice()
    {
        return DeviceNodesOnAssignedLinkFiltered.FirstOrDefault(p => !((IActivatableObjectModelView)p.DeviceModelView).IsActivated && p.DeviceModelView.AreaModelView == SelectedArea);
    }

    /// <summary>
    /// Runs on a thread-pool thread when the presence request times out. Clearing deviceHeardInfo
    /// first makes the response handler take its error path. The remaining work is queued onto the
    /// UI dispatcher, and the object array argument is not used by the delegate.
    /// </summary>
    private void HandleDevicePresentRequestTimeout(object serialNumber)
    {
        deviceHeardInfo = null;
        Dispatcher.BeginInvoke(
            new DispatcherOperationCallback(delegate (object param)
            {
                QSAddressingCommunicationsManager.Instance.ReSetExpectancyParametersAsNeeded();
                HandleDevicePresentRequestResponse((uint)serialNumber);
                return null;
            }), DispatcherPriority.Normal, new object[] { new object(), });
    }

    /// <summary>
    /// Activation proceeds only when a device was heard, a request device is recorded, the heard
    /// class is supported or is a shade, and it equals the requested device's DeviceClassType. In
    /// that case the status is reset to None and the activate command is sent. The early return
    /// skips the error marking below.
    /// </summary>
    private void HandleDevicePresentRequestResponse(uint serialNumber)
    {
        isWaitingForDeviceHeardEvent = false;
        DisposeTimerAndStopWaitingForResponse();
        if (deviceHeardInfo != null)
        {
            DeviceModelViewBase deviceModelViewBase = deviceCommandSentForCca;
            if (deviceModelViewBase is not null && (deviceHeardInfo.IsDeviceClassSupported || deviceHeardInfo.IsHeardDeviceShade) && deviceHeardInfo.DeviceClass == deviceCommandSentForCca.DeviceClassType)
            {
                deviceModelViewBase.DeviceStatus = DeviceActivationStates.None;
                SendCommandToActivateDevice(deviceCommandSentForCca, serialNumber, false);
                return;
            }
        }
        UpdateDeviceStatusOnErrorActivating(deviceCommandSentForCca);

        ShowMessageIfDeviceNotSupported();
    }

    /// <summary>
    /// No dialog is shown when nothing was heard, as after a timeout, or when the heard class is
    /// unknown. Only a known class that is neither supported nor a shade shows the mismatch error
    /// and logs the heard info.
    /// </summary>
    void ShowMessageIfDeviceNotSupported()
    {
        if (deviceHeardInfo != null && !deviceHeardInfo.IsDeviceClassSupported && !deviceHeardInfo.IsHeardDeviceShade && !deviceHeardInfo.IsUnknownDeviceClass)
        {
            MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.NotifyIDDidNotMatch));
            Log.LogInformation("Device heard info not compatible: {DeviceHeardInfo}", deviceHeardInfo.ToString());
        }
    }

    /// <summary>
    /// The sorted list is built before the base call, so it is populated while base activation
    /// runs. UpdateDisplayOnExitingAddressingModeForCca reads it later. IsWORD devices and models
    /// that are not DeviceModelViewBase are dropped. OrderByDescending on the keypad test puts
    /// keypads first and, being stable, keeps the original order within each group. Example: Dimmer
    /// A, Keypad B, Dimmer C, Keypad D becomes B, D, A, C.
    /// </summary>
    protected override void ActivateAllDevices()
    {
        UpdateStatusOfDevices(DeviceNodesOnAssignedLinkFiltered);
        sortedListOnDeviceFamilyType = DeviceNodesOnAssignedLinkFiltered
        .Where(p => p.DeviceModelView is DeviceModelViewBase deviceModelView && !deviceModelView.IsWORD)
        .OrderByDescending(p => p.DeviceModelView is DeviceModelViewBase deviceModelView && deviceModelView.DeviceFamilyType == DeviceFamily.Keypad)
        .Select(p => p.DeviceModelView) 
        .OfType<DeviceModelViewBase>()    
        .ToList();

        base.ActivateAllDevices();
    }
}
