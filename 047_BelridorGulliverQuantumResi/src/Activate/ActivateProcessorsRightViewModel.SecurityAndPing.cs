/*
 * Brings processors into service from the Activate screen. Security settings are applied on a
 * background task, and a retry flag is set when the result is not successful. A processor-cloud
 * configuration manager, resolved from the container, sends cloud URLs to activated processors or
 * clears them. Network-setting helpers expand advanced settings and warn when DHCP is off. Two
 * static helpers work together to check whether a processor answers: the first decides whether to
 * drop the connection manager and how long to wait, and the second lazily rebuilds that manager
 * and pings through it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.PrerequisiteInstallation;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Controls;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.ProcessorTransfer;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using Microsoft.Practices.Composite.Events;
using Microsoft.Win32;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridColumn = System.Windows.Controls.DataGridColumn;
using Path = System.IO.Path;
using System.Windows.Threading;
using Window = System.Windows.Window;
using Belridor.Gulliver.TemplateProjectFramework;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// View Model for Processor as part of Activate workflow.
    /// </summary>
    public partial class ActivateProcessorsRightViewModel : ActivateProcessorsAndBridgeBaseViewModel
    {
        private bool isPopUpForSocksSettingsUpdateNeeded = true;

        /// <summary>
        /// Property names for system addresses, kept together as one group alongside the DNS, proxy
        /// and HTTPS proxy groups below.
        /// </summary>
        private readonly List<string> SystemProperties = new List<string>()
        {
            "SYSADDR",
            "IPLADDR",
        };

        private readonly List<string> DNSProperties = new()
        {
            "DNSADDR",
            "ALTDNSADDR",
        };

        private readonly List<string> ProxyProperties = new()
        {
            "PROXYHOSTNAME",
            "PROXYHOSTPORT",
            "USEPROXY",
        };

        private readonly List<string> HttpsProxyProperties = new()
        {
            "HTTPSPROXYHOSTNAME",
            "HTTPSPROXYHOSTPORT",
            "HTTPSUSEPROXY",
        };

        /// <summary>
        /// Resolves the shared logger for this type on every access rather than caching it in the
        /// instance.
        /// </summary>
        private static ILogger<ActivateProcessorsRightViewModel> Log
        {
            get { return BelridorLogging<ActivateProcessorsRightViewModel>.Log; }
        }

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivateProcessorsRightViewModel"/> class.
        /// </summary>
        public ActivateProcessorsRightViewModel()
        {
        }

        #endregion Construction

        #region Helpers
        /// <summary>
        /// Runs the security-settings pipeline for SelectedProcessorSystem on the thread pool. The
        /// returned task finishes only after the pipeline and its continuation have run, so the
        /// retry flag is already set when a caller awaits it. The token passed to Task.Run only
        /// stops the work from starting if it is already cancelled.
        /// </summary>
        private Task ApplySecuritySettings(CancellationTokenSource cancellationTokenSource)
        {
            if (SynchronizationContext.Current == null)
            {
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            }
            TaskScheduler.FromCurrentSynchronizationContext();
            return Task.Run(() =>
            {
                try
                {
                    // The continuation rethrows a fault or cancellation of the pipeline task so the
                    // handlers below see it. GetResult keeps the Task.Run body from returning before
                    // the retry flag and the log event are written.
                    new ApplySecuitySettingsPipeline()
                        .ApplySecuritySettings(SelectedProcessorSystem, CancellationTokenSource).ContinueWith(
                            (status) =>
                            {
                                // An unsuccessful or failed run sets the flag to true, which offers
                                // the retry option; a successful one clears it.
                                CanShowRetryOptionToApplySecuritySettingsOnProcessor = status.Status != TaskStatus.RanToCompletion || !status.Result.IsSuccessful;
                                var result = status.GetAwaiter().GetResult();
                                LogEventForAppCenter($"{result}");
                            }).GetAwaiter().GetResult();
                }
                catch (SocketException)
                {
                    MessageDialogService.ShowWarning(RS.ActivateMessages.RestartProcessorUsingActivatedIPFailed);
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowWarning(ex.Message);
                }
                catch (Exception ex)
                {
                    // Any other failure is only logged, so the user sees no dialog.
                    Log.LogError(ex);
                }
            }, cancellationTokenSource.GetCancellationToken());
        }

        /// <summary>
        /// Pushes the cloud URLs through the manager, then raises a change for
        /// ProcessorSystemCollectionView so bound views re-read processors whose URLs were just
        /// updated.
        /// </summary>
        private void SendOnPremConfigurationUrlsToActivatedProcessors()
        {
            var cloudServicesManager = InstanceContainer.Get<IProcessorCloudConfigurationManager>();
            cloudServicesManager.UpdateCloudURLForActivatedProcs();
            RaisePropertyChangedEvent("ProcessorSystemCollectionView");
        }

        /// <summary>
        /// Counterpart to the send above; unlike it, this raises no property change after clearing.
        /// </summary>
        private void ClearProcessorURLs()
        {
            var cloudServicesManager = InstanceContainer.Get<IProcessorCloudConfigurationManager>();
            cloudServicesManager.ClearCloudURLForActivatedProcs();
        }
        #endregion

        #region Set network setting
        /// <summary>
        /// Only expands the advanced settings, when DHCP is off; it never collapses them when DHCP
        /// is on.
        /// </summary>
        private void UpdateAdvancedSettingsExpandedState(bool isDHCPEnabled)
        {
            if (!isDHCPEnabled)
            {
                IsAdvancedSettingsExpanded = true;
            }
        }
        /// <summary>
        /// Null and true both skip the warning; only an explicit false shows it.
        /// </summary>
        private void ShowDHCPDisabledWarningIfNeeded(bool? isDHCPEnabled)
        {
            if (isDHCPEnabled == false)
            {
                MessageDialogService.ShowWarning(RS.NetworkSettingsStrings.AdvanceNetworkSettingsWarningMessage);
            }
        }

        /// <summary>
        /// When the processor is not connected, the manager is disposed and nulled, the status is
        /// set to Rebooting, and a countdown of 10 runs. When it is connected, the status becomes
        /// Connected and the method waits 30 seconds. The caller must keep the returned manager,
        /// because it may now be null. Cancellation ends either wait by throwing.
        /// </summary>
        internal static async Task<LeapCommunicationManager?> ProcessorExpectedToBeConnected(ProcessorModelView processor,
            LeapCommunicationManager? leapCommunicationManager, bool isConnected, CancellationToken cancellationToken)
        {
            if (!isConnected)
            {
                leapCommunicationManager?.Dispose();
                leapCommunicationManager = null;
                // ConnectionStatus is set through the processor's Dispatcher, and Invoke blocks
                // until that thread has applied it.
                processor.Dispatcher.Invoke(() => { processor.ConnectionStatus = ProcessorConnectionStatus.Rebooting; });
                await WaitWithCountdown(processor, 10, cancellationToken);
            }
            else
            {
                processor.Dispatcher.Invoke(() => { processor.ConnectionStatus = ProcessorConnectionStatus.Connected; });
                await Task.Delay(TimeSpan.FromSeconds(30), cancellationToken);
            }
            return leapCommunicationManager;
        }
        /// <summary>
        /// Passing the manager by ref lets an instance created here survive to the caller's next
        /// round. For example, after the helper above returns null, this call builds a new passive
        /// client with the refresh timeout and pings only if that client reports itself connected.
        /// Otherwise it returns null.
        /// </summary>
        internal static LeapCommandResponse? EvaluatePing(ProcessorModelView processor, ref LeapCommunicationManager? leapCommunicationManager)
        {
            leapCommunicationManager ??= new LeapCommunicationManager(processor, CommunicationClientType.Passive, RefreshProcessorConnectionStatusTimeoutInMS);
            if (leapCommunicationManager.IsConnected)
            {
                return leapCommunicationManager.SendRequestAndGetBackResponse<LeapCommandResponse>(LeapCommandRequestProvider.GetPingRequest(), RefreshProcessorConnectionStatusTimeoutInMS);
            }
            return null;
        }
        #endregion
    }
}
