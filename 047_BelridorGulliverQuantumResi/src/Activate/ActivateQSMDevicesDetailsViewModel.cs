/*
 * Drives the commissioning screen for a wireless sensor module (QSM): it enters activation mode on
 * the controlling processor, matches each sensor heard over the radio to a planned sensor entry by
 * serial number, and leaves activation mode again. `activatedSensors` holds the current
 * serial-number-to-sensor map. `currentAddressingCommandMode` records which processor command is
 * in flight, so `HandleReceivedCommand` and `AddressingModeTimeOutHandler` know how to read the
 * next reply or a timeout. The normal sequence is: `StartActivation` sends the enter command,
 * `SetRFChannelForQSM` runs when the callback code is set, and then
 * `UpdateDisplayOnEnteringAddressingMode`. After that, each heard button goes through
 * `UpdateDisplayOnDeviceIdentified`, and `ExitActivation` ends the session. Grid edits and the
 * activate/deactivate command change the same map and publish `DeviceHeardEvent` so the
 * heard-device display stays in step.
 */
#nullable disable

using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// View model for the QSM activation details view; it listens for selection and activation
    /// events from the UI context and turns them into processor commands and sensor state changes.
    /// </summary>
    public class ActivateQSMDevicesDetailsViewModel : ActivationViewModelBase
    {
        #region Private Variables
        /// <summary>
        /// Stores the sensor that is selected on the view
        /// </summary>
        private SensorModelView selectedDevice;

        /// <summary>
        /// The selected link node model view.
        /// </summary>
        private EnclosureDeviceModelView selectedQSM;

        /// <summary>
        /// Records which processor command is awaiting a reply; it is always set before a command
        /// is sent so the reply and any timeout go to the matching handler.
        /// </summary>
        private CurrentAddressingCommandMode currentAddressingCommandMode;

        /// <summary>
        /// The processor model view.
        /// </summary>
        private ProcessorModelView processorModelView;

        /// <summary>
        /// These three values are cast to I18NStringKey and used as message keys when
        /// StartActivation or SetRFChannelForQSM cannot send its command.
        /// </summary>
        private const int ProcessorNotActivatedError = 15507;
        private const int ProcessorNotRespondingError = 16832;
        private const int ProcessorUnableToEnterActivationModeError = 35909;
        /// <summary>
        /// One-shot timeouts armed through AddressingModeWaitTimer: the enter and RF-channel
        /// commands wait up to 30000 ms, the exit command up to 10000 ms.
        /// </summary>
        private const int EnterAddressingTimeOutInMilliSecond = 30000;
        private const int ExitAddressingTimeOutInMilliSecond = 10000;

        /// <summary>
        /// The selected link node.
        /// </summary>
        private LinkNodeModelView selectedLink;

        /// <summary>
        /// The incoming command data.
        /// </summary>
        private const ParameterTypeInIncomingCommandParametersDictionary incomingCommandData = (ParameterTypeInIncomingCommandParametersDictionary)9;
        /// <summary>
        /// Cast to I18NStringKey to show the text the processor returns when the enter command
        /// answers with Success.
        /// </summary>
        private const int HarwareReportedError = 20124;
        /// <summary>
        /// True while a sensor has been heard whose serial number is not in activatedSensors,
        /// meaning a button was pressed on a sensor not yet matched to a planned entry.
        /// </summary>
        private bool isAnyInactivatedSensorButtonPressedInSpace;
        /// <summary>
        /// The most recently heard sensor; null means nothing is pending, and it is cleared on
        /// exit, on a section change and once the heard serial is assigned.
        /// </summary>
        private QsmSensorHeardInfo deviceHeardInfo;
        /// <summary>
        /// Never assigned in this class, so it keeps the uint default; serial numbers equal to it
        /// are treated as blank and are never put into activatedSensors by the edit or activate-all
        /// paths.
        /// </summary>
        private readonly uint INVALID_SERIAL_NUMBER;
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets the SelectedDevice
        /// </summary>
        public SensorModelView SelectedDevice
        {
            get => selectedDevice;
            set
            {
                // Publishes ObjectSelectedEvent only on a real change, so selecting the same
                // sensor again raises no event.
                if (selectedDevice != value)
                {
                    selectedDevice = value;
                    var args = new UIEventArgs(UIContext, selectedDevice);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
                    RaisePropertyChangedEvent(nameof(SelectedDevice));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether HideActionColumn
        /// </summary>
        public bool HideActionColumn => !IsInAddressingMode;

        /// <summary>
        /// Gets the selected link node model view.
        /// </summary>
        public EnclosureDeviceModelView SelectedQSM
        {
            get => selectedQSM;
            set
            {
                // The processor-system refresh runs only when the reference really changes.
                if (selectedQSM != value)
                {
                    selectedQSM = value;
                    SetSelectedProcessorSystemModelView();
                    RaisePropertyChangedEvent(nameof(SelectedQSM));
                }
            }
        }
        private ProcessorSystemModelView SelectedProcessorSystemModelView { get; set; }

        private void SetSelectedProcessorSystemModelView()
        {
            // Refreshes only when the module's processor has an assigned system whose Id differs
            // from the one already held, so reselecting modules on the same system starts no new
            // version update.
            if (selectedQSM != null && selectedQSM.ControllingProcessor.AssignedProcessorSystemModelView != null &&
                (SelectedProcessorSystemModelView == null ||
                SelectedProcessorSystemModelView.Id != selectedQSM.ControllingProcessor.AssignedProcessorSystemModelView.Id))
            {
                SelectedProcessorSystemModelView = selectedQSM.ControllingProcessor.AssignedProcessorSystemModelView;
                List<ProcessorSystem> processorSystems = new List<ProcessorSystem>();
                processorSystems.Add(SelectedProcessorSystemModelView.ProcessorSystem);
                // The IPL version update runs as a background task tied to cancellationToken, so
                // it can be cancelled along with the other work on this screen.
                StartTask(() => ProcessorVersionManager.UpdateIPLVersionForProcessorSystemsAsync(processorSystems, cancellationToken.Token), cancellationToken);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsAnyInactivatedSensorButtonPressedInSpace
        /// </summary>
        public bool IsAnyInactivatedSensorButtonPressedInSpace
        {
            get
            {
                return isAnyInactivatedSensorButtonPressedInSpace;
            }
            set
            {
                if (isAnyInactivatedSensorButtonPressedInSpace != value)
                {
                    isAnyInactivatedSensorButtonPressedInSpace = value;
                    RaisePropertyChangedEvent(nameof(IsAnyInactivatedSensorButtonPressedInSpace));
                }
            }
        }

        /// <summary>
        /// Gets or sets the DeviceHeardInfo
        /// </summary>
        
        public QsmSensorHeardInfo DeviceHeardInfo
        {
            get
            {
                return deviceHeardInfo;
            }
            set
            {
                if (deviceHeardInfo != value)
                {
                    deviceHeardInfo = value;
                    RaisePropertyChangedEvent(nameof(DeviceHeardInfo));
                }
            }
        }

        /// <summary>
        /// Gets the DevicePropertyModifiedCommand
        /// </summary>
        public ICommand DevicePropertyModifiedCommand { get; private set; }

        /// <summary>
        /// Gets the EscapeKeyPressCommand
        /// </summary>
        public ICommand EscapeKeyPressCommand { get; private set; }

        #endregion Public Properties
        public ICommand ActivateDeactivateQSMDeviceCommand { get; private set; }

        #region Private Functions
        private bool CheckIfCorrectDeviceTypeHeard(QSMAssignedDeviceClassType qsmAssignedDeviceClassType)
        {
            bool isCorrectDeviceTypeHeard = false;
            // Compares the class type reported by the processor with the class planned for the
            // sensor selected in the grid; with no selection the answer is always false.
            if (SelectedDevice != null && SelectedDevice.QSMAssignedDeviceClassType == qsmAssignedDeviceClassType)
            {
                isCorrectDeviceTypeHeard = true;
            }
            return isCorrectDeviceTypeHeard;
        }
        private void DevicePropertyModified(DataGridCellArgs parameter)
        {
            // Only edits to the SerialNumber column are handled; edits to other columns leave the
            // activation state unchanged.
            var modifiedSensorModelView = (SensorModelView)parameter.DataContext;
            if (parameter.ColumnIdentifier == "SerialNumber")
            {
                // The serial number the sensor was registered under is found by a reverse lookup
                // of activatedSensors, because the model view already holds the new value by this
                // time.
                var serialNumberBeforeModified = 0u;
                var serialNumberAfterModified = modifiedSensorModelView.SerialNumber;
                if (activatedSensors.ContainsValue(modifiedSensorModelView))
                {
                    serialNumberBeforeModified = activatedSensors.FirstOrDefault(p => p.Value == modifiedSensorModelView).Key;
                    // Outside activation mode, a changed serial on an activated sensor deactivates
                    // it and drops its old key; a non-blank new serial is kept and marked entered
                    // but is not re-registered.
                    if (!IsInAddressingMode && (serialNumberBeforeModified != serialNumberAfterModified))
                    {                       
                        modifiedSensorModelView.DeactivateDevice(null);
                        activatedSensors.Remove(serialNumberBeforeModified);
                        if (serialNumberAfterModified != INVALID_SERIAL_NUMBER)
                        {
                            modifiedSensorModelView.SerialNumber = serialNumberAfterModified;
                            modifiedSensorModelView.UpdateSerialNumberState(SerialNumberState.EnteredButNotVerified);
                        }
                    }
                    //QBA-103: While in activation mode update serial number from invalid but for blank serial number.
                    else if (IsInAddressingMode)
                    {
                        if (serialNumberAfterModified != INVALID_SERIAL_NUMBER)
                        {
                            activatedSensors.Remove(serialNumberBeforeModified);
                            activatedSensors.Add(modifiedSensorModelView.SerialNumber, modifiedSensorModelView);
                        }
                        else
                        {
                            // Blanking the serial in activation mode deactivates the sensor and
                            // removes its old key, so a later heard button with that serial counts
                            // as unmatched.
                            modifiedSensorModelView.DeactivateDevice(null);
                            activatedSensors.Remove(serialNumberBeforeModified);
                        }                        
                    }
                }
                else if (IsInAddressingMode && serialNumberAfterModified != INVALID_SERIAL_NUMBER)
                {
                    modifiedSensorModelView.ActivateDevice();
                    activatedSensors.Add(modifiedSensorModelView.SerialNumber, modifiedSensorModelView);
                    // If the typed serial is the one just heard, the pending heard state is
                    // cleared and DeviceHeardEvent is published with null heard info so listeners
                    // drop the pending device.
                    if (this.DeviceHeardInfo != null && serialNumberAfterModified == this.DeviceHeardInfo.SerialNumber)
                    {
                        IsAnyInactivatedSensorButtonPressedInSpace = false;
                        this.DeviceHeardInfo = null;
                        var deviceHeardEventArgs = new DeviceHeardEventArgs(UIContext, this.DeviceHeardInfo);
                        EventMessenger.PublishEvent<DeviceHeardEvent,DeviceHeardEventArgs>(deviceHeardEventArgs);
                    }
                }
                else if(!IsInAddressingMode)
                {
                    // Outside activation mode, an edit to a sensor that is not activated only
                    // marks its serial as entered but not verified.
                    modifiedSensorModelView.UpdateSerialNumberState(SerialNumberState.EnteredButNotVerified);
                }
            }
        }

        /// <summary>
        /// Bound to EscapeKeyPressCommand; the handler has no body, so the key press changes
        /// nothing.
        /// </summary>
        private void EscapeKeyPress(SensorModelView sensorModelView)
        {
        }

        /// <summary>
        /// Toggles one sensor: an activated sensor is removed from the map and deactivated,
        /// otherwise it takes the serial number of the heard device and is registered and
        /// activated.
        /// </summary>
        private void ActivateDeactivateDevice(SensorModelView sensorModelView)
        {
            if (sensorModelView.IsActivated)
            {
                activatedSensors.Remove(sensorModelView.SerialNumber);
                sensorModelView.DeactivateDevice(null);
                // When the deactivated sensor is the one the heard device matched, the heard info
                // keeps its serial but loses its sensor, and the flag is set so the heard device
                // is shown as unmatched again.
                if (this.DeviceHeardInfo != null && sensorModelView.Equals(this.DeviceHeardInfo.SensorModelView))
                {
                    this.DeviceHeardInfo.SensorModelView = null;
                    IsAnyInactivatedSensorButtonPressedInSpace = true;
                    DeviceHeardEventArgs deviceHeardEventArgs = new DeviceHeardEventArgs(UIContext, this.DeviceHeardInfo);
                    EventMessenger.PublishEvent<DeviceHeardEvent,DeviceHeardEventArgs>(deviceHeardEventArgs);
                }
            }
            else
            {
                if (this.DeviceHeardInfo == null)
                {
                    return;
                }
                try
                {
                    // Activating consumes the pending unmatched press: the flag is cleared and a
                    // null DeviceHeardEvent is published before the serial is assigned.
                    if(IsAnyInactivatedSensorButtonPressedInSpace)
                    {
                        IsAnyInactivatedSensorButtonPressedInSpace = false;
                        DeviceHeardEventArgs deviceHeardEventArgs = new DeviceHeardEventArgs(UIContext, null);
                        EventMessenger.PublishEvent<DeviceHeardEvent,DeviceHeardEventArgs>(deviceHeardEventArgs);
                    }
                    sensorModelView.SerialNumber = this.DeviceHeardInfo.SerialNumber;
                    // The sensor is added to the map before ActivateDevice, so a failure inside
                    // ActivateDevice leaves the map entry in place.
                    activatedSensors.Add(this.DeviceHeardInfo.SerialNumber, sensorModelView);
                    sensorModelView.ActivateDevice();
                }
                catch (PreValidationException ex)
                {
                    // Only a duplicate serial number offers recovery; every other pre-validation
                    // failure is shown as an error and the sensor stays inactive.
                    if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SerialNumberUniqueForSensorsException)
                    {
                        // The sensor that already owns the heard serial is looked up among all
                        // sensors in the project, so its AssignedTo can be shown in the warning.
                        var previousSensorModelView = ProjectModelView.GetInstance.DomainModelView.RootAreaModelView.GetAllSensors()[DeviceHeardInfo.SerialNumber];
                        string message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WARNING_8, previousSensorModelView.AssignedTo, sensorModelView.AssignedTo, previousSensorModelView.AssignedTo);
                        var result = MessageDialogService.ShowDualStateMessageBox(message,  BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WARNING_TXT), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AUTO_RESOLVE), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CANCEL), CustomDialogIcons.Warning);                        
                        // Auto-resolve runs in two recursive steps. First the earlier owner is
                        // deactivated, which removes its map entry and may clear the heard info's
                        // sensor. The flag is then set again, so the second call for this sensor
                        // takes the activate branch: it clears the flag, publishes null and claims
                        // the serial.
                        if (result == DualStateDialogResult.Button1)
                        {
                            ActivateDeactivateDevice(previousSensorModelView);
                            IsAnyInactivatedSensorButtonPressedInSpace = true;
                            ActivateDeactivateDevice(sensorModelView);
                        }
                    }
                    else
                    {
                        MessageDialogService.ShowError(ex.Message);
                    }
                }
            }

        }

        /// <summary>
        /// Rebuilds the map from the selected module's wireless sensors, keeping only those already
        /// activated, so it matches the model whenever a module is selected.
        /// </summary>
        private void InitialiseActivatedSensorDictionary()
        {
            activatedSensors.Clear();
            foreach (SensorModelView sensorModelView in SelectedQSM.WirelessSensorsList)
            {
                if (sensorModelView.IsActivated)
                {
                    activatedSensors.Add(sensorModelView.SerialNumber, sensorModelView);
                }
            }
        }
        #region Overridden public Methods

        ///<inheritdoc/>
        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            // Deselecting this context while in activation mode exits activation first;
            // SelectedQSM must still be set because ExitActivation reads its serial number.
            base.OnObjectDeSelected(eventArguments);

            if (eventArguments.UIContext == QuantumResiUIContext.ActivateQSMDevices)
            {
                if (IsInAddressingMode)
                {
                    ExitActivation();
                    DeviceHeardInfo = null;
                }
                SelectedQSM = null;
            }
        }

        ///<inheritdoc/>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            base.OnObjectSelected(eventArguments);
            // Only these selection types are handled. All of them clear the current module, but
            // only a link node whose device belongs to the QSM class selects a new one.
            if (eventArguments.UIContext == QuantumResiUIContext.ActivateQSMDevices && (eventArguments.Data is LinkNodeModelView || eventArguments.Data is AreaModelView ||
                eventArguments.Data is ProcessorModelView || eventArguments.Data is EnclosureModelView || eventArguments.Data is EnclosureDeviceModelView))
            {
                SelectedQSM = null;
                if (eventArguments.Data is LinkNodeModelView)
                {
                    var linkNodeModelView = (LinkNodeModelView)eventArguments.Data;
                    if (linkNodeModelView.DeviceModelView.DeviceClassType.IsDeviceClassForQSM())
                    {
                        // The controlling processor and its link node are cached here because
                        // every enter, channel and exit command is sent through them.
                        SelectedQSM = (EnclosureDeviceModelView)linkNodeModelView.DeviceModelView;
                        processorModelView = SelectedQSM.ControllingProcessor;
                        selectedLink = SelectedQSM.LinkNodeOnControllingProcessor;
                        InitialiseActivatedSensorDictionary();
                    }
                }
            }
        }
        #endregion

        #region overridden private methods  

        private void OnActivationEvents(UICommunicationEventArgs eventArguments)
        {
            // Dispatches by payload type: an ActivationState starts or ends activation, and an
            // ActivationSection payload resets the heard device.
            if (eventArguments.Data is ActivationState)
            {
                var activationState = (ActivationState)eventArguments.Data;
                if (activationState == ActivationState.EnteringAddressingMode)
                {
                    OnEnteringActivationMode(eventArguments);
                }
                else if (activationState == ActivationState.ExitingAddressingModeCorrectly)
                {
                    OnExitingActivationMode(eventArguments);
                }
            }
            else if (eventArguments.Data is ActivationSection)
            {
                OnCurrentActivationSectionChanged(eventArguments);
            }
        }

        private void OnEnteringActivationMode(UICommunicationEventArgs args)
        {

            // Activation starts only when communication is online and the processor is activated;
            // otherwise the request is ignored without a message.
            if (IsCommunicationModeOnline() && IsProcessorActivated(processorModelView))
            {
                IsAnyInactivatedSensorButtonPressedInSpace = false;
                // The map is emptied before activation because ActivateAllSensors later adds every
                // sensor again with Add, which would throw on keys already present.
                activatedSensors.Clear();
                // The product type selects which save-and-transfer routine must succeed before
                // activation; if neither product check matches, nothing is sent.
                if ((GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && SaveAndTransferProject(processorModelView)) || 
                    (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && SaveAndTransferQuantumOrMyRoomProject(processorModelView)))
                {
                    // If the transfer worked but the OS upgrade did not finish, the display is
                    // reset through the error path instead of sending the enter command.
                    if (IsOSUpgradeDoneSuccessfully)
                    {
                        StartActivation();
                    }
                    else
                    {
                        UpdateDisplayOnAddressingModeError();
                    }
                }
            }
        }

        private void OnExitingActivationMode(object obj)
        {
            IsAnyInactivatedSensorButtonPressedInSpace = false;
            DeviceHeardInfo = null;
            ExitActivation();
        }

        private void OnCurrentActivationSectionChanged(UICommunicationEventArgs args)
        {
            // Setting DeviceHeardInfo to null raises its property change, so the view drops the
            // heard device when the section changes.
            DeviceHeardInfo = null;  // Reset the heard device if the user changes the current section while in Activation mode
        }

        /// <summary>
        /// Makes the UI ready for addressing
        /// </summary>
        private void UpdateDisplayOnEnteringAddressingMode()
        {
            // From this point replies are treated as heard-sensor reports, and the rest of the
            // screen is told that addressing mode has been entered.
            IsInAddressingMode = true;
            currentAddressingCommandMode = CurrentAddressingCommandMode.ReadyToIdentifyRFSensorsFromSpace;
            var uiEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateQSMDevicesDetailsView,
                   QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeEntered);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiEventArgs);
            // Runs after the mode change and event so every sensor with a non-blank serial is
            // activated and registered for matching heard reports.
            ActivateAllSensors();
            
        }

        private void ActivateAllSensors()
        {
            foreach (SensorModelView sensorModelView in SelectedQSM.WirelessSensorsList)
            {
                // A sensor with a non-blank serial is activated and registered; an already
                // activated sensor is registered as it is; an inactive sensor with a blank serial
                // is skipped.
                if (!sensorModelView.IsActivated && sensorModelView.SerialNumber != INVALID_SERIAL_NUMBER)
                {
                    sensorModelView.ActivateDevice();
                    activatedSensors.Add(sensorModelView.SerialNumber, sensorModelView);
                }
                else if (sensorModelView.IsActivated)
                {
                    activatedSensors.Add(sensorModelView.SerialNumber, sensorModelView);
                }
            }
        }

        /// <summary>
        /// Sets the control property to not in addressing mode
        /// </summary>
        private void UpdateDisplayOnExitingAddressingMode()
        {
            // Returns to idle so no further reply is matched to an addressing handler, then
            // announces the exit.
            IsInAddressingMode = false;
            currentAddressingCommandMode = CurrentAddressingCommandMode.None;
            var uiEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateQSMDevicesDetailsView,
                   QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeExited);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiEventArgs);
        }
        /// <summary>
        /// Sets the control property when command fails to be extecuted by processor. Also notify CommandFailureResponse
        /// </summary>
        protected override void UpdateDisplayOnAddressingModeError()
        {
            // UI and mode are reset at once, while the exited event is queued on the dispatcher at
            // Background priority, so it is published on the dispatcher thread after pending
            // higher-priority work.
            EnableUI();
            IsInAddressingMode = false;
            currentAddressingCommandMode = CurrentAddressingCommandMode.None;

            Dispatcher.BeginInvoke(new DispatcherOperationCallback(param =>
            {
                var uiEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateQSMDevicesDetailsView,
                       QuantumResiUICommunicationType.ActivationEvents, ActivationState.AddressingModeExited);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiEventArgs);
                return null;
            }), System.Windows.Threading.DispatcherPriority.Background, new object());
        }

        #region Action Timer functions
        /// <summary>
        /// Logs failure and goes to normal state by this function if no response is received from processor for setting RF Channel number
        /// </summary>
        /// <param name="incomingCommand">Which the processor sent</param>
        private void HandleSetRFChannelNumberCommandResponse(IncomingCommandValue incomingCommand)
        {
            // Replies without a status parameter are ignored, and the timer stays armed.
            if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.StatusOfCommandApplication))
            {
                var status = (DeviceOrLinkCommandStatusCommand.Status)Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.StatusOfCommandApplication));
                switch (status)
                {
                    // A callback-code status means the channel is in place, so the timer is
                    // stopped and the screen enters addressing mode.
                    case DeviceOrLinkCommandStatusCommand.Status.CallbackActivationCodeSet:
                        DisposeTimerAndStopWaitingForResponse();
                        EnableUI();
                        UpdateDisplayOnEnteringAddressingMode();
                        break;
                    case DeviceOrLinkCommandStatusCommand.Status.ChecksumFailedOrIncorrect:
                    case DeviceOrLinkCommandStatusCommand.Status.DeviceAlreadyActiveOrArrayFull:
                        DisposeTimerAndStopWaitingForResponse();
                        UpdateDisplayOnAddressingModeError();
                        break;
                    case DeviceOrLinkCommandStatusCommand.Status.Success:
                        // On Success the default channel for the module's RF frequency type is
                        // compared with the channel stored on the module. When they differ, the
                        // user is told and addressing mode is left instead of entered.
                        var UpdatedRFChanelNumber = RFChannelInfoDataProvider.GetProvider().GetDefaultRFChannelForFrequencyType(SelectedQSM.RFController.RFFrequencyType);
                        if (UpdatedRFChanelNumber != SelectedQSM.RFController.RFChannelNumber)
                        {
                            // X2 formats the channel as two upper-case hex digits, so channel 15
                            // is shown as 0F.
                            string rfShowChannel = UpdatedRFChanelNumber.ToString("X2");
                            MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.RF_CHANNEL_CHANGED_AS_THE_ALREADY_SET_CHANNEL_IS_INVALID_FOR_SELECTED_FREQUENCY_FOR_QSM, SelectedQSM.DisplayName, rfShowChannel));
                            DisposeTimerAndStopWaitingForResponse();
                            EnableUI();
                            UpdateDisplayOnExitingAddressingMode();
                        }
                        else
                        {
                            DisposeTimerAndStopWaitingForResponse();
                            EnableUI();
                            UpdateDisplayOnEnteringAddressingMode();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Logs failure and goes to normal state by this function if no response is received from processor for entering addressing mode
        /// </summary>
        /// <param name="incomingCommand">Which the processor sent</param>
        private void HandleEnterAddressingModeCommandResponse(IncomingCommandValue incomingCommand)
        {

            // As with the other handlers, a reply without a status parameter leaves the timer
            // running until a later reply or a timeout.
            if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.StatusOfCommandApplication))
            {
                var status = (DeviceOrLinkCommandStatusCommand.Status)Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.StatusOfCommandApplication));
                switch (status)
                {
                    case DeviceOrLinkCommandStatusCommand.Status.CallbackActivationCodeSet:
                        // A callback-code reply that echoes the SetCallbackActivationCode action
                        // carries the system subnet and RF channel. These are stored on the link's
                        // assignment and the handler returns with the timer still armed, waiting
                        // for the next reply.
                        if ((byte)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.ActionTypeInDeviceOrLinkCommand) == (byte)ActionTypeAtomicEnums.RadioQSMCommandProtocolType.SetCallbackActivationCode)
                        {
                            selectedLink.LinkAssignedTo.SubnetAddress = (ushort)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.SubnetIdOfSystem);
                            selectedLink.LinkAssignedTo.SystemRFChannel = (byte)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.SystemRFChannel);
                            return;
                        }
                        // Any other callback-code reply ends the enter step, and the RF channel is
                        // set next.
                        DisposeTimerAndStopWaitingForResponse();
                        SetRFChannelForQSM();
                        break;
                    case DeviceOrLinkCommandStatusCommand.Status.ChecksumFailedOrIncorrect:
                    case DeviceOrLinkCommandStatusCommand.Status.DeviceAlreadyActiveOrArrayFull:
                        DisposeTimerAndStopWaitingForResponse();
                        UpdateDisplayOnAddressingModeError();
                        break;
                    case DeviceOrLinkCommandStatusCommand.Status.Success:
                        // The parameter read with incomingCommandData holds the processor's text,
                        // which is converted to a string and shown in the hardware-error message.
                        string strFromProcessor = Convert.ToString(incomingCommand.GetParameterValue(incomingCommandData));
                        MessageDialogService.ShowInformation(languageManager.GetString((I18NStringKey)HarwareReportedError, strFromProcessor));
                        DisposeTimerAndStopWaitingForResponse();

                        // QSE-242: We need to exit addressing on the processor level to correctly bring the processor
                        //          back to "normal" state
                        ExitActivation();
                        break;
                }
            }
        }

        /// <summary>
        /// Logs failure and goes to normal state by this function if no response is received from processor for exiting addresing mode
        /// </summary>
        /// <param name="incomingCommand">Which the processor sent</param>
        private void HandleExitAddressingModeCommandResponse(IncomingCommandValue incomingCommand)
        {
            // The timer is stopped and the UI enabled for every exit reply, including ones without
            // a status or with an unlisted status.
            DisposeTimerAndStopWaitingForResponse();
            EnableUI();

            if (incomingCommand.ContainsParameter(ParameterTypeInIncomingCommandParametersDictionary.StatusOfCommandApplication))
            {
                var status = (DeviceOrLinkCommandStatusCommand.Status)Convert.ToUInt32(incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.StatusOfCommandApplication));
                switch (status)
                {
                    // A callback-code status confirms a normal exit;
                    // DeviceAlreadyActiveOrArrayFull or Success sends the screen through the error
                    // reset; any other status changes nothing more.
                    case DeviceOrLinkCommandStatusCommand.Status.CallbackActivationCodeSet:
                        UpdateDisplayOnExitingAddressingMode();
                        break;
                    case DeviceOrLinkCommandStatusCommand.Status.DeviceAlreadyActiveOrArrayFull:
                    case DeviceOrLinkCommandStatusCommand.Status.Success:
                        DisposeTimerAndStopWaitingForResponse();
                        UpdateDisplayOnAddressingModeError();
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Parses the incoming response from the processor for back end action
        /// This function updates the UI with result of "Identifying receiver"
        /// </summary>
        /// <param name="incomingCommand">incoming response command</param>
        private void HandleReadyToIdentifyRFDevicesFromSpaceModeCommandResponse(IncomingCommandValue incomingCommand)
        {
            // Only PreSetAndAddressing replies count as heard sensors; other replies in this mode
            // are ignored.
            if (incomingCommand.IncomingCommandIdentifier.IncomingCommandType == IncomingCommandType.PreSetAndAddressingCommand)
            {
                currentAddressingCommandMode = CurrentAddressingCommandMode.ReadyToIdentifyRFSensorsFromSpace;
                UpdateDisplayOnDeviceIdentified(incomingCommand);
            }
        }

        /// <summary>
        /// Updates display with the identified device
        /// </summary>
        /// <param name="incomingCommand">The incoming command.</param>
        internal void UpdateDisplayOnDeviceIdentified(IncomingCommandValue incomingCommand)
        {
            // A heard serial with no entry in activatedSensors sets the flag that shows an
            // unmatched button press; a matched serial leaves the flag as it was.
            var heardSerialNumber = (uint)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.HeardSerialNumber);
            if (!activatedSensors.ContainsKey(heardSerialNumber))
            {
                IsAnyInactivatedSensorButtonPressedInSpace = true;
            }
            // The reported class byte is cast to QSMAssignedDeviceClassType and compared with the
            // selected grid sensor, so the view can show whether the right kind of device was
            // pressed.
            QSMAssignedDeviceClassType qsmAssignedDeviceClassType = (QSMAssignedDeviceClassType)(byte)incomingCommand.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.DeviceClassInAddressingOrReceivedKeypad);
            var activatedSensorObj = GetActivatedSensorWithHeardSerialNumber(heardSerialNumber);
            // The heard info keeps the heard serial, the activated sensor already holding it (or
            // null), and the type check; the same object is then published in DeviceHeardEvent.
            this.DeviceHeardInfo = new QsmSensorHeardInfo(heardSerialNumber, INVALID_SERIAL_NUMBER, null, qsmAssignedDeviceClassType, activatedSensorObj, CheckIfCorrectDeviceTypeHeard(qsmAssignedDeviceClassType));
            var deviceHeardEventArgs = new DeviceHeardEventArgs(UIContext, deviceHeardInfo);
            EventMessenger.PublishEvent<DeviceHeardEvent,DeviceHeardEventArgs>(deviceHeardEventArgs);
        }
        private SensorModelView GetActivatedSensorWithHeardSerialNumber(uint serialNumber)
        {
            SensorModelView activatedSensorObj = null;
            if (SelectedQSM != null)
            {
                // Only a sensor that is both activated and carries the serial counts; with no
                // module selected the result is always null.
                activatedSensorObj = SelectedQSM.WirelessSensorsList.FirstOrDefault(p => p.SerialNumber == serialNumber && p.IsActivated);
            }
            return activatedSensorObj;
        }
        protected override bool SaveAndTransferProject(ProcessorModelView processorModelView)
        {
            bool result = true;
            // The UI is disabled and a message about checking the IPL version is shown before the
            // ping; the result is false only when PingAndUpgradeOSIfNeeded fails.
            DisableUI();
            MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CHECKING_IPL_VERSION));
            if (!PingAndUpgradeOSIfNeeded(processorModelView))
            {
                result = false;
                return result;
            }
            return result;
        }
        /// <summary>
        /// Implementation for Receiving the response from the processor. Function is invoked in the context of the communication thread.
        /// Function pushes the response to the UI thread and parses the incoming response there.
        /// This function checks against the sent command.updates the UI accordingly.
        /// </summary>
        /// <param name="incomingCommand">The response command.</param>
        protected override void HandleReceivedCommand(IncomingCommandValue incomingCommand)
        {
            // The reply is read according to the command last sent; in idle mode any reply is
            // reported as unrecognized.
            switch (currentAddressingCommandMode)
            {
                case CurrentAddressingCommandMode.ActivateSensors:
                    HandleEnterAddressingModeCommandResponse(incomingCommand);
                    break;
                case CurrentAddressingCommandMode.ExitingAddressingMode:
                    HandleExitAddressingModeCommandResponse(incomingCommand);
                    break;
                case CurrentAddressingCommandMode.ReadyToIdentifyRFSensorsFromSpace:
                    HandleReadyToIdentifyRFDevicesFromSpaceModeCommandResponse(incomingCommand);
                    break;
                case CurrentAddressingCommandMode.SetRFChannel:
                     HandleSetRFChannelNumberCommandResponse(incomingCommand);
                     break;
                default:
                    MessageDialogService.ShowError("Unrecognized command");
                    break;
            }
        }
        /// <summary>
        /// Empty override: a command timeout reported by the base class causes no action on this
        /// screen.
        /// </summary>
        protected override void HandleCommandTimeout() { }

        /// <summary>
        /// Empty override: a processor that stops communicating causes no action on this screen.
        /// </summary>
        protected override void HandleProcessorNotCommunicating() { }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Each grid action is bound to its handler here; these commands stay null until
            // ConfigureCommands has run.
            DevicePropertyModifiedCommand = new DelegateCommand<DataGridCellArgs>(DevicePropertyModified);
            EscapeKeyPressCommand = new DelegateCommand<SensorModelView>(EscapeKeyPress);
            ActivateDeactivateQSMDeviceCommand = new DelegateCommand<SensorModelView>(ActivateDeactivateDevice);
        }
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Activation events are taken only from the ActivateQSMDevices context, and
            // OnActivateActionChanged runs only when a different activate action is chosen.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivationEvents, QuantumResiUICommunicationType.ActivationEvents, args => (args.UIContext == QuantumResiUIContext.ActivateQSMDevices));
            SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(OnActivateActionChanged, args => !args.Data.Equals(ActivateAction.ActivateQSMDevices));
        }
        protected override void StartActivation()
        {
            DisableUI();
            // The mode is set and the timer armed before sending, so a fast reply or a timeout is
            // read as the enter step.
            currentAddressingCommandMode = CurrentAddressingCommandMode.ActivateSensors;
            // A period of Timeout.Infinite makes the timer fire once, after 30000 ms, unless a
            // handler disposes it first.
            AddressingModeWaitTimer.Change(EnterAddressingTimeOutInMilliSecond, System.Threading.Timeout.Infinite);
            if (!processorModelView.EnterAddressingModeCommandForQSM(selectedLink, SelectedQSM.SerialNumber, this))
            {
                // When the command cannot be sent, the message states why: first a processor that
                // is not activated, then one not responding, otherwise a general failure.
                if (!processorModelView.IsActivated)
                {
                    MessageDialogService.ShowInformation(languageManager.GetString((I18NStringKey)ProcessorNotActivatedError, processorModelView.DeviceName));
                }
                else if (!processorModelView.IsResponding)
                {
                    MessageDialogService.ShowInformation(languageManager.GetString((I18NStringKey)ProcessorNotRespondingError, processorModelView.DeviceName));
                }
                else
                {
                    MessageDialogService.ShowInformation(languageManager.GetString((I18NStringKey)ProcessorUnableToEnterActivationModeError));
                }
                UpdateDisplayOnAddressingModeError();
            }
        }

        private void SetRFChannelForQSM()
        {
            currentAddressingCommandMode = CurrentAddressingCommandMode.SetRFChannel;
            AddressingModeWaitTimer.Change(EnterAddressingTimeOutInMilliSecond, System.Threading.Timeout.Infinite);
           // The RF controller's component number addresses the channel command, which carries the
           // channel already stored on the module.
           ushort address = SelectedQSM.RFController.CalculateComponentNumber();
            if (!processorModelView.SetRFChannelNumberCommandForQSM(selectedLink, SelectedQSM.RFController.RFChannelNumber, SelectedQSM.SerialNumber, address, this))
            {
                // Any send failure here is reported with the processor-not-activated message
                // before the display is reset.
                MessageDialogService.ShowInformation(languageManager.GetString((I18NStringKey)ProcessorNotActivatedError, processorModelView.DeviceName));
                UpdateDisplayOnAddressingModeError();
            }
        }

        protected override void ExitActivation()
        {

            DisableUI();
            // The mode switches to the exit step and a one-shot 10000 ms timer is armed before the
            // command is sent, so its reply goes to HandleExitAddressingModeCommandResponse.
            currentAddressingCommandMode = CurrentAddressingCommandMode.ExitingAddressingMode;
            AddressingModeWaitTimer.Change(ExitAddressingTimeOutInMilliSecond, System.Threading.Timeout.Infinite);
            if (!(processorModelView.ExitAddressingModeCommandForQSM(selectedLink, SelectedQSM.SerialNumber, this)))
            {
                UpdateDisplayOnAddressingModeError();
            }
        }
        /// <summary>
        /// Empty: this screen sends no per-device command; sensors are activated and deactivated in
        /// their model views by ActivateDeactivateDevice, DevicePropertyModified and
        /// ActivateAllSensors.
        /// </summary>
        protected override void SendCommandToDeActivate(object addressableEntity)
        {

        }
        protected override void SendCommandToActivate(object addressableEntity, uint serialNumberOrComponentNumber)
        {

        }


        /// <summary>
        /// Handles the addressing mode time out handler.
        /// </summary>
        /// <param name="stateObject">The state object.</param>
        protected override void AddressingModeTimeOutHandler(object stateObject)
        {
            // A timeout resets the display only during the enter, RF-channel or exit step; in any
            // other mode it does nothing.
            switch (currentAddressingCommandMode)
            {
                case CurrentAddressingCommandMode.ActivateSensors:
                    UpdateDisplayOnAddressingModeError();
                    break;
                case CurrentAddressingCommandMode.SetRFChannel:
                    UpdateDisplayOnAddressingModeError();
                    break;
                case CurrentAddressingCommandMode.ExitingAddressingMode:
                    UpdateDisplayOnAddressingModeError();
                    break;
            }
        }
        #endregion
        #endregion Private Functions

        /// <summary>
        /// Maps each serial number to the activated sensor of the selected module; it is rebuilt
        /// when a module is selected, and it is cleared and refilled on entering activation mode.
        /// </summary>
        private Dictionary<uint, SensorModelView> activatedSensors = new Dictionary<uint, SensorModelView>();
    }
}
