/*
 * Drives provisioning for the open project: it keeps activated controllers, asks the system
 * component service for their components, and sends those to the cloud provisioning API in
 * sequential batches. It then caches the connection parameters of each reply device whose hardware
 * address matches a controller. A process-wide instance holds the API service and a client
 * identifier built once from the machine identifier and project Guid, and an empty identifier
 * disables every provisioning call. MqttConnectionParametersCacheManager keeps results per
 * controller Id, and the validate path reads it to skip controllers already provisioned.
 */
#undef UNDEFINED_CONST

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class BrokerProvisioningManager : IBrokerProvisioningManager
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Guards creation and reset of the shared instance.
        /// </summary>
        private static readonly object syncObject = new object();
        private static IBrokerProvisioningManager? instance = null;

        /// <summary>
        /// Left empty when construction stops early; ProvisionBrokersAsync then refuses to run.
        /// </summary>
        private readonly string clientAppIdentifier = string.Empty;
        private const int LimitOfDevicesToProvisionInSingleRequest = 32;
        /// <summary>
        /// With machine identifier M and project Guid G this gives M-G-gui.
        /// </summary>
        private const string ClientAppIdentifierString = "{0}-{1}-gui";

        public static IBrokerProvisioningManager Instance
        {
            get
            {
                // The unlocked test avoids taking the lock once the instance exists, and ??=
                // inside the lock stops two threads that both saw null from building two
                // instances.
                if (instance is null)
                {
                    lock (syncObject)
                    {
                        instance ??= new BrokerProvisioningManager();
                    }
                }
                return instance;
            }
        }

        public IBrokerProvisioningApiService? BrokerProvisioningAPIService { get; set; }

        private BrokerProvisioningManager()
        {
            // Each early return below leaves clientAppIdentifier empty, which is what later
            // disables provisioning.
            BrokerProvisioningAPIService = TelsaTraContainer.GetBrokerProvisioningAPIService();

            if (BrokerProvisioningAPIService is null)
            {
                Log.LogWarning("BrokerProvisioningAPIService is null, provisioning will not work");
                return;
            }

            {
                if (string.IsNullOrEmpty(ProjectModelView.GetInstance.Guid.ToString()))
                {
                    Log.LogInformation("GUI will not be able to provision brokers, project guid is not valid");
                    return;
                }

                var machineUniqueId = MachineData.GetUniqueMachineIdentifier();

                if (string.IsNullOrEmpty(machineUniqueId))
                {
                    Log.LogInformation("GUI will not be able to provision brokers, machine identifier is not valid");
                    return;
                }
                clientAppIdentifier = string.Format(ClientAppIdentifierString, machineUniqueId, ProjectModelView.GetInstance.Guid);
            }
        }

        /// <summary>
        /// The Validate variants first drop controllers that already have cached parameters, while
        /// the ProvisionBrokersAsync variants resend every activated controller and overwrite their
        /// cache entries.
        /// </summary>
        public async Task ValidateAndProvisionBrokersAsync(CancellationToken cancellationToken)
        {
            await ValidateAndProvisionBrokersAsync(ProjectModelView.GetInstance.ProcessorSystemsCollection.SelectMany(system => system.ProcessorModelViewCollection), cancellationToken);
        }

        public async Task ValidateAndProvisionBrokersAsync(IEnumerable<ProcessorModelView> processorsToProvision, CancellationToken cancellationToken)
        {
            // Only this path checks the service for null; the other path depends on
            // clientAppIdentifier, which the constructor leaves empty whenever the service is
            // null.
            if (BrokerProvisioningAPIService is null)
            {
                return;
            }
            await ProvisionBrokersAsync(BrokerProvisioningHelper.GetProcessorsToProvision(processorsToProvision), cancellationToken);
        }
        public async Task ProvisionBrokersAsync(CancellationToken cancellationToken)
        {
            await ProvisionBrokersAsync(ProjectModelView.GetInstance.ProcessorSystemsCollection.SelectMany(system => system.ProcessorModelViewCollection), cancellationToken);
        }

        public async Task ProvisionBrokersAsync(IEnumerable<ProcessorModelView> processorsToProvision, CancellationToken cancellationToken)
        {
            if (!string.IsNullOrEmpty(clientAppIdentifier))
            {
                // The filtered sequence is a deferred query, so Any() here and every later pass
                // over it re-run the IsActivated test and any filter the caller applied.
                processorsToProvision = processorsToProvision.Where(proc => proc.IsActivated);

                if (processorsToProvision.Any())
                {
                    await ProvisionBrokersAsyncInternal(processorsToProvision, cancellationToken);
                }
                else
                {
                    Log.LogInformation("No Processor found for provisioning");
                }
            }
            else
            {
                Log.LogInformation("Cannot continue with provisioning, client identifier is not valid");
            }
        }

        /// <summary>
        /// Drops the shared instance so the next Instance access builds a new one and recomputes
        /// the identifier; cached connection parameters are left as they are.
        /// </summary>
        public static void Cleanup()
        {
            if (instance is not null)
            {
                lock (syncObject)
                {
                    instance = null;
                }
            }
        }
        public void UpdateMQTTConnectionParametersCache(ProcessorModelView processor, ProvisioningDeviceDto provisionedDevice)
        {
            var connectionParameters = BrokerProvisioningHelper.GetConnectionParameters(provisionedDevice);
            // A null result leaves any earlier cache entry for the processor in place.
            if (connectionParameters is not null)
            {
                Singleton<MqttConnectionParametersCacheManager>.Instance.AddOrUpdateCache(processor.Id, connectionParameters);
            }
            else
            {
                Log.LogWarning("MQTT connection parameters not found for processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
            }
        }
        public static void SetupWithMockObjet(IBrokerProvisioningManager mockObject)
        {
            // Replaces the shared instance with any implementation, bypassing the lock and the
            // constructor.
            instance = mockObject;
        }
        private async Task ProvisionBrokersAsyncInternal(IEnumerable<ProcessorModelView> processorsToProvision, CancellationToken cancellationToken)
        {
            try
            {
                // Exceptions from here on, including cancellation, are caught below and only
                // logged, so this method never throws them to its caller.
                var systemComponentsDTO = await Singleton<SystemComponentServiceManager>.Instance.GetSystemComponentsAsync(processorsToProvision, cancellationToken);

                if (systemComponentsDTO.Any())
                {
                    //send the requests in bulk of 32

                    List<ProvisioningDeviceDto> provisionedDevices = [];

                    // Each batch's request starts only when the iterator advances, and the loop
                    // awaits it before advancing, so batches go out one at a time; a failed batch
                    // adds an empty list and the remaining batches still run.
                    foreach (var provisionBrokerAsync in ProvisionBrokersAsync(systemComponentsDTO, cancellationToken))
                    {
                        provisionedDevices.AddRange(await provisionBrokerAsync);
                    }

                    // Every controller is matched against the replies from all batches, so its
                    // device may come from any of them.
                    UpdateMQTTConnectionParametersCache(processorsToProvision, provisionedDevices);
                }
                else
                {
                    Log.LogWarning("Cannot continue with provisioning, System Components not received");
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error in ProvisionBrokersAsyncInternal");
            }
        }

        private IEnumerable<Task<IEnumerable<ProvisioningDeviceDto>>> ProvisionBrokersAsync(IEnumerable<SystemComponentDto> systemComponents, CancellationToken cancellationToken)
        {
            var countOfDevicesProvisioned = 0;

            // The offset steps by 32 until it reaches the count: with 70 components the batches
            // cover 0–31, 32–63 and 64–69, the counter ends at 96 and the loop stops. Count() is
            // evaluated again on every pass.
            while (countOfDevicesProvisioned < systemComponents.Count())
            {
                var devices = BrokerProvisioningHelper.GetDevicesToProvision(systemComponents.Skip(countOfDevicesProvisioned).Take(LimitOfDevicesToProvisionInSingleRequest));
                countOfDevicesProvisioned += LimitOfDevicesToProvisionInSingleRequest;

                var request = BrokerProvisioningHelper.GetProvisionBrokersRequest(clientAppIdentifier, devices);
                // Calling the async method here starts the request, and the caller awaits it
                // before the next MoveNext.
                yield return ProvisionBrokersAsync(request, cancellationToken);
            }
        }

        private async Task<IEnumerable<ProvisioningDeviceDto>> ProvisionBrokersAsync(ProvisioningRequestDto requestDTO, CancellationToken cancellationToken)
        {
            var provisionedDevices = new List<ProvisioningDeviceDto>();
            try
            {
                var response = await BrokerProvisioningAPIService!.ProvisionBrokersAsync(requestDTO, cancellationToken);

                if (response is not null)
                {
                    return response.Devices;
                }
                else
                {
                    Log.LogInformation("Null response received from broker provisioner for provision brokers PUT request.");
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error provisioning brokers");
            }

            // A thrown exception or a null reply yields this empty list, so the affected
            // processors are later logged as not found.
            return provisionedDevices;
        }

        private void UpdateMQTTConnectionParametersCache(IEnumerable<ProcessorModelView> processorsToProvision, IEnumerable<ProvisioningDeviceDto> provisionedDevices)
        {
            foreach (var processor in processorsToProvision)
            {
                // The first reply device with an equal hardware address wins; addresses that fail
                // to parse never match.
                var provisionedDevice = provisionedDevices.FirstOrDefault(device => BrokerProvisioningHelper.IsMacAddressSame(processor.MacAddress, device.MacAddress));
                if (provisionedDevice is not null)
                {
                    UpdateMQTTConnectionParametersCache(processor, provisionedDevice);
                    Log.LogInformation("Provisioned device found for processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
                }
                else
                {
                    Log.LogWarning("Provisioned device not found for processor: {ProcessorPath}", processor.FullPathWithoutRootArea);
                }
            }
        }
    }

    [BelridorLogging]
    internal class MqttConnectionParametersCacheManager : Belridor.Gulliver.CoreInfrastructure.Singleton<MqttConnectionParametersCacheManager>
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Keyed by processor Id, and concurrent so that lookups and updates can come from
        /// different threads.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentDictionary<uint, Belridor.Services.Core.MQTTFramework.MqttConnectionParameters> mqttConnectionParameterCache;

        private MqttConnectionParametersCacheManager()
        {
            mqttConnectionParameterCache = new();
        }

        internal Belridor.Services.Core.MQTTFramework.MqttConnectionParameters? GetMQTTConnectionParameters(uint id)
        {
            // A miss logs a warning and returns null, which GetProcessorsToProvision reads as not
            // yet provisioned.
            if (!mqttConnectionParameterCache.TryGetValue(id, out var mqttConnectionParameters))
            {
                Log.LogWarning("MQTT connection parameter not found for object with id: {ObjectId}", id);
            }

            return mqttConnectionParameters;
        }

        internal void AddOrUpdateCache(uint id, Belridor.Services.Core.MQTTFramework.MqttConnectionParameters connectionParameters)
        {
            // The indexer replaces an existing value, and TryAdd inserts a new one.
            if (mqttConnectionParameterCache.ContainsKey(id))
            {
                mqttConnectionParameterCache[id] = connectionParameters;
            }
            else
            {
                mqttConnectionParameterCache.TryAdd(id, connectionParameters);
            }
        }

        protected override void OnCleanUp()
        {
            // Empties every entry, so every controller counts as unprovisioned again.
            mqttConnectionParameterCache.Clear();
        }
    }
}
