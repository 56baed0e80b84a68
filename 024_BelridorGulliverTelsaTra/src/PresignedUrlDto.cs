/*
 * Maps download_blob_reference to a string.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class PresignedUrlDto
    {
        [JsonProperty(PropertyName = "download_blob_reference")]
        public string DownloadBlobReference { get; set; }
    }
}
