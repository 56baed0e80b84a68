/*
 * Chooses how a radio channel change will be carried out for a PegasusLink. The overload that
 * takes only the link finds the owning processor's model view and passes it to the main overload,
 * which starts from the design-time strategy. The run-time path applies only when the link has an
 * activatable assigned to a device and the processor is activated. In that case it first
 * provisions brokers for that processor, then picks a run-time strategy whose prerequisite state
 * depends on whether the processor's communication client is connected.
 */
using Belridor.Gulliver.ModelViews;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.QuantumResi.Design
{
    [BelridorLogging]
    public static partial class CcxChannelChangeStrategyFactory
    {
        private static ILogger Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        public static async Task<ICcxChannelChangeStrategy> GetStrategyAsync(PegasusLink pegasusLink, IAppMonitor appMonitor = null)
        {
            // The parent of the link's owner node must be a Processor; anything else, null
            // included, raises InvalidOperationException before any model view is looked up.
            var processorModelView = ModelViewCache.GetModelView<ProcessorModelView>(((Link)pegasusLink).GetOwnerLinkNode().BelridorParent as Processor ?? throw new InvalidOperationException("PegasusLink owner is not a Processor"));

            return await GetStrategyAsync(pegasusLink, processorModelView, appMonitor);
        }

        public static async Task<ICcxChannelChangeStrategy> GetStrategyAsync(PegasusLink pegasusLink, ProcessorModelView processorModelView, IAppMonitor appMonitor=null)
        {
            (ICcxChannelChangeStrategy strategy, ProcessorModelView model) cachedResult = (new CcxChannelChangeAtDesignTimeStrategy(appMonitor), processorModelView);

            // Both conditions are needed for the run-time path; otherwise the design-time strategy
            // is returned with no provisioning and no connection check.
            if (((Link)pegasusLink).GetAssignedActivatables().Any(activatable => activatable.SerialNumberState == SerialNumberState.AssignedToDevice) && processorModelView.IsActivated)
            {
                // Awaiting the ContinueWith task, not just the provisioning, ensures the strategy
                // is reassigned before it is returned. ProvisionProcessors catches its own
                // exceptions, so this continuation also runs after a failed provisioning, and the
                // client state alone decides the result.
                await ProvisionProcessors(new List<ProcessorModelView> { processorModelView }, appMonitor).ContinueWith(t =>
                {
                    ICommunicationClient processorComClient = processorModelView.GetCommunicationClient();

                    // A missing or disconnected client yields a run-time strategy flagged
                    // OfflineProcessor with client type None; a connected client passes its own
                    // client type and Success.
                    if (processorComClient == null || !processorComClient.IsConnected)
                    {
                        cachedResult.strategy = new CcxChannelChangeAtRunTimeStrategy(appMonitor, CommunicationClientType.None, ChannelChangePrerequisiteChecksState.OfflineProcessor);
                    }
                    else
                    {
                        cachedResult.strategy = new CcxChannelChangeAtRunTimeStrategy(appMonitor, processorComClient.CommunicationClientType, ChannelChangePrerequisiteChecksState.Success);
                    }
                });
            }

            return cachedResult.strategy;
        }

      
        /// <summary>
        /// Provisions processors
        /// </summary>
        private static async Task ProvisionProcessors(List<ProcessorModelView> processors, IAppMonitor appMonitor)
        {
            try
            {
                Log.LogInformation("Provisioning started for all processors");
                await BrokerProvisioningManager
                    .Instance
                    .ValidateAndProvisionBrokersAsync(processors, CancellationToken.None);

                Log.LogInformation("Provisioning finished for all processors");
                
            }
            catch (Exception ex)
            {
                // Errors are logged and reported through the interaction handler instead of being
                // rethrown, so the strategy choice in GetStrategyAsync still goes ahead.
                Log.LogError(ex);
                CcxChannelChangeInteractionHandler.OnChannelChangeException("Exception thrown while provisioning processor before channel change", ex, appMonitor);
            }


        }
    }
}
