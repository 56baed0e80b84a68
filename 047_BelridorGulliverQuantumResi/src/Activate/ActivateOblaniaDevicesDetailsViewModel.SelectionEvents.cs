/*
 * Handles the activation screen for devices on processor links by routing selection and
 * communication events to handlers, with the subscriptions set up in ConfigureEventSubscriptions.
 * It keeps SelectedProcLinkNodeModelView, SelectedDevice, SelectedModelView and the selected
 * processor system in step as the user picks links, areas or devices. A shared
 * listOfInactiveDevices is rebuilt from DeviceNodesOnAssignedLinkFiltered and feeds
 * activationProgressData, which is either published as an ActivationProgressEvent or reset before
 * activation is retried. The USB sync handler inspects every processor system and either syncs app
 * edits first or publishes ProceedToSyncEvent at once. Subnet address and RF channel edits go
 * through a yes/no warning dialog, and a channel change also deactivates and unassigns every
 * device on the link.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.ProjectSyncManager;
using Belridor.Gulliver.QuantumResi.Activation;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class ActivateOblaniaDevicesDetailsViewModel : ActivateDevicesDetailsBase, ILeapCommandReceiver
    {
        /// <summary>
        /// Extends the base subscriptions. The lambda predicates filter which events reach each
        /// handler: SyncActivationData runs only for the Oblania or CCA activation contexts, and
        /// OnTabChangeRequested runs only for the application context.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnActivationEvents, QuantumResiUICommunicationType.ActivationEvents);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(SyncActivationData, QuantumResiUICommunicationType.StartActivationDataSync, (args) => QuantumResiUIContext.IsUIContextForActivateOblaniaOrCcaDevices(args.UIContext));
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTabChangeRequested, QuantumResiUICommunicationType.ApplicationTabChageRequested, (args) => args.UIContext == UIContext.Application);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSelectedNodeChanging, QuantumResiUICommunicationType.LinkNodeChanged);
            // OnActivateActionChanged fires only when the action selector moves to an action other
            // than ActivateOblaniaDevices, that is, when the user leaves this action.
            SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(OnActivateActionChanged, (args) => !args.Data.Equals(ActivateAction.ActivateOblaniaDevices));
            // After a manual or USB file transfer succeeds, the selected link node property is
            // raised again so that bindings read it afresh.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(RefreshSelectedProcLinkNodeModelView, QuantumResiUICommunicationType.ManualOrUSBFileTransferSuccessful);
        }

        /// <summary>
        /// The event arguments are not used; a timeout on the RF link always leaves addressing mode
        /// through AutoExitAddressingModeOnTimeout.
        /// </summary>
        private void OnRFLinkExittedOnTimeout(UICommunicationEventArgs args)
        {
            AutoExitAddressingModeOnTimeout();
        }

        private void RefreshSelectedProcLinkNodeModelView(UICommunicationEventArgs args)
        {
            RaisePropertySelectedProcLinkNodeModelView();
        }

        /// <summary>
        /// A change notification is raised only when IsNewCcaCcxDeviceActivationScreenEnabled is
        /// true; with the flag off, nothing is notified.
        /// </summary>
        private void RaisePropertySelectedProcLinkNodeModelView()
        {
           if (IsNewCcaCcxDeviceActivationScreenEnabled)
            {
                RaisePropertyChangedEvent(nameof(SelectedProcLinkNodeModelView));
           }
        }

        /// <summary>
        /// Decides whether app edits are synced before ProceedToSyncEvent is published. With no
        /// processors at all, or with none activated, the event is raised at once. When at least
        /// one processor is activated, StartSyncAppEditsInternal is awaited and the event is raised
        /// only if ProjectSyncStatus reports successful completion; otherwise the flow stops here
        /// without an event.
        /// </summary>
        private async void OnStartUsbSync(UICommunicationEventArgs args)
        {
            Log.LogInformation("ActivateOblaniaDevicesDetailsViewModel: A usb sync started for synching the CCX device status");

            // A processor in any system counts, so an empty ProcessorSystemsCollection gives
            // false.
            bool anyProcPresentInSystem = ProjectModelView.GetInstance
                                                          .ProcessorSystemsCollection
                                                          .Any(system => system.ProcessorModelViewCollection.Any());

            Log.LogInformation("ActivateOblaniaDevicesDetailsViewModel: anyProcPresentInSystem: {AnyProcPresentInSystem}", anyProcPresentInSystem);

            if (!anyProcPresentInSystem)
            {
                RaiseEventForSyncProjectToApp();

                return;
            }

            bool isAnyProcActivated = ProjectModelView.GetInstance
                                                      .ProcessorSystemsCollection
                                                      .Any(system => system.ProcessorModelViewCollection
                                                                           .Any(proc => proc.IsActivated));

            Log.LogInformation("ActivateOblaniaDevicesDetailsViewModel: isAnyProcActivated: {IsAnyProcActivated}", isAnyProcActivated);

            if (isAnyProcActivated)
            {
                await StartSyncAppEditsInternal();

                Log.LogInformation("ActivateOblaniaDevicesDetailsViewModel: A usb sync has completed synching the CCX device status");

                if (ProjectSyncHelper.Instance.ProjectSyncStatus.IsCompletedSuccessfully())
                {
                    RaiseEventForSyncProjectToApp();
                }
            }
            else
            {
                RaiseEventForSyncProjectToApp();
            }
        }

        /// <summary>
        /// The event carries the ActivateDevices context and an empty data array, so listeners
        /// react to its communication type alone.
        /// </summary>
        private void RaiseEventForSyncProjectToApp()
        {
            var args = new UICommunicationEventArgs(
                                    QuantumResiUIContext.ActivateDevices,
                                    QuantumResiUICommunicationType.ProceedToSyncEvent,
                                    Array.Empty<object>());

            EventMessenger.PublishUICommunicationEvent(args);
        }

        /// <summary>
        /// Before the link node changes, addressing mode on the current link is left. Unsaved
        /// project changes are saved first, then ExitActivation is called, then
        /// WaitTillInAddressingMode. Outside addressing mode nothing happens.
        /// </summary>
        private void OnSelectedNodeChanging(UIEventArgs args)
        {
            if (IsInAddressingMode)
            {
                if (ProjectNeedsSave)
                {
                    SaveProject();
                }
                ExitActivation();
                WaitTillInAddressingMode();
            }

        }

        /// <summary>
        /// The selected device is mapped to the link node responsible for its link assignment, not
        /// to the device view itself.
        /// </summary>
        private void OnDeviceModelViewSelected(DeviceModelViewBase deviceModelViewBase)
        {
            SelectedDevice = deviceModelViewBase.LinkNodeResponsibleForLinkAssignment;
        }

        private void OnRetryingActivation(UICommunicationEventArgs args)
        {
            RetryActivationOnFailedDevices();
        }

        /// <summary>
        /// Resets progress before activation runs again. The inactive list is rebuilt from the
        /// filtered nodes, so devices that now report IsActivated drop out. For example, if 5 of 8
        /// devices are now activated, TotalNumberOfInactiveDevices becomes 3, and the passed and
        /// failed counts restart at 0. doesUserWishToProceedAnyway is copied from CanProceedAnyway
        /// before ActivateAllDevices runs.
        /// </summary>
        private void RetryActivationOnFailedDevices()
        {
            InitializeListOfInactiveDevices();
            activationProgressData.NumberOfFailedDevices = 0;
            activationProgressData.NumberOfPassedDevices = 0;

            activationProgressData.TotalNumberOfInactiveDevices =
                listOfInactiveDevices.Count;
            doesUserWishToProceedAnyway = CanProceedAnyway;
            ActivateAllDevices();
        }

        /// <summary>
        /// Opening the Activate tab rebuilds the devices dictionary from scratch and clears the
        /// activation logging cache.
        /// </summary>
        private void OnActivateTabSelected(UIEventArgs args)
        {
            InitializeDevicesDictionary();
            UpdateDevicesDictionary();
            ActivateDevicesLogging.Instance.ClearCache();
        }

        private void OnSelectedActivationModeChanged(UICommunicationEventArgs args)
        {
            // args.Data is parsed through its string form, so it may hold the enum value, its name
            // or its number; a string that matches no member makes Enum.Parse throw. The heard
            // device class is cleared on every mode change.
            SelectedActivationMode = (ActivationMode)Enum.Parse(typeof(ActivationMode), args.Data.ToString());
            HeardDeviceClassType = DeviceClass.None;
            // Mode-specific setup happens only in addressing mode; outside it, only the mode and
            // the heard class change.
            if (IsInAddressingMode)
            {
                switch (SelectedActivationMode)
                {
                    case ActivationMode.UsingPC:
                        break;
                    case ActivationMode.PressingDeviceButtons:
                        // Outside an activation cycle, control passes to this receiver in
                        // QSAddressingCommunicationsManager and the command mode is refreshed.
                        // During a cycle, both are left as they are.
                        if (!IsCurrentlyInActivationCycle)
                        {
                            QSAddressingCommunicationsManager.Instance.ChangeControlToUpdate(this);
                            currentAddressingCommandMode = GetCurrentAddressingCommandMode();
                        }
                        break;
                    case ActivationMode.TypedInSerialNumbers:
                        PublishActivationProgressData();
                        break;
                    case ActivationMode.UsingNextPrevious:
                        if (!IsCurrentlyInActivationCycle)
                        {
                            currentAddressingCommandMode = GetCurrentAddressingCommandMode();
                        }
                        PublishActivationProgressData();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Publishes fresh progress. The first count covers every filtered device that has a
        /// nonzero serial number and is not activated; the last count covers only those that are
        /// also in the ASSIGNED state. For example, 6 such devices, of which 4 are ASSIGNED, give
        /// ActivationProgressData(6, 0, 4).
        /// </summary>
        private void PublishActivationProgressData()
        {
            InitializeListOfInactiveDevices();
            int totalNumberOfInActiveDevices = 0;
            {
                totalNumberOfInActiveDevices = DeviceNodesOnAssignedLinkFiltered.Where(p => p.DeviceModelView.SerialNumber != 0 && !p.DeviceModelView.IsActivated && p.DeviceModelView.DeviceStatus == DeviceActivationStates.Assigned).Count();
            }
            activationProgressData = new ActivationProgressData(listOfInactiveDevices.Count, 0, totalNumberOfInActiveDevices);
            var args = new ActivationProgressEventArgs(activationProgressData);
            EventMessenger.PublishEvent<ActivationProgressEvent, ActivationProgressEventArgs>(args);
        }

        private void InitializeListOfInactiveDevices()
        {
            // Nodes whose serial number is 0 are excluded and never count as inactive. The list
            // holds device model views, not link nodes.
            listOfInactiveDevices = DeviceNodesOnAssignedLinkFiltered.Where(p => p.DeviceModelView.SerialNumber != 0 && !p.DeviceModelView.IsActivated).Select(p => p.DeviceModelView).ToList();
        }

        /// <summary>
        /// The selection is posted on the dispatcher at Background priority, so it is applied after
        /// pending higher-priority work. When there is no unactivated device, the selection is left
        /// unchanged.
        /// </summary>
        private void SetFirstUnActivatedDevice()
        {
            LinkNodeModelView? firstUnActivatedDevice = GetFirstUnactivatedDevice();
            if (firstUnActivatedDevice is not null)
            {
                Dispatcher.BeginInvoke(new DispatcherOperationCallback((param) =>
                {
                    SelectedDevice = firstUnActivatedDevice;
                    return null;
                }), DispatcherPriority.Background, new object());
            }
        }

        /// <summary>
        /// Work is triggered only by a different processor system, compared by Id; a null system or
        /// the same system is ignored. The IPL version update is handed to StartTask with the
        /// shared cancellationToken, and the two log lines record the thread around that call.
        /// </summary>
        private void SetSelectedProcessorSystemModelView(ProcessorSystemModelView? newProcessorSystemModelView)
        {
            if (newProcessorSystemModelView is not null)
            {
                if (SelectedProcessorSystemModelView is null || SelectedProcessorSystemModelView.Id != newProcessorSystemModelView.Id)
                {
                    SelectedProcessorSystemModelView = newProcessorSystemModelView;
                    var processorSystem = new List<ProcessorSystem>();
                    processorSystem.Add(SelectedProcessorSystemModelView.ProcessorSystem);
                    Log.LogInformation("Before update IPL version for processorSystem on thread name {ThreadName} | thread ID {ThreadId}", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId);
                    StartTask(() => ProcessorVersionManager.UpdateIPLVersionForProcessorSystemsAsync(processorSystem, cancellationToken.Token), cancellationToken);
                    Log.LogInformation("After update IPL version for processorSystem on thread name {ThreadName} | thread ID {ThreadId}", Thread.CurrentThread.Name, Thread.CurrentThread.ManagedThreadId);
                }
            }
        }

        /// <summary>
        /// Data is read as an object array: the first item is a CurrentAddressingCommandMode, and
        /// the second is an IncomingCommandValue or null. For incoming commands or a timeout that
        /// carries a value, the display is updated for the identified device and the method
        /// returns. In every other case the heard device class is cleared. Data of any other type
        /// is ignored.
        /// </summary>
        private void OnIncomingCommandReceived(UIEventArgs args)
        {
            if (args.Data is object[])
            {
                object[] objects = args.Data as object[];
                CurrentAddressingCommandMode code = (CurrentAddressingCommandMode)objects[0];
                if (code == CurrentAddressingCommandMode.INCOMING_COMMANDS ||
                    code == CurrentAddressingCommandMode.COMMAND_TIMEOUT)
                {
                    if (objects[1] != null)
                    {
                        IncomingCommandValue incomingCommand = objects[1] as IncomingCommandValue;
                        UpdateDisplayOnDeviceIdentified(incomingCommand);
                        return;
                    }

                    HeardDeviceClassType = DeviceClass.None;
                }
                else
                {
                    HeardDeviceClassType = DeviceClass.None;
                }
            }
        }
        /// <summary>
        /// Looks on the selected link for a device whose serial number equals that of
        /// deviceIdentified and returns the first match. It returns null when the selection is not
        /// a LinkNodeModelView or when nothing matches.
        /// </summary>
        protected override ILinkAssignableModelView? CheckIfSerialNumberAlreadyActivatedForOtherDevice()
        {
            ILinkAssignableModelView? ret = null;
            var linkNode = this.SelectedModelView as LinkNodeModelView;
            if (SelectedModelView is LinkNodeModelView)
            {
                List<LinkNodeModelView> list = new List<LinkNodeModelView>();

                list = linkNode.DeviceNodesOnAssignedLinkFiltered.Where(p => p.DeviceModelView.SerialNumber == deviceIdentified.SerialNumberOfDevice).ToList();

                if (list.Count > 0)
                {
                    ret = list[0].DeviceModelView;
                }
            }

            return ret;
        }

        /// <summary>
        /// A null args keeps the current section, but the button-press check still runs. Entering
        /// ButtonPressSection clears the identified device and the heard class, then publishes the
        /// selected device again as an ObjectSelectedEvent.
        /// </summary>
        private void OnCurrentActivationSectionChanged(UICommunicationEventArgs args)
        {
            if (args != null)
            {
                CurrentActivationSection = (ActivationSection)args.Data;
            }
            if (CurrentActivationSection == ActivationSection.ButtonPressSection)
            {
                deviceIdentified = null;
                HeardDeviceClassType = DeviceClass.None;
                var eventArgs = new UIEventArgs(UIContext, selectedDevice.DeviceModelView);

                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
            }
        }

        /// <summary>
        /// After base handling, the UI context decides the dispatch. In ActivateOblaniaDevices, the
        /// data type selects Pegasus link, area or device handling. In the top view, a link node is
        /// deselected and then selected. In the application context, choosing the Activate tab
        /// rebuilds the dictionary.
        /// </summary>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            base.OnObjectSelected(eventArguments);
            if (eventArguments.UIContext == QuantumResiUIContext.ActivateOblaniaDevices)
            {
                if (eventArguments.Data is PegasusLinkNodeModelView pegasusLinkNodeModelView)
                {
                    SelectedProcPegasusLinkNodeModelView = pegasusLinkNodeModelView;
                    // The first device node on the link is cast to PegasusLinkNodeModelView, so an
                    // empty link yields a null SelectedPegasusDevice.
                    SelectedPegasusDevice = (PegasusLinkNodeModelView)SelectedProcPegasusLinkNodeModelView.DeviceNodesOnAssignedLinkFiltered.FirstOrDefault();
                }
                else if (eventArguments.Data is AreaModelView areaModelView)
                {
                    OnAreaSelected(areaModelView);
                }
                else if (eventArguments.Data is DeviceModelViewBase deviceModelViewBase)
                {
                    OnDeviceModelViewSelected(deviceModelViewBase);
                }
            }
            else if (eventArguments.UIContext == QuantumResiUIContext.ActivateOblaniaDevicesTopView)
            {
                if (eventArguments.Data is LinkNodeModelView linkNode)
                {
                    // Deselection is handled before the new link node is applied.
                    OnObjectDeSelectedFromTopView(eventArguments);
                    OnObjectSelectedFromTopView(linkNode);
                }
            }
            else if (eventArguments.UIContext == UIContext.Application && eventArguments.Data is ApplicationMainTab tab && tab == ApplicationMainTab.Activate)
            {
                OnActivateTabSelected(eventArguments);
            }
        }

        /// <summary>
        /// The link, its first device and SelectedModelView are set first; the link-type branches
        /// below then refine or clear the related state.
        /// </summary>
        private void OnObjectSelectedFromTopView(LinkNodeModelView linkNode)
        {
            SelectedProcLinkNodeModelView = linkNode;
            SelectedDevice = SelectedProcLinkNodeModelView.DeviceNodesOnAssignedLinkFiltered.FirstOrDefault();
            SelectedModelView = linkNode;

            // CCA links take the link, the parent processor and its processor system from
            // selectedLinkNodeModelView, select the first unactivated device, and refresh the
            // dictionary and repeater count. Pegasus links reselect using the Pegasus type. Any
            // other link clears the link node and processor, logging the link Id and type if a
            // link node was set.
            if (linkNode != null && linkNode.LinkType.IsCcaLinkConnection())
            {
                // CCA addressing
                SelectedLinkModelView = selectedLinkNodeModelView.LinkAssignedTo;
                processorModelView = selectedLinkNodeModelView.ParentModelView as ProcessorModelView;
                SetSelectedProcessorSystemModelView(processorModelView.AssignedProcessorSystemModelView);
                ShowUnactivatedDevicesOrBallasts = false;
                SetFirstUnActivatedDevice();
                UpdateDevicesDictionaryAndRepeaterCount(true);
            }
            else if (linkNode != null && linkNode.LinkType.IsPegasus())
            {
                SelectedProcLinkNodeModelView = (PegasusLinkNodeModelView)linkNode;
                SelectedDevice = (PegasusLinkNodeModelView)SelectedProcLinkNodeModelView.DeviceNodesOnAssignedLinkFiltered.FirstOrDefault();
            }
            else
            {
                if (selectedLinkNodeModelView != null)
                {
                    var message = "ProcessorModelview is set to null for link ID " + selectedLinkNodeModelView.Id + " :: Selected Link type " + selectedLinkNodeModelView.LinkType;
                    Log.LogInformation("{MessageDetails}", message);
                }
                this.selectedLinkNodeModelView = null;
                this.processorModelView = null;
            }
            // Notifications for the link node, subnet address and RF channel are raised
            // asynchronously at Render priority.
            this.RaisePropertyChangedEventAsync("SelectedLinkNodeModelView", DispatcherPriority.Render);
            this.RaisePropertyChangedEventAsync(nameof(SubnetAddress), DispatcherPriority.Render);
            this.RaisePropertyChangedEventAsync(nameof(SystemRFChannel), DispatcherPriority.Render);
            // Link-by-link activation is kept; any other top view state switches to
            // AppBasedActivation.
            if (TopViewState != ActivateOblaniaDevicesTopViewState.LinkByLinkActivation)
            {
                TopViewState = ActivateOblaniaDevicesTopViewState.AppBasedActivation;
            }
            RaisePropertyChangedEvent(nameof(ShowUnassignedDevicesMessage));
            RaisePropertyChangedEvent(nameof(UnassignedDevicesMessage));
        }

        /// <summary>
        /// Returns true only when a link is selected, the user answers Yes to the warning, and
        /// setting SubnetAddress does not throw PreValidationException. A validation failure is
        /// shown as an error and returns false. A null address is passed to the link as given.
        /// </summary>
        private bool TryUpdatingSubnetMask(ushort? SubnetAddress)
        {
            bool returnValue = false;
            if (this.SelectedLinkModelView != null && this.MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(QuantumResiI18NStringKey.LevelDeviceConfigurationStatusWithWarningMessage), Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogIcons.Warning) == Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogResults.Yes)
            {
                try
                {
                    this.SelectedLinkModelView.SubnetAddress = SubnetAddress;

                    returnValue = true;
                }
                catch (PreValidationException preValidationException)
                {
                    this.MessageDialogService.ShowError(preValidationException.Message);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Uses the same confirmation as the subnet change. After the channel is set, every
        /// assigned device on the link is deactivated and marked NotActivated, so each must be
        /// activated again. If setting the channel throws PreValidationException, the device loop
        /// never runs and false is returned.
        /// </summary>
        private bool TryUpdatingSystemRFChannel(byte? value)
        {
            bool returnValue = false;

            if (this.SelectedLinkModelView != null && this.MessageDialogService.ShowYesNo(VisualIdManager.GetManager().GetString(QuantumResiI18NStringKey.LevelDeviceConfigurationStatusWithWarningMessage), Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogIcons.Warning) == Belridor.Gulliver.UIFramework.WpfCore.Services.CustomDialogResults.Yes)
            {
                try
                {
                    this.SelectedLinkModelView.SystemRFChannel = value;
                    foreach (var device in SelectedLinkModelView.AssignedDeviceNodes)
                    {
                        device.DeviceModelView.DeactivateDevice();
                        device.DeviceModelView.DeviceStatus = DeviceActivationStates.NotActivated;
                    }
                    // SystemRFChannel is raised here after the devices are reset, which the subnet
                    // path does not do.
                    RaisePropertyChangedEvent(nameof(SystemRFChannel));
                    returnValue = true;
                }
                catch (PreValidationException preValidationException)
                {
                    this.MessageDialogService.ShowError(preValidationException.Message);
                }
            }

            return returnValue;
        }
    }
}
