/*
 * Pushes a processor's HTTPS proxy settings and, after a network-settings update, works out its
 * resulting status by probing the IPL connection, waiting for restarts and reading the settings
 * back over a new LEAP client. Every status change runs through UpdateProcessorStatus, which pairs
 * each ProcessorStatus with a localized tooltip message. UnclaimProcessor does its LAP exchange on
 * a background task. It traces a handshake failure to missing HKEY_LOCAL_MACHINE crypto entries or
 * a missing root certificate, and on success it deactivates the device on the dispatcher.
 * Deactivation discards certificates, and the subsystem certificates are reset once no processor
 * in the system holds one. The remaining members keep tri-state firmware-upgrade and
 * DALI-parameter selections consistent between processor, link nodes and enclosure, and maintain
 * ethernet-assigned items, zone real-time states and not-in-database counts.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.Enums;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.MyProjectsImportExport;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

using Microsoft.Win32;
using Newtonsoft.Json;


#endregion

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    ///     This class is a model view for the processor object.
    /// </summary>
    public partial class ProcessorModelView : EnclosureDeviceModelView, IFirmwareUpgradeSupport,
        IPoEPortConnectableModelView
    {
        /// <summary>
        /// Returns the incoming status unchanged when no HTTPS proxy is defined or when the push
        /// succeeds. Returns the status derived from the LEAP version when that is not Good.
        /// Returns ProxySettingFailed only when a push is attempted and rejected. If cancellation
        /// was already requested, the push is skipped and the incoming status comes back, so
        /// cancellation is not reported from here.
        /// </summary>
        private ProcessorStatus PushNetworkProxySettings(LeapVersionResult procLeapVersionResult, ProcessorLeapClient leapClient,
            NetworkProxySettings proxySettings, CancellationToken cancellationToken, ProcessorStatus status)
        {
            // A null HTTPS proxy means there is nothing to send; the caller's status passes
            // through so an earlier result is not overwritten.
            if (proxySettings.HTTPSProxyProperties == null)
            {
                Log.LogInformation("Https Proxy Settings are not defined");
                return status;
            }

            // The processor's reported LEAP version is checked against
            // MinimumSupportedLeapVersionForProxySettings; any result other than Good stops the
            // push and becomes the return value.
            var processorStatus = GetStatusFromLeapVersionResult(procLeapVersionResult,
                MinimumSupportedLeapVersionForProxySettings);

            if (processorStatus != ProcessorStatus.Good)
            {
                Log.LogInformation("Proxy Settings cannot be applied on the Processor. Processor Status: {ProcessorStatus}",
                    processorStatus);
                return processorStatus;
            }

            Log.LogDebug("Sending Https Proxy settings on processor");
            // The short-circuit means a requested cancellation skips the push entirely instead of
            // counting as a failed push.
            if (!cancellationToken.IsCancellationRequested &&
                !leapClient.PushNetworkProxySettings(proxySettings.HTTPSProxyProperties))
            {
                return ProcessorStatus.ProxySettingFailed;
            }



            return status;
        }

        /// <summary>
        /// Starts from ValidationFailure, so an unsuccessful response returns that without any
        /// probing. leapClient is passed by ref because the restart branch disposes it and replaces
        /// it with a freshly obtained client, possibly null, which the caller then holds.
        /// </summary>
        private ProcessorStatus GetProcessorStatus(NetworkSettingsUpdateReponse response, ref ProcessorLeapClient leapClient,
           CancellationToken cancellationToken)
        {
            var status = ProcessorStatus.ValidationFailure;
            if (response.IsSuccessful)
            {
                // Communication info is refreshed only for a successful response, before any probe
                // or reconnect.
                AssignedProcessorSystemModelView.UpdateSystemCommunicationInfo();

                cancellationToken.ThrowIfCancellationRequested();
                // With no network restart expected, the IPL port is probed directly, and this
                // probing is skipped while ProcessingPostActivation is set.
                if ((!response.IsNetworkRestartExpected))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (!ProcessingPostActivation)
                    {
                        status = GetIPLConnectionStatus(cancellationToken);
                        // There is one retry: after a failed first probe the code waits
                        // ProcessorIPLServerRebootWaitTime, probes again, and keeps the second
                        // result.
                        if (status != ProcessorStatus.Good)
                        {
                            cancellationToken.ThrowIfCancellationRequested();
                            WaitForNetworkRestart(ProcessorIPLServerRebootWaitTime);
                            status = GetIPLConnectionStatus(cancellationToken);
                            cancellationToken.ThrowIfCancellationRequested();
                        }
                    }
                }
                else
                {
                    // The old client is disposed before reconnecting, because the expected network
                    // restart ends its session. A new client is requested through
                    // WaitAndGetProcessorLeapClient with 60000 and WaitTimeToUnclaimProcessor.
                    leapClient.Dispose();
                    leapClient = WaitAndGetProcessorLeapClient(60000, WaitTimeToUnclaimProcessor, cancellationToken);
                    cancellationToken.ThrowIfCancellationRequested();
                    if (leapClient != null && leapClient.IsConnected)
                    {
                        // A null read counts the same as a mismatch and gives ValidationFailure;
                        // only a confirmed match goes on to the IPL probe.
                        if (IsNetworkSettingsUpdated(leapClient) ?? false)
                        {
                            status = GetIPLConnectionStatus(cancellationToken);
                        }
                        else
                        {
                            status = ProcessorStatus.ValidationFailure;
                        }
                    }
                    else
                    {
                        // Having no client, or a client that never connected after the wait, is
                        // reported as NotResponding.
                        status = ProcessorStatus.NotResponding;
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Validates that the Processor Network Configurations are updated by reading values from Processor
        /// </summary>
        public bool? IsNetworkSettingsUpdated(ProcessorLeapClient leapClient)
        {
            var isNetworkSettingsUpdated = false;
            var networkSettings = leapClient.ReadNetworkSettings();
            if (networkSettings == null)
            {
                return null;
            }
            if (DHCPEnabled)
            {
                isNetworkSettingsUpdated = (networkSettings != null) &&
                                           (networkSettings.Type == NetworkInterfaceTypes.DHCP.ToString());
            }
            else
            {
                isNetworkSettingsUpdated =
                    (networkSettings != null &&
                        (networkSettings.Type == NetworkInterfaceTypes.Fixed.ToString()) &&
                     (networkSettings.IP == IPAddress.ToString()) &&
                     (networkSettings.SubnetMask == SubnetMask.ToString()) &&
                     (networkSettings.Gateway == DefaultGateway.ToString()) &&
                     (networkSettings.DNS1 == AssignedProcessorSystemModelView.PreferredDnsAddress.ToString()) &&
                     (networkSettings.DNS2 == AssignedProcessorSystemModelView.AlternateDnsAddress.ToString()));
            }

            return isNetworkSettingsUpdated;
        }

        /// <summary>
        ///     Pings the Processor for the IPL port and
        ///     updates status as Good if IPL is available,
        ///     if Processor is not accessible updates status accordingly.
        /// </summary>
        /// <param name="cancellationTokenSource"> </param>
        public void PingProcessorAndUpdateStatus(CancellationTokenSource cancellationTokenSource)
        {
            // The status is set to Updating first and then replaced by the probe result. A
            // cancellation raised during or after the probe ends as Failed.
            Task.Run(() =>
            {
                try
                {
                    UpdateProcessorStatus(ProcessorStatus.Updating);

                    UpdateProcessorStatus(GetIPLConnectionStatus(cancellationTokenSource.Token));

                    // This check comes after the probe, so a cancellation that arrives during the
                    // probe overwrites the probe result with Failed.
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();
                }
                catch (OperationCanceledException)
                {
                    UpdateProcessorStatus(ProcessorStatus.Failed);
                }
            }, UtilityFunctions.GetCancellationToken(cancellationTokenSource));
        }

        /// <summary>
        ///     Pings for IPL port,
        ///     returns Good if IPL is available,
        ///     if Processor is not accessible returns IPLCommunicationFailure status.
        /// </summary>
        public ProcessorStatus GetIPLConnectionStatus(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Good only when the runtime domain object reports the processor as responding; every
            // other outcome maps to IPLCommunicationFailure.
            return (ProcessorRuntimeDomainObject.IsProcessorResponding(cancellationToken))
                ? ProcessorStatus.Good : ProcessorStatus.IPLCommunicationFailure;
        }

        /// <summary>
        /// Clears this processor's certificate and LoobKey. The subsystem certificates are reset
        /// only when every processor in the assigned system has a null certificate, so a system
        /// that still has another certified processor keeps them. Nothing beyond this processor is
        /// touched when no system is assigned.
        /// </summary>
        private void DiscardCommunicationCertificates()
        {
            ProcessorCertificate = null;

            LoobKey = null;

            if (AssignedProcessorSystemModelView != null)
            {
                if (AssignedProcessorSystemModelView.ProcessorModelViewCollection.All(proc => proc.ProcessorCertificate == null))
                {
                    AssignedProcessorSystemModelView.ResetSubSystemCertificates();
                }
            }
        }

        /// <summary>
        ///     Deactivation of Processor resets certificates, status, MACAddress and SerialNumber.
        /// </summary>
        public override void DeactivateDevice(DateTime? timeOfDeactivation = null)
        {
            // Certificates are discarded before the base deactivation runs, and the
            // processor-specific status and identity fields are cleared after it.
            DiscardCommunicationCertificates();

            base.DeactivateDevice(timeOfDeactivation);

            Status = ProcessorStatus.Unknown;

            PostClaimingStatus = PostClaimingStatus.Unknown;

            // Identity values are cleared to an empty MAC address and a zero serial number, and
            // then the IPv6 properties are reset.
            MacAddress = string.Empty;

            SerialNumber = 0;

            ResetIPv6Properties();
        }

        /// <summary>
        ///     This method sends the unclaim processor command to the processor.
        /// </summary>
        /// <param name="cancellationTokenSource"> </param>
        public Task<ProcessorStatus> UnclaimProcessor(CancellationTokenSource cancellationTokenSource)
        {
            // Security status and the Updating state are set on the calling thread before the
            // background task is created.
            SecurityStatus = ProcessorSecurityStatus.Unknown;

            UpdateProcessorStatus(ProcessorStatus.Updating);

            // This replaces the calling thread's context with a plain SynchronizationContext,
            // which stays in place for that thread afterwards. The scheduler captured from it
            // posts the fault continuation to the thread pool rather than to the caller's original
            // context.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            // An already-cancelled token throws here, synchronously to the caller, before any task
            // exists.
            cancellationTokenSource.Token.ThrowIfCancellationRequested();
            var taskviewUpdationScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            var unclaimTask = Task.Run(() =>
            {
                // Cancelling is blocked for the duration of the LAP exchange; it is re-enabled
                // inside the dispatcher callback or by the fault continuation.
                CanUpdateBeCancelled = false;
                // NotResponding remains the result when the unclaim command returns false, or when
                // the connection fails and no local registry or root-certificate cause is found.
                var status = ProcessorStatus.NotResponding;

                try
                {
                    // The LAP connection is authenticated with the subsystem certificate and is
                    // disposed when this block ends, before the dispatcher work runs.
                    using (var lapClient = LapConnectionHelper.CreateLAPConnection(IPAddress, SubSystemCertificate,
                               VerifyLAPConnection, cancellationTokenSource.Token))
                    {
                        cancellationTokenSource.Token.ThrowIfCancellationRequested();

                        if (lapClient.IsConnected)
                        {
                            if (lapClient.UnclaimProcessor())
                            {
                                cancellationTokenSource.Token.ThrowIfCancellationRequested();
                                status = ProcessorStatus.Good;
                                Log.LogInformation("The Processor ({ProcessorName}) successfully unclaimed",
                                    FullPathWithoutRootArea);
                                // After an accepted unclaim, the code waits
                                // WaitTimeToUnclaimProcessor while still inside the using block.
                                WaitForNetworkRestart(WaitTimeToUnclaimProcessor);
                            }
                        }
                        else if (lapClient.SSLConnectionStatus ==
                                 SSLConnectionStatusTypes.WebSocketHandshakeFailure)
                        {
                            // A WebSocket handshake failure is diagnosed on this machine. Missing
                            // ECC curve or signature-algorithm registry entries take priority over
                            // a missing root certificate.
                            if (IsEccCurveMissingInRegistry() || IsAlgorithmFunctionMissingInRegistry())
                            {
                                status = ProcessorStatus.RegistryKeyMissing;
                            }
                            else if (LapConnectionHelper.IsRootCertificateMising())
                            {
                                status = ProcessorStatus.RootCertificateMissing;
                            }
                        }
                    }

                    cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    // Dispatcher.Invoke blocks this task until the dispatcher work finishes, so
                    // the returned status is available only after deactivation or the status
                    // update has been applied.
                    Dispatcher.Invoke(() =>
                    {
                        CanUpdateBeCancelled = true;
                        if (status == ProcessorStatus.Good)
                        {
                            // On success the device is deactivated, which sets Status to Unknown,
                            // rather than reporting Good.
                            DeactivateDevice();
                        }
                        else
                        {
                            UpdateProcessorStatus(status);
                        }
                    });

                    return status;
                }
                catch (Exception exception)
                {
                    // Any exception, cancellation included, is logged and turned into Failed, so
                    // the task completes with that result instead of faulting.
                    Log.LogError(exception, "An Exception occurred while UnClaiming processor ({ProcessorId})",
                        Processor.Id);
                    status = ProcessorStatus.Failed;
                    // A cancelled unclaim leaves the view to the cancel's own status reset.
                    if (!cancellationTokenSource.IsCancellationRequested)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            CanUpdateBeCancelled = true;
                            UpdateProcessorStatus(ProcessorStatus.Failed);
                        });
                    }
                }

                return status;
            }, UtilityFunctions.GetCancellationToken(cancellationTokenSource));

            // Runs only when the task faults, on the scheduler captured above. It re-enables
            // cancelling, logs the aggregate exception and shows Failed.
            unclaimTask.ContinueWith(status =>
            {
                CanUpdateBeCancelled = true;
                Log.LogError(status.Exception);
                UpdateProcessorStatus(ProcessorStatus.Failed);
            },
                UtilityFunctions.GetCancellationToken(cancellationTokenSource),
                TaskContinuationOptions.OnlyOnFaulted, taskviewUpdationScheduler);

            return unclaimTask;
        }


        /// <summary>
        ///     Stops the countdown timer and resets the processor update status to Unknown.
        /// </summary>
        public void ResetUpdateStatus()
        {
            // Cancelling is re-enabled and the countdown stopped before the status returns to
            // Unknown, which has an empty tooltip.
            CanUpdateBeCancelled = true;
            CountDownTimer.Stop();
            UpdateProcessorStatus(ProcessorStatus.Unknown);
        }

        /// <summary>
        /// Updates ProcessorStatus and DiscoveredProcessorStatus, if Discovered ProcessorModelView is availble
        /// </summary>
        public void UpdateProcessorStatus(ProcessorStatus processorStatus,
            DiscoveredProcessorModelView discoveredProcessorModelView)
        {
            // The discovered-processor view is optional; when it is null, only this view's status
            // changes.
            UpdateProcessorStatus(processorStatus);

            discoveredProcessorModelView?.SetUpdatingState(processorStatus);
        }

        /// <summary>
        /// Status and its tooltip are assigned together here; the public UpdateProcessorStatus
        /// overloads all end in this method.
        /// </summary>
        private void UpdateProcessorStatus(ProcessorStatus processorStatus, string message)
        {
            Status = processorStatus;
            StatusToolTipMessage = message;
        }

        /// <summary>
        /// Picks a tooltip in priority order: reactivation required, then any failed security
        /// state, then not LEAP-connected. Any other value leaves the existing tooltip untouched.
        /// </summary>
        public void UpdateProcessorSecurityStatus(ProcessorSecurityStatus securitystatus)
        {
            SecurityStatus = securitystatus;

            if (securitystatus == ProcessorSecurityStatus.ReactivationRequired)
            {
                StatusToolTipMessage = ProjectModelView.GetI18NString(I18NStringKey.MY_PROJECTS_MODELVIEW_LTXPROCESSOR_REACTIVATION);
                return;
            }

            if (securityStatus.IsSecurityFailed())
            {
                StatusToolTipMessage = ProjectModelView.GetI18NString(I18NStringKey.MY_PROJECTS_MODELVIEW_LTXPROCESSOR_SECURITYFAILED);
                return;
            }
            if (securityStatus == ProcessorSecurityStatus.NotLEAPConnected)
            {
                StatusToolTipMessage = ProjectModelView.GetI18NString(I18NStringKey.GENERIC_NOTAVAILABLE_MSG);
                return;
            }
        }

        /// <summary>
        /// Updates Processor Status and Tool Tip according to Processor Status
        /// </summary>
        public void UpdateProcessorStatus(ProcessorStatus status)
        {
            // Statuses without a case, such as Good, Updating and Unknown, get an empty message,
            // which clears any earlier tooltip.
            string message = string.Empty;
            switch (status)
            {
                case ProcessorStatus.IPLCommunicationFailure:
                    message = ProjectModelView.GetI18NString(I18NStringKey.GENERIC_NOTAVAILABLE_MSG);
                    break;
                case ProcessorStatus.NotResponding:
                case ProcessorStatus.Failed:
                    // The message is filled with the configured LEAP port and then the LAP port.
                    message = ProjectModelView.GetI18NString(I18NStringKey.OUTSIDE_CONNECTION_MSG,
                        GulliverConfiguration.Instance.LEAPConnectionPort, GulliverConfiguration.Instance.LAPConnectionPort);
                    break;
                case ProcessorStatus.ValidationFailure:
                    // The processor's path without the root area is inserted so the user can find
                    // which processor failed validation.
                    message = ProjectModelView.GetI18NString(I18NStringKey.PROJECT_NAME_LOOKUP_MSG, FullPathWithoutRootArea);
                    break;
                case ProcessorStatus.FirmwareUpgradeRequired:
                    message = ProjectModelView.GetI18NString(I18NStringKey.FIRMWARE_DOWNLOAD_FAIL_MSG, FullPathWithoutRootArea);
                    break;
                case ProcessorStatus.UnknownError:
                    message = ProjectModelView.GetI18NString(I18NStringKey.UPGRADE_FAILED_MSG);
                    break;
                case ProcessorStatus.MulticastFailure:
                    message = ProjectModelView.GetI18NString(I18NStringKey.GENERIC_PROCESSOR_MULTICAST_CONFIGURATION_FAILED, 2647);
                    break;
                case ProcessorStatus.RootCertificateMissing:
                // The two TLS-side causes found during unclaim share one configuration-check
                // message.
                case ProcessorStatus.RegistryKeyMissing:
                    message = ProjectModelView.GetI18NString(I18NStringKey.COMMON_TLSCONFIGURATION_CHECK);
                    break;
                case ProcessorStatus.LocalServerModeIsNotSet:
                    message = ProjectModelView.GetI18NString(I18NStringKey.UNABLETO_SET_LOCALMODE);
                    break;
                case ProcessorStatus.ProxySettingFailed:
                    message = ProjectModelView.GetI18NString(I18NStringKey.PROXY_SETTING_UNSUCCESSFUL);
                    break;
                case ProcessorStatus.NtpServerSettingFailed:
                    message = ProjectModelView.GetI18NString(I18NStringKey.NTP_SETTING_UNSUCCESSFUL);
                    break;
                case ProcessorStatus.LocalServerModeIsNotReset:
                    message = ProjectModelView.GetI18NString(I18NStringKey.PROCESSOR_LOCALMODE_RESET_FAIL);
                    break;
            }

            UpdateProcessorStatus(status, message);
        }

        /// <summary>
        ///     Resets DeviceUpgrade, FirmwareUpgrade flags
        /// </summary>
        public void ResetForceUpdateOnProcessors()
        {
            // Only the two force flags are cleared; the firmware-upgrade selections are left as
            // they are.
            ForceBootUpdate = false;
            ForceUpdateFirmware = false;
        }

        /// <summary>
        /// Chooses which curve value to look for by certificate generation: the SHA-512 value
        /// without V2 certificates and the SHA-384 value with them.
        /// </summary>
        private bool IsEccCurveMissingInRegistry()
        {
            if (!IsUsingV2Certificate)
            {
                return IsRegistryKeyMissing(EccCurveRegistryPath, EccCurveKeyName, EccCurveSha512Value);
            }
            return IsRegistryKeyMissing(EccCurveRegistryPath, EccCurveKeyName, EccCurveSha384Value);
        }

        /// <summary>
        /// Reports missing when either the RSA or the ECDSA entry for the certificate's hash size
        /// is absent; once RSA is missing, the || skips the ECDSA lookup.
        /// </summary>
        private bool IsAlgorithmFunctionMissingInRegistry()
        {
            if (!IsUsingV2Certificate)
            {
                return IsRegistryKeyMissing(FunctionsRegistryPath, FunctionsKeyName, RsaSha512Value) ||
                       IsRegistryKeyMissing(FunctionsRegistryPath, FunctionsKeyName, EcdsaSha512Value);
            }

            return IsRegistryKeyMissing(FunctionsRegistryPath, FunctionsKeyName, RsaSha384Value) ||
                   IsRegistryKeyMissing(FunctionsRegistryPath, FunctionsKeyName, EcdsaSha384Value);
        }

        /// <summary>
        /// Returns true if the registry key value is missing under HKEY_LOCAL_MACHINE at the given path
        /// </summary>
        private bool IsRegistryKeyMissing(string registryPath, string keyName, string keyValue)
        {
            // Defaults to false, so read errors are logged but never reported as missing. A
            // missing subkey, a missing value or a value that is not a string array all throw and
            // land in the catch. Each non-null entry is lower-cased and compared exactly with
            // keyValue, so keyValue must already be lower case. For example, entries {"A","B"}
            // with keyValue "b" count as present.
            var registryKeyMissing = false;
            try
            {
                using var registryKey = Registry.LocalMachine.OpenSubKey(registryPath);
                var certificateKeys = (string[])registryKey.GetValue(keyName);

                if (!certificateKeys.Any(value => value != null && keyValue.Equals(value.ToLower())))
                {
                    registryKeyMissing = true;
                    Log.LogInformation("Missing Registry: {RegistryPath} {KeyName}, Value: {KeyValue}",
                        registryPath, keyName, keyValue);
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "Error while reading registry: {KeyName} at path: {RegistryPath}", keyName, registryPath);
            }

            return registryKeyMissing;
        }

        /// <summary>
        /// Updating Child's IsSelectedForExtractingDaliParameter
        /// </summary>
        /// <param name="value">IsSelectedForExtractingDaliParameter</param>
        internal void SetIsSelectedForExtractingDaliParameterForChild(bool? value)
        {
            // Pushes a selection downward: it is stored, then forwarded only to link nodes whose
            // link has IsAnyESNDALIAssignedOnLink set. The enclosure is not informed from here.
            isSelectedForDaliParameterExtraction = value;
            LinkNodeModelViewCollection.Where(linkNode => linkNode.LinkAssignedTo.IsAnyESNDALIAssignedOnLink)
                .ToList().ForEach(linkNode => linkNode.SetIsSelectedForExtractingDaliParameterForChild(value));
            RaisePropertyChangedEvent(nameof(IsSelectedForExtractingDaliParameter));
        }

        /// <summary>
        /// Updating Parent's IsSelectedForExtractingDaliParameter
        /// </summary>
        /// <param name="value">IsSelectedForExtractingDaliParameter</param>
        internal void SetIsSelectedForExtractingDaliParameterForParent(bool? value)
        {
            // Pushes a selection upward. The enclosure becomes null if any other processor with
            // IsAnyESNDALIAssignedOnLink holds a different value, and otherwise takes this value.
            // For example, this processor true and another eligible one false gives the enclosure
            // null; processors without ESN DALI on their links are ignored.
            isSelectedForDaliParameterExtraction = value;

            if (EnclosureModelView.ProcessorModelViewCollection.Any(processor =>
                processor != this && processor.IsAnyESNDALIAssignedOnLink && processor.IsSelectedForExtractingDaliParameter != value))
            {
                EnclosureModelView.SetIsSelectedForExtractingDaliParameterForParent(null);
            }
            else
            {
                EnclosureModelView.SetIsSelectedForExtractingDaliParameterForParent(value);
            }
            OnPropertyChanged(nameof(IsSelectedForExtractingDaliParameter));
        }

        private void UpdateTcpSettingForMasterProcessor()
        {
            // Under the configured product check, the system's TCP address follows this
            // processor's IP; a null IP gives a null address.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                AssignedProcessorSystemModelView.TcpAddress = IPAddress?.ToString();
            }
        }

        private void UpdateFirmwareUpgradeCheckedForChildLinkNodes(bool? valueToBeSet)
        {
            // A null (mixed) value is never pushed down, so child link nodes keep their own
            // choices. True or false is applied to every node from
            // GetChildLinkNodesBasedOnLinkType.
            if (valueToBeSet != null)
            {
                foreach (var linkNodeModelView in GetChildLinkNodesBasedOnLinkType())
                {
                    linkNodeModelView.IsFirmwareUpgradeRequested = valueToBeSet;
                }
            }
        }

        private void UpdateParentEnclosureFirmwareUpgradeChecked(bool? valueToBeSet)
        {
            // When RF links are hidden and every link here is RF, the enclosure is left unchanged.
            // A processor with no link nodes also returns here, because All is true on an empty
            // collection.
            if (!ProjectModelView.GetInstance.CanShowRFLinks)
            {
                if (LinkNodeModelViewCollection.All(l => l.IsRFLink))
                {
                    return;
                }
            }
            var enclosureModelView = ParentModelView as EnclosureModelView;
            // The parent must be an EnclosureModelView. Any other processor from
            // GetChildProcessorCollectionBasedOnLinks with a different value makes the enclosure
            // null; if all agree, the enclosure takes this value.
            foreach (var processorModelView in enclosureModelView.GetChildProcessorCollectionBasedOnLinks())
            {
                if (this != processorModelView && processorModelView.IsFirmwareUpgradeRequested != valueToBeSet)
                {
                    enclosureModelView.IsFirmwareUpgradeRequested = null;
                    return;
                }
            }
            enclosureModelView.IsFirmwareUpgradeRequested = valueToBeSet;
        }

        private void UpdateDeviceFirmwareUpgradeCheckedForChildLinkNodes(bool? valueToBeSet)
        {
            // Same null rule as the firmware selection above, but the value goes to every link
            // node with no link-type filtering.
            if (valueToBeSet != null)
            {
                foreach (var linkNodeModelView in LinkNodeModelViewCollection)
                {
                    linkNodeModelView.IsDeviceFirmwareUpgradeRequested = valueToBeSet;
                }
            }
        }

        private void UpdateParentEnclosureDeviceFirmwareUpgradeChecked(bool? valueToBeSet)
        {
            // The parent must be an EnclosureModelView. Only other processors with at least one
            // link node shown in the device firmware tool are compared; a single disagreeing
            // processor makes the enclosure null, and otherwise it takes this value.
            var enclosure = (ParentModelView as EnclosureModelView);
            foreach (var processorModelView in enclosure.ProcessorModelViewCollection)
            {
                if (this != processorModelView)
                {
                    if (processorModelView.LinkNodeModelViewCollection.Any(linkModelView => linkModelView.ShowLinkNodeInDeviceFirmwareTool))
                    {
                        if (processorModelView.IsDeviceFirmwareUpgradeRequested != valueToBeSet)
                        {
                            (ParentModelView as EnclosureModelView).IsDeviceFirmwareUpgradeRequested = null;
                            return;
                        }
                    }
                }
            }
            (ParentModelView as EnclosureModelView).IsDeviceFirmwareUpgradeRequested = valueToBeSet;
        }

        private void PopulateEthernetAndLinkNodeModelViewCollection()
        {
            // Link nodes come first. One EthernetModelView is appended at the end when the
            // configured product type passes the product check.
            ethernetAndLinkNodeModelViewCollection = LinkNodeModelViewCollection.Cast<DomainObjectModelViewBase>().ToList();
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQS())
            {
                ethernetAndLinkNodeModelViewCollection.Add(new EthernetModelView(this));
            }
            // Reverse(0, 2) throws unless the list holds at least two entries, so this branch
            // relies on a link node and the ethernet entry both being present.
            if (LinkNodeModelViewCollectionNeedsToBeReversed())
            {
                // This check is for StandAloneControlStation, where we want ethernet before Link. Apart from this, default is Link then Ethernet.
                // So as to reverse the sequence, reversing only the first two values and keeping the rest unchanged.
                ethernetAndLinkNodeModelViewCollection.Reverse(0, 2);
            }
        }

        private bool LinkNodeModelViewCollectionNeedsToBeReversed()
        {
            // True only for a stand-alone control station enclosure under the product check; a
            // parent that is not an enclosure gives false through the null test.
            var enclosureParent = ParentModelView as EnclosureModelView;
            return GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && enclosureParent != null
                   && enclosureParent.EnclosureType == EnclosureType.StandAloneControlStation;
        }

        /// <summary>
        /// Mirrors adds and removes of assigned ethernet devices into ethernetAssignedItems, taking
        /// only the first new or old item. Reset and Replace actions change nothing but still raise
        /// the count notification.
        /// </summary>
        private void assignedEthernetDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                ethernetAssignedItems.Add(e.NewItems[0]);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                ethernetAssignedItems.Remove(e.OldItems[0]);
            }
            RaisePropertyChangedEvent("EthernetAssignedCount");
        }

        private IList GetEthernetAssignedItems()
        {
            // Rebuilds the shared list in place, third-party devices first and then phantom
            // keypads, and returns that same instance, so later changes from the
            // collection-changed handler show through it.
            ethernetAssignedItems.Clear();
            foreach (var device in AssignedThirdPartyDevices)
            {
                ethernetAssignedItems.Add(device);
            }

            foreach (var device in AssignedPhantomKeypads)
            {
                ethernetAssignedItems.Add(device);
            }

            return ethernetAssignedItems;
        }


        /// <summary>
        /// Updates the realtime status of all the associated zones and areas with Monitoring Processor.
        /// </summary>
        public void UpdateRealTimeStatusForAllAssociatedZones()
        {
            // Covers zones on this processor's links whose control type is an area-scene type or a
            // shade type and that are not already NotResponding. ToList fixes this set before any
            // status is changed.
            foreach (var zoneModelView in LinkNodeModelViewCollection
                .SelectMany(p => p.LinkAssignedTo.AssignedZoneNodes).Where(p =>
                    (Singleton<DefaultAssignableObjectValues>.Instance.GetZoneControlTypesForAreaScenes().Contains(p
                        .ControlType) || p.ControlType.IsShadeControlType()) &&
                    p.CurrentRealTimeStatus != RealTimeStatus.NotResponding).ToList())
            {
                zoneModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                // The three shade zone object types listed pass the status on to their shade
                // group; every other zone passes it on to its area.
                if (zoneModelView.ObjectType is ObjectType.ShadeZone
                    or ObjectType.ZoneForSerenaFabricShade or ObjectType.ZoneForSerenaHoneycombShade)
                {
                    ((ShadeZoneModelView)zoneModelView).ShadeGroupAssignedTo.CurrentRealTimeStatus =
                        RealTimeStatus.NotResponding;
                }
                else
                {
                    zoneModelView.AreaModelView.CurrentRealTimeStatus = RealTimeStatus.NotResponding;
                }
            }
        }

        public void UpdateFirmwareStatusIfDevicePackageUploded()
        {
            // Not activated or not responded gives AlreadyUptoDate. When no device firmware
            // package has been uploaded, the status stays null. Otherwise, a missing reported
            // package gives NotAvailableForDeviceUpgrade, a differing one gives
            // FirmwareUpgradeNeeded, and a matching one gives AlreadyUptoDate.
            FirmwareUpgradeProgressStatus = null;
            if (IsActivated && ProcessorResponseState.Equals(DeviceResponseStateEnum.RESPONDED))
            {
                if (FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation != null)
                {
                    if (DeviceFirmwarePackage == null)
                    {
                        Log.LogInformation(
                            "Processor {ProcessorName} has failed to report device firmware package, hence marking it as not available for device upgrade",
                            FullPathWithoutRootArea);
                        UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.NotAvailableForDeviceUpgrade,
                            string.Empty);
                    }
                    else if (!IsDeviceFirmwarePackageSameWithUploadedFile())
                    {
                        Log.LogInformation(
                            "Processor {ProcessorName} device firmware package reported by it is not upto date, hence marking it FirmwareUpgradeNeeded",
                            FullPathWithoutRootArea);
                        UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.FirmwareUpgradeNeeded, string.Empty);
                    }
                    else
                    {
                        UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.AlreadyUptoDate, string.Empty);
                    }
                }
            }
            else
            {
                UpdateFirmwareUpgradeProgressStatus(ProcessorFirmwareStatus.AlreadyUptoDate, string.Empty);
            }
        }

        /// <summary>
        /// RefreshDeviceStateWithoutBallasts
        /// </summary>
        /// <param name="cancellationToken"></param>
        public void RefreshDeviceStateWithoutBallasts(CancellationToken cancellationToken)
        {
            // Both refresh methods call ActivateRuntime before passing the same cancellation token
            // to the runtime domain object.
            ActivateRuntime();
            ProcessorRuntimeDomainObject.RefreshDeviceStateWithoutBallasts(cancellationToken);
        }

        /// <summary>
        /// RefreshBallasts
        /// </summary>
        /// <param name="cancellationToken"></param>
        public void RefreshBallastState(CancellationToken cancellationToken)
        {
            ActivateRuntime();
            ProcessorRuntimeDomainObject.RefreshBallastState(cancellationToken);
        }

        internal void RefreshESNDALIDeviceState()
        {
            // Only link nodes that own their link and have an assigned link are considered; a null
            // LinkAssignedTo is skipped rather than dereferenced.
            IsAnyESNDALIAssignedOnLink = LinkNodeModelViewCollection.Any(linkNode =>
                                        linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkAssignedTo != null && linkNode.LinkAssignedTo.IsAnyESNDALIAssignedOnLink);
        }

        private void UpdateNotInDatabaseCountOnProcessorStatusChange()
        {
            // Sums not-in-database devices over all assigned links. On a response with a stored
            // count that is not positive, the sum is applied as positive; on no response with a
            // stored count that is not negative, it is applied as negative. For example, links
            // with 2 and 3 devices give 5, which is passed to UpdateNotInDatabaseDevicesCount as
            // +5 or -5.
            int notInDatabaseDevicesCount = 0;
            foreach (var linkNode in LinkNodeModelViewCollection)
            {
                if (linkNode.LinkAssignedTo != null)
                {
                    notInDatabaseDevicesCount += linkNode.LinkAssignedTo.NotInDatabaseDevices.Count;
                }
            }

            if (ProcessorRuntimeDomainObject.ResponseRecieved == DeviceResponseStateEnum.RESPONDED
                && NotInDatabaseDevicesCount <= 0)
            {
                UpdateNotInDatabaseDevicesCount(notInDatabaseDevicesCount);
            }
            else if (ProcessorRuntimeDomainObject.ResponseRecieved == DeviceResponseStateEnum.NOT_RESPONDED
                && NotInDatabaseDevicesCount >= 0)
            {
                UpdateNotInDatabaseDevicesCount(-1 * notInDatabaseDevicesCount);
            }
        }
    }
}
