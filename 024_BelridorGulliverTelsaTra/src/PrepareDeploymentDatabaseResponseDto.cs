/*
 * Reply naming the storage bucket and the per-processor object mappings used for a deployment.
 * Each mapping gives a thing name, object key and version id. IsValid checks the whole reply,
 * using each mapping's own IsValid.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.TelsaTra
{
    public class PrepareDeploymentDatabaseResponseDto
    {
        /// <summary>
        /// Represents the object storage bucket name where the personalisation template artifacts should be read from
        /// </summary>
        [JsonProperty("bucket_name")]
        public string BucketName { get; set; }

        /// <summary>
        /// List of mappings between objects like
        /// {"thing_name":"belridor/16d7a2bb-6c87-441d-bc8c-246f60d3ed34/seetouch", "object_key":"personalisation/d3946bf5-0429-425f-808c-26b493af5131/belridor/seetouch"}
        /// represents the object key for a specific processor, and also the version Id for that file in the object storage.
        /// </summary>
        [JsonProperty("system_deployments")]
        public List<SystemDeployment> SystemDeployments { get; set; }

        /// <summary>
        /// True only if the bucket name is non-empty and at least one mapping is valid. Example:
        /// two mappings, one with an empty ObjectKey and one complete, gives true, so invalid
        /// entries can still be present. A null or empty list gives false.
        /// </summary>
        public bool IsValid()
        {
            return !string.IsNullOrEmpty(BucketName) && SystemDeployments != null && SystemDeployments.Any(map => map.IsValid());
        }
    }

    public class SystemDeployment
    {
        [JsonProperty("thing_name")]
        public string ThingName { get; set; }

        [JsonProperty("object_key")]
        public string ObjectKey { get; set; }

        [JsonProperty("version_id")]
        public string VersionId { get; set; }

        /// <summary>
        /// VersionId is not checked, so a mapping without one still passes.
        /// </summary>
        public bool IsValid()
        {
            return !string.IsNullOrEmpty(ThingName) && !string.IsNullOrEmpty(ObjectKey);
        }
    }
}
