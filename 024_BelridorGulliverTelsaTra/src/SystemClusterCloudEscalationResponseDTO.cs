/*
 * Escalation reply: the deployed cluster's href, a cloud certificate signing request in PEM and a
 * nonce.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class SystemClusterCloudEscalationResponseDTO
    {
        [JsonProperty("deployed_cluster_href")]
        public string DeployedClusterHref { get; set; }

        [JsonProperty("cloud_sub")]
        public CloudSub CloudSystemClusterCertificate { get; set; }

        /// <summary>
        /// No JsonProperty, so the key is Nonce.
        /// </summary>
        public string Nonce { get; set; }
    }

    public class Csr
    {
        [JsonProperty("pem")]
        public string PemFormattedCSR { get; set; }
    }

    public class CloudSub
    {
        [JsonProperty("csr")]
        public Csr CertificateSigningRequest { get; set; }
    }
}
