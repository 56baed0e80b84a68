/*
 * Turns device-upload error events from the monitor client into localized transfer warnings, runs
 * component transfers, tracks their progress, and routes transfer commands that arrive as UI
 * communication events. OnTransferEvents dispatches each command: a full start reads the publish
 * flags and hands off to StartTransferProcess, while component-only and retry runs each start a
 * thread-pool task. That task subscribes to upload events, validates processor communication and
 * calls the database transfer helper, then either finishes at once or begins component progress
 * tracking. ComponentTransferComplete fills the progress bar, unsubscribes and returns control to
 * the UI thread. The shared flags (isTransferringToComponentsOnly, cancellationTokenSource,
 * resumeTransferAfterAuditRuleFailed, totalComponentsExpected) link the UI-thread handlers to the
 * background task, so their order of setting matters.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.CommonWpfControls;
using System.Text;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails
{
    public partial class TransferDetailsViewModel : OSUpgradeBase
    {
        #region DeviceFailureEvents

        /// <summary>
        /// Builds at most one localized warning for a device programming error that the monitor
        /// client reports. The message is built under lockObject, so concurrent events build their
        /// text one at a time, and it is logged after the lock is released. Events with no domain
        /// object id, an object that can no longer be fetched, or an error type without a message
        /// produce no log entry.
        /// </summary>
        private void OnDeviceUploadProgrammingError(object sender, DeviceUploadProgrammingErrorEventArgs argument)
        {
            // Stays empty unless a branch below matches both the object type and the error type;
            // the check at the end relies on that to skip logging.
            string logMessage = string.Empty;
            lock (lockObject)
            {
                if (argument.DomainObjectId != null)
                {
                    // Set only by the branches that report the owning device's path: switch-leg
                    // controllers, zone control UIs and sensor connections.
                    DomainDeviceBase domainObject = null;
                    switch (argument.ObjectType)
                    {
                        #region keypadButton
                        case ObjectType.Button:
                            KeypadButton keypadButton = KeypadButton.Fetch((uint)argument.DomainObjectId);
                            if (keypadButton != null)
                            {
                                KeypadButtonModelView keypadButtonModelView =
                                        ModelViewCache.GetModelView(keypadButton, typeof(KeypadButtonModelView)) as KeypadButtonModelView;
                                // The button is named by its engraved text in quotes, or by its
                                // component number if it has no text. For example, engraved text
                                // Off becomes "Off" with the quotes included, and an unengraved
                                // button numbered 3 becomes 3.
                                string logNumber = keypadButtonModelView.CompleteUserEngravedText;
                                if (string.IsNullOrEmpty(logNumber))
                                {
                                    logNumber = keypadButton.ComponentNumber.ToString();
                                }
                                else
                                {
                                    logNumber = string.Format("\"{0}\"", logNumber);
                                }
                                switch (argument.ErrorType)
                                {
                                    // LED-select and step errors fall through to break on purpose,
                                    // so they leave the message empty and nothing is logged for
                                    // them.
                                    case DeviceUploadProgrammingErrorEvent.ErrorTypes.LEDSelectError:
                                    case DeviceUploadProgrammingErrorEvent.ErrorTypes.StepError:
                                        break;
                                    // The advanced, dual-action and dual-action-off variants pick
                                    // different string keys, but each receives the same two
                                    // arguments: the button label and the button's path without
                                    // the root area, processor system or item name.
                                    case DeviceUploadProgrammingErrorEvent.ErrorTypes.ButtonTypeError:
                                        logMessage =
                                        ViewModelBase.languageManager.GetString(I18NStringKey.YOU_COULD_NOT_TRANSFER_CFIG_OF_ADVD_BTTN_TO_DEVICE, logNumber,
                                               keypadButton.Path.FullPathWithoutRootAreaAndProcessorSystemAndItemNameWithAngleSeparator);
                                        break;
                                    case DeviceUploadProgrammingErrorEvent.ErrorTypes.ButtonTypeError_DualAction:
                                        logMessage =
                                        ViewModelBase.languageManager.GetString(I18NStringKey.YOU_COULD_NOT_TRANSFER_CFIG_OF_DUAL_ACTION_BTTN_TO_DEVICE, logNumber,
                                               keypadButton.Path.FullPathWithoutRootAreaAndProcessorSystemAndItemNameWithAngleSeparator);
                                        break;
                                    case DeviceUploadProgrammingErrorEvent.ErrorTypes.ButtonTypeError_DualAction_Off:
                                        logMessage =
                                        ViewModelBase.languageManager.GetString(I18NStringKey.YOU_COULD_NOT_TRANSFER_CFIG_OF_DUAL_ACTION_BTTN_OFF_TO_DEVICE, logNumber,
                                               keypadButton.Path.FullPathWithoutRootAreaAndProcessorSystemAndItemNameWithAngleSeparator);
                                        break;
                                    case DeviceUploadProgrammingErrorEvent.ErrorTypes.LEDNumberCheckFail:

                                        // This key takes its arguments as an explicit object
                                        // array; the values are the same label and path used by
                                        // the other button errors.
                                        logMessage =
                                            ViewModelBase.languageManager.GetString(
                                               I18NStringKey.YOU_TRIED_TO_TRANSFER_A_KEYPAD_WHERE_THE_NUMBER_OF_BTTNS_AND_LEDS_DONT_MATCH, new object[] { logNumber, keypadButton.Path.FullPathWithoutRootAreaAndProcessorSystemAndItemNameWithAngleSeparator });
                                        break;
                                    default:
                                        break;
                                }
                            }

                            break;
                        #endregion

                        #region area
                        // Area errors report the area's own path without the item-name trim,
                        // because the area itself is the item being named.
                        case ObjectType.Area:
                            Area area = Area.Fetch((uint)argument.DomainObjectId);
                            if (area != null)
                            {
                                switch (argument.ErrorType)
                                {
                                    case DeviceUploadProgrammingErrorEvent.ErrorTypes.FireAlarmInvalid:
                                        logMessage = ViewModelBase.languageManager.GetString(I18NStringKey.TRANSFER_FAILED_AS_FIRE_ALARM_ZONE_NOT_SEGMENTED,
                                            area.Path.FullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                                        break;
                                    case DeviceUploadProgrammingErrorEvent.ErrorTypes.FireAlarmMissing:
                                        logMessage = ViewModelBase.languageManager.GetString(I18NStringKey.YOU_TRIED_TO_TRANSFER_FROM_A_AREAWHERE_FIRE_ALARM_IS_MISSING,
                                               area.Path.FullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                                        break;
                                    case DeviceUploadProgrammingErrorEvent.ErrorTypes.TimeClockProcessorAssignmentMissing:
                                        logMessage = ViewModelBase.languageManager.GetString(I18NStringKey.YOU_TRIED_TO_TRANSFER_FROM_A_AREAWHERE_TIME_CLOCK_PROCESSOR_ASSIGNMENT_IS_MISSING,
                                               area.Path.FullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                        #endregion

                        #region gpd group
                        case ObjectType.GPDGroup:
                            // The fetched group is only checked for existence; the GPD message
                            // takes no arguments.
                            if (GPDGroup.Fetch((uint)argument.DomainObjectId) != null)
                            {
                                switch (argument.ErrorType)
                                {
                                    case DeviceUploadProgrammingErrorEvent.ErrorTypes.GPDCheckFail:
                                        logMessage = ViewModelBase.languageManager.GetString(I18NStringKey.GPD_GROUP_ERROR, null);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                        #endregion

                        #region switchCoverController
                        case ObjectType.SwitchLegController:
                            SwitchLegController switchLegController = SwitchLegController.Fetch((uint)argument.DomainObjectId);
                            if (switchLegController != null)
                            {
                                // The message names the device that holds the controller, so the
                                // parent's path is used rather than the controller's own path.
                                domainObject = switchLegController.BelridorParent as DomainDeviceBase;
                                switch (argument.ErrorType)
                                {
                                    case DeviceUploadProgrammingErrorEvent.ErrorTypes.BadROMdata:
                                        // The zone number comes from the zone tied to the
                                        // controller's assigned switch leg.
                                        logMessage =
                                        ViewModelBase.languageManager.GetString(I18NStringKey.YOU_TRIED_TO_TRANSFER_A_SCVC_WITHZONE_N_WHICH_DOES_NOT_HAVE_A_VALID_SWITCH_ON_IT,
                                        switchLegController.AssignedSwitchLeg.AssociatedZone.ZoneNumber, domainObject.Path.FullPathWithoutRootAreaAndProcessorSystemAndItemNameWithAngleSeparator);
                                        break;
                                    case DeviceUploadProgrammingErrorEvent.ErrorTypes.Unknown:
                                    default:
                                        break;
                                }
                            }
                            break;
                        #endregion

                        #region zoneControlUI
                        case ObjectType.ZoneControlUI:
                            ZoneControlUI zoneControlUI = ZoneControlUI.Fetch((uint)argument.DomainObjectId);
                            if (zoneControlUI != null)
                            {
                                // Handled like the switch-leg controller: the zone number comes
                                // from the assigned zone, and the path comes from the parent
                                // device.
                                domainObject = zoneControlUI.BelridorParent as DomainDeviceBase;
                                switch (argument.ErrorType)
                                {
                                    case DeviceUploadProgrammingErrorEvent.ErrorTypes.BadROMdata:
                                        logMessage =
                                        ViewModelBase.languageManager.GetString(I18NStringKey.YOU_TRIED_TO_TRANSFER_A_SCVC_WITHZONE_N_WHICH_DOES_NOT_HAVE_A_VALID_SWITCH_ON_IT,
                                        zoneControlUI.AssignedZone.ZoneNumber, domainObject.Path.FullPathWithoutRootAreaAndProcessorSystemAndItemNameWithAngleSeparator);
                                        break;
                                    case DeviceUploadProgrammingErrorEvent.ErrorTypes.Unknown:
                                    default:
                                        break;
                                }
                            }
                            break;
                        #endregion

                        #region sensorConnection
                        case ObjectType.SensorConnection:
                            {
                                SensorConnection sensorConnection = SensorConnection.Fetch((uint)argument.DomainObjectId);

                                if (sensorConnection != null)
                                {
                                    // Only the first sensor assigned to the connection is used to
                                    // build the message.
                                    Sensor sensor = sensorConnection.GetAssignedSensors()[0];

                                    // The device to name is taken from the sensor's first device
                                    // association when one exists; otherwise it is the
                                    // connection's own parent device.
                                    if (sensor.ObservableAssignedDeviceSensorAssociation.Count > 0)
                                    {
                                        domainObject = sensor.ObservableAssignedDeviceSensorAssociation.First().BelridorParent as DomainDeviceBase;
                                    }
                                    else
                                    {
                                        domainObject = sensorConnection.BelridorParent as DomainDeviceBase;
                                    }

                                    switch (argument.ErrorType)
                                    {
                                        case DeviceUploadProgrammingErrorEvent.ErrorTypes.BadROMdata:
                                            {
                                                // The sensor's cached model view supplies its path
                                                // without the area; the message combines the
                                                // connection number, that sensor path and the owning
                                                // device path.
                                                SensorModelView sensorModelView = SensorModelView.GetSensorModelViewFromCache(sensor);

                                                logMessage =
                                                ViewModelBase.languageManager.GetString(I18NStringKey.YOU_TRIED_TO_TRANSFER_W_SCONWITHASSIGNED_X_TO_Y_WHICH_DOES_NOT_HAVE_A_VALID_ASSIGNMENT,
                                                sensorConnection.SensorConnectionNumber, sensorModelView.FullPathWithoutAreaWithAngleSeparator,
                                                domainObject.Path.FullPathWithoutRootAreaAndProcessorSystemAndItemNameWithAngleSeparator);

                                                break;
                                            }

                                        case DeviceUploadProgrammingErrorEvent.ErrorTypes.Unknown:
                                        default:
                                            break;
                                    }
                                }
                            }
                            break;
                        #endregion

                        default:
                            break;
                    }
                }
            }
            // Logged at full progress as a warning, so a device error is recorded without counting
            // as a failed transfer.
            if (!string.IsNullOrEmpty(logMessage))
                LogMajorActivity(logMessage, 100d, ActivityTaskStatus.Warning);
        }



        #endregion

        #region TransferCompletion

        /// <summary>
        /// A component-only run ends in TransferStopped, and any other run ends in
        /// Finish. The flag is read here, before the overload below clears it.
        /// </summary>
        private void ComponentTransferComplete()
        {
            TransferState finishState = isTransferringToComponentsOnly ? TransferState.TransferStopped : TransferState.Finish;
            ComponentTransferComplete(finishState);
        }

        /// <summary>
        /// The order matters. The bar is driven to total/total before the completion line is
        /// logged, and upload handlers are detached before the UI-thread state change, so late
        /// progress events cannot move the bar after completion. Both component flags are cleared
        /// before GetBackToUIThread is called with the final state.
        /// </summary>
        private void ComponentTransferComplete(TransferState finishState)
        {
            FinishComponentProgress();
            LogMajorActivity(textTransferComplete, 100d, ActivityTaskStatus.Succeeded);
            UnSubscribeToDeviceUploadEvents();
            isTransferringToComponentsOnly = false;
            IsTransferringToComponents = false;
            GetBackToUIThread(finishState, string.Empty, TransferMessageType.None);
        }

        #endregion

        #region TransferProgressCalculations

        private void SubscribeToMyRoomDeviceUploadEvent()
        {

            // Programming errors become warnings through OnDeviceUploadProgrammingError; critical
            // errors go to OnDeviceUploadCriticalError.
            MonitorClient.GetInstance.DeviceUploadProgrammingErrorEventHandler += OnDeviceUploadProgrammingError;
            MonitorClient.GetInstance.DeviceUploadCriticalErrorEventHandler += OnDeviceUploadCriticalError;

        }


        /// <summary>
        /// Removing a handler that was never attached has no effect on a .NET event, so this is
        /// also used as a reset before subscribing again.
        /// </summary>
        private void UnSubscribeFromMyRoomDeviceUploadEvent()
        {
            MonitorClient.GetInstance.DeviceUploadProgrammingErrorEventHandler -= OnDeviceUploadProgrammingError;
            MonitorClient.GetInstance.DeviceUploadCriticalErrorEventHandler -= OnDeviceUploadCriticalError;
        }


        private void SubscribeToDeviceUploadProgress()
        {
            // The monitor client is a shared instance, so a handler attached twice would receive
            // every progress event twice. SubscribeToDeviceUploadEvents therefore always
            // unsubscribes first.
            MonitorClient.GetInstance.UpdateDeviceUploadProgressEventHandler += UpdateDeviceUploadProgressEventHandler;
        }

        private void SubscribeToFloorplanPublishProgress()
        {
            FloorplanFileClient.Instance.FloorplanPublishProgress += UpdateFloorplanPublishProgressEventHandler;
        }

        private void UnSubscribeFromDeviceUploadProgress()
        {
            MonitorClient.GetInstance.UpdateDeviceUploadProgressEventHandler -= UpdateDeviceUploadProgressEventHandler;
        }

        /// <summary>
        /// Reports every expected component as done, which shows the bar at 100 percent whatever
        /// progress was reached before.
        /// </summary>
        private void FinishComponentProgress()
        {
            UpdateMajorProgressForComponents(totalComponentsExpected, totalComponentsExpected);
        }

        /// <summary>
        /// May be called from the upload thread. If the dispatcher runs on a foreground thread
        /// other than the current one, the call is re-queued onto that dispatcher with the same
        /// arguments and this invocation returns.
        /// </summary>
        private void UpdateMajorProgressForComponents(uint totalComponents, uint componentsCompleted)
        {
            if (base.Dispatcher.Thread.IsBackground == false && base.Dispatcher.Thread.ManagedThreadId
                != Thread.CurrentThread.ManagedThreadId)
            {
                base.Dispatcher.BeginInvoke(new UpdateMajorProgressForComponentsHandler(UpdateMajorProgressForComponents), totalComponents, componentsCompleted);
                return;
            }
            // Max is set before current, so the bar is never shown with a value above an old,
            // smaller maximum.
            ComponentTransferProgressBarMaxValue = totalComponents;
            ComponentTransferProgressBarCurrentValue = componentsCompleted;

            // The guard avoids dividing by zero when no components are expected. Otherwise the
            // application bar receives a percentage; for example, 7 of 20 components gives 7 * 100
            // / 20 = 35.
            if (ComponentTransferProgressBarMaxValue > 0)
            {
                base.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (SendOrPostCallback)delegate (object parametersObject)
                {
                    UpdateApplicationProgressBarForTransfer(ComponentTransferProgressBarText,
                        ComponentTransferProgressBarCurrentValue * 100 / ComponentTransferProgressBarMaxValue);
                }, null);
            }
        }
        /// <summary>
        /// Each component failure is logged at full progress as Failed and raises
        /// TransferErrorCount by one.
        /// </summary>
        private void LogComponentFailureActivity(string message)
        {
            LogMajorActivity(message, 100d, ActivityTaskStatus.Failed);
            TransferErrorCount++;

        }

        private void ChangeTransferDetailsTitle()
        {
            // The title is the localized details caption, a spaced dash, and the display string of
            // the current transfer state.
            TransferDetailsTitle = textTransferDetails + " - " + CurrentTransferState.GetValueString();
        }

        /// <summary>
        /// The event data must be a TransferInputObject; a different type makes the cast throw.
        /// </summary>
        private void OnTransferInputReceived(UICommunicationEventArgs args)
        {
            TransferInputObject = (TransferInputObject)((UIEventArgs<object>)args).Data;
            // Takes the first activated processor among the processors selected in every target
            // system. If the input is null or no processor is active, ProcessorDeviceClassType
            // keeps its previous value.
            ProcessorModelView procModelview = TransferInputObject?.ProcessorSystemsToTransferTo
                .SelectMany(system => system.SelectedProcessorsForTransfer.Where(proc => proc.IsActivated)).FirstOrDefault();

            if (procModelview != null)
            {
                ProcessorDeviceClassType = procModelview.DeviceClassType;
            }


        }

        /// <summary>
        /// Stores the user's choice to continue after failed audit rules.
        /// transferStatusObject_AuditResults reads the value after its dialog returns, then clears
        /// it.
        /// </summary>
        private void HandleTransfer(UICommunicationEventArgs args)
        {
            resumeTransferAfterAuditRuleFailed = (bool)((UIEventArgs<object>)args).Data;
        }

        /// <summary>
        /// The event data takes two forms. A bare TransferState selects a component start, a retry
        /// or a stop. A list whose first item is a TransferState selects a full start or a cancel.
        /// Any other state or data type is ignored.
        /// </summary>
        private void OnTransferEvents(UICommunicationEventArgs args)
        {
            object arg = ((UIEventArgs<object>)args).Data;
            if (arg is TransferState)
            {
                switch ((TransferState)arg)
                {
                    case TransferState.StartComponentTransfer:
                        OnComponentTransferStarted(args);
                        break;
                    case TransferState.RetryComponentTransfer:
                        OnComponentTransferReStarted(args);
                        break;
                    case TransferState.TransferStopped:
                        OnTransferStopped(args);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                var startArgs = ((UIEventArgs<object>)args).Data as List<object>;
                if (startArgs != null)
                {
                    var panelState = (TransferState)startArgs[0];
                    if (panelState == TransferState.Start)
                    {
                        OnTransferStarted(args);
                    }
                    else
                    {
                        if (panelState == TransferState.Cancel)
                            OnTransferCancelled();

                    }
                }
            }
        }

        /// <summary>
        /// If the process cannot start, the event is marked cancelled so the publisher can see the
        /// start was refused, and nothing else is changed.
        /// </summary>
        private void OnTransferStarted(UICommunicationEventArgs args)
        {
            if (!CanTransferProcessStart())
            {
                ((UIEventArgs<object>)args).Cancel = true;
                return;
            }

            // A separator message is logged only when earlier activity is still listed, so the new
            // run stands apart from the last one.
            if (ActivityMessageCollection.Count > 0)
            {
                LogMajorActivity(ViewModelBase.languageManager.GetString(I18NStringKey.STARTING_NEW_TRANSFER), ActivityTaskStatus.Unknown);
            }

            var startArgs = (List<object>)((UIEventArgs<object>)args).Data;
            // The list's second item holds PublishType flags. For example, PublishDatabase
            // together with PublishFloorplanWithTransform sets all three flags to true, while
            // PublishFloorplanWithoutTransform alone sets only the floorplan flag.
            isDatabasePublishRequired = ((PublishType)startArgs[1] & PublishType.PublishDatabase) == PublishType.PublishDatabase;
            // A fresh source is created for every full start. It is a separate field from
            // cancellationTokenSource, which the component runs and the audit handler use.
            cancellationToken = new CancellationTokenSource();
            isTransformationRequired = ((PublishType)startArgs[1] & PublishType.PublishFloorplanWithTransform) == PublishType.PublishFloorplanWithTransform;
            // A floorplan publish is needed for either floorplan flag; the transform is needed
            // only for the with-transform flag.
            isFloorplanPublishRequired = isTransformationRequired || ((PublishType)startArgs[1] & PublishType.PublishFloorplanWithoutTransform) == PublishType.PublishFloorplanWithoutTransform;
            StartTransferProcess(args);
        }

        private void OnComponentTransferStarted(UICommunicationEventArgs args)
        {
            TransferToComponentsOnly();
        }


        private void OnComponentTransferReStarted(UICommunicationEventArgs args)
        {
            TransferToFailedComponentsOnly();
        }


        /// <summary>
        /// Starts a component transfer across all devices. SetupForTransfer prepares the component
        /// map for a full pass, whereas the retry path calls Reset. The flag is set before the task
        /// starts, so ComponentTransferComplete picks TransferStopped as the final state.
        /// </summary>
        private void TransferToComponentsOnly()
        {
            if (!CanTransferProcessStart() || !CanTransferToComponentsStart())
                return;
            StopMajorProgressTimer();
            InitializeGUIForTransfer();
            InitializeApplicationProgressBar(textTransferDetails);
            DeviceComponentMap.SetupForTransfer();
            CurrentTransferState = TransferState.Start;
            isTransferringToComponentsOnly = true;
            LogDeviceTransferStartEvent(false);
            // A new source is created for each run and captured by the task, so a cancel from the
            // audit handler reaches only the run that is currently active.
            cancellationTokenSource = new CancellationTokenSource();
            var task =
                Task.Run(() => { TransferToComponentsAsynchronously(cancellationTokenSource); });
            // The task is kept in listOfTasks rather than awaited, and this method returns right
            // away on the UI thread.
            listOfTasks.Add(task);
        }

        /// <summary>
        /// Does nothing unless the previous run left component failures. The failure summary, the
        /// disconnected-device warning and the warning log are written before the map is reset, so
        /// the user can see what is being retried.
        /// </summary>
        private void TransferToFailedComponentsOnly()
        {
            if (!CanTransferProcessStart() || !CanTransferToComponentsStart())
            {
                return;
            }

            if (ComponentToTransferErrorCount > 0)
            {
                LogMajorActivity(ViewModelBase.languageManager.GetString(I18NStringKey.DEVICES_WITH_FAILED_TRANSFER), ActivityTaskStatus.Unknown);

                // The disconnected-device warning is added only when at least one device was
                // disconnected or unaddressed.
                if (disconnectedOrUnAddressedDevicesCount > 0)
                {
                    LogMajorActivity(VisualIdManager.GetManager().GetString(I18NStringKey.DISCONNECTED_DEVICE), 100d, ActivityTaskStatus.Warning);
                }
                ShowComponentTransferWarningLog();
                LogMajorActivity(ViewModelBase.languageManager.GetString(I18NStringKey.TRANSFER_DEVICE_COMPONENTS_END), 100d, ActivityTaskStatus.Succeeded);


                StopMajorProgressTimer();
                InitializeGUIForTransfer();
                InitializeApplicationProgressBar(textTransferDetails);
                DeviceComponentMap.Reset();
                CurrentTransferState = TransferState.Start;
                isTransferringToComponentsOnly = true;
                LogDeviceTransferStartEvent(true);
                cancellationTokenSource = new CancellationTokenSource();
                var task =
                    Task.Run(() => { TransferToFailedComponentsAsynchronously(cancellationTokenSource); });
                listOfTasks.Add(task);
            }
        }

        /// <summary>
        /// Runs on a thread-pool task. Upload events must be subscribed before TransferToDevices,
        /// or early device errors and progress would be missed. A cancellation found at either
        /// check throws OperationCanceledException, which ends the task before any progress is set
        /// up.
        /// </summary>
        private void TransferToComponentsAsynchronously(CancellationTokenSource cancellationTokenSource)
        {
            TransferStatusObject transferStatus = new TransferStatusObject();
            transferStatus.PropertyChanged -= transferStatusObject_PropertyChanged;
            transferStatus.PropertyChanged += transferStatusObject_PropertyChanged;
            SubscribeToDeviceUploadEvents();
            ValidateProcessorCommunication(GetProcessorsForTransfer());
            cancellationTokenSource.Token.ThrowIfCancellationRequested();
            // The helper receives every processor system in the project, along with
            // ComponentTransferComplete as its completion callback.
            CoreInfrastructure.Singleton<DatabaseTransferHelper>.Instance.TransferToDevices(TransferType.TransferToAllDevices,
                ((DomainObjectModelViewBase)ProjectModelView.GetInstance).DomainModelView.AllProcessorSystemModelViewCollection, ComponentTransferComplete);
            cancellationTokenSource.Token.ThrowIfCancellationRequested();
            transferStatus.PropertyChanged -= transferStatusObject_PropertyChanged;
            SetTaskStatusOnLastMessages(ActivityTaskStatus.Succeeded);
            // The totals are read from the component map after the device transfer;
            // totalComponentsExpected is the field FinishComponentProgress later uses to fill the
            // bar.
            TransferProgressParameters tpp = DeviceComponentMap.TransferProgressParameters;
            uint totalDevicesExpected = tpp.TotalDeviceComponents;
            totalComponentsExpected = tpp.TotalComponents;
            // With no components to transfer, the run finishes at once; otherwise component
            // progress tracking begins.
            if (totalComponentsExpected == 0)
            {
                ComponentTransferComplete();
            }
            else
            {
                OnTransferToComponentsBegin();
            }
        }
        /// <summary>
        /// Upload events are wired only in online communication mode. Each pair removes the handler
        /// before adding it, so repeated runs leave exactly one subscription. The MyRoom error
        /// handlers are added only when MyRoom transfer is enabled.
        /// </summary>
        private void SubscribeToDeviceUploadEvents()
        {
            if (GulliverConfiguration.Instance.IsCommunicationModeOnline)
            {
                UnSubscribeFromDeviceUploadProgress();
                SubscribeToDeviceUploadProgress();
                if (DomainUtilityFunctions.IsMyRoomTransferEnabled)
                {
                    UnSubscribeFromMyRoomDeviceUploadEvent();
                    SubscribeToMyRoomDeviceUploadEvent();
                }
            }
        }

        /// <summary>
        /// Both handler sets are removed in online mode whether or not MyRoom was enabled, because
        /// removing a handler that was never attached has no effect.
        /// </summary>
        private void UnSubscribeToDeviceUploadEvents()
        {
            if (GulliverConfiguration.Instance.IsCommunicationModeOnline)
            {
                UnSubscribeFromDeviceUploadProgress();
                UnSubscribeFromMyRoomDeviceUploadEvent();
            }
        }
        /// <summary>
        /// Returns whether the transfer may continue after the processor audit. A run that has
        /// already been cancelled returns false at once, and no dialog is shown.
        /// </summary>
        private bool transferStatusObject_AuditResults(object sender, Belridor.Gulliver.DomainObjects.BusinessRules.AuditResultsEventArgs e)
        {
            if (cancellationTokenSource?.IsCancellationRequested == true)
            {
                return false;
            }
            // Execute this code synchronously to allow the processor audit to complete on this background thread and show WPF results on UI thread.
            base.Dispatcher.Invoke(() =>
            {
                // The RunAuditRules event passes the invalid objects to the audit view, and the
                // modal warning is shown only when at least one rule failed. Dispatcher.Invoke
                // keeps this background thread blocked until the dialog closes.
                DialogHandle dialogHandle = PrepareDialog("AuditResultsView");
                UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.RunAuditRules, e.InvalidDomainObjects);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                if (e.InvalidDomainObjects.Count > 0)
                {
                    ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetString(I18NStringKey.AUDIT_FAILURE_WARNING).ToString(CultureInfo.InstalledUICulture));
                }
            });
            // The result is whatever HandleTransfer last stored.
            bool result = resumeTransferAfterAuditRuleFailed;
            if (!result)
            {
                // On refusal, the active component run is cancelled and a Cancel transfer event is
                // queued on the UI thread. InvokeAsync is used so this background thread returns
                // without waiting for that event.
                if (cancellationTokenSource != null)
                {
                    cancellationTokenSource.Cancel();
                }

#pragma warning disable VSTHRD110 // OK
                base.Dispatcher.InvokeAsync(() => PublishTransferEventWithPublishType(TransferState.Cancel));
#pragma warning restore VSTHRD110 // OK
                return result;
            }
            // The flag is cleared after a resume, so each later audit failure needs a new
            // confirmation.
            resumeTransferAfterAuditRuleFailed = false;
            return result;
        }
        #endregion
    }
}
