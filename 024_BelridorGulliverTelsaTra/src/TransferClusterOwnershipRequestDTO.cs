/*
 * Ownership transfer request: the signed cloud certificate, the cluster href and a signed nonce.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class TransferClusterOwnershipRequestDTO
    {
        [JsonProperty("cloud_sub")]
        public SignedByInfo CloudSub { get; set; }

        [JsonProperty("system_cluster_href")]
        public string SystemClusterHref { get; set; }

        [JsonProperty("signed_nonce")]
        public string SignedNonce { get; set; }
    }
}
