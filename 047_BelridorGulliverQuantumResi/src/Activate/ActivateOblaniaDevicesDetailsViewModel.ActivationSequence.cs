/*
 * Drives wireless device activation on a link while the processor holds it in addressing mode.
 * SendNextDeviceForActivation walks sortedListOnDeviceFamilyType and sends the first device still
 * waiting. On CCA links it holds back non-repeaters until every repeater is activated or the user
 * has chosen to proceed anyway. Failures reported through UpdateDeviceStatusOnErrorActivating mark
 * the device as Error, count it, and during a send-all run loop back into
 * SendNextDeviceForActivation; serial-number reports are matched through
 * GetAssignedDevicesWithSerialNumber. OnStartActivation needs online mode, an activated processor
 * and a successful project transfer before ProceedWithActivation, and PingAndUpgradeOSIfNeeded
 * re-pings the processors and may prompt for an OS upgrade. StartLinkActivation arms a one-shot
 * timeout before sending the enter-addressing command, and the timeout, the exit commands and the
 * error handlers all publish UI events and take the view out of addressing mode.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Activation;
using Belridor.Gulliver.QuantumResi.Transfer;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Timer = System.Timers.Timer;
using LinkType = Belridor.Gulliver.InfoObjects.ModelInfo.LinkType;
using WPDeviceClass = Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass;


namespace Belridor.Gulliver.QuantumResi.Activate
{
    #region "ActivateOblaniaDevicesDetailsViewModel"
    public partial class ActivateOblaniaDevicesDetailsViewModel : ActivateDevicesDetailsBase
    {
        /// <summary>
        /// Finds next unactivated device and starts the activation process for it
        /// </summary>
        protected override void SendNextDeviceForActivation()
        {
            // Stays false when no device needed activation or every candidate was skipped, so the
            // block after the loop treats that case as the end of the cycle.
            bool sendDeviceForActivationCompleted = false;
            foreach (var device in sortedListOnDeviceFamilyType)
            {
                // Only the first device accepted here and not skipped by the repeater rule below
                // is handled; the break then ends the loop.
                if (ShouldWaitForActivation(device))
                {
                    var deviceIndex = -1;
                    // Finds the list node that owns this device's link assignment and makes it the
                    // selected row, before the repeater rule is checked.
                    deviceIndex = this.DeviceNodesOnAssignedLinkFiltered.IndexOf(device.LinkNodeResponsibleForLinkAssignment);
                    SelectedDevice = this.DeviceNodesOnAssignedLinkFiltered[deviceIndex];

                    //skip non-repeater devices while not all repeaters are activated
                    if (IsCcaLink && device.DeviceFamilyType != DeviceFamily.Repeater && ActivatedRepeaterCount != this.totalRepeatersCount && !CanProceedAnyway)
                    {
                        // On a CCA link repeaters go first. For example, with 1 of 2 repeaters
                        // activated and proceeding not allowed, every non-repeater is passed over
                        // and only a repeater can be picked.
                        continue;
                    }

                    //If oblania selective device serial number is 0, then also proceeding with EnterAddressing.
                    sendDeviceForActivationCompleted = HandleSerialNumberActivation(device);
                    // The result of HandleSerialNumberActivation decides whether the after-loop
                    // clean-up runs; only one device is handled per call.
                    break;
                }
                // A repeater whose serial number is 0 withdraws the proceed-anyway option, unless
                // the user has already chosen to proceed anyway.
                if (device.SerialNumber == 0 && (device.DeviceFamilyType == DeviceFamily.Repeater) && (!doesUserWishToProceedAnyway))
                {
                    CanProceedAnyway = false;
                }
            }
            // Reached when nothing was sent. Both the current cycle and the send-all run are
            // marked as over.
            if (!sendDeviceForActivationCompleted)
            {
                IsCurrentlyInActivationCycle = false;
                IsSendingAllDevicesForActivation = false;
                // ActivationModeEntered is published for non-CCA links. On a CCA link it is
                // published only when proceeding is allowed and at least one repeater is
                // activated.
                if (!SelectedProcLinkNodeModelView.IsCcaLink || (CanProceedAnyway && this.RepeatersStatus != RepeatersStatus.NoRepeaterActivated))
                {
                    UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevicesDetailsView, QuantumResiUICommunicationType.ActivationModeEntered);
                    EventMessenger.PublishUICommunicationEvent(args);
                }
                if (IsCcaLink && !doesUserWishToProceedAnyway)
                {
                    // Repeater status is recalculated only on CCA links where the user has not
                    // chosen to proceed anyway.
                    CalculateRepeaterStatus();
                }
                // Passing false refreshes the repeater count only and keeps the serial-number
                // dictionary as it is.
                UpdateDevicesDictionaryAndRepeaterCount(false);
            }
        }

        /// <summary>
        /// Recounts activated repeaters on CCA links: list devices that are repeaters with a
        /// nonzero serial and already activated, plus the count reported by the processor. For
        /// example, 2 on the list and 1 on the processor give 3. When resetDevicesDictionary is
        /// true, the device-to-serial map is also rebuilt from the current list.
        /// </summary>
        private void UpdateDevicesDictionaryAndRepeaterCount(bool resetDevicesDictionary)
        {
            if (IsCcaLink)
            {
                int repeaterCount = this.DeviceNodesOnAssignedLinkFiltered.Count(p => p.DeviceModelView is DeviceModelViewBase device && device.DeviceFamilyType == DeviceFamily.Repeater && device.SerialNumber != 0 && device.IsActivated);
                if (this.processorModelView != null)
                {
                    repeaterCount = repeaterCount + this.processorModelView.GetActivedRepeatersCountOnJanusProcessor();
                }
                ActivatedRepeaterCount = repeaterCount;
            }

            if (resetDevicesDictionary)
            {
                InitializeDevicesDictionary();
                UpdateDevicesDictionary();
            }
        }

        /// <summary>
        /// Updates the devices dictionary.
        /// </summary>
        private void UpdateDevicesDictionary()
        {
            // Returns without filling when there is no selected link or no device list, which
            // leaves the dictionary empty after InitializeDevicesDictionary.
            if (this.SelectedProcLinkNodeModelView ==  null)
            {
                return;
            }
            if (this.DeviceNodesOnAssignedLinkFiltered == null)
            {
                return;
            }
            foreach (LinkNodeModelView linkNodeModelView in this.DeviceNodesOnAssignedLinkFiltered)
            {
                // Dictionary.Add throws on a duplicate key, so each device model view must appear
                // only once in the list. The cast requires every device model view to implement
                // IActivatableObjectModelView.
                this.devicesDictionary.Add(linkNodeModelView.DeviceModelView, ((IActivatableObjectModelView)linkNodeModelView.DeviceModelView).SerialNumber);
            }
        }

        /// <summary>
        /// Creates the dictionary on first use and always empties it, so callers always start from
        /// an empty map.
        /// </summary>
        private void InitializeDevicesDictionary()
        {
            if (devicesDictionary == null)
            {
                devicesDictionary = new Dictionary<ILinkAssignableModelView, uint>();
            }

            devicesDictionary.Clear();
        }

        /// <summary>
        /// Marks the device matching the reported serial as Error and ignores serials that match
        /// nothing. Unlike the overload that takes a model view, it neither counts the failure nor
        /// moves on to another device.
        /// </summary>
        private void UpdateDeviceStatusOnErrorActivating(uint serialNumber)
        {
            IActivatableObjectModelView deviceModelView = GetAssignedDevicesWithSerialNumber(serialNumber);
            if (deviceModelView != null)
            {
                deviceModelView.DeviceStatus = DeviceActivationStates.Error;
            }
        }

        private void UpdateDeviceStatusOnErrorActivating(DeviceModelViewBase deviceModelView)
        {
            // In button-press mode the command mode is set again to the button-press value for
            // this link type, so addressing continues in that mode after the failure.
            if (IsInButtonPressActivationMode())
            {
                this.currentAddressingCommandMode = GetCurrentAddressingCommandMode();
            }

            deviceModelView.DeviceStatus = DeviceActivationStates.Error;

            // The failed-device count grows only when progress data has been created.
            if (activationProgressData != null)
            {
                ++activationProgressData.NumberOfFailedDevices;
            }

            // During a send-all run a failure does not stop the run. A failed repeater withdraws
            // the proceed-anyway option unless the user already chose it, and then the next device
            // is sent; outside a send-all run the single-device cycle simply ends.
            if (isSendingAllDevicesForActivation)
            {
                if (deviceModelView.DeviceFamilyType == DeviceFamily.Repeater && !doesUserWishToProceedAnyway)
                {
                    CanProceedAnyway = false;
                }
                SendNextDeviceForActivation();
            }
            else
            {
                IsCurrentlyInActivationCycle = false;
            }
        }

        /// <summary>
        /// Returns the button-press addressing mode, or its CCA variant on CCA links.
        /// </summary>
        private CurrentAddressingCommandMode GetCurrentAddressingCommandMode()
        {
            CurrentAddressingCommandMode addressingCommandMode = CurrentAddressingCommandMode.ReadyToIdentifyQSDevicesFromSpaceMode;

            if (IsCcaLink)
            {
                addressingCommandMode = CurrentAddressingCommandMode.ReadyToIdentifyRFDevicesFromSpaceMode;
            }

            return addressingCommandMode;
        }

        /// <summary>
        /// Activates the device matched by serial and then sets its status to Activated; a serial
        /// that matches nothing changes no state.
        /// </summary>
        private void UpdateDeviceStatusOnActivation(uint serialNumber)
        {
            IActivatableObjectModelView deviceModelView = GetAssignedDevicesWithSerialNumber(serialNumber);
            if (deviceModelView != null)
            {
                deviceModelView.ActivateDevice();
                deviceModelView.DeviceStatus = DeviceActivationStates.Activated;
            }
        }

        /// <summary>
        /// Looks first at the device the last command was sent for, which avoids a list search. It
        /// then falls back to the first node on the selected Pegasus link whose activatable parent
        /// has that serial, and returns null with a log entry when neither matches.
        /// </summary>
        private IActivatableObjectModelView GetAssignedDevicesWithSerialNumber(uint serialNumber)
        {
            IActivatableObjectModelView deviceModelView = null;
            if (this.deviceCommandSentFor != null && this.deviceCommandSentFor.SerialNumber == serialNumber)
            {
                deviceModelView = this.deviceCommandSentFor;
            }
            else if (SelectedProcPegasusLinkNodeModelView != null)
            {
                var linkNodeModelView = SelectedProcPegasusLinkNodeModelView.DeviceNodesOnAssignedLinkFiltered.FirstOrDefault(device => device.ActivatableParentModelView.SerialNumber == serialNumber);
                if (linkNodeModelView != null)
                {
                    deviceModelView = linkNodeModelView.ActivatableParentModelView;
                }
                else
                {
                    // This shouldn't happen
                    Log.LogInformation("No device with serial# {SerialNumber} found for Oblania RF devices activation", serialNumber);
                }
            }
            else
            {
                // This shouldn't happen
                Log.LogInformation("SelectedProcPegasusLinkNodeModelView is null so could not find device with serial# {SerialNumber}", serialNumber);
            }

            return deviceModelView;
        }

        /// <summary>
        /// Sets the flag and publishes progress first, then maps the chosen activation mode to a
        /// command mode. UsingPC picks its mode by link type, and any other value leaves the mode
        /// unchanged.
        /// </summary>
        private void UpdateDisplayOnEnteringAddressingModeForCca()
        {
            IsInAddressingMode = true;
            PublishActivationProgressData();

            switch (this.selectedActivationMode)
            {
                case ActivationMode.PressingDeviceButtons:
                    this.currentAddressingCommandMode = CurrentAddressingCommandMode.ReadyToIdentifyQSDevicesFromSpaceMode;
                    break;
                case ActivationMode.UsingPC:
                    this.currentAddressingCommandMode = GetCurrentAddressingCommandMode();
                    break;
                case ActivationMode.UsingNextPrevious:
                    this.currentAddressingCommandMode = CurrentAddressingCommandMode.EnteredAddressingModeNextPrevious;
                    break;
                default:
                    break;
            }

          
            // Repeater flags are reset to the all-activated defaults before ActivateAllDevices
            // runs, so the walk starts as if no repeater blocks non-repeaters.
            CanProceedAnyway = true;//By default VM is set to previous state if repeaters are to be activated or not.
            RepeatersStatus = RepeatersStatus.AllRepeatersActivated;
            doesUserWishToProceedAnyway = false;
            ActivateAllDevices();

            // The countdown timer starts only when an activated sliding shade device is on the
            // list.
            if (sortedListOnDeviceFamilyType.Any(d => d.DeviceClassType == WPDeviceClass.OblaniaSlidingShadeDevice && d.IsActivated))
            {
                CountDownTimer.Start();
            }

            // Selection moves to the first device still waiting, after the activation run has
            // started.
            SetFirstUnActivatedDevice();
        }

        /// <summary>
        /// Updates the display on entering addressing mode.
        /// </summary>
        private void UpdateDisplayOnEnteringAddressingMode()
        {
            // Uses the node-level addressing command mode and tells the view that addressing mode
            // was entered.
            IsInAddressingMode = true;

            this.currentAddressingCommandMode = CurrentAddressingCommandMode.EnteredAddressingModeOnOblaniaNode;
            Log.LogInformation("Addressing mode entered");

            UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevicesDetailsView, QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeEntered);
            EventMessenger.PublishUICommunicationEvent(args);
        }

        private void OnStartActivation(UICommunicationEventArgs args)
        {
            if (SelectedProcLinkNodeModelView is not PegasusLinkNodeModelView)
            {
                // Because && binds tighter than ||, the first transfer runs only when the product
                // and link-type check passes. The Quantum or MyRoom transfer is tried only when
                // that first branch is false, and either successful transfer lets activation
                // proceed.
                if (IsCommunicationModeOnline() &&
                IsProcessorActivated(processorModelView) &&
                   ((GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() ||
                   (GulliverConfiguration.Instance.ProductType.IsQuantumProduct() && SelectedLinkModelView.LinkType == LinkType.Vivir))
                   && SaveAndTransferProject(processorModelView)
                   || GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()
                   && SaveAndTransferQuantumOrMyRoomProject(processorModelView)))
                {
                    ProceedWithActivation();
                }
            }
            else if (SelectedProcPegasusLinkNodeModelView != null && SelectedProcPegasusLinkNodeModelView.ControllingProcessor.LinkNodeModelViewCollection[0].DeviceNodesOnAssignedLinkFiltered.Any() is true)
            {
                if (IsCommunicationModeOnline() && IsProcessorActivated(SelectedProcPegasusLinkNodeModelView.ControllingProcessor))
                {
                    if (SaveAndTransferProject(SelectedProcPegasusLinkNodeModelView.ControllingProcessor))
                    {
                        ProceedWithActivation();
                    }
                }
            }
            else
            {
                // Any other case, such as a Pegasus link with no devices, goes straight to the
                // addressing error display.
                UpdateDisplayOnAddressingModeError();
            }
        }

        /// <summary>
        /// Pings the and upgrade os if needed.
        /// </summary>
        /// <param name="processorModelView">The processor model view.</param>
        /// <returns>
        /// True if successful
        /// </returns>
        protected override bool PingAndUpgradeOSIfNeeded(ProcessorModelView processorModelView)
        {
            if (!UtilityFunctions.IsInTestMode)
            {
                // Outside test mode, the communication clients of every activated processor in the
                // system are removed in parallel before pinging.
                Parallel.ForEach(processorModelView.AssignedProcessorSystemModelView.ProcessorModelViewCollection.Where(proc => proc.IsActivated), proc =>
                {
                    proc.RemoveCommunicationClient();
                });
            }
            
            // A ping is sent when the link supports LEAP or the feature flag allows it. Otherwise
            // processorResponse keeps its ResponseError default.
            bool isLeapEnabled = this.SelectedProcLinkNodeModelView.SupportLeap || FeatureFlagType.AllowNonCcaActivationWithPegasus.IsFeatureFlagEnabled();
            ProcessorsResponse processorResponse = new ProcessorsResponse(DeviceResponseStateEnum.ResponseError);
            if (isLeapEnabled)
            {
                processorResponse = PingSelectedSystems(processorModelView.AssignedProcessorSystemModelView, isLeapEnabled);
            }
            // Links without LEAP go to the base implementation, even when the feature flag caused
            // a ping above.
            if (this.SelectedProcLinkNodeModelView.SupportLeap)
            {
                textValidatingProcessors = VisualIdManager.GetManager().GetString(I18NStringKey.ValidatingProcessors);
                overallProcessorCommunicationMessage = LogMajorActivity(textValidatingProcessors, 0, string.Empty);
                if (processorResponse.ProcessorResponseStateEnum == DeviceResponseStateEnum.ResponseSuccess)
                {
                    // Each successful pass adds one to totalNumberOfProcessors.
                    totalNumberOfProcessors = totalNumberOfProcessors + 1;
                    UpdateProcessorCommunicationStatus(processorModelView);
                    isOSUpgradeRequired = IsOSUpgradeAvailable;
                    IsOSUpgradeDoneSuccessfully = true;
                    // A success response with no client on the selected processor shows an error
                    // and clears IsOSUpgradeDoneSuccessfully, yet the method still returns true.
                    if (!processorModelView.DoesCommunicationClientExist)
                    {
                        MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.Processordidnotrespond));
                        Log.LogInformation("Selected Processor did not Respond");
                        IsOSUpgradeDoneSuccessfully = false;
                    }
                    else if (isOSUpgradeRequired)
                    {
                        var dialogHandle = PrepareDialog("ProcessorsOSUpgradeKey");
                        ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.Processors_have_OS_Upgrade_Available));
                    }
                    return true;
                }
                else
                {
                    // On a failed ping with the CCX flag on, each activated processor still in
                    // ResponseError is listed by path, one per line. Either way, activation is
                    // cancelled and the method returns false.
                    if (FeatureFlagType.SupportCcxActivation.IsFeatureFlagEnabled())
                    {
                        var lstProcessorPath = processorModelView.AssignedProcessorSystemModelView.ProcessorModelViewCollection.Where(proc => proc.IsActivated && proc.ProcessorResponseState == DeviceResponseStateEnum.ResponseError).Select(proc => GetProcessorPath(proc));
                        MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EnableGatewayMode, tokenReplacementValues: new object[] { "\n" + string.Join("\n", lstProcessorPath) + "\n" }));
                    }
                    else
                    {
                        MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.NotRespondingOvertheLAN, processorModelView.DeviceName));
                    }
                    CancelActivation();
                    return false;
                }
            }
            else
            {
                return base.PingAndUpgradeOSIfNeeded(processorModelView);
            }
        }

        private string GetProcessorPath(ProcessorModelView processor)
        {
            // Builds the text as the full graphical path, the localized word for system and the
            // processor name, separated by spaces.
            return $"{processor.Processor.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator} {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.System, null)} {processor.Name}";
        }

        private ProcessorsResponse PingSelectedSystems(ProcessorSystemModelView processorSystem, bool isLeapEnabled)
        {
            // Only activated processors of the system are pinged.
            return ProjectModelView.GetInstance.DomainModelView.GetProcessorResponseState(processorSystem.ProcessorModelViewCollection.Where(proc => proc.IsActivated), isLeapEnabled);
        }

        /// <summary>
        /// Raises the transfer project event.
        /// </summary>
        protected override void RaiseTransferProjectEvent()
        {
            //Publish event to let Treeview view model update the context menu item based on activation mode
            UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.TransferEvents, TransferState.Start,
                SelectedProcPegasusLinkNodeModelView != null && SelectedProcPegasusLinkNodeModelView.ControllingProcessor != null ? SelectedProcPegasusLinkNodeModelView.ControllingProcessor.AssignedProcessorSystemModelView : ProjectModelView.GetInstance.ProcessorSystemsCollection.First());
            // The payload is the controlling processor's system when a Pegasus link with a
            // controller is selected, otherwise the first processor system in the project; First()
            // throws when the project has none.
            EventMessenger.PublishUICommunicationEvent(args);
        }

        private void OnCorrectlyExitingActivation(UICommunicationEventArgs args)
        {
            // On non-Pegasus links the heard device class is reset before exiting, so a later run
            // starts with no class recorded.
            if (!(SelectedProcLinkNodeModelView is PegasusLinkNodeModelView))
            {
                this.HeardDeviceClassType = DeviceClass.NoValidClassType;
            }

            ExitLinkActivation(true, true);
        }

        /// <summary>
        /// Sends command to start link addressing
        /// </summary>
        private void StartLinkActivation()
        {
            //reset flag
            this.isEnterAddressinModeFailedDueToIdleState = false;
            // New CCA CCX device activatioon screen Feature Flag . Enabling the feature flag would enable the new  screens
            if (IsNewCcaCcxDeviceActivationScreenEnabled && SelectedProcLinkNodeModelView is PegasusLinkNodeModelView)
            {
                // A one-shot timer (period Timeout.Infinite) calls
                // HandleCompleteLinkActivationTimerTimeout once after
                // CompleteLinkActivationTimeOutInMilliSecond, with the link node as state. When
                // the new-screen flag is on and the link is not Pegasus, no timer is created.
                linkActivationTimer = new System.Threading.Timer(HandleCompleteLinkActivationTimerTimeout, SelectedProcLinkNodeModelView, CompleteLinkActivationTimeOutInMilliSecond, Timeout.Infinite); //timer for CCA / CCX screen
            }
            else if (!IsNewCcaCcxDeviceActivationScreenEnabled)
            {
                linkActivationTimer = new System.Threading.Timer(HandleCompleteLinkActivationTimerTimeout, this.selectedPegasusLinkNodeModelView, CompleteLinkActivationTimeOutInMilliSecond, Timeout.Infinite); //timer for older flows
            }
            // The timer is armed before the command is sent, so a command that never gets an
            // answer still ends in the timeout handler.
            SendEnterAddressingModeCommand();
        }

        private void HandleCompleteLinkActivationTimerTimeout(object state)
        {
            // Runs on a thread-pool thread from System.Threading.Timer. It stops waiting, shows
            // the timeout, then exits if finalization has completed.
            DisposeTimerAndStopWaitingForResponse();
            UpdateDisplayOnAddressingModeTimeout();
            ExitActivationIfFinalizeComplete(true);
        }

        /// <summary>
        /// Sends the exit link activation command for cca.
        /// </summary>
        private void SendExitLinkActivationCommandForCca()
        {
            // Ignored while a response is pending, so repeated calls send only one exit command.
            // The wait timer is rearmed with the exit timeout before the command is sent.
            if (SelectedProcLinkNodeModelView != null && !IsWaitingForResponse)
            {
                IsWaitingForResponse = true;
                this.currentAddressingCommandMode = CurrentAddressingCommandMode.ExitingAddressingMode;
                this.AddressingModeWaitTimer.Change(ExitAddressingTimeOutInMilliSecond, Timeout.Infinite);

                // The reconnect handler is detached before exiting, so a reconnection during the
                // exit does not re-run activation handling.
                this.CcaDeviceActivationManagerInstance.ProcessorReconnectEvent -= OnProcessorReconnection;

                // A failed send shows the communication error and the error display, and returns
                // before any exit event is published.
                if (!this.CcaDeviceActivationManagerInstance.ExitAddressingModeOnLink(this.SelectedProcLinkNodeModelView, this))
                {
                    ShowCommErrorMessageBox(processorModelView.Name, null);
                    UpdateDisplayOnAddressingModeError();
                    return;
                }

                // Links without LEAP announce a forced exit and disable the UI at once; LEAP links
                // publish nothing here.
                if (!SelectedProcLinkNodeModelView.SupportLeap)
                {
                    UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateDevices, QuantumResiUICommunicationType.ActivationEvents, ActivationState.ExitingAddressingModeForcefully);
                    EventMessenger.PublishUICommunicationEvent(args);
                    DisableUI();
                }
            }
        }
        /// <summary>
        /// Sends command to stop link addressing
        /// </summary>
        private void SendExitLinkActivationCommand()
        {
            if (selectedPegasusLinkNodeModelView != null)
            {
                this.currentAddressingCommandMode = CurrentAddressingCommandMode.ExitingAddressingMode;
                // The exit timeout is armed before the command is sent, so a missing reply still
                // ends the wait.
                this.AddressingModeWaitTimer.Change(ExitAddressingTimeOutInMilliSecond, Timeout.Infinite);
                bool isCommandSuccess = selectedPegasusLinkNodeModelView.ControllingProcessor.ExitAddressingModeOnLink(selectedPegasusLinkNodeModelView, this);
                if (!isCommandSuccess)
                {
                    ShowCommErrorMessageBox(selectedPegasusLinkNodeModelView.ControllingProcessor.Name, null);
                    UpdateDisplayOnAddressingModeError();
                }
                else
                {
                    UICommunicationEventArgs args = new UICommunicationEventArgs(QuantumResiUIContext.ActivateOblaniaDevices, QuantumResiUICommunicationType.ActivationEvents, ActivationState.ExitingAddressingModeForcefully);
                    EventMessenger.PublishUICommunicationEvent(args);
                }
                // Whatever the command result, every device not yet activated is marked as Error
                // on the UI thread. Invoke blocks until that update is done.
                this.Dispatcher.Invoke(() =>
                {
                    UpdateStatusOfUnActivatedDevices(DeviceActivationStates.Error);
                });
            }
        }

        /// <summary>
        /// Updates the display on entering addressing mode error.
        /// </summary>
        /// <param name="data">The data.</param>
        private void UpdateDisplayOnAddressingModeError(string data, bool exitAddressingMode)
        {
            if (SelectedProcLinkNodeModelView is PegasusLinkNodeModelView)
            {
                // On Pegasus links, true records the failure as an idle-state failure, then exits
                // and re-enables the UI. False shows the exit message with data after two line
                // breaks and then runs the parameterless error display.
                if (exitAddressingMode)
                {
                    isEnterAddressinModeFailedDueToIdleState = true;
                    ExitActivation();
                    EnableUI();
                }
                else
                {
                    string message = languageManager.GetString(I18NStringKey.ExitAddressingMode) + Environment.NewLine + Environment.NewLine + data;
                    MessageDialogService.ShowInformation(message);
                    UpdateDisplayOnAddressingModeError();
                }
            }
            else
            {
                // On other links the UI is re-enabled and the flag is cleared at once, while
                // AddressingModeExited is published later at Background priority through
                // BeginInvoke.
                EnableUI();
                IsInAddressingMode = false;
                this.Dispatcher.BeginInvoke(new System.Windows.Threading.DispatcherOperationCallback(delegate
                {
                    UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeExited);
                    EventMessenger.PublishUICommunicationEvent(args);
                    return null;
                }), System.Windows.Threading.DispatcherPriority.Background, new Object());
            }
        }

    }
    #endregion "ActivateOblaniaDevicesDetailsViewModel"    
}
