/*
 * Pushes the project's BACnet network settings to one processor on a background task and reflects
 * the outcome in the processor's status. The processor is marked Updating first. A thread-pool
 * task then builds the settings from the project and processor, checks the processor's LEAP
 * version, and reads the processor's existing settings to learn their href. Finally it sends the
 * update through the request handler taken from the container. Cancellation is checked between
 * these steps, and two continuations apply the result: one on normal completion, one on fault.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;

using Microsoft.Extensions.Logging;

using System;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.ModelViews.Utilities.BACnetNetwork
{
	[BelridorLogging]
    public class BACnetNetworkSettingsManager
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Returns the running task; callers can await it for the final status, while the
        /// continuations update the processor independently.
        /// </summary>
        public Task<ProcessorStatus> UpdateBACnetNetworkSettingsAsync(ProcessorModelView processor, CancellationTokenSource cancellationTokenSource)
        {
            processor.UpdateProcessorStatus(ProcessorStatus.Updating);

            Task<ProcessorStatus> updateBACnetNetworkSettingsTask = Task.Run(() =>
            {
                // Settings are built inside the task, so an exception while mapping them, such as
                // from BACNetId.Value, faults the task instead of throwing to the caller.
                return UpdateBACnetNetworkSettingsOnLeap(processor, GetBACnetNetworkSettings(processor), cancellationTokenSource);
            }, CancellationToken.None);

            updateBACnetNetworkSettingsTask.ContinueWith(status =>
            {
                // Reading Result is safe here because this continuation runs only when the task
                // ran to completion.
                processor.UpdateProcessorStatus(status.Result);
                // Copies the project-wide enabled state onto the processor's BACnet view after any
                // completed attempt, whatever status was returned.
                processor.BACNetPropertiesModelView.ProcessorBacNetStatus = ProjectModelView.GetInstance.DomainModelView.BACnetSettingStatus;
                Log.LogInformation("class: BACnetNetworkSettingsManager | Processor bacNet status : {BacNetStatus}", processor.BACNetPropertiesModelView.ProcessorBacNetStatus);
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);

            // Handle the Faulted status of Task
            updateBACnetNetworkSettingsTask.ContinueWith(status =>
            {
                Log.LogError(status.Exception);
                // Any exception from building or pushing the settings ends here, and the processor
                // is marked Failed.
                processor.UpdateProcessorStatus(ProcessorStatus.Failed);
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.Default);

            return updateBACnetNetworkSettingsTask;
        }

        /// <summary>
        /// Map BACnet network settings from project to Leap
        /// </summary>
        /// <param name="processor">processor</param>
        /// <returns>BACnetNetworkSettings</returns>
        private BACnetNetworkSettings GetBACnetNetworkSettings(ProcessorModelView processor)
        {
            return new BACnetNetworkSettings
            {
                EnabledState = ProjectModelView.GetInstance.DomainModelView.BACnetSettingStatus.ToString(),							
                DeviceInstanceType = processor.IsSystemObjectInstance ? InstanceType.VirtualDevice.ToString() : InstanceType.PhysicalDevice.ToString(),
                DeviceInstance = (long)processor.BACNetId.Value,
                NetworkNumber = processor.BACNetPropertiesModelView.NetworkNumber,
                Port = processor.BACNetPropertiesModelView.Port,
                BBMDIPAddress = processor.BACNetPropertiesModelView.BBMDIPAddress.ToString(),
                BBMDTTL = processor.BACNetPropertiesModelView.BBMDTimeToLive
            };
        }

        /// <summary>
        /// Method to update BACnet network settings in Leap
        /// </summary>
        /// <param name="bacnetNetworkSettings">BACnet network settings</param>
        /// <returns>Processor status</returns>
        private ProcessorStatus UpdateBACnetNetworkSettingsOnLeap(ProcessorModelView processor, BACnetNetworkSettings bacnetNetworkSettings, CancellationTokenSource cancellationTokenSource)
        {
            // Remains NotResponding when cancellation is already requested or the processor has no
            // communication client, so no request is sent in those cases.
            ProcessorStatus processorStatus = ProcessorStatus.NotResponding;
            if (!cancellationTokenSource.IsCancellationRequested && processor.GetCommunicationClient() != null)
            {
                LeapVersionHandler leapHandler = new();
                LeapVersionResult readLeapVersion = leapHandler.ReadLeapVersion(processor);
                if (readLeapVersion.IsVersionValid && !cancellationTokenSource.IsCancellationRequested)
                {
                    processorStatus = PushBACnetNetworkSettings(processor, bacnetNetworkSettings, cancellationTokenSource);
                }
                else
                {
                    // Reached both when the LEAP version is invalid and when cancellation arrives
                    // after the version read.
                    processorStatus = ProcessorStatus.ValidationFailure;
                }
            }
            return processorStatus;
        }

        /// <summary>
        /// Push network settings to processor
        /// </summary>
        /// <param name="processor">processor</param>
        /// <param name="newBACnetNetworkSettings">BACnet network settings</param>
        /// <param name="cancellationTokenSource">cancellation token</param>
        /// <returns>Status of request</returns>
        private ProcessorStatus PushBACnetNetworkSettings(ProcessorModelView processor, BACnetNetworkSettings newBACnetNetworkSettings, CancellationTokenSource cancellationTokenSource)
        {
            // ValidationFailure covers every path that does not end in a successful push,
            // including a missing href and a rejected update.
            ProcessorStatus processorStatus = ProcessorStatus.ValidationFailure;
            if (newBACnetNetworkSettings != null && !cancellationTokenSource.IsCancellationRequested)
            {
                BACnetNetworkSettings readBACnetNetworkSettings = ReadBACnetNetworkSettings(processor, cancellationTokenSource);
                if (readBACnetNetworkSettings != null && !string.IsNullOrEmpty(readBACnetNetworkSettings.href) && !cancellationTokenSource.IsCancellationRequested)
                {
                    // The new settings take the href of the processor's existing settings
                    // resource, so the update is addressed to that resource.
                    newBACnetNetworkSettings.href = readBACnetNetworkSettings.href;
                    if (UnityContainerRegistration.GetBACnetNetworkSettingsRequestHandler().PushBACnetNetworkSettingsUpdate(processor, newBACnetNetworkSettings))
                    {
                        // Good is set only when the request handler reports that the push
                        // succeeded.
                        processorStatus = ProcessorStatus.Good;
                    }
                }
            }
            return processorStatus;
        }

        /// <summary>
        /// Method to read BACnet network settings and Processor href
        /// </summary>
        /// <param name="processor">processor model view</param>
        /// <param name="cancellationTokenSource">cancellation token</param>
        /// <returns>BACnet network settings</returns>
        private BACnetNetworkSettings ReadBACnetNetworkSettings(ProcessorModelView processor, CancellationTokenSource cancellationTokenSource)
        {
            BACnetNetworkSettings networkSettings = null;
            string href = UnityContainerRegistration.GetBACnetNetworkSettingsRequestHandler().ReadBACNetServicesHref(processor);
            string processorHref = UnityContainerRegistration.GetBACnetNetworkSettingsRequestHandler().ReadProcessorHref(processor);
            if (!string.IsNullOrWhiteSpace(href) && !string.IsNullOrWhiteSpace(processorHref) && !cancellationTokenSource.IsCancellationRequested)
            {
                // Filters the BACnet services collection by provider: for href "A" and processor
                // href "B" the query is A?where=Provider.href:"B".
                string where = $"{href}?where=Provider.href:\"{processorHref}\"";
                networkSettings = UnityContainerRegistration.GetBACnetNetworkSettingsRequestHandler().ReadBACnetNetworkSettings(processor, where);
            }
            // Null when either href is missing or blank, or when cancellation was requested; the
            // caller then reports ValidationFailure.
            return networkSettings;
        }
    }
}
