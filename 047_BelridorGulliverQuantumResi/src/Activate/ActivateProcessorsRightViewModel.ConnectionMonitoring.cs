/*
 * Runs a background loop for each processor that reports its connection status and rechecks its
 * network settings, and a one-off check that pushes network and time-server settings to a paired
 * processor. The loop passes one LeapCommunicationManager from pass to pass. PingProcessor takes
 * it by reference, and the networking check returns the manager the next pass should use. The
 * nested PropertyUpdateStatus enum lists the outcomes Unknown, Successful, PartialSuccessful and
 * Failed.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class ActivateProcessorsRightViewModel : ActivateProcessorsAndBridgeBaseViewModel
    {
        /// <summary>
        /// The loop runs until the token is cancelled or the processor stops being activated.
        /// Before the first pass, the status is reset to Unknown on the dispatcher, so the loop
        /// always starts from a known value.
        /// </summary>
        private async Task RefreshProcessorConnectionStatusAsync(ProcessorModelView processor, CancellationToken cancellationToken)
        {
            LeapCommunicationManager leapCommunicationManager = null;
            Dispatcher.Invoke(() => processor.ConnectionStatus = ProcessorConnectionStatus.Unknown);

            while (!cancellationToken.IsCancellationRequested && processor.IsActivated)
            {
                if (!this.CanRefreshProcessorConnectionLiveStatus(processor))
                {
                    // While live refresh is not allowed, a processor already shown as Connected
                    // keeps that status, and any other status falls back to Unknown.
                    if (processor.ConnectionStatus != ProcessorConnectionStatus.Connected)
                    {
                        processor.ConnectionStatus = ProcessorConnectionStatus.Unknown;
                    }

                    try
                    {
                        // Waits one refresh interval and then tests the gate again. If the token
                        // is cancelled during the wait, the loop ends instead of the exception
                        // leaving the method.
                        await Task.Delay(RefreshProcessorConnectionStatusTimeoutInMS, cancellationToken);
                        continue;
                    }
                    catch (OperationCanceledException)
                    {
                        break;
                    }
                }

                // Unless the processor is already Connected, its status is shown as DataMatch on the
                // processor's own dispatcher before it is pinged.
                if (processor.ConnectionStatus != ProcessorConnectionStatus.Connected)
                {
                    processor.Dispatcher.Invoke(() => processor.ConnectionStatus = ProcessorConnectionStatus.DataMatch);
                }
                try
                {
                    // Checked again after the dispatcher call, so a cancellation requested
                    // meanwhile skips the ping.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    // A null status means the ping got no answer. Only a non-null status with no
                    // cancellation refreshes the network-settings match.
                    var status = EvaluatePing(processor, ref leapCommunicationManager);
                    if (status != null && !cancellationToken.IsCancellationRequested)
                    {
                        processor.UpdateNetworkSettingsMatchStatus();
                    }

                    // The ping outcome is passed as a flag. The returned manager replaces the
                    // local one, so the next pass reuses it.
                    leapCommunicationManager = await ProcessorExpectedToBeConnected(processor, leapCommunicationManager, status != null, cancellationToken);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                    // A failure is logged and treated like an unanswered ping. The networking
                    // check still runs with false and its manager is kept, and then the loop goes
                    // on to the next pass.
                    leapCommunicationManager = await ProcessorExpectedToBeConnected(processor, leapCommunicationManager, false, cancellationToken);
                }
            }
        }

        /// <summary>
        /// Opens a LEAP connection and pushes the network settings. Only when that reports
        /// Good does it also update the NTP server settings, whose result then
        /// becomes the processor status. It returns the final match statuses keyed by string.
        /// </summary>
        private async Task<Dictionary<string, NetworkSettingsStatus>> CheckPairedProcessorNetworkingSettingsAsync(ProcessorModelView processorModelView)
        {
            Dictionary<string, NetworkSettingsStatus> settingStatuses = null;
            ProcessorLeapClient leapClient = null;
            try
            {
                // The connection is created on a thread-pool thread with the default token, so
                // this step cannot be cancelled.
                await Task.Run(() => leapClient = processorModelView.CreateLeapConnection(default(CancellationToken)));

                await Task.Run(async () =>
                {
                    var status = processorModelView.UpdateNetworkSettings(ref leapClient, CancellationTokenSource.Token);
                    var first = status == ProcessorStatus.Good ? await UpdateNTPServerSettingsAsync(processorModelView, status) : status;
                    processorModelView.UpdateProcessorStatus(first);
                    settingStatuses = processorModelView.UpdateNetworkSettingsMatchStatus(ref leapClient);
                });
            }
            catch (Exception ex)
            {
                // Any failure marks the processor Failed and returns null, because the
                // match statuses were never assigned.
                processorModelView.UpdateProcessorStatus(ProcessorStatus.Failed);
            }

            return settingStatuses;
        }

        #region Nested types

        private enum PropertyUpdateStatus
        {
            Unknown,
            Successful,
            PartialSuccessful,
            Failed,
        }
        #endregion
    }
}
