/*
 * Drives the processor-activation screen of a lighting setup tool. Subscribed events for tab,
 * project, view and action changes first ask the user whether to discard unsaved edits, and can
 * cancel the incoming request. Choosing the activate-processors action, or reopening the tab while
 * it is selected, refreshes addresses and processor status. A completed status refresh then offers
 * to deactivate pending processors, records security failures and pushes or clears configuration
 * URLs. Live connections to activated processors start on background tasks, and
 * `processorConnectionCancellationTokenSource` lets deselecting the tab or switching action cancel
 * them.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework.Enums;
using Microsoft.Extensions.Logging;
using System.Windows.Threading;
using Belridor.Gulliver.AthenaMigration;
using static Belridor.Gulliver.ModelViews.ProcessorSystemModelView;
using System.Drawing.Drawing2D;
using System.Xml.XPath;
using Timer = System.Threading.Timer;
using LeapCommunicationManager = Belridor.Services.Core.LAPFramework.LeapCommunicationManager;
#endregion

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class ActivateProcessorsRightViewModel: ActivateProcessorsAndBridgeBaseViewModel
    {
        #region Event Subscriptions

        /// <summary>
        /// Each subscription's filter limits its handler to one UI context and, where given, to a
        /// payload shape, so events aimed at other screens never reach these handlers.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // The base subscriptions are kept, and the ones below add to them.
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent<UICommunicationEvent>(
              OnProcessorListRefreshed,
              (UICommunicationType)QuantumResiUICommunicationType.ProcessorsRefreshed,
              args => args.UIContext == UIContext.Activate);

            // Selection events pass when their payload is a discovered processor or null, so a
            // cleared selection also reaches the handler.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
               OnProcessorSelectionChanged,
               (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents,
               args => args.UIContext == UIContext.Activate && (args.Data is DiscoveredProcessorModelView || args.Data == null));

            SubscribeToUICommunicationEvent<UICommunicationEvent>(
               OnProjectClosed,
               UICommunicationType.CloseProject,
               args => args.UIContext == UIContext.Application);

            // Passes only when Data is an object array whose first element is the Activate main
            // tab; any other tab or payload shape is filtered out here.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
               OnTabChageRequested,
               (UICommunicationType)QuantumResiUICommunicationType.ApplicationTabChageRequested,
               args => args.UIContext == UIContext.Application && args.Data is object[] data && data.FirstOrDefault() is ApplicationMainTab tab
                && tab == ApplicationMainTab.Activate);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnProcessorsRefreshRequested,
                (UICommunicationType)QuantumResiUICommunicationType.ProcessorsRefreshRequested,
                args => args.UIContext == UIContext.Activate);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnActivateActionChangeRequested,
                (UICommunicationType)QuantumResiUICommunicationType.ActivateActionChangeRequested,
                args => args.UIContext == UIContext.Activate && args.Data is ActivateAction);

            SubscribeToEvent<CloseProjectEvent, CloseProjectEventArgs>(
                OnCloseProjectRequested,
                args => args.UIContext == UIContext.Application);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnApplicationViewChangeRequested,
                (UICommunicationType)QuantumResiUICommunicationType.SwitchToCanvasViewRequested,
                args => args.UIContext == UIContext.Application);

            // Action-selector changes with no data are dropped, so `OnActivateActionChanged`
            // always gets a concrete action.
            SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(OnActivateActionChanged, args => args.Data != null);
        }

        /// <summary>
        /// Processes the request to change the application view.
        /// </summary>
        /// <param name="args">The request change view command argument.</param>
        private void OnApplicationViewChangeRequested(UICommunicationEventArgs args)
        {
            HandleActivateProcessorViewChange(args);
        }

        protected void OnCloseProjectRequested(UICommunicationEventArgs args)
        {
            DiscardConfigurationByUserNotification(args);
        }

        private void OnActivateActionChangeRequested(UICommunicationEventArgs obj)
        {
            // Only a request for the activate-processors action prompts to discard edits; requests
            // for other actions are ignored here.
            if (obj.Data is ActivateAction action && action == ActivateAction.ActivateProcessors)
            {
                HandleActivateProcessorViewChange(obj);
            }
        }

        private void OnProcessorsRefreshRequested(UICommunicationEventArgs obj)
        {
            HandleActivateProcessorViewChange(obj);
        }

        private void OnActivateActionChanged(UIEventArgs<ActivateAction> eventArgs)
        {
            // Entering the activate-processors action refreshes addresses and status; any other
            // action cancels the pending live connection work.
            if (eventArgs.Data == ActivateAction.ActivateProcessors)
            {
                RefreshCommunicationAddresses();
                UpdateProcessorsStatus();
            }
            else
            {
                CancelProcessorConnectionTask();
            }

            // Stored after handling so that `OnActivateTabSelected` knows, the next time the tab
            // is shown, whether to refresh processors.
            currentActivateAction = eventArgs.Data;
        }

        /// <summary>
        /// Cancels the source, if any, that `EstablishLeapConnections` hands to processor
        /// connections. With the default argument the field is then cleared; pass false to keep the
        /// cancelled source in place.
        /// </summary>
        private void CancelProcessorConnectionTask(bool resetCancellationTokenSource = true)
        {
            processorConnectionCancellationTokenSource?.Cancel();

            if (resetCancellationTokenSource)
            {
                processorConnectionCancellationTokenSource = null;
            }
        }

        private void OnTabChageRequested(UICommunicationEventArgs obj)
        {
            HandleActivateProcessorViewChange(obj);
        }

        private void DiscardConfigurationByUserNotification(UICommunicationEventArgs obj)
        {
            // The user is asked whether to discard unsaved changes before the close, tab switch or
            // view switch goes ahead.
            var result = PromptDisscardChangesMessage();
            if (result == CustomDialogResults.Cancel)
            {
                // Marking the event args cancelled lets the publisher stop the close or switch,
                // and the edits are kept.
                obj.Cancel = true;
                return;
            }
            // Reached only when the user did not cancel, so configuration is discarded only with
            // consent.
            DiscardAllConfiguration();
        }

        private void HandleActivateProcessorViewChange(UICommunicationEventArgs eventArgs)
        {
            // The prompt runs first, so the Cancel flag it may set decides whether the processor
            // update is stopped.
            DiscardConfigurationByUserNotification(eventArgs);

            if (!eventArgs.Cancel)
            {
                CancelProcessorUpdate();
            }
        }
        #endregion

        #region Methods
        protected override void ProcessorModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            base.ProcessorModelViewCollection_CollectionChanged(eventArgs);
            // Adding or removing processors can change the combined DHCP value and whether network
            // settings show, so both are recomputed after the base handler updates the collection.
            SetDHCPEnabledAllValue();
            SetNetworkSettingVisible();
            OnPropertyChanged(nameof(IsAnyChildProcessorActivated));
            RaisePropertyChangedForRefreshUI();
        }

        protected override void OnActivateTabSelected(UIEventArgs args)
        {
            base.OnActivateTabSelected(args);

            // Status is refreshed only if the last action chosen was activate-processors; other
            // actions leave the processors alone when the tab reappears.
            if(currentActivateAction == ActivateAction.ActivateProcessors)
            {
                RefreshCommunicationAddresses();
                UpdateProcessorsStatus();
            }
        }

        protected override void OnActivateTabDeSelected(UIEventArgs args)
        {
            base.OnActivateTabDeSelected(args);
            // Leaving the tab cancels the connection work and clears the source.
            CancelProcessorConnectionTask();
        }

        private void UpdateProcessorsStatus()
        {
            // Nothing is refreshed before the Activate tab has first been clicked, or while
            // communication mode is offline.
            if (!IsActivateTabClickedForFirstTime || IsCommunicationModeOffline)
            {
                return;
            }

            var task = SelectedProcessorSystem?.UpdateProcessorsStatus(CancellationTokenSource);
            if (task == null)
            {
                return;
            }
            // Runs on the UI synchronization context, and only if the status update finished
            // normally and `CancellationTokenSource` is not cancelled, because it may show a
            // dialog and sets bound properties.
            task.ContinueWith(
                result =>
                {
                    HandleProcessorsToBeDeactivated();
                    UpdateSecurityStatusAndLogging();
                },
                UtilityFunctions.GetCancellationToken(CancellationTokenSource),
                TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.FromCurrentSynchronizationContext());

            // Connections start at once, without waiting for the status task, so they use the
            // activation flags as they are at this moment.
            EstablishLeapConnections();
            // This second continuation also needs a normal finish, but it gets no token or
            // scheduler, so cancelling `CancellationTokenSource` does not stop it. On-prem
            // projects get configuration URLs; projects migrated from server mode have theirs
            // cleared; others are left unchanged.
            task.ContinueWith(
                    result =>
                     {
                        var currentProject = Project.Instance;

                        if (currentProject.IsOnPremProject)
                        {
                            SendOnPremConfigurationUrlsToActivatedProcessors();
                        }
                        else if (currentProject.WasMigratedFromServerModeToConnect())
                        {
                            ClearProcessorURLs();
                        }
                    },
                    TaskContinuationOptions.OnlyOnRanToCompletion);
        }
        
        private void HandleProcessorsToBeDeactivated()
        {
            // The query is deferred, so each later use re-reads the current post-claiming
            // statuses, including the second pass after the dialog closes.
            var processorsToBeDeactivated = SelectedProcessorSystem.ProcessorModelViewCollection
                .Where(processor =>
                    processor.PostClaimingStatus == PostClaimingStatus.Deactivating ||
                    processor.PostClaimingStatus == PostClaimingStatus.ClaimAndDeactivateAfterTimeOut);

            // No dialog is shown when no processor is deactivating or waiting to deactivate after
            // a claim timeout.
            if (!processorsToBeDeactivated.Any())
            {
                return;
            }
            // One line per processor path, passed as the format argument of the localized warning.
            // For example, two pending processors give a two-line list.
            var processorNames = new StringBuilder();

            processorsToBeDeactivated.ForEach(
                processor =>
                {
                    processorNames.AppendLine(processor.FullPathWithoutAreaWithAngleSeparator);
                });

            var messageText = languageManager.GetString(I18NStringKey.ProcessorsWaitingToDeactivate, processorNames);
            var dialogResult = MessageDialogService.ShowYesNo(
                            messageText,
                            CustomDialogIcons.Warning,
                            VisualIdManager.GetManager().GetString(I18NStringKey.ApplicationName),
                            true);

            // Any answer other than Yes leaves the processors in their pending state; the prompt
            // comes back on the next status refresh.
            if (dialogResult == CustomDialogResults.Yes)
            {
                processorsToBeDeactivated.ForEach(
                    processor =>
                    {
                        processor.DeactivateDevice();
                    });
            }
        }
        private void UpdateSecurityStatusAndLogging()
        {
            // The retry option shows when any processor failed security or still has a relock
            // status update pending.
            CanShowRetryOptionToApplySecuritySettingsOnProcessor =
                SelectedProcessorSystem.ProcessorModelViewCollection.Any(proc => proc.SecurityStatus.IsSecurityFailed() || proc.SecurityStatus == ProcessorSecurityStatus.RelockStatusUpdatePending);

            // Only the first failed processor is reported, so one refresh logs at most one event.
            // Null entries are skipped.
            var failedProc = SelectedProcessorSystem.ProcessorModelViewCollection.FirstOrDefault(proc => proc != null && proc.SecurityStatus.IsSecurityFailed());

            if (failedProc != null)
            {
                // `CanShowRetryOptionToApplySecuritySettingsOnProcessor` was just set true for any
                // failed processor, so the guard in `LogEventForAppCenter` passes on this path.
                LogEventForAppCenter(failedProc.SecurityStatus.ToString());
            }           
        }

        public void EstablishLeapConnections()
        {
            // Only processors already activated get a live connection; with none activated the
            // method returns before touching the cancellation source.
            var activatedProcessors = SelectedProcessorSystem.ProcessorModelViewCollection.Where(proc => proc.IsActivated);
            if (!activatedProcessors.Any())
            {
                return;
            }

            foreach (var processor in activatedProcessors) 
            {
                // Every processor gets the same token, so cancelling that one source stops all
                // connection attempts started here.
                EstablishProcessorConnection(processor, ProcessorConnectionCancellationTokenSource.Token);
            }
        }

        private void EstablishProcessorConnection(ProcessorModelView processor, CancellationToken cancellationToken)
        {
            // Connections are attempted only when the LEAP communication feature flag is on and
            // the configuration is in online mode.
            if (!FeatureFlagType.LEAPCOMMUNICATION.IsFeatureFlagEnabled() || !GulliverConfiguration.Instance.IsCommunicationModeOnline)
            {
                return;
            }
            LeapCommunicationManager leapCommunicationManager = null;
            // The retry connection runs on the thread pool and is not awaited, so the UI thread
            // does not block and each processor connects on its own.
            Task.Run(async () => await LEAPCommunicationHelpers.EstablishConnectionWithCustomRetry(processor, cancellationToken));
        }

        private bool EditedProcessorDataHasStaticNtpServerProperties(out NtpServerProperties oldEditedProperties)
        {
            oldEditedProperties = null;

            // Edits are stored per processor system and then per processor as lists of property
            // changes; only the selected system is searched.
            if (editedProcessorData.TryGetValue(selectedProcessorSystem.Id, out var editedPropertyDataForSelectedProc))
            {
                // The per-processor lists are flattened and the first change to the NTP
                // configuration-type key is taken, whichever processor it belongs to.
                var modifiedNtpProperty = editedPropertyDataForSelectedProc.SelectMany(p => p.Value).FirstOrDefault(proc => proc.PropertyName == NTP_SERVER_CONFIGURATION_TYPE_KEY);
                // True only when the value before the edit was NTP server properties of the static
                // type. The old properties come back through the out parameter; otherwise it stays
                // null.
                if (modifiedNtpProperty is not null && modifiedNtpProperty.OldValue is NtpServerProperties ntpProperty && ntpProperty.ConfigurationType == NtpServerConfigurationType.Static)
                {
                    oldEditedProperties = ntpProperty;
                    return true;
                }
            }
             return false;
        }

        /// <summary>
        /// Strips the http protocol from the given hostname, if it exists.
        /// </summary>
        /// <param name="hostname">The hostname to be processed.</param>
        /// <returns>The hostname without the http protocol.</returns>
        private string StripHttpProtocol(string hostname)
        {
            // Null, empty or whitespace input is returned as given, so callers get back the same
            // value.
            if (string.IsNullOrWhiteSpace(hostname))
            {
                return hostname;
            }
            return Regex.Replace(hostname, @"^https?://", string.Empty, RegexOptions.IgnoreCase);
        }
        #endregion
        /// <summary>
        /// Shows a per-second countdown on the processor while a connection retry waits.
        /// </summary>
        private static async Task WaitWithCountdown(ProcessorModelView processor, int seconds, CancellationToken cancellationToken)
        {
            // For seconds = 3 the countdown shows 3, 2, 1, 0, with a one-second delay after each
            // value except 0, so the total wait is three seconds. A negative count shows nothing
            // and returns at once.
            for (int i = seconds; i >= 0; i--)
            {
                // The countdown property is set through the processor's dispatcher, because this
                // loop may run off the UI thread.
                processor.Dispatcher.Invoke(() =>
                {
                    processor.LeapConnectionRetryCountdownSeconds = i;
                });

                if (i > 0)
                {
                    // When the token is cancelled the delay throws, which ends the countdown early
                    // and surfaces to the awaiting caller as a cancellation.
                    await Task.Delay(1000, cancellationToken);
                }
            }
        }
        private void LogEventForAppCenter(string reasonForFailure)
        {
            try
            {
                // An event is sent only while the retry option is shown, that is, while some
                // processor's security setup is failed or still pending.
                if (CanShowRetryOptionToApplySecuritySettingsOnProcessor)
                {
                    var attributes = new Dictionary<string, string>
                    {
                    { "Screen", "Activation" },
                    { "Reason to Fail", reasonForFailure }
                    };

                    DaldeVoUtilities.LogAppCenterEvent("Failed to enable IPL 1.5", attributes);
                }
            }
            catch (Exception ex)
            {
                // Telemetry failures are logged and swallowed, so a monitoring error never
                // interrupts the status-refresh continuation that called this.
                Log.LogError(ex);
            }            
        }
        private void LogTimeEventForAppCenter(int time)
        {
            // The elapsed activation time is sent as a decimal string in milliseconds, for example
            // 1500 for one and a half seconds.
            var attributes = new Dictionary<string, string>
                {
                    { "Screen", "Activation" },
                    { "Time in milliseconds",time.ToString() }
                };

            DaldeVoUtilities.LogAppCenterEvent("Processor activation time", attributes);
        }
        #region Command Handlers

        /// <summary>
        /// Sets the DHCP enabled for all proc.
        /// </summary>
        /// <param name="dhcpValue">The DHCP value.</param>
        /// <param name="updateProcessors">if set to <c>true</c> [update processors].</param>
        private void SetDHCPEnabledForAllProc(bool? dhcpValue, bool updateProcessors)
        {
            // Setting the same value again does nothing: no processors are updated and no change
            // notification is raised.
            if (dhcpEnabledForAllProc != dhcpValue)
            {
                bool? oldDHCPValue = dhcpEnabledForAllProc;
                dhcpEnabledForAllProc = dhcpValue;

                if (updateProcessors)
                {
                    try
                    {
                        // May throw a pre-validation error; only that exception type is caught
                        // here.
                        DHCPEnableDisableAll();
                    }
                    catch (PreValidationException pvException)
                    {
                        MessageDialogService.ShowError(pvException.Message);
                        // On a validation failure the user sees the message and the old value is
                        // restored. For example, null set to true that fails goes back to null.
                        dhcpEnabledForAllProc = oldDHCPValue;
                    }
                }

                // Raised on success and on failure, so the bound control shows whichever value is
                // current.
                OnPropertyChanged(nameof(DHCPEnabledForAllProc));
            }
        }

        private string GetSubsystemActivationMessage()
        {
            if (SelectedProcessorSystem.SubsystemActivationStatus == ProcessorSystemActivationStatus.Inactive)
            {
                // A count of one means the project has only this processor system, so the message
                // refers to the subsystem without singling one out.
                if (ActivateProcessorsBaseViewModel.DomainModelView.ProcessorSystemModelViewCollection.Count == 1)
                {
                   return VisualIdManager.GetManager().GetString(I18NStringKey.SubsystemNotActivated);
                }
                else
                {
                   return VisualIdManager.GetManager().GetString(I18NStringKey.OneSubsystemNotActivated);
                }
            }
            else if (SelectedProcessorSystem.SubsystemActivationStatus == ProcessorSystemActivationStatus.PartiallyActive)
            {
                // For a partially active system the message takes activated and total counts; for
                // example, 2 of 5 processors activated gives the arguments 2 and 5.
                int activatedProcessorCount = SelectedProcessorSystem.ProcessorModelViewCollection.Where(ProcSys => ProcSys.IsActivated).Count();
                return VisualIdManager.GetManager().GetString(I18NStringKey.SubsystemPartiallyActivated, activatedProcessorCount,
                                                         SelectedProcessorSystem.ProcessorModelViewCollection.Count);
            }
            else
            {
                // A fully active system, or any other status, gets no message.
                return string.Empty;
            }
        }
        /// <summary>
        /// Called when communication commands is executed.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void SystemCommunicationChanged(object parameter)
        {
            // Command parameters that are not a communication address are ignored and leave the
            // selection unchanged.
            CommunicationAddress commmsAddress = parameter as CommunicationAddress;

            if (commmsAddress != null)
            {
                SelectedAddress = commmsAddress;
                OnSystemCommunicationUpdated();
            }
        }

        /// <summary>
        /// Called when IP address is entered for communication.
        /// </summary>
        private void OnSystemCommunicationUpdated()
        {
            // The system's communication info is refreshed before pinging, so the ping uses the
            // newly selected address.
            SelectedProcessorSystem.UpdateSystemCommunicationInfo();
            SelectedProcessorSystem.PingActivatedProcessors(CancellationTokenSource);
        }

        /// <summary>
        /// Refresh Nic IPAddress.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void RefreshNicIPAddresses(object parameter)
        {
            // Sets `LocalNicIPAddresses` to null; the command parameter is not used.
            LocalNicIPAddresses = null;
        }
        #endregion

        private bool IsProcessorPropertyModified(ProcessorModelView processor)
        {
            // A processor counts as modified when any system's edits hold a non-empty change list
            // under its Id. A null processor, or no edit data at all, gives false.
            return processor != null && EditedProcessorData != null && EditedProcessorData.Any(system => system.Value.Any(propertyData => propertyData.Key == processor.Id && propertyData.Value.Any()));
        }

        private bool CanRefreshProcessorConnectionLiveStatus(ProcessorModelView processor)
        {
            // Live status is refreshed only for processors past the Discovered state that have no
            // unsaved edits.
            return processor.ConnectionStatus != ProcessorConnectionStatus.Discovered && !IsProcessorPropertyModified(processor);
        }

        private bool CanRefreshProcessorStatus(ProcessorModelView processor)
        {
            // Status refresh is blocked only by unsaved edits, whatever the connection state.
            return !IsProcessorPropertyModified(processor);
        }
    }
}
