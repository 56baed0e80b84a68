/*
 * Builds an ICommunicationClient for a processor, choosing by CommunicationClientType between a
 * broker client and a direct LEAP client over TLS. The broker path first looks up cached MQTT
 * connection parameters. When they are missing, or the bearer token in their password is judged
 * expired, it provisions brokers for that single processor and reads the cache again. Both
 * asynchronous steps run on the thread pool and are blocked on, so CreateClient is synchronous and
 * holds its caller for the whole provisioning round trip.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.Helpers;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LeapClientFramework;
using Belridor.Services.Core.MQTTFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging()]
    public class CommunicationClientFactory : ICommunicationClientFactory
    {
        private static ILogger<CommunicationClientFactory> Log => BelridorLogging<CommunicationClientFactory>.Log;

        public ICommunicationClient CreateClient(
            ProcessorModelView processor,
            CommunicationClientType clientType,
            IWorkSequencer workSequencer = null,
            int? tcpCommunicationTimeout = null)
        {
            // Any other enum value throws NotImplementedException.
            return clientType switch
            {
                CommunicationClientType.MQTTCommunicationClient => CreateMQTTCommunicationClient(processor, workSequencer),
                CommunicationClientType.LeapCommunicationClient => CreateLeapCommunicationClient(processor, tcpCommunicationTimeout),
                _ => throw new NotImplementedException(),
            };
        }

        private ICommunicationClient CreateLeapCommunicationClient(
            ProcessorModelView processor,
            int? tcpCommunicationTimeout = null)
        {
            // Uses the configured LEAP port cast to uint and the processor's own certificate and
            // verification callback for TLS. The work sequencer is always null on this path, and a
            // null timeout is passed through unchanged.
            return new LeapCommunicationClient(
                ipAddress: processor.IPAddress,
                portNumber: GulliverConfiguration.Instance.LEAPConnectionPort,
                certificate: processor.SubSystemCertificate,
                certificateValidationCallback: processor.VerifyLeapConnection,
                workSequencer: null,
                tcpConnectionTimeout: tcpCommunicationTimeout);
        }

        private ICommunicationClient CreateMQTTCommunicationClient(
            ProcessorModelView processor,
            IWorkSequencer workSequencer)
        {
            // Stays null, and is returned as null, when no connection parameters exist even after
            // provisioning.
            ICommunicationClient communicationClient = null;

            // Establish work sequencer for comm client
            var workSequencerToUse = workSequencer ?? new DefaultWorkSequencer(Dispatcher.CurrentDispatcher);

            // When the token is still valid, the out parameter already holds the cached
            // parameters, so no second lookup is needed.
            if (IsTokenExpiredOrMissing(processor.Id, out MqttConnectionParameters connectionParameters))
            {
                // Token is expired or missing, refreshing it
                Task.Run(async () =>
                {
                    // Provisions only this processor, with no cancellation. GetResult blocks the
                    // calling thread until provisioning finishes and rethrows any exception it
                    // raised out of CreateClient. Running on the thread pool with
                    // ConfigureAwait(false) keeps the continuation off the caller's dispatcher.
                    await BrokerProvisioningManager.Instance.ProvisionBrokersAsync(
                        [processor], CancellationToken.None)
                    .ConfigureAwait(false);
                }).GetAwaiter().GetResult();

                // Logged once provisioning completes without an exception, whether or not the
                // cache was actually filled.
                Log.LogInformation("class: CommunicationClientFactory | Token refreshed for processor ID: {ProcessorId}", processor.Id);

                // Retrieve refreshed token
                connectionParameters = Singleton<MqttConnectionParametersCacheManager>.Instance.GetMQTTConnectionParameters(processor.Id);

            }

            // Null here when provisioning did not store parameters for this processor.
            if (connectionParameters != null)
            {
                // Without a supplied sequencer, one bound to Dispatcher.CurrentDispatcher, the
                // calling thread's dispatcher, is used. That same sequencer is shared by the
                // strategy and the client.
                communicationClient = new MqttCommunicationClient(
                    new MqttCommunicationClientStrategy(processor.IPAddress, workSequencerToUse), workSequencerToUse, connectionParameters);
            }

            return communicationClient;
        }

        /// <summary>
        /// Checks if the access token is missing or expired for the given processor ID.
        /// </summary>
        /// <param name="processorId">The ID of the processor to check.</param>
        /// <param name="connectionParameters">The MQTT connection parameters retrieved from the cache.</param>
        /// <returns>True if the token is missing or expired, otherwise false.</returns>
        private static bool IsTokenExpiredOrMissing(uint processorId, out MqttConnectionParameters connectionParameters)
        {
            connectionParameters = Singleton<MqttConnectionParametersCacheManager>.Instance.GetMQTTConnectionParameters(processorId);

            if (connectionParameters == null)
            {
                // No cached entry counts as missing and returns null parameters, which sends the
                // caller into provisioning.
                return true;
            }

            try
            {
                // Extract the bearer token from the password
                var accessToken = AuthorizationTokenHelper.ExtractBearerToken(connectionParameters.Password);

                // Retrieve the token refresher API service
                var tokenRefresher = TelsaTraContainer.GetApiService<ITokenRefresher>();

                // Execute the async check on the thread pool and wait for its result
                var task = Task.Run(() => tokenRefresher.IsAccessTokenExpiredAsync(accessToken))
                        .GetAwaiter();
                // Blocks until the expiry check completes.
                return task.GetResult();
            }
            catch (Exception ex)
            {
                // Covers failures both in extracting the token and in the expiry check. Returning
                // false means the cached, non-null parameters are used as they are.
                Log.LogError(ex, "class: CommunicationClientFactory | Error while checking token expiration for processor ID: {ProcessorId}", processorId);
                // In case of error, assume the token is not expired to avoid breaking the flow
                return false;
            }
        }
    }
}
