/*
 * Builds the update request that writes the broker provisioner, device authentication and AWS S3
 * host URLs to /service/cloud. The constructor first turns each URL into a host definition. It
 * then places all three under the cloud properties of a service definition with href
 * /service/cloud and type "Cloud". The definition types mirror the read reply types, except that
 * HostConfigurationDefinition always writes its Url key.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    /// <summary>
    /// Request to update the service URLs in the cloud service endpoint
    /// </summary>
    public class UpdateCloudServiceRequest : LeapCommandRequest
    {
        private readonly HostConfigurationDefinition brokerHost;
        private readonly HostConfigurationDefinition deviceAuthHost;
        private readonly HostConfigurationDefinition awsS3Host;
        public UpdateCloudServiceRequest(string brokerUrl, string authUrl, string awsS3Url)
        {
            // Null, empty or whitespace-only input becomes null, so " " is sent as a null Url
            // rather than as a blank string.
            brokerHost = new HostConfigurationDefinition() { Url = string.IsNullOrWhiteSpace(brokerUrl) ? null : brokerUrl };
            deviceAuthHost = new HostConfigurationDefinition() { Url = string.IsNullOrWhiteSpace(authUrl) ? null : authUrl };
            awsS3Host = new HostConfigurationDefinition() { Url = string.IsNullOrWhiteSpace(awsS3Url) ? null : awsS3Url };

            CommuniqueType = CommuniqueTypes.UpdateRequest;
            Header = new LeapCommandRequestHeader()
            {
                Url = "/service/cloud"
            };
            Body = new UpdateCloudServiceRequestBody()
            {
                Service = new CloudServiceDefinition()
                {
                    Href = "/service/cloud",
                    Type = "Cloud",
                    CloudProperties = new CloudPropertiesDefinition()
                    {
                        BrokerProvisionerHost = brokerHost,
                        DeviceAuthHost = deviceAuthHost,
                        AwsS3Host = awsS3Host
                    }
                }
            };
        }

    }

    public class UpdateCloudServiceRequestBody : LeapCommandRequestBody
    {
        public CloudServiceDefinition Service { get; set; }
    }

    public class CloudServiceDefinition
    {
        [JsonProperty("href")]
        public string Href { get; set; }
        public string Type { get; set; }
        public CloudPropertiesDefinition CloudProperties { get; set; }
    }

    public class CloudPropertiesDefinition
    {
        public HostConfigurationDefinition BrokerProvisionerHost { get; set; }
        public HostConfigurationDefinition DeviceAuthHost { get; set; }
        public HostConfigurationDefinition AwsS3Host { get; set; }
    }

    public class HostConfigurationDefinition
    {
        /// <summary>
        /// Includes the key even when it is null, overriding settings that drop nulls, so every
        /// host is written with a Url key.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        public string Url { get; set; }
    }
}
