/*
 * Validates and provisions cloud broker credentials on processors, either on all processors or on
 * a given set, with cancellation supported. It also caches the MQTT connection parameters taken
 * from a provisioned device record for a processor.
 */
using Belridor.Gulliver.TelsaTra;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.ModelViews {
    /// <summary>
    /// Manages provisioning of broker credentials to the connected processors from cloud.
    /// </summary>
    public interface IBrokerProvisioningManager {
        /// <summary>
        /// Settable, so the service used for the cloud calls can be replaced after construction.
        /// </summary>
        IBrokerProvisioningApiService BrokerProvisioningAPIService { get; set; }

        void UpdateMQTTConnectionParametersCache(ProcessorModelView processor, ProvisioningDeviceDto provisionedDevice);

        Task ValidateAndProvisionBrokersAsync(CancellationToken cancellationToken);

        Task ValidateAndProvisionBrokersAsync(IEnumerable<ProcessorModelView> processorsToProvision, CancellationToken cancellationToken);

        Task ProvisionBrokersAsync(CancellationToken cancellationToken);

        Task ProvisionBrokersAsync(IEnumerable<ProcessorModelView> processorsToProvision, CancellationToken cancellationToken);
    }
}
