/*
 * Edits the network settings of a processor system's processors, records each change per processor
 * as pending, then pushes all pending changes to the processors at once and reports the result.
 * The property setters write the new value onto the selected processor system and add or update an
 * entry in the shared editedProcessorData map, keyed by system id, then processor id, each entry
 * marked NeedUpdation. ApplyAllSettings first checks the invitation code, then starts one update
 * task per activated processor with edits while online. When all tasks finish it sorts successes
 * from failures, drops the successful edits, and then shows a rediscovery dialog, shows an error
 * listing the failed processors, or closes the progress dialogs. Status getters such as
 * OverallProcessorSecurityStatus and IsAnyProcessorUpdating read the same map and processor
 * collection to drive the view.
 */
#nullable enable
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.QuantumResi;
using LAPEnums = Belridor.Services.Core.LAPFramework.Enums;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class ActivateProcessorsRightViewModel : ActivateProcessorsAndBridgeBaseViewModel
    {
        /// <summary>
        /// The configuration type that the NtpServerHostName setter always assigns along with a
        /// hostname. It is also the only type for which the NtpServerConfigurationType setter
        /// restores previously edited properties.
        /// </summary>
        private const LAPEnums.NtpServerConfigurationType StaticNtpServerConfigurationType = (LAPEnums.NtpServerConfigurationType)3;

        #region properties

        public IPAddress AlternateDnsAddress
        {
            get
            {
                return SelectedProcessorSystem.AlternateDnsAddress;
            }
            set
            {
                // object.Equals accepts null on either side, so clearing the address or setting it
                // from null still works.
                if (!object.Equals(AlternateDnsAddress, value))
                {
                    // The old value is captured before the assignment so the edit entry can record
                    // both values. The new value is then read back through the getter.
                    IPAddress oldValue = AlternateDnsAddress;
                    SelectedProcessorSystem.AlternateDnsAddress = value;
                    // Only processors with DHCP disabled get a pending DNS entry, and
                    // GetEditedDnsPropertyUpdateStatus counts that same set as its denominator.
                    foreach (ProcessorModelView processor in SelectedProcessorSystem.ProcessorModelViewCollection.Where(proc => !proc.DHCPEnabled))
                    {
                        AddToEditedProcessorData(selectedProcessorSystem.Id, processor.Id, ALTERNATE_DNS_ADDRESS_KEY, oldValue, AlternateDnsAddress, ProcessorPropertyStatus.NeedUpdation);
                    }
                    OnPropertyChanged(nameof(AlternateDnsAddress));
                }
            }
        }

        public LAPEnums.NtpServerConfigurationType NtpServerConfigurationType
        {
            get
            {
                return SelectedProcessorSystem.ProcessorSystem.NtpServerProperties.ConfigurationType;
            }
            set
            {
                if (NtpServerConfigurationType != value)
                {
                    NtpServerProperties oldProperties = SelectedProcessorSystem.ProcessorSystem.NtpServerProperties;
                    // When switching back to the static type, any static properties already in the
                    // edited data are restored, so a hostname typed earlier reappears. Any other
                    // switch replaces the properties with a new object that carries only the type
                    // and no hostname.
                    if (value == StaticNtpServerConfigurationType && EditedProcessorDataHasStaticNtpServerProperties(out NtpServerProperties editedProperties))
                    {
                        selectedProcessorSystem.ProcessorSystem.NtpServerProperties = editedProperties;
                        // Raised on both branches because replacing the properties object can
                        // change the hostname the view shows.
                        OnPropertyChanged(nameof(NtpServerHostName));
                    }
                    else
                    {
                        selectedProcessorSystem.ProcessorSystem.NtpServerProperties = new NtpServerProperties { ConfigurationType = value };
                        OnPropertyChanged(nameof(NtpServerHostName));
                    }
                    foreach (ProcessorModelView processor in SelectedProcessorSystem.ProcessorModelViewCollection)
                    {
                        if (!oldProperties.Equals(SelectedProcessorSystem.ProcessorSystem.NtpServerProperties))
                        {
                            // Unlike the DNS setter, this records the edit for every processor,
                            // DHCP or not. The whole properties object is stored under
                            // NTP_SERVER_CONFIGURATION_TYPE_KEY, with equality as the comparer for
                            // old and new values.
                            UpdateEditedProcessorData(selectedProcessorSystem.Id, processor.Id, NTP_SERVER_CONFIGURATION_TYPE_KEY, oldProperties, selectedProcessorSystem.ProcessorSystem.NtpServerProperties, ProcessorPropertyStatus.NeedUpdation, (oldValue, newValue) => object.Equals(oldValue, newValue));
                        }
                    }
                    OnPropertyChanged(nameof(NtpServerConfigurationType));
                }
            }
        }

        public string NtpServerHostName
        {
            get
            {
                return SelectedProcessorSystem.ProcessorSystem.NtpServerProperties.Hostname;
            }
            set
            {
                if (NtpServerHostName != value)
                {
                    NtpServerProperties oldProperties = selectedProcessorSystem.ProcessorSystem.NtpServerProperties;
                    // Setting any hostname, even an empty one, forces the configuration type to
                    // the static constant. The result is recorded under the same
                    // configuration-type key as the type setter.
                    selectedProcessorSystem.ProcessorSystem.NtpServerProperties = new NtpServerProperties { ConfigurationType = StaticNtpServerConfigurationType, Hostname = value };
                    foreach (ProcessorModelView processor in SelectedProcessorSystem.ProcessorModelViewCollection)
                    {
                        if (!oldProperties.Equals(SelectedProcessorSystem.ProcessorSystem.NtpServerProperties))
                        {
                            UpdateEditedProcessorData(selectedProcessorSystem.Id, processor.Id, NTP_SERVER_CONFIGURATION_TYPE_KEY, oldProperties, selectedProcessorSystem.ProcessorSystem.NtpServerProperties, ProcessorPropertyStatus.NeedUpdation, (oldValue, newValue) => object.Equals(oldValue, newValue));
                        }
                    }
                    OnPropertyChanged(nameof(NtpServerHostName));
                }
            }
        }

        public bool IsProcessorInUpdateState
        {
            get
            {
                // Looks only at the processors of the selected system, whereas
                // IsAnyProcessorUpdating scans the edit status of every system.
                return SelectedProcessorSystem.ProcessorModelViewCollection.Any(processor => processor.Status == ProcessorStatus.Updating);
            }
        }

        public bool HasProxySettingsUpdated
        {
            get
            {
                // True when any processor of the selected system has a pending proxy or HTTPS
                // proxy property. A processor whose edit list is null counts as false.
                return editedProcessorData[selectedProcessorSystem.Id].Any(proc => proc.Value?.Exists(prop => ProxyProperties.Contains(prop.PropertyName) || HttpsProxyProperties.Contains(prop.PropertyName)) ?? false);
            }
        }

        public bool IsProcessorSystemExtractionModeDisableNotValue
        {
            get
            {
                // Plain negation of IsProcessorSystemExtractionModeDisable, exposed for binding.
                return !IsProcessorSystemExtractionModeDisable;
            }
        }

        public bool IsAnyProcessorUpdating
        {
            get
            {
                if (EditedProcessorData != null)
                {
                    // Checks every system in the map, not just the selected one, so one system's
                    // running update keeps this true. Null system entries are skipped, but each
                    // processor's list is read without a null check.
                    return EditedProcessorData.Any(subSystem => subSystem.Value != null && subSystem.Value.Any(processor => processor.Value.Any(data => data.ProcessorPropertyStatus == ProcessorPropertyStatus.Updating)));
                }
                return false;
            }
        }

        public bool CanShowRetryOptionToApplySecuritySettingsOnProcessor
        {
            get
            {
                return canShowRetryOptionToApplySecuritSettingsOnProcessor;
            }
            set
            {
                if (canShowRetryOptionToApplySecuritSettingsOnProcessor != value)
                {
                    canShowRetryOptionToApplySecuritSettingsOnProcessor = value;
                    OnPropertyChanged(nameof(CanShowRetryOptionToApplySecuritySettingsOnProcessor));
                    // OverallProcessorSecurityStatus is raised too, because it returns None
                    // whenever this flag is false.
                    OnPropertyChanged(nameof(OverallProcessorSecurityStatus));
                }
            }
        }

        public ProcessorSecurityStatus OverallProcessorSecurityStatus
        {
            get
            {
                ProcessorSecurityStatus result = ProcessorSecurityStatus.None;
                if (CanShowRetryOptionToApplySecuritySettingsOnProcessor)
                {
                    // A processor is relevant when it is activated and not Secured. Processors
                    // with no security status that were also not found are left out, so a
                    // processor that was never seen does not count as failed.
                    IEnumerable<ProcessorModelView> relevantProcessors = SelectedProcessorSystem.ProcessorModelViewCollection.Where(proc => proc.IsActivated && proc.SecurityStatus != ProcessorSecurityStatus.Secured && (proc.SecurityStatus != ProcessorSecurityStatus.None || proc.Status != ProcessorStatus.NotFound));
                    if (relevantProcessors.Any())
                    {
                        // Example: two relevant processors that are both InProgress give
                        // InProgress. One Failed and one Unreachable give Failed. One InProgress
                        // and one Failed match neither check, so the result stays None.
                        if (relevantProcessors.All(proc => proc.SecurityStatus == ProcessorSecurityStatus.InProgress))
                        {
                            result = ProcessorSecurityStatus.InProgress;
                        }
                        else if (relevantProcessors.All(proc => proc.Status == ProcessorStatus.Unreachable || proc.Status == ProcessorStatus.UpdateFailed || proc.SecurityStatus == ProcessorSecurityStatus.Failed))
                        {
                            result = ProcessorSecurityStatus.Failed;
                        }
                    }
                }
                return result;
            }
        }

        public static bool EnableWSS
        {
            get
            {
                // Reads the feature flag on every get and raises no change notification, so
                // bindings see a flag change only when they read the value again.
                return FeatureFlagType.EnableWSS.IsFeatureFlagEnabled();
            }
        }

        public bool SupportAppbasedProcActivation
        {
            get
            {
                return FeatureFlagType.SupportAppbasedProcActivation.IsFeatureFlagEnabled();
            }
        }

        #endregion

        #region private methods

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ProcessorPropertyModifiedCommand = new DelegateCommand<DataGridCellArgs>(ProcessorPropertyModified);
            ActivateProcessorCommand = new DelegateCommand<ProcessorModelView>(ActivateProcessor);
            // The commands built with a second delegate use it as the can-execute check, so the
            // view enables them only when it returns true.
            DeactivateProcessorCommand = new DelegateCommand<ProcessorModelView>(OnDeactivateProcessor, CanDeactivateProcessor);
            EscapeKeyPressCommand = new DelegateCommand<ProcessorModelView>(EscapeKeyPress);
            DhcpEnableDisableCommand = new DelegateCommand<object>(DHCPEnableDisable);
            DiscardExtractSettingCommand = new DelegateCommand<object>(DiscardExtractSetting);
            ActivateAllProcessorCommand = new DelegateCommand<object>(ActivateAllProcessors);
            DiscoverProcessorCommand = new DelegateCommand<object>(DiscoverProcessor);
            RefreshNicIPAddressesCommand = new DelegateCommand<object>(RefreshNicIPAddresses);
            SystemCommunicationChangedCommand = new DelegateCommand<object>(SystemCommunicationChanged);
            RefreshProcessorStatusCommand = new DelegateCommand<ProcessorModelView>(RefreshProcessorStatusAsync, CanRefreshProcessorStatus);
            // The lambda starts ApplySecuritySettingsAsync without awaiting it.
            ApplySecuritySettingsCommand = new DelegateCommand<object>((x) => { ApplySecuritySettingsAsync(); });
            UpdateProcessorFirmwareCommand = new DelegateCommand<object>(UpdateProcessorFirmware);
        }

        /// <summary>
        /// Applies all settings.
        /// </summary>
        /// <param name="obj">Object.</param>
        protected override async void ApplyAllSettings(DomainObjectModelViewBase obj)
        {
            var canProceedForApplyAll = true;
            try
            {
                // The invitation-code check runs as background work through the Sequencer, and
                // this method resumes once it completes.
                await Sequencer.ScheduleBackgroundWork(() =>
                {
                    ValidatingBeforeApplyingAllSetting = true;
                    var invitState = ValidateBeforeApplyingInvitationCode();
                    // A missing code asks the user through a popup and proceeds only on its
                    // result. A failed verification or a code registered to another account stops
                    // the apply. Every other state proceeds.
                    canProceedForApplyAll = invitState switch
                    {
                        InvitationCodeSate.CodeNotPresent => ShowPopUpForInvitationCode(),
                        InvitationCodeSate.VerificationFailed or InvitationCodeSate.CodeRegisterdInDifferentAccount => false,
                        _ => true,
                    };
                });
            }
            finally
            {
                // Reset in finally so the validating flag clears even if the background validation
                // throws.
                ValidatingBeforeApplyingAllSetting = false;
            }

            if (!canProceedForApplyAll)
            {
                // On a stop, the progress dialog is closed before any device is marked or any edit
                // is touched.
                CloseDialog("ApplyChangesProgress");
                return;
            }
            var applyAllSettingsTimer = eventLogger.StartTimer();
            // The pushed-device list is rebuilt from scratch, and the loop below adds every
            // processor in the collection whether or not it gets updated.
            ClearPushedDeviceIds();

            lock (cancellApplyAllSettingsLockObject)
            {
                // Clears any earlier cancel request. The loop checks this flag after each
                // processor and breaks, but updates already started keep running and are still
                // awaited.
                cancellApplyAllSettings = false;
            }

            OnPropertyChanged(nameof(ModifiedDevicesModelViewCollection));

            // The lock covers only the loop and the scheduling of continuations. The continuations
            // run later on the UI context, outside this lock.
            lock (editedProcessorDataLockObject)
            {
                List<Task> updationTasks = new List<Task>();
                List<ProcessorModelView> attemptedProcessors = new List<ProcessorModelView>();

                if (editedProcessorData.Keys.Contains(selectedProcessorSystem.Id) && editedProcessorData[selectedProcessorSystem.Id].Any())
                {
                    var systemPropertyModified = HasSystemPropertyUpdated();

                    foreach (ProcessorModelView processor in ProcessorModelViewCollection)
                    {
                        AddToPushedDeviceIds(processor);

                        // An update starts only when online, the processor is activated, and it
                        // has at least one pending edit in the selected system.
                        if (!IsCommunicationModeOffline && processor.IsActivated && editedProcessorData.Keys.Contains(selectedProcessorSystem.Id) && editedProcessorData[selectedProcessorSystem.Id].Keys.Contains(processor.Id) && editedProcessorData[selectedProcessorSystem.Id][processor.Id].Any())
                        {
                            // The API calls to update has been modified to handle effective and restore original status in
                            // single api call, so the processor might not be in identifying mode. 
                            // Attempting to identify it before update in any case causes the device to go to identifying state
                            // Therefore, attempting to stop and track
                            StopProcessorIdentification(processor);
                            SetProcessorUpdationStatus(processor, ProcessorPropertyStatus.Updating);
                            // The shared updating flag is set here and recomputed from
                            // IsAnyProcessorUpdating once every attempted task has finished.
                            SetProcessorUpdating(true);
                            Task? processorUpdateTask = UpdateProcessorNetworkSettings(processor);
                            if (processorUpdateTask != null)
                            {
                                updationTasks.Add(processorUpdateTask);
                                // Only processors whose task was actually created are tracked, so
                                // the result pass below looks only at those.
                                attemptedProcessors.Add(processor);
                                // The per-processor success handler runs on the UI thread, only
                                // when that task completes without fault or cancellation, and not
                                // at all once the token source is cancelled.
                                processorUpdateTask.ContinueWith(_ => OnSettingsUpdateSuccessful(processor, systemPropertyModified), UtilityFunctions.GetCancellationToken(CancellationTokenSource), TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
                            }
                        }
                        else if (editedProcessorData.Keys.Contains(selectedProcessorSystem.Id) && editedProcessorData[selectedProcessorSystem.Id].Keys.Contains(processor.Id) && editedProcessorData[selectedProcessorSystem.Id][processor.Id].Any())
                        {
                            // Ensuring that the edited properties is cleared, if communication is off or processor is not activated
                            ClearProcessorData(processor);
                        }
                        lock (cancellApplyAllSettingsLockObject)
                        {
                            if (cancellApplyAllSettings)
                                break;
                        }
                    }

                    if (updationTasks.Any())
                    {
                        // The combined wait covers only the tasks started before any cancel break.
                        // Its continuation also needs successful completion and an uncancelled
                        // token.
                        var allTasks = UtilityFunctions.WaitAll(updationTasks.ToArray(), CancellationTokenSource);

                        allTasks.ContinueWith(t =>
                        {
                            SetProcessorUpdating(IsAnyProcessorUpdating);
                            int appliedPropertiesCount = 0;
                            HashSet<string> failedProperty = new HashSet<string>();

                            attemptedProcessors.ForEach(processor =>
                            {
                                // A processor whose communication update failed as a whole is
                                // marked Failed, and every localized property key is added to the
                                // failures, since none of its settings can be assumed applied.
                                if (DoesCommunicationSettingsUpdateFailForProcessor(processor))
                                {
                                    SetProcessorUpdationStatus(processor, ProcessorPropertyStatus.Failed);
                                    failedProperty.UnionWith(ProcessorPropertyLanguageTranslationKeyMap.GetAllProcessorPropertyLocalizedKeys());
                                }
                                else
                                {
                                    DoesCommunicationSettingsUpdateFailForProcessor(processor, systemPropertyModified, out HashSet<string> propertyList);
                                    failedProperty.UnionWith(propertyList);
                                    if (systemPropertyModified)
                                        failedProperty.Remove(ACTIVATION_MODE_KEY);
                                    SetProcessorUpdationStatusBasedOnEditedPropertyStatus(processor);

                                    // The system activation mode is copied onto the processor only
                                    // when at least one of its properties reports Successful.
                                    if (systemPropertyModified && ProcessorPropertyStatusHasFlag(processor, ProcessorPropertyStatus.Successful))
                                    {
                                        processor.ActivationMode = selectedProcessorSystem.ActivationMode;
                                        appliedPropertiesCount = ProcessorPropertyLanguageTranslationKeyMap.GetAllProcessorPropertyLocalizedKeys().Count;
                                    }
                                    appliedPropertiesCount += editedProcessorData[selectedProcessorSystem.Id][processor.Id].Where(prop => prop.ProcessorPropertyStatus == ProcessorPropertyStatus.Successful).Count();
                                }
                            });
                            ModifiedDevicesModelViewCollection.Clear();
                            // Remove system properties and clear networks setting edited processor properties with successful status
                            if (systemPropertyModified)
                                RemoveEditedSystemPropertyData();

                            // Successful edits are removed so only failed or unapplied entries
                            // stay in the map. The failed-processor message and the update-status
                            // getters read those remaining entries.
                            attemptedProcessors.ForEach(p => RemoveEditedDataWithSuccessfulStatus(p));

                            // needs referesh only if DHCP, IP address update succeeded or NTP settings applied
                            bool needsRediscovery = false;
                            // With no failed property, the security-setting check decides whether
                            // rediscovery is needed. When it passes, the method returns here, so
                            // neither the error message nor the dialog closing below runs.
                            if (failedProperty.Count == 0 && DoesSecuritySettingNeedInitializeRediscovery(out needsRediscovery, attemptedProcessors))
                            {
                                if (needsRediscovery)
                                    ShowRediscoverDialog(showWarning: !DoesSecuritySettingNeedInitializeRediscovery(out _, allProcessors: true), showApplySettings: false);
                                return;
                            }
                            else if (!systemPropertyModified && failedProperty.Count > 0)
                            {
                                ShowMessageOnProcessorUpdatePartialFailed();
                            }
                            else if (!systemPropertyModified && failedProperty.Count == 0 && appliedPropertiesCount > 0)
                            {
                                // The cloud registration message is sent and both dialogs are
                                // closed only on a clean result, with no system property change,
                                // no failures, and at least one property applied.
                                SendCloudRegistrationUpdateMessage();
                                CloseDialog("ApplyChangesProgress");
                                CloseDialog(ApplyChangesDialog);
                            }
                        }, UtilityFunctions.GetCancellationToken(CancellationTokenSource), TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
                    }
                }
            }
        }

        private bool DoesUserConfirmToApplyProxySettings()
        {
            ContinueCancelShowAgainResult result = ContinueCancelShowAgainResult.None;
            // The prompt appears only while the flag is set. Either continue result clears the
            // flag, so later calls skip the prompt and return true.
            if (isPopUpForSocksSettingsUpdateNeeded)
            {
                result = MessageDialogService.ShowCustomContinueCancelShowAgainMessageBox(
                    languageManager.GetString(I18NStringKey.DIFFERENCES_IN_PROXY_SETTINGS_TEXT),
                    languageManager.GetString(I18NStringKey.DIFFERENCES_IN_PROXY_SETTINGS),
                    languageManager.GetString(I18NStringKey.DONT_SHOW_THIS_MESSAGE),
                    languageManager.GetString(I18NStringKey.APPLY_WITH_NEW_VALUE_BUTTON_TEXT),
                    CustomDialogIcons.Warning,
                    CustomDialogProminentButton.Second
                );
                if (result == ContinueCancelShowAgainResult.ContinueDontShowAgain
                    || result == ContinueCancelShowAgainResult.ContinueShowAgain)
                {
                    isPopUpForSocksSettingsUpdateNeeded = false;
                }
            }
            // Returns true when no prompt was shown or the result is ContinueDontShowAgain.
            return result == ContinueCancelShowAgainResult.None
                || result == ContinueCancelShowAgainResult.ContinueDontShowAgain;
        }


        private bool HasSystemPropertyUpdated()
        {
            // True when any processor's edit list in the selected system holds a name from
            // SystemProperties. Null lists are skipped.
            return editedProcessorData[selectedProcessorSystem.Id].Any(editedData => editedData.Value != null && editedData.Value.Any(prop => SystemProperties.Contains(prop.PropertyName)));
        }

        private void StopProcessorIdentification(ProcessorModelView processorModelView)
        {
            // Stopping the identification of the processor
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(UIContext
                            , (UICommunicationType)QuantumResiUICommunicationType.StopProcessorIdentification, processorModelView.MacAddress);
            // The stop request is published as a UI communication event keyed by the processor's
            // MAC address rather than sent to the device here.
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
        }

        private void ShowMessageOnProcessorUpdatePartialFailed()
        {
            StringBuilder errorString = new StringBuilder();
            // Picks the processors that have failed system or DNS entries in the edited data. The
            // entries are matched on processor id, and each processor appears once by its path
            // without the area.
            var filteredProcessor = selectedProcessorSystem.ProcessorModelViewCollection.Where(processor => GetFailedEditedPropertyData(SystemProperties.Union(DNSProperties)).Where(proc => proc.Key == processor.Id).Any()).Select(processor => processor.FullPathWithoutAreaWithAngleSeparator);

            foreach (var processorWithError in filteredProcessor.ToList())
            {
                // One processor path per line, inserted into the localized failure message.
                errorString.AppendLine(processorWithError);
            }

            MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.PROCESSOR_UPDATE_FAILED_MESSAGE, errorString));

            // Clear property from map which is not availbale processorModelView or not in system list
            if (!IsDialogOpen("ApplyChangesProgress"))
            {
                RemoveEditedSystemPropertyData();
            }
        }

        private PropertyUpdateStatus GetEditedDnsPropertyUpdateStatus()
        {
            // The denominator counts activated processors with DHCP disabled, the same set the
            // AlternateDnsAddress setter records DNS edits for.
            return GetEditedPropertyUpdateStatus(DNSProperties, selectedProcessorSystem.ProcessorModelViewCollection.Where(proc => proc.IsActivated && !proc.DHCPEnabled).Count());
        }

        private PropertyUpdateStatus GetEditedSystemPropertyUpdateStatus()
        {
            // Every activated processor counts here, because system properties apply regardless of
            // DHCP.
            return GetEditedPropertyUpdateStatus(SystemProperties, selectedProcessorSystem.ProcessorModelViewCollection.Where(proc => proc.IsActivated).Count());
        }

        private PropertyUpdateStatus GetEditedPropertyUpdateStatus(List<string> propertyList, int totalProcessorCount)
        {
            PropertyUpdateStatus result = PropertyUpdateStatus.Unknown;
            // Stays Unknown when no processor counts toward the total or the selected system has
            // no edits. This also avoids comparing against a total of zero.
            if (totalProcessorCount > 0 && editedProcessorData.Keys.Contains(selectedProcessorSystem.Id) && editedProcessorData[selectedProcessorSystem.Id].Any())
            {
                int failedCount = GetFailedEditedPropertyData(propertyList).Count;
                if (failedCount > 0)
                {
                    // failedCount is the number of processor entries with a failed property from
                    // the list. For example, with 4 processors counted, 1 failure gives
                    // PartialSuccessful and 4 failures give Failed.
                    result = failedCount < totalProcessorCount ? PropertyUpdateStatus.PartialSuccessful : PropertyUpdateStatus.Failed;
                }
                else
                {
                    result = PropertyUpdateStatus.Successful;
                }
            }
            return result;
        }

        #endregion

        #region members named by ApplyAllSettings, written here (absent from the first commit)
        // Written from ApplyAllSettings, their one caller, and their names; what each infers is said
        // on it. The text keys are QuantumResiIDs' (keys equal their names).

        /// <summary>Key of the activation mode in the edited data and in the failed-property set.</summary>
        internal const string ACTIVATION_MODE_KEY = "ACTIVATIONMODE";

        /// <summary>Name of the apply-changes dialog, closed with the progress dialog on a clean result.</summary>
        private const string ApplyChangesDialog = "ApplyChangesDialog";

        /// <summary>Outcome of the invitation-code check that runs before an apply.</summary>
        private enum InvitationCodeSate
        {
            NotRequired,
            CodeNotPresent,
            VerificationFailed,
            CodeRegisterdInDifferentAccount,
        }

        /// <summary>
        /// Localized key of each processor property the edited data holds. The language keys are
        /// not in the first commit, so each is the property key itself (keys equal their names),
        /// which is also how ApplyAllSettings removes ACTIVATION_MODE_KEY from the failed set.
        /// </summary>
        private static class ProcessorPropertyLanguageTranslationKeyMap
        {
            private static readonly Dictionary<string, string> Map = new[]
            {
                DHCP_KEY, IP_ADDRESS_KEY, SUBNET_ADDRESS_KEY, GATEWAY_ADDRESS_KEY, PROCESSOR_NUMBER_KEY,
                SYSTEM_NUMBER_KEY, SYSTEM_ADDRESS_KEY, DNS_ADDRESS_KEY, ALTERNATE_DNS_ADDRESS_KEY,
                USE_PROXY_KEY, PROXY_HOST_NAME_KEY, PROXY_HOST_PORT_KEY, HTTPS_USE_PROXY_KEY,
                HTTPS_PROXY_HOST_NAME_KEY, HTTPS_PROXY_HOST_PORT_KEY, NTP_SERVER_CONFIGURATION_TYPE_KEY,
                ACTIVATION_MODE_KEY,
            }.ToDictionary(key => key, key => key);

            public static string GetLocalizedKey(string propertyName) => Map.TryGetValue(propertyName, out var key) ? key : propertyName;

            public static List<string> GetAllProcessorPropertyLocalizedKeys() => Map.Values.ToList();
        }

        /// <summary>
        /// The first commit holds no invitation code (no property, no service that verifies one), so
        /// none is present: the user is asked before the apply goes on, as ApplyAllSettings does for a
        /// missing code (inferred).
        /// </summary>
        private InvitationCodeSate ValidateBeforeApplyingInvitationCode()
        {
            return InvitationCodeSate.CodeNotPresent;
        }

        /// <summary>Asks whether to apply without an invitation code; true on Continue.</summary>
        private bool ShowPopUpForInvitationCode()
        {
            return MessageDialogService.ShowContinueCancel(languageManager.GetString(QuantumResiIDs.InvitationCodeNotPresentMessage)) == CustomDialogResults.Continue;
        }

        private List<ProcessorPropertyData> GetEditedPropertyDataOfProcessor(ProcessorModelView processor)
        {
            return editedProcessorData.TryGetValue(selectedProcessorSystem.Id, out var processors) && processors.TryGetValue(processor.Id, out var properties) ? properties : new List<ProcessorPropertyData>();
        }

        /// <summary>
        /// Runs when the processor's update task completed: the update removed the entries it
        /// applied and marked the failed ones, so its entries still Updating were applied and become
        /// Successful (inferred from the name).
        /// </summary>
        private void OnSettingsUpdateSuccessful(ProcessorModelView processor, bool systemPropertyModified)
        {
            foreach (ProcessorPropertyData propertyData in GetEditedPropertyDataOfProcessor(processor).Where(prop => prop.ProcessorPropertyStatus == ProcessorPropertyStatus.Updating).ToList())
            {
                UpdateProcessorPropertyStatus(selectedProcessorSystem.Id, processor.Id, propertyData.PropertyName, ProcessorPropertyStatus.Successful);
            }
        }

        /// <summary>True when the processor has edits and every one of them failed.</summary>
        private bool DoesCommunicationSettingsUpdateFailForProcessor(ProcessorModelView processor)
        {
            var properties = GetEditedPropertyDataOfProcessor(processor);
            return properties.Any() && properties.All(prop => prop.ProcessorPropertyStatus is ProcessorPropertyStatus.UpdationFailed or ProcessorPropertyStatus.Failed);
        }

        /// <summary>
        /// Gives the localized keys of the processor's failed edits; true when there is one. System
        /// properties count only when the system's properties were modified in this apply.
        /// </summary>
        private bool DoesCommunicationSettingsUpdateFailForProcessor(ProcessorModelView processor, bool systemPropertyModified, out HashSet<string> propertyList)
        {
            propertyList = GetEditedPropertyDataOfProcessor(processor)
                .Where(prop => prop.ProcessorPropertyStatus is ProcessorPropertyStatus.UpdationFailed or ProcessorPropertyStatus.Failed)
                .Where(prop => systemPropertyModified || !SystemProperties.Contains(prop.PropertyName))
                .Select(prop => ProcessorPropertyLanguageTranslationKeyMap.GetLocalizedKey(prop.PropertyName))
                .ToHashSet();
            return propertyList.Count > 0;
        }

        /// <summary>
        /// After the update, an entry still Updating got no outcome (its success handler did not run,
        /// the apply being cancelled): it takes UpdationFailed, so it stays pending and is reported
        /// (inferred).
        /// </summary>
        private void SetProcessorUpdationStatusBasedOnEditedPropertyStatus(ProcessorModelView processor)
        {
            foreach (ProcessorPropertyData propertyData in GetEditedPropertyDataOfProcessor(processor).Where(prop => prop.ProcessorPropertyStatus == ProcessorPropertyStatus.Updating).ToList())
            {
                UpdateProcessorPropertyStatus(selectedProcessorSystem.Id, processor.Id, propertyData.PropertyName, ProcessorPropertyStatus.UpdationFailed);
            }
        }

        /// <summary>True when one of the processor's edits has the status.</summary>
        private bool ProcessorPropertyStatusHasFlag(ProcessorModelView processor, ProcessorPropertyStatus status)
        {
            return GetEditedPropertyDataOfProcessor(processor).Any(prop => prop.ProcessorPropertyStatus == status);
        }

        private void RemoveEditedDataWithSuccessfulStatus(ProcessorModelView processor)
        {
            foreach (ProcessorPropertyData propertyData in GetEditedPropertyDataOfProcessor(processor).Where(prop => prop.ProcessorPropertyStatus == ProcessorPropertyStatus.Successful).ToList())
            {
                RemoveEditedProcessorData(selectedProcessorSystem.Id, processor.Id, propertyData.PropertyName);
            }
        }

        /// <summary>
        /// The security settings are applied over a connection to the address the project holds for
        /// each processor. After an address (DHCP, IP) change was applied, the discovery list still
        /// hears the processor at its old address: then a rediscovery must be initialized, and is
        /// needed, before they can be applied. Checked for the given processors, or all of the
        /// selected system's (inferred from the names and ApplyAllSettings' comment; an applied NTP
        /// change leaves no trace to check).
        /// </summary>
        private bool DoesSecuritySettingNeedInitializeRediscovery(out bool needsRediscovery, IEnumerable<ProcessorModelView>? processors = null, bool allProcessors = false)
        {
            var considered = allProcessors || processors == null ? SelectedProcessorSystem.ProcessorModelViewCollection : processors;
            needsRediscovery = considered.Any(processor => processor.IsActivated && processor.IPAddress != null
                && DeviceIPModelView.Instance.GetDeviceWithMacAddress(processor.MacAddress) is DiscoveredDeviceModelView discovered
                && string.Compare(discovered.IPAddress, processor.IPAddress.ToString(), true) != 0);
            return needsRediscovery;
        }

        /// <summary>
        /// Asks the user to rediscover the processors (as a warning with showWarning); on Continue a
        /// discover request is sent, and with showApplySettings the security settings are applied
        /// again (inferred from the names).
        /// </summary>
        private void ShowRediscoverDialog(bool showWarning, bool showApplySettings)
        {
            var message = languageManager.GetString(showWarning ? QuantumResiIDs.RediscoverProcessorsWarningMessage : QuantumResiIDs.RediscoverProcessorsMessage);
            if (MessageDialogService.ShowContinueCancel(message, dialogIcon: showWarning ? CustomDialogIcons.Warning : CustomDialogIcons.Information) == CustomDialogResults.Continue)
            {
                SendDiscover();
                if (showApplySettings)
                {
                    ApplySecuritySettingsAsync();
                }
            }
        }

        /// <summary>
        /// The processors' cloud registration is the configuration URL they hold: after their
        /// settings changed it is sent again, for on-prem projects, as RefreshProcessorStatusAsync
        /// does (inferred).
        /// </summary>
        private void SendCloudRegistrationUpdateMessage()
        {
            if (Project.Instance.IsOnPremProject)
            {
                SendOnPremConfigurationUrlsToActivatedProcessors();
            }
        }

        #endregion
    }
}
