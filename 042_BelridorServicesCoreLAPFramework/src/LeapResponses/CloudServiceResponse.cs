/*
 * Shapes the JSON reply to a cloud service read. The header holds the status and URL, and the
 * body's service entry holds the broker provisioner, device authentication and AWS S3 host URLs.
 * Newtonsoft fills these by matching property names, so any property missing from the JSON stays
 * null.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework.LeapResponses
{
    /// <summary>
    /// Represents the response for cloud service read command
    /// </summary>
    public class CloudServiceResponse
    {
        public CloudServiceResponseHeader Header { get; set; }
        public CloudServiceResponseBody Body { get; set; }
    }

    public class CloudServiceResponseHeader
    {
        public string MessageBodyType { get; set; }
        /// <summary>
        /// Kept as the raw string, for example "102 Processing", and not parsed into a number.
        /// </summary>
        public string StatusCode { get; set; }
        public string Url { get; set; }
    }

    public class CloudServiceResponseBody
    {
        public ServiceDefinition Service { get; set; }
    }

    /// <summary>
    /// Represents a service definition in the cloud service response
    /// </summary>
    public class ServiceDefinition
    {
        [JsonProperty("href")]
        public string Href { get; set; }
        public string Type { get; set; }
        public CloudPropertiesData CloudProperties { get; set; }
    }

    /// <summary>
    /// Hosts information such as URLs for AWS S3 and the device authentication in cloud.
    /// </summary>
    public class CloudPropertiesData
    {
        public HostConfiguration BrokerProvisionerHost { get; set; }
        public HostConfiguration DeviceAuthHost { get; set; }
        public HostConfiguration AwsS3Host { get; set; }
    }

    /// <summary>
    /// Body of device authentication or aws s3 URLs.
    /// </summary>
    public class HostConfiguration
    {
        /// <summary>
        /// Null when the reply omits this host's URL.
        /// </summary>
        public string Url { get; set; }
    }
}
