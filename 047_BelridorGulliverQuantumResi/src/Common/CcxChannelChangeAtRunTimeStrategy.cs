/*
 * Changes a wireless link's channel live by asking the processor that owns the link to perform the
 * change and waiting for its status. It records start and end telemetry events and maps the
 * processor's reply to a status. When the processor did not start the process, it writes a
 * previous channel back to the link. Exceptions are logged and reported but not rethrown, so
 * callers always receive a status.
 */
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities.LeapCommunication.RequestHandlers;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Common
{
    [BelridorLogging]
    public class CcxChannelChangeAtRunTimeStrategy : ICcxChannelChangeStrategy
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Default wait passed to the request handler. Test mode uses 1000 instead.
        /// </summary>
        public const int CCXChannelChangeInterval = 480000;

        private readonly IAppMonitor appMonitor;
        private readonly CommunicationClientType communicationClientType;
        /// <summary>
        /// Supplied by the creator and returned unchanged by PrerequisiteChecksState. It defaults
        /// to Success.
        /// </summary>
        private readonly ChannelChangePrerequisiteChecksState channelChangePrerequisiteChecksState;

        public int Timeout { get; init; }
        public CcxChannelChangeAtRunTimeStrategy(IAppMonitor appMonitor = null, CommunicationClientType communicationClientType = default,
            ChannelChangePrerequisiteChecksState prerequisiteChecksState = ChannelChangePrerequisiteChecksState.Success)
        {
            Timeout = UtilityFunctions.IsInTestMode ? 1000 : CCXChannelChangeInterval;
            this.appMonitor = appMonitor;
            this.communicationClientType = communicationClientType;
            channelChangePrerequisiteChecksState = prerequisiteChecksState;
        }

        public CcxChannelChangeStatus UpdateChannel(PegasusLink pegasusLink, byte channel, byte? previousChannel = 0)
        {
            // Starts as Failure, so an exception anywhere in the try block leads to Failure being
            // returned.
            CcxChannelChangeStatus ccxChannelStatus = CcxChannelChangeStatus.Failure;
            try
            {
                Log.LogInformation("Initiating CCX live channel update for LinkId: {LinkId} from Channel: {OldChannel} to Channel: {NewChannel}.", pegasusLink.Id, pegasusLink.Channel, channel);

                DaldeVoUtilities.LogAppCenterEvent("CCX channel change | Started", new Dictionary<string, string>
                { { "Product Type", GulliverConfiguration.Instance.ProductType.ToString() }, { "Client Communication Type", this.communicationClientType.ToString() }, { "New Link Channel", channel.ToString() } });

                CCXLiveChannelChangeRequestHandler ccxChannelChangeRequestHandler = new CCXLiveChannelChangeRequestHandler();
                // The processor is found from the owner link node's parent, and its cached model
                // view is what the live request is sent through.
                ProcessorModelView processorModelView = ModelViewCache.GetModelView<ProcessorModelView>(pegasusLink.GetOwnerLinkNode().BelridorParent as Processor);
                string result = ccxChannelChangeRequestHandler.ReadChannelChangeStatus(processorModelView, pegasusLink.Id, channel, Timeout);

                // Only the exact reply "200 OK" counts as success.
                if (result == "200 OK")
                {
                    ccxChannelStatus = CcxChannelChangeStatus.Success;
                    Log.LogInformation("CCX live channel updated successfully for LinkId: {LinkId} to Channel: {Channel}.", pegasusLink.Id, channel);
                    DaldeVoUtilities.LogAppCenterEvent("CCX channel change | Ended", new Dictionary<string, string>
                    {
                        { "Completion Status", "Successful"}
                    });
                }
                else
                {
                    // A null reply maps to Failure, and any other reply maps to
                    // ProcessNotStarted.
                    ccxChannelStatus = result == null ? CcxChannelChangeStatus.Failure : CcxChannelChangeStatus.ProcessNotStarted;
                    // Revert to the previous channel when the process did not start.
                    if (!(previousChannel.HasValue && previousChannel.Value == 0) && ccxChannelStatus == CcxChannelChangeStatus.ProcessNotStarted)
                    {
                        pegasusLink.Channel = previousChannel;
                        Log.LogInformation("CCX live channel update failed for LinkId: {LinkId} from Channel: {OldChannel} to Channel: {NewChannel}.",
                            pegasusLink.Id, pegasusLink.Channel, channel);
                    }
                    DaldeVoUtilities.LogAppCenterEvent("CCX channel change | Ended", new Dictionary<string, string>
                    {
                        { "Completion Status", "Failed"}
                    });
                }
            }
            catch (Exception exception)
            {
                Log.LogError(exception);
                // The exception is reported here rather than rethrown, unlike the design-time
                // strategy.
                CcxChannelChangeInteractionHandler.OnChannelChangeException($"Exception thrown while changing channel for LinkId: {pegasusLink.Id} from Channel: {pegasusLink.Channel} to Channel: {channel}.", exception, appMonitor);
            }
            return ccxChannelStatus;
        }

        public ChannelChangePrerequisiteChecksState PrerequisiteChecksState => channelChangePrerequisiteChecksState;
    }
}
