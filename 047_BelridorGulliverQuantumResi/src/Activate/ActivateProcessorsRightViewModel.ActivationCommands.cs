/*
 * Brings processors of the selected system into service from the right-hand pane. Activation and
 * deactivation run through pipeline tasks whose continuations update connection status, save the
 * project and log timed events. A status refresh opens a ProcessorLeapClient, checks the processor
 * and reapplies security settings when connected. DHCP switches for one processor or for all
 * record old and new values in editedProcessorData, and TCP address or port changes publish a
 * remote-connection request. The methods share CancellationTokenSource, SelectedProcessorSystem,
 * DiscoveredProcessor, previousTcpAddress, previousPort and the
 * CanShowRetryOptionToApplySecuritySettingsOnProcessor flag, which one step sets and a later step
 * reads.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Controls;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class ActivateProcessorsRightViewModel : ActivateProcessorsAndBridgeBaseViewModel
    {
        #region Private_Methods
        /// <summary>
        /// Being async void, this method catches every exception itself so that none escapes to the
        /// caller. Whatever happens, the finally block logs one upload-configuration event with the
        /// elapsed time and any exception.
        /// </summary>
        private async void RefreshProcessorStatusAsync(ProcessorModelView processorModelView)
        {
            // A null processor gives null here, which is not true, so null and non-activated
            // processors both return before the timer starts or the status changes.
            if (processorModelView?.IsActivated != true) return;

            Stopwatch timer = eventLogger.StartTimer();
            Exception caughtException = null;
            ProcessorApplySettingStatus settingStatuses = null;
            bool securitySettingsApplied = false;
            // The status is captured before it is overwritten, so the finally block can put it
            // back on every path, including the early on-prem return and a thrown exception.
            var oldProcessorConnectionStatus = processorModelView.ConnectionStatus;
            try
            {
                processorModelView.ConnectionStatus = ProcessorConnectionStatus.UpdatingConfiguration;

                ProcessorLeapClient leapClient = null;
                // leapClient is assigned inside the background lambda and is read only after this
                // await has completed.
                await Sequencer.ScheduleBackgroundWork(() => leapClient = processorModelView.CreateLeapConnection());

                // With the flag on, the status check is invoked inside Task.Run. Otherwise it is
                // called directly and its result is handed to UtilityFunctions.RunAsync. Both
                // branches are awaited before security settings are considered.
                if (FeatureFlagType.CACHINGFIX.IsFeatureFlagEnabled())
                {
                    await Task.Run(() => processorModelView.CheckProcessorStatus(CancellationTokenSource));
                }
                else
                {
                    await UtilityFunctions.RunAsync(processorModelView.CheckProcessorStatus(CancellationTokenSource));
                }

                // The flag is cleared before the apply step, so the value read back afterwards
                // reflects only this refresh and not an earlier activation.
                CanShowRetryOptionToApplySecuritySettingsOnProcessor = false;

                if (leapClient.IsConnected)
                {
                    UpdateWssStatusOnProcessorStep.ResetWSSEnableStatus();
                    await UtilityFunctions.RunAsync(ApplySecuritySettings(CancellationTokenSource));

                    // Security settings count as applied only when the flag is still false after
                    // the apply step. When the client is not connected, securitySettingsApplied
                    // stays false, and that value reaches the event log.
                    securitySettingsApplied = !CanShowRetryOptionToApplySecuritySettingsOnProcessor;
                }
                else
                {
                    Log.LogInformation("ActivateProcessorsRightViewModel: RefreshProcessorStatusAsync() : is connected is false hence not applying security settings");
                }

                // On-prem projects send their configuration URLs and return here, so the migration
                // check below runs only for other projects. The finally block still runs after
                // this return.
                if (Project.Instance.IsOnPremProject)
                {
                    SendOnPremConfigurationUrlsToActivatedProcessors();
                    return;
                }
            
                if (Project.Instance.WasMigratedFromServerModeToConnect())
                {
                    Log.LogDebug("Project was migrated from server mode to connect. Clearing processor URLs.");
                    ClearProcessorURLs();
                    Log.LogDebug("Processor URLs cleared successfully after migration from server mode to connect.");
                }
            } 
            catch(Exception e)
            {
                // The exception is logged and kept for the event log rather than rethrown, which
                // matters because nothing can await this async void method.
                Log.LogError(e);
                caughtException = e;
            }
            finally
            {
                processorModelView.ConnectionStatus = oldProcessorConnectionStatus;
                eventLogger.LogUploadConfigurationEvent(processorModelView, timer, settingStatuses, securitySettingsApplied, caughtException);
            }
        }

        /// <summary>
        /// A package counts as uploaded only when its information object exists and has a non-empty
        /// Version. If reading it throws, the flag stays false and the user sees the no-package
        /// error instead of the wizard.
        /// </summary>
        private void UpdateProcessorFirmware(object parameter)
        {
            bool isFirmwarePackageUploaded = false;
            try
            {
                // The provider's properties are reset before the package information is read.
                FirmwareFileProvider.Instance.ResetProperties();

                isFirmwarePackageUploaded = FirmwareFileProvider.Instance.FirmwarePackageInformation != null &&
                                !string.IsNullOrEmpty(FirmwareFileProvider.Instance.FirmwarePackageInformation.Version);
            }
            catch(Exception e)
            {
                Log.LogError(e);
            }

            if (isFirmwarePackageUploaded)
            {
                // The wizard-open event is published before the modal dialog is shown.
                DialogHandle dialogHandle = PrepareDialog("ProcessorsOSUpgradeKey");
                EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.OpenProcessorFirmwareUpgradeWizard));
                ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.ProcessorOSUpgradeCaption));
            }
            else
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.NoFirmwarePackageUploaded));
            }
        }

        /// <summary>
        /// method to check the status of selected DHCP all button
        /// </summary>
        private void DHCPEnableDisableAll()
        {
            // A null value stands for a mixed state across processors, so nothing is changed and
            // the visibility of the network settings is left as it was.
            if (DHCPEnabledForAllProc.HasValue)
            {
                foreach (ProcessorModelView item in SelectedProcessorSystem.ProcessorModelViewCollection)
                {
                    // Only processors whose value actually differs are changed and recorded, so
                    // processors that already match add no edited-data entries.
                    if (item.DHCPEnabled != DHCPEnabledForAllProc.Value)
                    {
                        item.DHCPEnabled = DHCPEnabledForAllProc.Value;
                        AddDHCPUpdateToEditedProcessorData(item);
                    }
                }
                // Network settings are visible only when DHCP is off for every processor.
                NetworkSettingsVisible = !DHCPEnabledForAllProc.Value;
            }
        }

        /// <summary>
        /// method to set the visiblity of DHCP all network settings button   
        /// </summary>
        private void SetDHCPEnabledAllValue()
        {
            // Computes the tri-state for the all-processors switch. An empty collection gives
            // false, a uniform collection gives its shared value, and a mixed one gives null. For
            // example, processors with true, true, false: the first gives true, the third differs,
            // so the result is null.
            ProcessorModelView processor = SelectedProcessorSystem.ProcessorModelViewCollection.FirstOrDefault();
            bool? dhcpEnabledValue = false;

            if (processor != null)
            {
                dhcpEnabledValue = processor.DHCPEnabled;
                if (SelectedProcessorSystem.ProcessorModelViewCollection.Any(dhcp => dhcp.DHCPEnabled != dhcpEnabledValue))
                {
                    dhcpEnabledValue = null;
                }
            }
            SetDHCPEnabledForAllProc(dhcpEnabledValue, false);
        }

        /// <summary>
        /// method to enable or disable ip based on whether DHCP is enabled or disabled
        /// </summary>
        /// <param name="args">Processor model view whose property needs to be toggled</param>
        private void DHCPEnableDisable(object args)
        {
            if (args is ProcessorModelView processorModelView)
            {
                try
                {
                    // The order matters: toggle, then network-setting visibility, then the
                    // warning, then the aggregate all-processors value, and finally the
                    // edited-data record, each step reading the new value.
                    processorModelView.DHCPEnabled = !processorModelView.DHCPEnabled;
                    SetNetworkSettingVisible();
                    ShowDHCPDisabledWarningIfNeeded(processorModelView.DHCPEnabled);
                    SetDHCPEnabledAllValue();
                    AddDHCPUpdateToEditedProcessorData(processorModelView);
                }
                catch (PreValidationException ex)
                {
                    // A PreValidationException from any of these steps shows its message, and the
                    // DHCP column raises a property change so the bound control re-reads the
                    // processor's current value.
                    MessageDialogService.ShowError(ex.Message);
                    processorModelView.OnPropertyChanged(DHCPEnabledColumnIdentifier);
                }
            }
        }

        /// <summary>
        /// method to add DHCP Update to edited processor data dictionary
        /// </summary>
        /// <param name="processorModelView">Processor model view whose DHCP Update needs to be added</param>
        private void AddDHCPUpdateToEditedProcessorData(ProcessorModelView processorModelView)
        {
            uint processorSystemId = processorModelView.AssignedProcessorSystemModelView.Id;
            uint processorId = processorModelView.Id;
            // The old value is recorded as the negation of the new one, because this method runs
            // only after DHCPEnabled has just been flipped.
            AddToEditedProcessorData(processorSystemId, processorId, DHCP_KEY, !processorModelView.DHCPEnabled, processorModelView.DHCPEnabled, ProcessorPropertyStatus.NeedUpdation);
            // Static address entries are dropped only when DHCP is now on and no DHCP entry
            // remains for this processor after the add above. If a DHCP entry is present, the IP,
            // subnet, gateway and DNS edits are kept.
            if (processorModelView.DHCPEnabled)
            {
                if (!editedProcessorData[processorSystemId][processorId].Any(propertyData => (propertyData.PropertyName.Equals(DHCP_KEY))))
                {
                    RemoveEditedProcessorData(processorSystemId, processorId, IP_ADDRESS_KEY);
                    RemoveEditedProcessorData(processorSystemId, processorId, SUBNET_ADDRESS_KEY);
                    RemoveEditedProcessorData(processorSystemId, processorId, GATEWAY_ADDRESS_KEY);
                    RemoveEditedProcessorData(processorSystemId, processorId, DNS_ADDRESS_KEY);
                    RemoveEditedProcessorData(processorSystemId, processorId, ALTERNATE_DNS_ADDRESS_KEY);
                }
            }
        }

        /// <summary>
        /// Keeps selectedAddress in step with the system's TcpAddress, and optionally reports a
        /// communication change made by hand.
        /// </summary>
        public void RefreshTCPAddress(bool isSystemCommunicationUpdateManually)
        {
            string tcpAddress = SelectedProcessorSystem.TcpAddress;
            string selectedTCPAddress = selectedAddress?.Address;
            // An empty system address falls back to the first known communication address, which
            // is null when the list is empty.
            if (string.IsNullOrEmpty(tcpAddress))
            {
                selectedAddress = CommunicationAddresses.FirstOrDefault();
            }
            else if ((selectedAddress == null) || !tcpAddress.Equals(selectedTCPAddress))
            {
                selectedAddress = CommunicationAddresses.FirstOrDefault(tcpAddress => tcpAddress.Address.Equals(SelectedProcessorSystem.TcpAddress));
                if (selectedAddress == null)
                {
                    // An address not in the list is wrapped in a new CommunicationAddress, so a
                    // selection always exists once the system has a non-empty address.
                    selectedAddress = CommunicationAddress.Create(SelectedProcessorSystem.TcpAddress);
                }
            }

            // The change notification is raised even when the selection did not change.
            RaisePropertyChangedEventAsync(nameof(SelectedAddress));

            if (isSystemCommunicationUpdateManually)
            {
                // OnSystemCommunicationUpdated runs only for manual updates and only when the
                // system reports that its TCP address changed.
                if (SelectedProcessorSystem.IsTcpAdressChanged())
                {
                    OnSystemCommunicationUpdated();
                }
            }
        }

        private void DiscoverProcessor(object parameter)
        {
            // The parameter is converted to a property name. A null or unrecognised name matches
            // no case, so no discover request is sent.
            bool isPropertyUpdated = IsPropertySystemPropertyUpdated(Convert.ToString(parameter));
            if (isPropertyUpdated)
            {
                SendDiscover();
            }
        }

        /// <summary>
        /// Reports whether the named system property differs from the last value this method saw,
        /// and remembers the new value when it does.
        /// </summary>
        private bool IsPropertySystemPropertyUpdated(string propertyName)
        {
            bool isPropertyUpdated = false;
            switch (propertyName)
            {
                case nameof(ProcessorSystem.TcpAddress):
                    {
                        // The address comparison ignores case under the invariant culture, so
                        // "Proc-A" and "proc-a" count as the same address and trigger no discover.
                        if (string.Compare(previousTcpAddress, SelectedProcessorSystem.TcpAddress, true, CultureInfo.InvariantCulture) != 0)
                        {
                            previousTcpAddress = SelectedProcessorSystem.TcpAddress;
                            isPropertyUpdated = true;
                        }
                    }
                    break;
                // nameof here yields "TcpPort", the same name a caller passes for the system's
                // port property.
                case nameof(SelectedProcessorSystem.TcpPort):
                    {
                        // A change counts only when both the previous and the current port are
                        // non-null. While previousPort is null, this branch never reports a change
                        // and never assigns it.
                        if (previousPort != null && SelectedProcessorSystem.TcpPort != null)
                        {
                            if (previousPort.Value != SelectedProcessorSystem.TcpPort.Value)
                            {
                                previousPort = SelectedProcessorSystem.TcpPort;
                                isPropertyUpdated = true;
                            }
                        }
                    }
                    break;
            }
            return isPropertyUpdated;
        }

        /// <summary>
        /// Method to Send discover requests
        /// </summary>
        private void SendDiscover()
        {
            // The UI is enabled before the remote-connection request is published.
            EnableUI();
            PublishRemoteConnectionRequestedEvent();
        }

        private void DiscardExtractSetting(object arg)
        {
            // On OK, the system is marked Inactive (not activated) and only processors in ReimageActivatable
            // or Activatable state become NotActivatable; all other processors keep their status.
            // Cancel changes nothing.
            CustomDialogResults result = MessageDialogService.ShowOkCancel(VisualIdManager.GetManager().GetString(I18NStringKey.LblPCMoveNotification), CustomDialogIcons.Warning);
            if (CustomDialogResults.OK == result)
            {
                SelectedProcessorSystem.SubsystemActivationStatus = ProcessorSystemActivationStatus.Inactive;
                foreach (ProcessorModelView processor in SelectedProcessorSystem.ProcessorModelViewCollection.Where(proc => proc.Status == ProcessorStatus.ReimageActivatable ||  proc.Status == ProcessorStatus.Activatable))
                {
                    processor.UpdateProcessorStatus(ProcessorStatus.NotActivatable);
                }
            }
        }

        /// <summary>
        /// publishes an event signifying that remote connection is requried
        /// to console application
        /// </summary>
        private void PublishRemoteConnectionRequestedEvent()
        {
            UICommunicationEventArgs eventArgs = new(UIContext, QuantumResiUICommunicationType.RemoteConnectionRequested);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
        }

        /// <summary>
        /// Saves the project on closing of selection dropdown
        /// for processor system
        /// </summary>
        protected bool SaveProject()
        {
            // The save event is published first. The wait cursor is then set synchronously on the
            // dispatcher and the UI is disabled. When this returns, the UI is left disabled
            // whether or not a handler cancelled the save, and the return value only reports that
            // cancellation.
            UICommunicationEventArgs eventArgs = PublishSaveProjectEvent(VersionOperationTypes.Unspecified);
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(UtilityFunctions.SetWaitCursor));
            DisableUI();
            return !eventArgs.Cancel;
        }

        /// <summary>
        /// handles the selection changed of processors
        /// </summary>
        /// <param name="args"></param>
        private void OnProcessorSelectionChanged(UICommunicationEventArgs args)
        {
            // this event is relayed by the framework in UI thread
            DiscoveredProcessor = args.Data as DiscoveredProcessorModelView;
        }

        /// <summary>
        /// Listens to when the processors in the list are being refreshed.
        /// </summary>
        /// <param name="args">Event args containing information about the refresh.</param>
        private void OnProcessorListRefreshed(UICommunicationEventArgs args)
        {
            // this event is relayed by the framework in UI thread
            object data = args.Data;
            // Data that is not a ProcessorSearchStatus, and statuses other than Started or
            // Finished, are ignored.
            if (data is ProcessorSearchStatus status)
            {
                if (status == ProcessorSearchStatus.Started)
                {
                    OnProcessorListRefreshStarted(args);
                }
                else if (status == ProcessorSearchStatus.Finished)
                {
                    OnProcessorListRefreshFinished(args);
                }
            }
        }

        /// <summary>
        /// execute when processor refresh is about to start
        /// </summary>
        /// <param name="args"></param>
        private void OnProcessorListRefreshStarted(UIEventArgs args)
        {
            // Clearing the discovered processor at the start of a search means an activation
            // started during the search passes null to the activation pipeline, not a processor
            // from the previous list.
            DiscoveredProcessor = null;
        }

        /// <summary>
        /// execute when processor refresh is finished
        /// </summary>
        /// <param name="args"></param>
        private void OnProcessorListRefreshFinished(UIEventArgs args)
        {
            RefreshAllProcessorsWithNotifyOnIPAddressChanged();
        }

        /// <summary>
        /// Verifies if <see cref="ProcessorModelView"/> can be deactivated
        /// </summary>
        /// <param name="processorModelView">processor to be deactivated</param>
        /// <returns><b>true</b> if <see cref="ProcessorModelView"/> is not modified else <b>false</b></returns>
        private bool CanDeactivateProcessor(ProcessorModelView processorModelView)
        {
            // A processor with unsaved property modifications cannot be deactivated.
            return !IsProcessorPropertyModified(processorModelView);
        }

        /// <summary>
        /// Deactivates the specified processor in the Right view 
        /// </summary>
        /// <param name="processorModelView"></param>
        private void OnDeactivateProcessor(ProcessorModelView processorModelView)
        {
            // There are two paths. Processors that can be factory reset go through the
            // asynchronous deactivation pipeline; the others are deactivated synchronously. Both
            // paths start only after the user confirms.
            Stopwatch timer = eventLogger.StartTimer();
            var canFactoryReset = processorModelView.Status.CanFactoryReset();
            var oldConnectionStatus = processorModelView.ConnectionStatus;

            if (CanProceedToUnclaim(canFactoryReset))
            {
                RaiseEventForProcessorActivationStateChanging();

                if (canFactoryReset)
                {
                    StopProcessorIdentification(processorModelView);
                    // Autosave stays disabled for the whole pipeline run and is re-enabled only by
                    // the final continuation, which runs whatever the outcome.
                    AutoSaveManager.Instance.Disable();
                    processorModelView.ConnectionStatus = ProcessorConnectionStatus.Deactivating;
                    Task<PipelineResult> deactivationTask = new ProcessorDeactivationPipeline().DeactivateProcessor(processorModelView, CancellationTokenSource);
                    // The first continuation runs on the captured synchronization context, and
                    // only when the pipeline ran to completion. It also does not start if the
                    // token is cancelled first.
                    deactivationTask
                    .ContinueWith(
                        deactivationStatusTask =>
                        {
                            // Rollback handling applies only on success or a ReimageActivatable
                            // result. Within that, only a failed ReimageActivatable result for a
                            // migrated processor, found through AssociatedTaskExecutionGuid,
                            // restores auto-discovery on the pre-deactivation model view.
                            if (deactivationStatusTask.Result.IsSuccessful || deactivationStatusTask.Result.ProcessorStatus == ProcessorStatus.ReimageActivatable)
                            {
                                Guid guid = processorModelView.AssociatedTaskExecutionGuid;
                                AssignedProcessors associatedProcessor = processorModelView.AssociatedProcessorCollection.FirstOrDefault(proc => proc.Guid == guid);
                                if (!deactivationStatusTask.Result.IsSuccessful &&
                                    deactivationStatusTask.Result.ProcessorStatus == ProcessorStatus.ReimageActivatable &&
                                    associatedProcessor != null &&
                                    associatedProcessor.IsMigrated)
                                {
                                    processorModelView.ProcessorModelViewBeforeDeactivation.SetupAutoDiscoveryMechanism();
                                    // The save, communication-detail and on-prem URL steps run
                                    // only when the migrated processor still has a connection
                                    // model view.
                                    if (associatedProcessor.ConnectionProcessorModelView != null)
                                    {
                                        PublishSaveProjectEvent();
                                        IPUtilityLibrary.GetInstance().AddCommunicationDetailToControl(this, associatedProcessor.ConnectionProcessorModelView);
                                        if (Project.Instance.IsOnPremProject)
                                        {
                                            SendOnPremConfigurationUrlsToActivatedProcessors();
                                        }
                                    }
                                }
                            }
                            // The cancellation check runs whenever this continuation runs,
                            // whatever the pipeline result. Cancellation reports communication
                            // lost; otherwise the node-removed event is published.
                            if (UtilityFunctions.GetCancellationToken(CancellationTokenSource).IsCancellationRequested)
                            {
                                CancelledProcessorDeactivation(processorModelView);
                                processorModelView.RaiseProcessorCommunicationLostEvent();
                            }
                            else
                            {
                                PublishSystemNodeRemovedCommunicationEvent(processorModelView.AssociatedProcessorCollection);
                            }
                        },
                        UtilityFunctions.GetCancellationToken(CancellationTokenSource),
                        TaskContinuationOptions.OnlyOnRanToCompletion,
                        TaskScheduler.FromCurrentSynchronizationContext())
                    .ContinueWith(t =>
                    {
                        processorModelView.ConnectionStatus = ProcessorConnectionStatus.None;
                        AutoSaveManager.Instance.Enable();
                        eventLogger.LogDeactivateProcessorEvent(processorModelView, timer, oldConnectionStatus, t.Exception);
                    }, TaskContinuationOptions.None);

                    return;
                }

                // Processors that cannot be factory reset are deactivated in place. There is no
                // pipeline, autosave is not touched, and the project is saved before the event is
                // logged.
                processorModelView.DeactivateDevice();
                RaiseEventForProcessorActivationStateChanged();
                PublishSaveProjectEvent();
                eventLogger.LogDeactivateProcessorEvent(processorModelView, timer, oldConnectionStatus);
            }
        }
        
        /// <summary>
        /// A factory-resettable processor needs only the user's yes to the configured-device
        /// warning.
        /// </summary>
        private bool CanProceedToUnclaim(bool canFactoryReset)
        {
            bool canProceed = false;

            if (canFactoryReset)
            {
                canProceed = MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UncaimedConfiguredDeviceWarning), CustomDialogIcons.Warning) == CustomDialogResults.Yes;
            }
            else
            {
                // With more than one activated processor and all of them NotResponding, the
                // not-responding dialog is shown and false is returned without asking. For
                // example, two activated processors that are both NotResponding give false. A
                // single activated NotResponding processor still reaches the yes/no question.
                if (SelectedProcessorSystem.ProcessorModelViewCollection.Count(proc => proc.IsActivated) > 1 &&
                    SelectedProcessorSystem.ProcessorModelViewCollection.Where(proc => proc.IsActivated).All(proc => proc.Status == ProcessorStatus.NotResponding))
                {
                    DialogHandle processorNotRespondingViewDialog = PrepareDialog("ProcessorNotRespondingView");
                    ShowViewAsModalDialog(processorNotRespondingViewDialog, languageManager.GetString(I18NStringKey.ProcessorNotResponding),false);
                    return false;
                }
                canProceed = MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UncaimedDeviceWarning), CustomDialogIcons.Warning) == CustomDialogResults.Yes;
            }

            return canProceed;
        }

        private void ActivateProcessor(ProcessorModelView processorModelView)
        {
            // The timer starts before the gates, but an event is logged only when activation is
            // attempted. A failed certificate, network or CanProceedToActivate check returns
            // silently, apart from its dialog.
            Stopwatch timer = eventLogger.StartTimer();

            Log.LogInformation("Attempt to activate processor {ProcessorId}", processorModelView.Id);

            if (!ProcessorModelView.IsRootCertificateInstalled())
            {
                DialogHandle certificateWindowPopUp = PrepareDialog("CertificateGuideWindow");
                ShowViewAsModalDialog(certificateWindowPopUp, languageManager.GetString(I18NStringKey.CertificateVerificationTitle));
                return;
            }
            Log.LogInformation("Verified installed root certificates while trying to activate processor {ProcessorId}", processorModelView.Id);

            // The processor's network interface is checked against every processor already
            // activated in the system before any state change is raised.
            if (!TroubleShootProcessorHelper.VerifyProcessorNetworkInterfaceWithAllActivatedProcsInSystem(SelectedProcessorSystem, processorModelView))
            {
                MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ProcessorCommunicationErrorInformation));
                return;
            }

            Log.LogInformation("Verified processors network interface while trying to activate processor {ProcessorId}", processorModelView.Id);

            if (CanProceedToActivate(processorModelView))
            {
                RaiseEventForProcessorActivationStateChanging();

                try
                {
                    Log.LogInformation("Activating Processor");
                    processorModelView.ConnectionStatus = ProcessorConnectionStatus.Activating;
                    Task<PipelineResult> activationTask = new ProcessorActivationPipeline().ActivateProcessor(processorModelView, DiscoveredProcessor, CancellationTokenSource);
                    // Three continuations are registered on the same task. They run independently,
                    // with no ordering among them. This one and the next run only when the
                    // pipeline ran to completion.
                    activationTask.ContinueWith(status =>
                        {
                            // Edited data is removed only when the processor ended up activated
                            // and the resulting status allows removal.
                            if (processorModelView.IsActivated && CanRemoveEditedProcessorData(status.Result.ProcessorStatus))
                            {
                                RemoveEditedProcessorData(processorModelView);
                            }

                            // The retry option is offered only when the processor was activated
                            // but the pipeline did not report success.
                            CanShowRetryOptionToApplySecuritySettingsOnProcessor =
                                processorModelView.IsActivated && !status.Result.IsSuccessful;
                            LogEventForAppCenter(status.Result.ToString());
                            // The save runs through the dispatcher. Activation success saves with
                            // the Activated milestone and records the elapsed time; otherwise a plain save is
                            // published.
                            Dispatcher.Invoke(() =>
                                {
                                    if (processorModelView.IsActivated)
                                    {
                                        Log.LogInformation("Place-first | Publishing Save Project event with Save Metadata post processor activation.");
                                        PublishSaveProjectEvent(VersionOperationTypes.Activated);
                                        LogTimeEventForAppCenter((int)timer.ElapsedMilliseconds);
                                    }
                                    else
                                    {
                                        PublishSaveProjectEvent();
                                    }
                                },DispatcherPriority.Normal);

                            if (!CanShowRetryOptionToApplySecuritySettingsOnProcessor)
                            {
                                // Without a pending retry, a processor that is NotResponding or
                                // ActivatableWithWSS gets a background wait for its network
                                // restart followed by a ping. This keeps the continuation from
                                // blocking on that wait.
                                if (processorModelView.Status == ProcessorStatus.NotResponding ||
                                    processorModelView.Status == ProcessorStatus.ActivatableWithWSS)
                                {
                                    UtilityFunctions.RunOnBackgroundThread(() =>
                                    {
                                        Log.LogInformation("Processor {ProcessorId} - {IPAddress} is activated but not responding so waiting for its binary to restart and make secure channel.", processorModelView.Id, processorModelView.IPAddress);
                                        processorModelView.WaitForNetworkRestart(60000);
                                        processorModelView.PingProcessorAndUpdateStatus(CancellationTokenSource);
                                    });
                                }
                            }

                            ActivateDevicesLogging.Instance.LogActivationActivity(processorModelView);
                        }, TaskContinuationOptions.OnlyOnRanToCompletion);
                    
                    // On-prem configuration URLs are sent only when activation ran to completion
                    // and left the processor activated.
                    activationTask.ContinueWith(task =>
                    {
                        if (processorModelView.IsActivated && Project.Instance.IsOnPremProject)
                        {
                            SendOnPremConfigurationUrlsToActivatedProcessors();
                        }
                    }, TaskContinuationOptions.OnlyOnRanToCompletion);

                    // This continuation runs on any outcome. It raises the state-changed event,
                    // starts the connection using the separate
                    // ProcessorConnectionCancellationTokenSource, and logs
                    // activationTask.Exception, which is non-null only when the pipeline faulted.
                    activationTask.ContinueWith(x =>
                    {
                        RaiseEventForProcessorActivationStateChanged();
                        EstablishProcessorConnection(processorModelView, ProcessorConnectionCancellationTokenSource.Token);
                        eventLogger.LogActivateProcessorEvent(processorModelView, timer, activationTask.Exception);
                    }, TaskContinuationOptions.None);
                }
                catch(Exception e)
                {
                    // This catch sees only exceptions thrown while starting the pipeline or
                    // registering continuations. Errors inside the task reach the log through
                    // activationTask.Exception instead. Only SocketException and
                    // PreValidationException show a warning; other exceptions are only logged.
                    processorModelView.ConnectionStatus = ProcessorConnectionStatus.None;
                    eventLogger.LogActivateProcessorEvent(processorModelView, timer, e);
                    if (e is SocketException)
                    {
                        MessageDialogService.ShowWarning(VisualIdManager.GetManager().GetString(I18NStringKey.InvalidTCPAddressWarning));
                    }
                    else if (e is PreValidationException)
                    {
                        MessageDialogService.ShowWarning(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Check if anything was failed to update in ProxyAvailable, ProxyHost, ProxyPort,
        /// ProxyUsername and ProxyPassword
        /// </summary>
        /// <returns>true if any modification is failed to update on the processors, otherwise false</returns>
        public bool HasProxyUpdateFailed =>
            GetFailedEditedPropertyData(ProxyProperties).Any() || GetFailedEditedPropertyData(HttpsProxyProperties).Any();
        #endregion

        #region members named by OnDeactivateProcessor, written here (absent from the first commit)

        /// <summary>
        /// A deactivation cancelled midway leaves the processor as it was: the activation-state
        /// change announced before the deactivation is closed, so listeners re-read its state
        /// (inferred from the name and the in-place deactivation path).
        /// </summary>
        private void CancelledProcessorDeactivation(ProcessorModelView processorModelView)
        {
            Log.LogInformation("Deactivation of processor {ProcessorName} was cancelled", processorModelView.Name);
            RaiseEventForProcessorActivationStateChanged();
        }

        /// <summary>
        /// The deactivated processor left its system's activated nodes: as after an in-place
        /// deactivation, the activation-state change is announced and the project saved. The
        /// processors migrated along (none in the first commit) are saved with it (inferred).
        /// </summary>
        private void PublishSystemNodeRemovedCommunicationEvent(IEnumerable<AssignedProcessors> assignedProcessors)
        {
            RaiseEventForProcessorActivationStateChanged();
            PublishSaveProjectEvent();
        }

        #endregion
    }
}
