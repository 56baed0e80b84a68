/*
 * Describes file transfer locations. The base type holds only a protocol name. The SFTP form adds
 * path, username and port, and the cloud form holds S3 bucket, key and version details. The cloud
 * details constructor sets all three of its values at once.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class FileParametersBase
    {
        [JsonProperty("Protocol")]
        public string Protocol { get; set; }
    }

    public class SftpFileParameters : FileParametersBase
    {
        [JsonProperty("Path")]
        public string Path { get; set; }

        [JsonProperty("Username")]
        public string Username { get; set; }

        /// <summary>
        /// Port is a non-nullable int, so a port left unset reads as 0.
        /// </summary>
        [JsonProperty("Port")]
        public int Port { get; set; }
    }

    public class CloudFileParameters : FileParametersBase
    {
        [JsonProperty("S3Parameters")]
        public CloudFileDetails S3Parameters { get; set; }
    }

    public class CloudFileDetails
    {
        public CloudFileDetails(string bucketName, string key, string versionId)
        {
            Bucket = bucketName;
            Key = key;
            VersionId = versionId;
        }

        [JsonProperty("Bucket")]
        public string Bucket { get; set; }

        [JsonProperty("Key")]
        public string Key { get; set; }

        [JsonProperty("VersionId")]
        public string VersionId { get; set; }
    }
}
