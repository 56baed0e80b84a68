/*
 * Runs the command side of a device activation screen. It sends activate, deactivate, unassign and
 * set-level commands to devices on the selected processor link, and it settles the screen when
 * each command succeeds, fails or times out. Most flows take one of two paths: one for
 * PegasusLinkNodeModelView links, and one for all other links, which goes through
 * CcaDeviceActivationManagerInstance. Before arming the one-shot AddressingModeWaitTimer, each
 * sending method stores its target device in deviceCommandSentFor or deviceCommandSentForCca and
 * sets currentAddressingCommandMode. AddressingModeTimeOutHandler later reads those fields to
 * choose which failure update to run, marshalling that work onto the Dispatcher.
 */
using Autofac;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activation;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;
using Belridor.Gulliver.Quote.Common;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// This class is used to handle the oblania device Activate module for HPT.
    /// It manages the following flows:
    ///  1. Scan and display connected oblania devices.
    ///  2. Allows to assign zones to the connected devices.
    ///  3. Activate, Deactivate and Unassign the devices.
    /// </summary>
    public partial class ActivateOblaniaDevicesDetailsViewModel : ActivateDevicesDetailsBase, ICommandReceiver
    {
        #region Command and their implementation details

        /// <summary>
        /// Leaves link activation. Pegasus links only send the exit command. For other links, the
        /// button-press wait timer is stopped and detached first, so its Elapsed handler cannot run
        /// after exit, and then the CCA exit command is sent. Any exception is logged and
        /// swallowed, so this method never throws to its caller.
        /// </summary>
        protected override void ExitActivation()
        {
            try
            {
                if (SelectedProcLinkNodeModelView is PegasusLinkNodeModelView)
                {
                    SendExitLinkActivationCommand();
                }
                else
                {
                    // The timer is nulled after its handler is removed, so a second exit call
                    // skips this block.
                    if (rfDeviceButtonPressCommandWaitTimer != null)
                    {
                        rfDeviceButtonPressCommandWaitTimer.Stop();
                        rfDeviceButtonPressCommandWaitTimer.Elapsed -= rfDeviceButtonPressCommandWaitTimer_Elapsed;
                        rfDeviceButtonPressCommandWaitTimer = null;
                    }

                    SendExitLinkActivationCommandForCca();
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error occurred while exiting activation");
            }
        }

        /// <summary>
        /// Sets the level of the specified device to 100%.
        /// </summary>
        /// <param name="linkNodeModelView">The link node containing the device.</param>
        private void SetDeviceLevel100Percent(PegasusLinkNodeModelView linkNodeModelView)
        {
            // Passes 100 to SetLevelForDevice, which asks the controlling processor to drive the
            // device to full.
            SetLevelForDevice(linkNodeModelView, 100);
        }

        /// <summary>
        /// Sets the level for device.
        /// </summary>
        /// <param name="linkNodeModelView">The link node model view.</param>
        /// <param name="level">The level.</param>
        private void SetLevelForDevice(PegasusLinkNodeModelView linkNodeModelView, double level)
        {
            // This is the link node that owns the node's assigned link. The null-conditionals turn
            // a missing device node or a missing link assignment into null, so both fall into the
            // logging branch instead of throwing.
            var processorLink = linkNodeModelView?.LinkAssignedTo?.OwnerLinkNode;
            // If another command is pending on the same processor and link number, this also takes
            // the else branch, so the level is not sent and only a log line is written.
            if (processorLink != null && !IsAnyOtherCommandInProgress(processorLink))
            {
                var oblaniaDeviceModelView = linkNodeModelView.ActivatableParentModelView as DomainObjectModelViewBase;
                // Only a parent that is a DomainObjectModelViewBase is sent. For any other parent
                // nothing is sent and no error is shown. A false result from GoToLevel shows the
                // communication error box with the device name and no status code.
                if (oblaniaDeviceModelView != null && !processorLink.ControllingProcessor.GoToLevel(oblaniaDeviceModelView, processorLink.LinkNumber, level))
                {
                    ShowCommErrorMessageBox(oblaniaDeviceModelView.Name, null);
                }
            }
            else
            {
                Log.LogInformation("Processor link is null for device {DeviceName}, serial number {SerialNumber}", linkNodeModelView?.DeviceModelView?.DeviceName, linkNodeModelView?.DeviceModelView?.SerialNumber);
            }
        }

        /// <summary>
        /// Determines whether the unassign device command can be executed.
        /// </summary>
        /// <param name="obj">The parameter.</param>
        private bool CanUnassignDevice(object obj)
        {
            // The new-screen flag decides whether SelectedDevice or SelectedPegasusDevice is read.
            // In either case unassign is enabled only for an activated device.
            if (IsNewCcaCcxDeviceActivationScreenEnabled)
            {
                return SelectedDevice != null && SelectedDevice.ActivatableParentModelView.IsActivated;
            }
            return SelectedPegasusDevice != null && SelectedPegasusDevice.ActivatableParentModelView.IsActivated;
        }

        /// <summary>
        /// Determines whether the device level can be changed.
        /// </summary>
        /// <param name="obj">The parameter.</param>
        private bool CanChangeDeviceLevel(object obj)
        {
            // On the new screen, a level change also requires that the selected device is not on a
            // CCA link connection. Smart lamps then always qualify. Any other device needs at
            // least one assigned non-shade zone, so an activated device whose only zone is a shade
            // gives false.
            if (IsNewCcaCcxDeviceActivationScreenEnabled)
            {
                if (SelectedDevice != null && SelectedDevice.ActivatableParentModelView.IsActivated && !SelectedDevice.LinkType.IsCcaLinkConnection())
                {
                    if (!(SelectedDevice.ActivatableParentModelView is SmartLampModelView))
                    {
                        return SelectedDevice.ActivatableParentModelView.ActivatableDevice is DomainDeviceBase device && device.GetAssignedNonShadeZones().Any();
                    }
                    return true;
                }

                return false;
            }


            // The older screen applies the same lamp and zone rules to SelectedPegasusDevice, but
            // it does not check the link type.
            if (SelectedPegasusDevice != null && SelectedPegasusDevice.ActivatableParentModelView.IsActivated)
            {
                if (!(SelectedPegasusDevice.ActivatableParentModelView is SmartLampModelView))
                {
                    return SelectedPegasusDevice.ActivatableParentModelView.ActivatableDevice is DomainDeviceBase device && device.GetAssignedNonShadeZones().Any();
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unassigns the device.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        private void UnassignDevice(object parameters)
        {
            // The user must choose Continue. Cancel leaves the device and its status unchanged.
            if (MessageDialogService.ShowContinueCancel(
                   languageManager.GetString(I18NStringKey.ContinueDevicePair), languageManager.GetString(I18NStringKey.ContinueToDeactivateMsg),
                    dialogIcon: CustomDialogIcons.Question) == CustomDialogResults.Continue)
            {
                // Passes isForcedDeactivation as true, so the record is deactivated without a
                // deactivation timestamp and no command is sent to the device.
                Deactivate((IsNewCcaCcxDeviceActivationScreenEnabled ? SelectedDevice : SelectedPegasusDevice).ActivatableParentModelView, true);
            }
        }

        /// <summary>
        /// Sets the device level0 percent.
        /// </summary>
        /// <param name="linkNodeModelView">The link node model view.</param>
        private void SetDeviceLevel0Percent(PegasusLinkNodeModelView linkNodeModelView)
        {
            // Passes 0 to SetLevelForDevice to turn the device off, under the same busy-link and
            // error rules as the 100% path.
            SetLevelForDevice(linkNodeModelView, 0);
        }

        /// <summary>
        /// Determines whether [is any other command in progress] by [the specified link].
        /// </summary>
        /// <param name="processorLink">The link.</param>
        /// <returns><c>true</c> if [is any other command in progress] by [the specified link]; otherwise, <c>false</c>.</returns>
        private bool IsAnyOtherCommandInProgress(LinkNodeModelView processorLink)
        {
            // The shared communications manager tracks pending commands per processor and link
            // number, so this check covers commands sent by any screen through that manager.
            return Singleton<AddressCommunicationsProcessorManager>.Instance.
                IsAnyOtherCommandInProgress(processorLink.ControllingProcessor.Processor, processorLink.LinkNumber);
        }

        /// <summary>
        /// Sends the command to activate.
        /// </summary>
        /// <param name="addressableEntity">The addressable entity.</param>
        /// <param name="serialNumber">The serial number.</param>
        protected override void SendCommandToActivate(object addressableEntity, uint serialNumber)
        {
            // The cast throws InvalidCastException if the entity is not a DeviceModelViewBase.
            var deviceModelView = (DeviceModelViewBase)addressableEntity; 
            
            // The bus address is always 0 in this method. The interface address stays 0 unless the
            // link node responsible for the assignment has an interface number.
            byte busAddressForWiredDimmer = 0;
            byte interfaceAddressForWiredDimmer = 0;

            if (deviceModelView.LinkNodeResponsibleForLinkAssignment.InterfaceNumber != null)
            {
                interfaceAddressForWiredDimmer = (byte)deviceModelView.LinkNodeResponsibleForLinkAssignment.InterfaceNumber;
            }

            // The cycle, waiting and mode fields are set before anything is sent. A timeout can
            // then find SendingQSAssignCommandMode and the target in deviceCommandSentForCca, and
            // mark that device as failed.
            this.IsCurrentlyInActivationCycle = true;

            this.IsWaitingForResponse = true;
            deviceModelView.DeviceStatus = DeviceActivationStates.Activating;
            this.currentAddressingCommandMode = CurrentAddressingCommandMode.SendingQSAssignCommandMode;
            // Blocks the calling thread for the configured delay between commands before the timer
            // is armed.
            System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
            // A period of Timeout.Infinite makes the timer fire once,
            // ExitAddressingTimeOutInMilliSecond after this call, unless it is changed or disposed
            // first.
            this.AddressingModeWaitTimer.Change(this.ExitAddressingTimeOutInMilliSecond, Timeout.Infinite);
            this.deviceCommandSentForCca = deviceModelView;


                // The device class is sent as hexadecimal. It comes from the identified device
                // when deviceIdentified is set, otherwise from the DeviceClassType enum value of
                // the model view.
                string hexadecimalEncoding = deviceIdentified != null ? deviceIdentified.DeviceClass.ToString("X")
                                                                      : Enum.Format(typeof(DeviceClass), deviceModelView.DeviceClassType, "x");

                // The activation call is queued on the Dispatcher, so this method returns before
                // any response. Failures are handled inside the queued action.
                base.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    DeviceResponseInfo deviceResponse = this.CcaDeviceActivationManagerInstance.ActivateDeviceOnLink(
                        this.SelectedProcLinkNodeModelView, deviceModelView, busAddressForWiredDimmer, interfaceAddressForWiredDimmer
                        , this, hexadecimalEncoding, serialNumber);

                    // On failure, the error box shows the response status code and the pending
                    // device is marked as failed to activate.
                    if (!deviceResponse.IsDeviceActivated)
                    {
                        this.ShowCommErrorMessageBox(this.deviceCommandSentForCca.Name, deviceResponse.StatusCode);
                        this.UpdateDeviceStatusOnErrorActivating(this.deviceCommandSentForCca);
                    }
                }));


        }

        /// <summary>
        /// Sends the command to de activate.
        /// </summary>
        /// <param name="addressableEntity">The addressable entity.</param>
        protected override void SendCommandToDeActivate(object addressableEntity)
        {
            // On the new screen, Pegasus links use the CCX deactivate path and any other non-null
            // link uses the CCA path. If no link is selected, nothing is sent. The older screen
            // always uses the CCX path.
            if (IsNewCcaCcxDeviceActivationScreenEnabled)
            {
                // Records a monitoring event for this deactivate request before the link type is
                // checked.
                DaldeVoUtilities.LogAppCenterEvent("Send Command to deactivate device from new cca and ccx screen");
                if (SelectedProcLinkNodeModelView is PegasusLinkNodeModelView)
                {
                    // Both casts throw InvalidCastException if the entity does not implement the
                    // expected interface.
                    SendCommandToDeActivateDevice((IActivatableObjectModelView)addressableEntity);
                }
                else if (SelectedProcLinkNodeModelView != null)
                {
                    SendCommandToDeActivateCcaDevice((ILinkAssignableModelView)addressableEntity);
                }
            }
            else
            {
                SendCommandToDeActivateDevice((IActivatableObjectModelView)addressableEntity);
            }
        }

        /// <summary>
        /// Sends the command to de activate.
        /// </summary>
        /// <param name="device">The device.</param>
        private void SendCommandToDeActivateDevice(IActivatableObjectModelView device)
        {
            // GetProcessorLink returns null for devices that are neither smart lamps nor
            // DeviceModelViewBase, and this method then logs instead of sending.
            var processorLink = GetProcessorLink(device);

            // A busy processor link stops the send before any warning dialog is shown.
            if (processorLink != null && !IsAnyOtherCommandInProgress(processorLink))
            {
                // Show warning for unresponsive CCX links
                bool confirmation = UserConfirmationForCCXLinkResponsivenessWarning();
                if (confirmation)
                {
                    // The Activating status, the pending device and the
                    // UnassignNTDeviceQSCommand mode are all recorded before sending. A later
                    // timeout can then pass that device to UpdateDeviceStatusOnDeActivating.
                    device.DeviceStatus = DeviceActivationStates.Activating;
                    this.deviceCommandSentFor = device;
                    this.currentAddressingCommandMode = CurrentAddressingCommandMode.UnassignNTDeviceQSCommand;
                    // Arms the timer with the deactivation timeout, not the exit-addressing
                    // timeout used by the CCA paths.
                    this.AddressingModeWaitTimer.Change(DeviceDeactivationTimeOutInMilliSecond, Timeout.Infinite);
                    bool result = ccxDeviceActivationManager.DeactivateCCXDeviceOnLink(processorLink, device.SerialNumber, device, 0, this);
                    // A false send result goes straight to UpdateDeviceStatusOnDeActivating with
                    // false. That shows the dialog asking whether to deactivate the device anyway.
                    if (result == false)
                    {
                        this.UpdateDeviceStatusOnDeActivating(device, false);
                    }
                }

                else
                {
                    Log.LogInformation("User did not proceed with confirmation for reduced link responsiveness.");
                    // If user cancels, do nothing
                    return;
                }
            }
            else
            {
                // Logs the current mode to show which pending command blocked this one.
                Log.LogInformation("Another command is in progress. So cannot send deactivate device command. Current AddressingCommandMode is {CurrentAddressingCommandMode}", this.currentAddressingCommandMode);
            }


        }

        /// <summary>
        /// Gets the processor link.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        private static LinkNodeModelView GetProcessorLink(IActivatableObjectModelView device)
        {
            // Stays null for any type other than the two handled below. Callers check for null
            // before sending.
            LinkNodeModelView processorLink = null;

            if (device is SmartLampModelView smartLamp)
            {
                processorLink = smartLamp.LinkNodeModelView.LinkAssignedTo.OwnerLinkNode;
            }
            else if (device is DeviceModelViewBase deviceModelView)
            {
                // Uses the first link node of the device. First throws InvalidOperationException
                // if the collection is empty.
                processorLink = deviceModelView.LinkNodeModelViewCollection.First().LinkAssignedTo.OwnerLinkNode;
            }

            return processorLink;
        }

        /// <summary>
        /// Sends the command to de activate CCA device.
        /// </summary>
        /// <param name="deviceModelViewBase">The device model view base.</param>
        private void SendCommandToDeActivateCcaDevice(ILinkAssignableModelView deviceModelViewBase)
        {
            // Sends only for a nonzero serial number, when no earlier response is pending and the
            // entity is a DeviceModelViewBase. Otherwise the call does nothing and the status is
            // left as it was.
            if (deviceModelViewBase.SerialNumber != 0 && !IsWaitingForResponse && deviceModelViewBase is DeviceModelViewBase deviceModelView)
            {
                // As in activation, the mode and the pending device are set before sending, so a
                // timeout can find SendingQSUnAssignCommandMode and mark this device.
                this.IsCurrentlyInActivationCycle = true;
                deviceModelViewBase.DeviceStatus = DeviceActivationStates.Activating;
                this.currentAddressingCommandMode = CurrentAddressingCommandMode.SendingQSUnAssignCommandMode;
                this.deviceCommandSentForCca = deviceModelView;
                this.IsWaitingForResponse = true;
                System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
                this.AddressingModeWaitTimer.Change(ExitAddressingTimeOutInMilliSecond, Timeout.Infinite);
                // 0xFF is the interface value sent when the responsible link node has no interface
                // number. The activation path uses 0 in the same case.
                byte interfaceAddress = 0xFF;

                if (deviceModelViewBase.LinkNodeResponsibleForLinkAssignment.InterfaceNumber != null)
                {
                    interfaceAddress = (byte)deviceModelViewBase.LinkNodeResponsibleForLinkAssignment.InterfaceNumber;
                }

                // Unlike activation, this deactivate call runs directly on the calling thread and
                // its response is checked right away.
                DeviceResponseInfo deviceResponse = CcaDeviceActivationManagerInstance.DeactivateDeviceOnLink(SelectedProcLinkNodeModelView, deviceModelView, interfaceAddress, this);

                // The error box and failure status are applied only when the response is not
                // flagged as already handled, so an error handled elsewhere is not reported twice.
                if (!deviceResponse.IsDeviceActivated && !deviceResponse.LeapExceptionAlreadyHandled)
                {
                    this.ShowCommErrorMessageBox(this.deviceCommandSentForCca.Name);
                    this.UpdateDeviceStatusOnErrorDeActivating(this.deviceCommandSentForCca);
                }
            }
        }

        /// <summary>
        /// User confirmation dialog for CCX link responsiveness warning before Dactivation of Pegasus devices
        /// </summary>
        /// <returns></returns>
        protected bool UserConfirmationForCCXLinkResponsivenessWarning()
        {
            // Starts as true, so if the preference is missing or off, no dialog is shown and the
            // caller proceeds.
            bool confirmation = true;

            // Check if the preference exists and is true
            var preference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.CCXLinkResponsivenessWarning, PreferenceTypes.Local);

            bool showWarning = false;

            if (preference != null)
            {
                // PreferenceValue is unboxed straight to bool, so it must hold a boxed bool here.
                showWarning = (bool)preference.PreferenceValue;
            }

            // Show the message only if the preference is enabled
            if (showWarning)
            {
                var result = MessageDialogService.ShowCustomContinueCancelShowAgainMessageBox(
                    languageManager.GetString(I18nConstants.CCXLinkResponsivenessWarning),
                                languageManager.GetString(I18nConstants.Warning),
                                 languageManager.GetString(I18nConstants.Continue),
                                languageManager.GetString(I18nConstants.Cancel), CustomDialogIcons.Warning,
                                  CustomDialogProminentButton.Continue);

                // The two DontShowAgain choices switch the local preference off, so later deactivations
                // skip the dialog. Any result not listed keeps confirmation true.
                switch (result)
                {
                    case ContinueCancelShowAgainResult.ContinueDontShowAgain:
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.CCXLinkResponsivenessWarning, PreferenceTypes.Local, false);
                        confirmation = true;
                        break;
                    case ContinueCancelShowAgainResult.ContinueShowAgain:
                        confirmation = true;
                        break;
                    case ContinueCancelShowAgainResult.CancelDontShowAgain:
                        Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.CCXLinkResponsivenessWarning, PreferenceTypes.Local, false);
                        confirmation = false;
                        break;
                    case ContinueCancelShowAgainResult.CancelShowAgain:
                        confirmation = false;
                        break;

                }
            }
            return confirmation;
        }






        /// <summary>
        /// Updates the device status on de activating.
        /// </summary>
        /// <param name="device">The device.</param>
        private void UpdateDeviceStatusOnDeActivating(IActivatableObjectModelView device, bool deactivateDevice)
        {
            // The pending device is cleared first. A timeout that arrives after this call then
            // sees null and skips this method.
            this.deviceCommandSentFor = null;
            this.DisposeTimerAndStopWaitingForResponse();

            // The dialog is short-circuited when deactivateDevice is true. When it is false, for
            // example on a failed send or a timeout, Continue calls Deactivate with
            // isForcedDeactivation true, so no timestamp is stored. A true argument deactivates
            // without asking and stores the current UTC time.
            if (deactivateDevice || (MessageDialogService.ShowContinueCancel(
                    languageManager.GetString(I18NStringKey.UnableToContactDeactivateDevice), languageManager.GetString(I18NStringKey.Deactivate),
                    dialogIcon: CustomDialogIcons.Question) == CustomDialogResults.Continue))
            {
                Deactivate(device, !deactivateDevice);
            }
            else
            {
                // Make the device status as activated only if it's activated earlier.
                device.DeviceStatus = device.IsActivated ? DeviceActivationStates.Activated : DeviceActivationStates.Assigned;
            }

            // A device ends as Assigned either after deactivation or when it was never activated.
            // Either way the selected link property is raised so bound views refresh.
            if (device.DeviceStatus == DeviceActivationStates.Assigned)
            {
                RaisePropertySelectedProcLinkNodeModelView();
            }

            // Pegasus links stop receiving command events for this processor and link number once
            // the deactivation flow ends.
            if (SelectedProcPegasusLinkNodeModelView != null)
            {
                Singleton<AddressCommunicationsProcessorManager>.Instance.UnregisterForCommandReceivedEvent(this.SelectedProcPegasusLinkNodeModelView.ControllingProcessor.Processor, this.SelectedProcPegasusLinkNodeModelView.LinkNumber);
            }

            // Resets the mode so a later timer firing matches no case in the timeout handler.
            this.currentAddressingCommandMode = CurrentAddressingCommandMode.None;
        }

        /// <summary>
        /// Deactivates the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="isForcedDeactivation">
        /// If it is <c>true</c>, set DeactivationTimeStamp as <c>null</c> in database, which will display activated date only.
        /// Otherwise, set DeactivationTimeStamp with current date and time.
        /// </param>
        private static void Deactivate(IActivatableObjectModelView device, bool isForcedDeactivation)
        {
            // if it is true meaning that it was forced deactivation which needed to be processed in background. So it should not has the deactivation timestamp of the device. So pass it null.
            // if it is false then set in the database deactivated timestamp.
            device.DeactivateDevice(isForcedDeactivation
                                   ? null :
                                   (DateTime?)DateTime.Now.ToUniversalTime());
            // After either kind of deactivation, the device drops back to Assigned rather than
            // Initialized.
            device.DeviceStatus = DeviceActivationStates.Assigned;
        }
        /// <summary>
        /// Starts the activation.
        /// </summary>
        protected override void StartActivation()
        {
            // Both branches start link activation. Only a Pegasus link with at least one
            // unactivated device enables the UI first.
            if (this.SelectedProcLinkNodeModelView is PegasusLinkNodeModelView && CheckAnyUnactivatedDeviceAvailable())
            {
                this.EnableUI();
                StartLinkActivation();
            }
            else
            {
                StartLinkActivation();
            }
        }


        /// <summary>
        /// Handles the event when the selected link model view is changed
        /// </summary>
        /// <param name="e">The event data</param>
        private void SelectedLinkModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Only SystemRFChannel and SubnetAddress changes are forwarded as changes of this view
            // model's own properties. Any other property name is ignored.
            switch (e.Value.PropertyName)
            {
                case "SystemRFChannel":
                    this.RaisePropertyChangedEventAsync(nameof(this.SystemRFChannel));
                    break;

                case "SubnetAddress":
                    this.RaisePropertyChangedEventAsync(nameof(this.SubnetAddress));
                    break;
            }
        }
        #endregion Command and their implementation details

        /// <summary>
        /// Handles addressing mode time out.
        /// </summary>
        /// <param name="stateObject">The state object.</param>
        protected override void AddressingModeTimeOutHandler(object stateObject)
        {
            // This means it's a pegasus device
            if (SelectedProcLinkNodeModelView is PegasusLinkNodeModelView)
            {
                // Pegasus timeouts are handled by the pending mode. A mode not listed, including
                // None after a completed deactivation, does nothing.
                switch (this.currentAddressingCommandMode)
                {
                    case CurrentAddressingCommandMode.EnteringAddressingMode:
                    case CurrentAddressingCommandMode.RanDeviceAddressingQSDeviceCommand:
                        {
                            // For addressing-mode commands, the command response event is
                            // published and then the display switches to the timeout state.
                            this.PublishCommandResponseEvent();
                            this.UpdateDisplayOnAddressingModeTimeout();

                            break;
                        }
                    case CurrentAddressingCommandMode.PairAllQSDeviceCommand:
                        // The timer callback runs off the UI thread. Invoke runs the status reset
                        // on the UI thread and waits for it to finish.
                        this.Dispatcher.Invoke(() =>
                        {
                            this.UpdateStatusOfUnActivatedDevices(DeviceActivationStates.Initialized);
                        });
                        break;

                    case CurrentAddressingCommandMode.UnassignNTDeviceQSCommand:
                        this.Dispatcher.Invoke(() =>
                        {
                            // The null check skips the update when the deactivation flow has
                            // already completed and cleared the pending device.
                            if (this.deviceCommandSentFor != null)
                            {
                                this.UpdateDeviceStatusOnDeActivating(this.deviceCommandSentFor, false);
                            }
                        });
                        break;
                }
            }
            else
            {
                // For the other links, each sent command clears the communications manager's
                // expectations and then marks its pending device as failed.
                switch (this.currentAddressingCommandMode)
                {
                    case CurrentAddressingCommandMode.EnteringAddressingMode:
                    case CurrentAddressingCommandMode.RanDeviceAddressingQSDeviceCommand:
                        {
                            this.PublishCommandResponseEvent();
                            this.UpdateDisplayOnAddressingModeTimeout();
                            break;
                        }
                    case CurrentAddressingCommandMode.SendingQSAssignCommandMode:
                        {
                            // The expectancy reset is only queued here, so it may run after the
                            // failure status below has been applied.
                            this.StopWaitingForEarlierSentCommand();

                            this.Dispatcher.Invoke(() =>
                            {
                                this.UpdateDeviceStatusOnErrorActivating(this.deviceCommandSentForCca);
                            });

                            break;
                        }

                    case CurrentAddressingCommandMode.SendingQSUnAssignCommandMode:
                        {
                            // The unassign timeout reports a deactivation error for the same
                            // device that SendCommandToDeActivateCcaDevice stored.
                            this.StopWaitingForEarlierSentCommand();

                            this.Dispatcher.Invoke(() =>
                            {
                                this.UpdateDeviceStatusOnErrorDeActivating(this.deviceCommandSentForCca);
                            });

                            break;
                        }

                    // A link activation prep timeout only clears the expectations and leaves the
                    // display unchanged.
                    case CurrentAddressingCommandMode.PrepareForLinkActivation:
                        {
                            this.StopWaitingForEarlierSentCommand();

                            break;
                        }

                    // A timeout while sending link activation causes no action.
                    case CurrentAddressingCommandMode.ActivateLinkSending:
                        break;
                }
            }
        }

        /// <summary>
        /// This method is used to re-set the expectancy parameters.
        /// As the behaviour of screen will differ if two send command action are simultaneously performed.
        /// </summary>
        private void StopWaitingForEarlierSentCommand()
        {
            // Queued at Normal priority and not awaited, so this method returns before the
            // expectations are reset. The state argument is not read.
            base.Dispatcher.BeginInvoke((DispatcherOperationCallback)delegate (object param)
            {
                QSAddressingCommunicationsManager.Instance.ReSetExpectancyParametersAsNeeded();

                return null;
            }, System.Windows.Threading.DispatcherPriority.Normal, new object());
        }
        /// <summary>
        /// Updates the display on addressing mode error.
        /// </summary>
        protected override void UpdateDisplayOnAddressingModeError()
        {
            // The UI is re-enabled and addressing mode cleared at once. The exit event itself is
            // queued.
            this.EnableUI();
            this.IsInAddressingMode = false;
            // This means it's a oblania device
            if (!(SelectedProcLinkNodeModelView is PegasusLinkNodeModelView))
            {
               
                // It checked with BeginInvoke because we need to perform these actions once all binding updates get execute.
                base.Dispatcher.BeginInvoke((DispatcherOperationCallback)delegate (object param)
                {
                    // The AddressingModeExited event is published at Background priority so that
                    // it runs after pending binding updates.
                    UICommunicationEventArgs uiCommunicationEventArgs =
                        new UICommunicationEventArgs(this.UIContext, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeExited);

                    this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);

                    return null;
                }, System.Windows.Threading.DispatcherPriority.Background, new object());
            }

            // This means it is Pegasus device activation 
            else
            {
                // It checked with BeginInvoke because we need to perform these actions once all binding updates get execute.
                base.Dispatcher.BeginInvoke((DispatcherOperationCallback)delegate (object param)
                {
                    UICommunicationEventArgs uiCommunicationEventArgs =
                        new UICommunicationEventArgs(this.UIContext, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeExited);

                    this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);

                    return null;
                }, System.Windows.Threading.DispatcherPriority.Background, new object());
                
                
                // Only Pegasus links also stop receiving command events for the selected processor
                // and link number.
                if (this.SelectedProcPegasusLinkNodeModelView != null)
                {
                    Singleton<AddressCommunicationsProcessorManager>.Instance.UnregisterForCommandReceivedEvent(this.SelectedProcPegasusLinkNodeModelView.ControllingProcessor.Processor, this.SelectedProcPegasusLinkNodeModelView.LinkNumber);
                }
            }
        }

        /// <summary>
        /// Handles the exit addressing mode command response.
        /// </summary>
        /// <param name="incomingCommand">The incoming command.</param>
        private void HandleExitAddressingModeCommandResponse(IncomingCommandValue incomingCommand)
        {
            // Pegasus links end the wait and enable the UI before reading the status. The CCA path
            // hands the whole response to its own handler.
            if (SelectedProcLinkNodeModelView is PegasusLinkNodeModelView)
            {
                this.DisposeTimerAndStopWaitingForResponse();
                this.EnableUI();
                if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.StatusParameter))
                {
                    // The status parameter is converted to an unsigned value and cast to the
                    // command status enum.
                    DeviceOrLinkCommandStatusCommand.Status sendCommandStatus = (DeviceOrLinkCommandStatusCommand.Status)(Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.StatusParameter)));
                    // Success, timeout and busy each pick their own display update. Any other
                    // status, or a missing status parameter, changes no display state.
                    switch (sendCommandStatus)
                    {
                        case DeviceOrLinkCommandStatusCommand.Status.Success:
                            this.UpdateDisplayOnExitingAddressingMode();
                            break;
                        case DeviceOrLinkCommandStatusCommand.Status.ErrorCommunicationTimedOut:
                            this.UpdateDisplayOnAddressingModeTimeout();
                            break;
                        case DeviceOrLinkCommandStatusCommand.Status.ErrorBusy:
                            this.UpdateDisplayOnAddressingModeError();
                            break;
                    }
                }
                // Runs whatever the status is, so every device that is not activated returns to
                // Initialized after an exit response.
                this.UpdateStatusOfUnActivatedDevices(DeviceActivationStates.Initialized);

            }
            else
            {
                HandleExitAddressingModeCommandResponseForCca(incomingCommand);
            }

        }

    }
}
