/*
 * Drives device activation on a controller link from the activation screen: it enters addressing
 * mode, listens for devices being heard or pressed, and updates each device's activation state
 * from the controller's responses. PegasusLinkNodeModelView links are driven through their
 * controlling processor with a command-received registration, while other links go through
 * CcaDeviceActivationManagerInstance with a processor-reconnect subscription. Results arrive
 * through LeapCommandReceived or UpdateDisplayOnDeviceIdentified, which build a DeviceHeardInfo
 * and route it to HandleDevicePresentRequestResponse when a device-present request is pending,
 * otherwise to HandleButtonPressResponse. Shared fields such as currentAddressingCommandMode,
 * deviceIdentified and deviceCommandSentForCca tie each response to its request, so they must be
 * set before a command goes out.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activation;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using BelridorServiceCoreLapCommands = Belridor.Services.Core.LAPFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using CommandType = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using static Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.ResponseForInterfaceCommand;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class ActivateOblaniaDevicesDetailsViewModel : ActivateDevicesDetailsBase, ILeapCommandReceiver
    {
        #region | Fields |

        /// <summary>
        /// Wait for the processor to confirm entering addressing mode: 30000 ms, that is 30
        /// seconds, armed on AddressingModeWaitTimer as a one-shot period.
        /// </summary>
        private readonly int EnterAddressingTimeOutInMilliSecond = 30000;
        /// <summary>
        /// Exit confirmation wait, 15000 ms or 15 seconds.
        /// </summary>
        private readonly int ExitAddressingTimeOutInMilliSecond = 15000;
        /// <summary>
        /// Deactivation wait, 105000 ms or 1 minute 45 seconds.
        /// </summary>
        private readonly int DeviceDeactivationTimeOutInMilliSecond = 105000;
        /// <summary>
        /// Whole-link activation wait, 2400000 ms or 40 minutes.
        /// </summary>
        private readonly int CompleteLinkActivationTimeOutInMilliSecond = 2400000;

        /// <summary>
        /// Resolved through the shared logging holder on every access rather than stored per
        /// instance.
        /// </summary>
        private static ILogger<ActivateOblaniaDevicesDetailsViewModel> Log => BelridorLogging<ActivateOblaniaDevicesDetailsViewModel>.Log;

        #endregion | Fields |

        #region | private Methods |

        /// <summary>
        /// Send EnterAddressingModeOnLink command to the processor.
        /// </summary>
        private void SendEnterAddressingModeCommand()
        {
            // Non-Pegasus links are handled by the CCA activation manager; Pegasus links take the
            // else branch and talk to the controlling processor directly.
            if (!(this.SelectedProcLinkNodeModelView is PegasusLinkNodeModelView))
            {
                // Ignores the request while an earlier command is still awaiting its answer, so
                // repeated clicks send only one enter command.
                if (!this.IsWaitingForResponse)
                {
                    this.IsWaitingForResponse = true;
                    // Set before sending so that LeapCommandReceived treats the coming
                    // EnterOrExitAddressingMode response as an entry even if the response flags
                    // alone do not say so.
                    this.currentAddressingCommandMode = CurrentAddressingCommandMode.EnteringAddressingMode;
                    try
                    {
                        //L-172428-To handle the processor reconnection event, detach the event registration if it is already attached.
                        this.CcaDeviceActivationManagerInstance.ProcessorReconnectEvent -= this.OnProcessorReconnection;
                        // Removing the handler first and then adding it keeps exactly one
                        // subscription, however many times addressing mode is entered.
                        this.CcaDeviceActivationManagerInstance.ProcessorReconnectEvent += this.OnProcessorReconnection;
                        // The timeout timer is not armed here; it is armed in
                        // OnEnterAddressingModeOnLink, passed as the callback. A false return
                        // means the command could not be sent, so the user is told and the screen
                        // leaves its waiting state.
                        if (!this.CcaDeviceActivationManagerInstance.EnterAddressingModeOnLink(this.SelectedProcLinkNodeModelView, this, OnEnterAddressingModeOnLink))
                        {
                            this.ShowCommErrorMessageBox(this.processorModelView.Name, null);
                            this.DisposeTimerAndStopWaitingForResponse();
                            this.UpdateOnAddressingModeError();
                        }
                    }
                    catch (ProcessorLeapVersionNotMatchException)
                    {
                        // Shown when the processor's version does not allow entering addressing
                        // mode; waiting is stopped so the next attempt is not blocked by the
                        // IsWaitingForResponse guard.
                        Singleton<UIFramework.WpfCore.Utils.ServiceLocator>.Instance.GetMessageDialogService().ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnableToEnterAddressingWhenThreadSafeVersionIsNotMatched, null), false, null);
                        this.DisposeTimerAndStopWaitingForResponse();
                        this.UpdateOnAddressingModeError();
                    }
                    catch (UninitializedLinkStatusResponseException exception)
                    {
                        // The exception's own message is shown as is, then the same cleanup as the
                        // version mismatch case runs.
                        Singleton<UIFramework.WpfCore.Utils.ServiceLocator>.Instance.GetMessageDialogService().ShowError(exception.Message, false, null);
                        this.DisposeTimerAndStopWaitingForResponse();
                        this.UpdateOnAddressingModeError();
                    }
                }
            }
            else if (this.SelectedProcPegasusLinkNodeModelView != null)
            {
                this.currentAddressingCommandMode = CurrentAddressingCommandMode.EnteringAddressingMode;
                // On this path the 30-second timer is armed before the command is sent, since no
                // callback is passed to the processor call.
                AddressingModeWaitTimer.Change(this.EnterAddressingTimeOutInMilliSecond, Timeout.Infinite);
                if (!this.SelectedProcPegasusLinkNodeModelView.ControllingProcessor.EnterAddressingModeOnLink(this.selectedPegasusLinkNodeModelView, this))
                {
                    this.ShowCommErrorMessageBox(this.SelectedProcPegasusLinkNodeModelView.ControllingProcessor.Name, null);
                    this.UpdateDisplayOnAddressingModeError();
                    // Publishing the response event lets listeners leave their waiting state even
                    // though no reply will arrive.
                    this.PublishCommandResponseEvent();
                }
            }
        }

        private void OnEnterAddressingModeOnLink()
        {
            // Restarts the one-shot timeout once the manager reports the enter command was issued;
            // Timeout.Infinite stops it from repeating.
            AddressingModeWaitTimer.Change(this.EnterAddressingTimeOutInMilliSecond, Timeout.Infinite);
        }

        /// <summary>
        /// Refreshes the display for the error and then publishes the command response, in that
        /// order, for the CCA path.
        /// </summary>
        private void UpdateOnAddressingModeError()
        {
            this.UpdateDisplayOnAddressingModeError();
            this.PublishCommandResponseEvent();
        }
        /// <summary>
        /// Gathers every reported interface error into one dialog instead of one dialog per
        /// interface, and does nothing when none were collected.
        /// </summary>
        private void DisplayQ96InterfaceErrorsAfterEnteringActivation()
        {
            if (ErrorCodeToInterfaceMap.Count == 0)
            {
                return;
            }

            string message = "";
            bool isFirstEntry = true;
            // Each error type becomes one paragraph separated by a blank line. Example:
            // BusDimmers_FirmwareMismatch with interfaces "A" and "B" plus SWITCH_NOT_ADDRESSABLE
            // with "C" gives the mismatch text filled with "A, B", then "\n\n", then the
            // not-addressable text filled with "C".
            foreach (ErrorResponseType errorType in ErrorCodeToInterfaceMap.Keys)
            {
                if (!isFirstEntry)
                {
                    message += "\n\n";
                }
                isFirstEntry = false;
                var interfaces = ErrorCodeToInterfaceMap[errorType];
                if (interfaces.Count == 1)
                {
                    // A single interface is passed as the format argument directly; several are
                    // joined with ", " first.
                    message += languageManager.GetString(GetQ96StringKeyForErrorCode(errorType), interfaces[0]);
                }
                else
                {
                    string interfaceList = string.Join(", ", interfaces);
                    message += languageManager.GetString(GetQ96StringKeyForErrorCode(errorType), interfaceList);
                }
            }

            MessageDialogService.ShowError(message);
            // Cleared after showing so the same errors are not reported again on the next entry
            // into activation.
            ErrorCodeToInterfaceMap.Clear();
        }

        private I18NStringKey GetQ96StringKeyForErrorCode(Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.ResponseForInterfaceCommand.ErrorResponseType errorType)
        {
            // Any error type not listed falls back to the unknown-interface text, so every error
            // still gets a message.
            return errorType switch
            {
                ErrorResponseType.BusDimmerNotABelridorPeripheral => I18NStringKey.Q96S_BusDimmerNotABelridorPeripheralError,
                ErrorResponseType.BusDimmers_UnsupportedCluster => I18NStringKey.Q96S_BusDimmerUnsupportedClusterError,
                ErrorResponseType.BusDimmers_FirmwareMismatch => I18NStringKey.Q96S_BusDimmerFW_MismatchError,
                ErrorResponseType.SWITCH_NOT_ADDRESSABLE => I18NStringKey.Q96S_SwitchLegWallStationNotAddressableError,
                ErrorResponseType.BusDimmer_GeneralFault => I18NStringKey.Q96S_BusDimmerGeneralFaultError,
                _ => I18NStringKey.Q96S_UnknownInterfaceError
            };
        }

        /// <summary>
        /// Runs when the addressing-mode wait expires; the UI is re-enabled first so the user can
        /// act whatever the link kind.
        /// </summary>
        private void UpdateDisplayOnAddressingModeTimeout()
        {
            this.EnableUI();

            if (!(this.SelectedProcLinkNodeModelView is PegasusLinkNodeModelView))
            {
                // if the machine was in button press mode or wiggle mode
                // set the currentAddressingMode to its correspong mode
                if (this.IsInButtonPressActivationMode())
                {
                    this.currentAddressingCommandMode = this.GetCurrentAddressingCommandMode();
                }

                this.IsInAddressingMode = false;
                IsCurrentlyInActivationCycle = false;
                // Clears interface errors so ones collected during the failed entry do not appear
                // on a later entry.
                this.ErrorCodeToInterfaceMap.Clear();

                // Other views learn that addressing mode has been left and can reset their own
                // state.
                var activationArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeExited);
                EventMessenger.PublishUICommunicationEvent(activationArgs);
            }
            else
            {
                this.IsInAddressingMode = false;
                if (this.SelectedProcPegasusLinkNodeModelView != null)
                {
                    // Stops receiving commands for this processor and link, since the link is no
                    // longer in addressing mode.
                    Singleton<AddressCommunicationsProcessorManager>.Instance.UnregisterForCommandReceivedEvent(this.SelectedProcPegasusLinkNodeModelView.ControllingProcessor.Processor, this.SelectedProcPegasusLinkNodeModelView.LinkNumber);
                }

                var activationArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeExited);
                EventMessenger.PublishUICommunicationEvent(activationArgs);
            }
        }

        /// <summary>
        /// When the model properties change by MDS or Tab Switch in UIProjectWizard
        /// </summary>
        /// <param name="args">args</param>
        private void OnTabChangeRequested(UICommunicationEventArgs args)
        {
            // The payload is expected as an object array whose second element is the tab being
            // switched to; anything shorter, or a cancelled switch, is ignored.
            object[] eventArgs = args.Data as object[];
            if (!args.Cancel && (eventArgs != null && eventArgs.Length > 1))
            {
                var selectedTab = eventArgs[1] as ApplicationMainTab;
                // Only switching to the Activate tab refreshes these bindings, because the
                // unassigned-device message and area may have changed while another tab was shown.
                if (selectedTab != null && selectedTab == ApplicationMainTab.Activate)
                {
                    this.RaisePropertyChangedEvent(nameof(this.ShowUnassignedDevicesMessage));
                    this.RaisePropertyChangedEvent(nameof(this.UnassignedDevicesMessage));
                    this.RaisePropertyChangedEvent(nameof(this.SelectedArea));
                }
            }
        }

        /// <summary>
        /// Handles a device-present reply: an empty list reports serial number 0 as a
        /// present-request response, otherwise only the first listed device is used.
        /// </summary>
        internal void UpdateDisplayOnDeviceIdentified(IncomingCommandValue incomingCommand)
        {
            List<Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DevicePresentCommand.DeviceDefinition> devicesPresentAtRequestedLinkNodeAddress = (List<Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DevicePresentCommand.DeviceDefinition>)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DevicesPresentList);
            if (devicesPresentAtRequestedLinkNodeAddress.Count == 0)
            {
                // Clearing the heard info keeps a device from an earlier reply from being reused.
                this.deviceHeardInfo = null;
                this.HandleDevicePresentRequestResponse(0);
                return;
            }

            // The currently selected device is remembered as the target that the heard device is
            // compared against later, for example in UpdateDeviceModelIfRequired.
            this.SelectedDeviceInDeviceHeardMode = this.SelectedDevice.DeviceModelView;

            // This can be populated irrespective of whether it is button press or wiggle as the indentified device is only one.
            this.deviceIdentified = devicesPresentAtRequestedLinkNodeAddress[0];
            uint serialNumberOfHeardDevice = deviceIdentified.SerialNumberOfDevice;
            byte linkAddressOfIdentifiedDevice = deviceIdentified.LinkAddress;
            var heardDeviceType = ModelInfoObjectBase.GetDeviceClassType(this.deviceIdentified.DeviceClass);
            // Looks up an already activated device with the same serial number, and checks whether
            // the heard device class suits the selection; both feed the DeviceHeardInfo.
            var deviceModelView = this.GetActivatedDeviceWithHeardSerialNumber(serialNumberOfHeardDevice);
            var isHeardDeviceTypeSupported = this.CheckIfCorrectDeviceTypeHeard(heardDeviceType);
            this.deviceHeardInfo = new DeviceHeardInfo(serialNumberOfHeardDevice, this.deviceIdentified.DeviceClass, deviceModelView, isHeardDeviceTypeSupported);

            // A pending device-present request takes priority, so the reply answers that request
            // instead of being treated as a button press.
            if (this.isWaitingForDeviceHeardEvent)
            {
                this.HandleDevicePresentRequestResponse(serialNumberOfHeardDevice);
                return;
            }

            // The real link address from the reply is passed on, unlike the CCA path, which passes
            // 255.
            this.HandleButtonPressResponse(deviceModelView, linkAddressOfIdentifiedDevice);
        }

        /// <summary>
        /// LEAP counterpart of UpdateDisplayOnDeviceIdentified, building the same DeviceHeardInfo
        /// from a DeviceHeard body.
        /// </summary>
        private void DeviceHeardReceived(DeviceHeard deviceHeard)
        {
            this.SelectedDeviceInDeviceHeardMode = this.SelectedDevice.DeviceModelView;

            // This can be populated irrespective of whether it is button press or wiggle as the indentified device is only one.
            DeviceClass heardDeviceType = string.IsNullOrWhiteSpace(deviceHeard.DeviceClass?.HexadecimalEncoding) ? DeviceClass.None : DeviceClassUtility.GetMaskedDeviceClassType(deviceHeard.DeviceClass?.HexadecimalEncoding);
            // The device class arrives as hexadecimal text and is parsed with base 16 into the
            // numeric class stored with the serial number.
            this.deviceIdentified = new Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.DevicePresentCommand.DeviceDefinition(deviceHeard.SerialNumber, System.Convert.ToUInt32(deviceHeard.DeviceClass?.HexadecimalEncoding, 16));
            uint serialNumberOfHeardDevice = deviceIdentified.SerialNumberOfDevice;
            var deviceModelView = this.GetActivatedDeviceWithHeardSerialNumber(serialNumberOfHeardDevice);
            var isHeardDeviceTypeSupported = this.CheckIfCorrectDeviceTypeHeard(heardDeviceType);

            this.deviceHeardInfo = new DeviceHeardInfo(serialNumberOfHeardDevice, this.deviceIdentified.DeviceClass, deviceModelView, isHeardDeviceTypeSupported);

            //Send response to deviceHeard command.
            if (this.isWaitingForDeviceHeardEvent)
            {
                this.HandleDevicePresentRequestResponse(serialNumberOfHeardDevice);
            }
            else
            {
                // 255 is passed as the link address because the heard message carries none, and
                // HandleButtonPressResponse checks for 255 to decide whether to deactivate a
                // matched device.
                this.HandleButtonPressResponse(deviceModelView, 255);
            }
            // In PC-driven activation the heard event is also forwarded to other views.
            if (this.SelectedActivationMode == ActivationMode.UsingPC)
            {
                this.SendCommandToOtherViews(deviceHeard);
            }
        }

        private void SendCommandToOtherViews(DeviceHeard deviceHeard)
        {
            var deviceHeardArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevicesDetailsView, QuantumResiUICommunicationType.ActivationEvents, deviceHeard);
            EventMessenger.PublishUICommunicationEvent(deviceHeardArgs);
        }

        /// <summary>
        /// Records what was heard, marks every device on the filtered link as able to respond to
        /// activation or deactivation, then publishes the heard event.
        /// </summary>
        private void HandleButtonPressResponse(DeviceModelViewBase deviceModelViewBase, byte linkAddress)
        {
            //Store the device that has been heard
            this.HeardAndAlreadyActivatedDevice = deviceModelViewBase;
            this.HeardDeviceClassType = this.deviceHeardInfo.DeviceClass;
            this.SelectedDeviceInDeviceHeardMode = this.SelectedDevice.DeviceModelView;

            foreach (LinkNodeModelView linkNodeModelView in this.SelectedProcLinkNodeModelView.DeviceNodesOnAssignedLinkFiltered)
            {
                if (linkNodeModelView.DeviceModelView is DeviceModelViewBase device)
                {
                    device.ShouldDeviceRespondToActivationOrDeactivation = true;
                }
            }

            // Example: a press heard over LEAP, so 255, whose serial matches a device here that is
            // not activated: the match is dropped, the device is marked not activated, and if it is
            // a repeater the activated repeater count goes down by one.
            if (linkAddress == 255 && this.HeardAndAlreadyActivatedDevice != null && !deviceModelViewBase.IsActivated)
            {
                //if heard device is already activated, but it is not assigned to link, then store serial number it in the variable.
                this.HeardAndAlreadyActivatedDevice = null;
                deviceModelViewBase.DeviceStatus = DeviceActivationStates.NotActivated;
                deviceModelViewBase.DeactivateDevice();

                if(deviceModelViewBase.DeviceFamilyType == DeviceFamily.Repeater)
                {
                    ActivatedRepeaterCount--;
                }
            }

            var deviceHeardArgs = new DeviceHeardEventArgs(this.UIContext, this.deviceHeardInfo);
            // Published after any deactivation above so listeners see the updated device state.
            this.EventMessenger.PublishEvent<DeviceHeardEvent, DeviceHeardEventArgs>(deviceHeardArgs);

            this.ShowMessageIfDeviceNotSupported();
            // Runs last so the model-correction dialog appears only after the heard event has been
            // handled.
            this.UpdateDeviceModelIfRequired(deviceHeardInfo);
        }

        private void UpdateDeviceModelIfRequired(DeviceHeardInfo deviceHeard)
        {
            // Acts only when the heard device is the wrong family for a non-activated selected
            // device and both the heard class and the selected device are dimmers passing
            // IsMaestroDimmer.
            if (deviceHeard != null && !deviceHeard.IsCorrectDeviceFamilyHeard && !((IActivatableObjectModelView)SelectedDeviceInDeviceHeardMode).IsActivated && deviceHeard.DeviceClass.IsMaestroDimmer())
            {
                if (this.SelectedDeviceInDeviceHeardMode is DeviceModelViewBase deviceModelView && deviceModelView.DeviceClassType.IsMaestroDimmer())
                {
                    // Read before the model info is changed, so the power booster reapplied below
                    // is the one the device had before the change.
                    ModelInfo powerBoosterModelInfo = deviceModelView.SwitchLegControllerModelViewCollection.First().PowerBoosterModelInfo;
                    // Finds the compatible model info, obsolete ones included, whose device class
                    // equals the heard class; if none exists or the device refuses the change,
                    // nothing is offered.
                    ModelInfo deviceClassModelinfo = deviceModelView.CompatibleModelInfosWithObsolete.FirstOrDefault(m => m.GetDeviceClass() == deviceHeard.DeviceClass);

                    if (deviceClassModelinfo != null && this.SelectedDeviceInDeviceHeardMode is ControlStationDeviceModelView controlStationDevice && controlStationDevice.CanChangeModelInfo(deviceClassModelinfo))
                    {
                        // The right-hand button is the change-to-correct-model choice; Cancel
                        // leaves the device untouched.
                        if (this.MessageDialogService.ShowDualStateMessageBox(languageManager.GetString(I18NStringKey.AU_DimmerNotActivated), languageManager.GetString(I18NStringKey.Cancel), languageManager.GetString(I18NStringKey.IncorrectModelInfoAssigned), languageManager.GetString(I18NStringKey.ChangeToCorrectModelInfo), CustomDialogIcons.Warning) == DualStateDialogResult.Button2)
                        {
                            // Clearing IsAuto before changing the model info records the new model
                            // as a manual choice.
                            controlStationDevice.IsAuto = false;
                            controlStationDevice.ChangeModelInfo(deviceClassModelinfo);

                            if (powerBoosterModelInfo != null)
                            {
                                // The load interface of the first switch leg's output is rebuilt
                                // against the new model so the power booster stays attached.
                                controlStationDevice.UpdateLoadInterfaceForDevice(controlStationDevice.SwitchLegControllerModelViewCollection.First().OutputNumber, deviceClassModelinfo, powerBoosterModelInfo, controlStationDevice.SwitchLegControllerModelViewCollection.First().PowerBoosterChainCount);
                            }
                            // Once the model matches the hardware, activation of the device is
                            // started.
                            this.ActivateDeactivateDevice(deviceModelView);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for LEAP responses. With the new CCA/CCX screen disabled, or on a Pegasus
        /// link, only a pending communicator deactivation is handled and everything else is
        /// dropped.
        /// </summary>
        public void LeapCommandReceived(LeapCommandResponse response)
        {
            if (!this.IsNewCcaCcxDeviceActivationScreenEnabled || this.SelectedProcLinkNodeModelView is PegasusLinkNodeModelView)
            {
                if (this.currentAddressingCommandMode == CurrentAddressingCommandMode.UnassignNTDeviceQSCommand)
                {
                    // Serial number 0 means no device was targeted, and it is only logged.
                    uint commandSerialNumber = (this.deviceCommandSentFor != null) ? this.deviceCommandSentFor.SerialNumber : 0;
                    if (commandSerialNumber != 0)
                    {
                        IActivatableObjectModelView deviceModelView = this.GetAssignedDevicesWithSerialNumber(commandSerialNumber);
                        if(deviceModelView != null)
                        {
                            this.UpdateDeviceStatusOnDeActivating(deviceModelView, true);
                        }
                        else
                        {
                            Log.LogInformation("Deactivate command received for serial number - {SerialNumber}, but it not assinged to proc", commandSerialNumber);
                            // The device is not assigned to this processor, so the mode is set to
                            // exited and later responses are not read as part of the deactivation.
                            this.currentAddressingCommandMode = CurrentAddressingCommandMode.ExitingAddressingMode;
                        }
                    }
                    else
                    {
                        Log.LogInformation("Invalid device serial number: {SerialNumber}", commandSerialNumber);
                    }
                }
                return;
            }

            switch (response.ResponseType)
            {
                case LeapResponseType.EnterOrExitAddressingMode:
                    if (response.To<EnterOrExitAddressingModeResponse>() is EnterOrExitAddressingModeResponse enterOrExitAddressingModeResponse)
                    {
                        // Either the response flags or the mode recorded when the command was sent
                        // is enough to decide whether addressing mode was entered or left.
                        if (enterOrExitAddressingModeResponse.IsEnterAddressingMode || this.currentAddressingCommandMode == CurrentAddressingCommandMode.EnteringAddressingMode)
                        {
                            this.DisposeTimerAndEnableUI();
                            UpdateDisplayOnEnteringAddressingModeForCca();
                        }
                        else if (enterOrExitAddressingModeResponse.IsExitedAddressingMode || this.currentAddressingCommandMode == CurrentAddressingCommandMode.ExitingAddressingMode)
                        {
                            // Forgetting the last identified device on exit keeps it from being
                            // carried into the next session.
                            this.LastIdentifiedDevice = null;
                            this.DisposeTimerAndEnableUI();
                            UpdateDisplayOnExitingAddressingModeForCca();
                        }
                    }
                    break;
                case LeapResponseType.ExceptionResponse:
                    Belridor.Services.Core.LAPFramework.RequestResponseParameters.ExceptionResponse exceptionResponse = response.To<Belridor.Services.Core.LAPFramework.RequestResponseParameters.ExceptionResponse>();
                    // Any exception ends the wait first, then is reported according to the command
                    // that was outstanding.
                    this.DisposeTimerAndStopWaitingForResponse();
                    if (currentAddressingCommandMode == CurrentAddressingCommandMode.SendingQSAssignCommandMode)
                    {
                        HandleAddressDeviceCommandException(exceptionResponse, this.deviceCommandSentForCca?.FullPathWithoutAreaWithAngleSeparator);
                    }
                    else if (currentAddressingCommandMode == CurrentAddressingCommandMode.SendingQSUnAssignCommandMode)
                    {
                        HandleUnaddressDeviceCommandException(exceptionResponse, this.deviceCommandSentForCca?.FullPathWithoutAreaWithAngleSeparator);
                    }
                    else
                    {
                        this.HandleAddressingModeCommandException(exceptionResponse);
                    }
                    // The device the command was for is marked as failed: a failed unaddress
                    // becomes a deactivation error, any other a failed activation.
                    if (this.deviceCommandSentForCca != null)
                    {
                        if (this.currentAddressingCommandMode == CurrentAddressingCommandMode.SendingQSUnAssignCommandMode)
                        {
                            this.UpdateDeviceStatusOnErrorDeActivating(this.deviceCommandSentForCca);
                        }
                        else
                        {
                            this.UpdateDeviceStatusOnErrorActivating(this.deviceCommandSentForCca);
                        }
                    }
                    break;
                case LeapResponseType.DeviceHeard:
                    var deviceHeardResponse = response.To<DeviceHeardResponse>();
                    DeviceHeard deviceHeard = deviceHeardResponse?.Body?.DeviceStatus?.DeviceHeard;
                    if (deviceHeard != null && !string.IsNullOrEmpty(deviceHeard.DiscoveryMechanism))
                    {
                        // A user-initiated channel change only raises the popup and is not treated
                        // as a heard device.
                        if (deviceHeard.DiscoveryMechanism.Equals("UserInitiatedChannelChange"))
                        {
                            ShowChannelChangePopupOnResponseReceived(deviceHeard);
                            break;
                        }
                        else if (this.isWaitingForDeviceHeardEvent || this.DeviceHeardButtonPress(deviceHeard.DiscoveryMechanism) || this.DeviceHeardUsingPCFlashOrWiggle(deviceHeard.DiscoveryMechanism))
                        {
                            DeviceHeardReceived(deviceHeard);
                        }
                    }
                    break;
                // Any other response type is taken as success of the outstanding address or
                // unaddress command.
                default:
                    DisposeTimerAndStopWaitingForResponse();
                    if (currentAddressingCommandMode == CurrentAddressingCommandMode.SendingQSAssignCommandMode)
                    {
                        // The serial of a heard device, if any, is preferred over the one stored
                        // on the targeted device.
                        uint serialNumber = (this.deviceIdentified != null) ? this.deviceIdentified.SerialNumberOfDevice : this.deviceCommandSentForCca.SerialNumber;
                        if (serialNumber != 0)
                        {
                            this.UpdateDeviceStatusOnActivationOverLeap(this.deviceCommandSentForCca, serialNumber);
                        }
                        else
                        {
                            Log.LogError("SerialNumber: {SerialNumber} is not valid for device activation", serialNumber);
                        }
                    }
                    else if (currentAddressingCommandMode == CurrentAddressingCommandMode.SendingQSUnAssignCommandMode)
                    {
                        // Unaddress success always uses the targeted device's own serial number.
                        this.UpdateDeviceStatusOnDeActivation(this.deviceCommandSentForCca, this.deviceCommandSentForCca.SerialNumber);
                    }
                    break;
            }
        }

        private bool DeviceHeardUsingPCFlashOrWiggle(string discoveryMechanism)
        {
            // PC-driven activation accepts only devices found by unassociated device discovery.
            return this.SelectedActivationMode == ActivationMode.UsingPC 
                && discoveryMechanism.Equals("UnassociatedDeviceDiscovery");
        }
        private bool DeviceHeardButtonPress(string discoveryMechanism)
        {
            // Button-press activation accepts only devices reported through user interaction.
            return this.SelectedActivationMode == ActivationMode.PressingDeviceButtons
                && discoveryMechanism.Equals("UserInteraction");
        }

        /// <summary>
        /// Publish event to notify device switching status.
        /// </summary>
        /// <param name="deviceHeard">Device heard value.</param>
        private void ShowChannelChangePopupOnResponseReceived(BelridorServiceCoreLapCommands.DeviceHeard deviceHeard)
        {
            // Only the serial number is sent; the view that receives it shows the channel-change
            // popup.
            var deviceChannelChangeArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevicesDetailsView, QuantumResiUICommunicationType.ActivationEvents, deviceHeard.SerialNumber);
            EventMessenger.PublishUICommunicationEvent(deviceChannelChangeArgs);
        }

        #region | Event Handlers |
        /// <summary>
        /// Disposes current timer being used and enables the UI again
        /// </summary>
        private void DisposeTimerAndEnableUI()
        {
            // Stops the timer and the waiting flag before enabling the UI, so a late timeout
            // cannot disable it again.
            DisposeTimerAndStopWaitingForResponse();
            EnableUI();
        }
        /// <summary>
        /// Method to Update device status on device activation command.
        /// </summary>
        /// <param name="deviceModelView">DeviceModelViewBase.</param>
        /// <param name="serialNumber">Serial number of the device.</param>
        private void UpdateDeviceStatusOnActivationOverLeap(ILinkAssignableModelView deviceModelView, uint serialNumber)
        {
            // Hardware revision and serial number are stored before the status is updated.
            this.UpdateDeviceHardwareRevision(deviceModelView);
            this.UpdateDeviceSerialNumberOnActivation(deviceModelView, serialNumber);
            this.UpdateDeviceStatusOnActivation(deviceModelView, serialNumber);

            // After one device succeeds, the next device is wiggled so activation can go on
            // without further input.
            this.WiggleNextDevice(deviceModelView);

            // Only a device that ends up Activated triggers a refresh of the selected
            // link's binding.
            if (deviceModelView.DeviceStatus == DeviceActivationStates.Activated)
            {
                this.RaisePropertySelectedProcLinkNodeModelView();
            }

            // Every successful activation is written to the activation log, whatever its final
            // status.
            ActivateDevicesLogging.Instance.LogActivationActivity(deviceModelView.GetLinkAssignableObject());
        }
        #endregion | Event Handlers |
        #endregion | private Methods |

        #region | Public Methods |

        /// <summary>
        /// Releases link registrations and handlers; the Pegasus registration is removed first, and
        /// only when a controlling processor exists.
        /// </summary>
        protected override void OnDispose()
        {
            // Unregister AddressCommunicationsProcController
            if (this.SelectedProcPegasusLinkNodeModelView != null && this.SelectedProcPegasusLinkNodeModelView.ControllingProcessor != null)
            {
                Singleton<AddressCommunicationsProcessorManager>.Instance.UnregisterForCommandReceivedEvent(this.SelectedProcPegasusLinkNodeModelView.ControllingProcessor.Processor, this.SelectedProcPegasusLinkNodeModelView.LinkNumber);
            }

            base.OnDispose();
            if (!(this.SelectedProcLinkNodeModelView is PegasusLinkNodeModelView))
            {
                // Non-Pegasus cleanup resets the addressing manager's expectancy parameters and
                // detaches the reconnect handler added when addressing mode was entered.
                Gulliver.DomainObjects.RuntimeDomainObjects.QSAddressingCommunicationsManager.Instance.ReSetExpectancyParametersAsNeeded();

                if (this.ccaDeviceActivationManager != null)
                {
                    this.CcaDeviceActivationManagerInstance.ProcessorReconnectEvent -= this.OnProcessorReconnection;
                    this.ccaDeviceActivationManager.DisposeHandlers();
                    // The manager is set to null after its handlers are disposed, so it is not
                    // used again by this view model.
                    this.ccaDeviceActivationManager = null;
                }

                // The countdown timer is stopped last, after the handlers that could react to it
                // are gone.
                this.CountDownTimer.Stop();
            }
        }
        #endregion | Public Methods |
    }
}
