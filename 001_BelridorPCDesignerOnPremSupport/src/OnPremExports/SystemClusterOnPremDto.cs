/*
 * Shapes a system cluster for export, with its place, status and a certificate signing request
 * that serializes under SubSystemCert as csr.pem.
 */
namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    using Newtonsoft.Json;

    public class SystemClusterOnPremDto
    {
        public string XID { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string SystemType { get; set; } = string.Empty;
        public int LogicalProcessorCount { get; set; }
        public string? Description { get; set; }
        public string WhiteList { get; set; } = string.Empty;
        public string Issuer { get; set; } = string.Empty;
        /// <summary>
        /// The nested certificate objects start empty, so Pem serializes as an empty string until a
        /// caller sets it.
        /// </summary>
        public SubSystemCertOnPremDto SubSystemCert { get; set; } = new();
        public string ClientSystemClusterId { get; set; } = string.Empty;
        public string PlaceXID { get; set; } = string.Empty;
        public string Status { get; set; } = string.Empty;
        /// <summary>
        /// Description and Tags may be null, while the other strings default to empty.
        /// </summary>
        public string? Tags { get; set; }
    }

   public class SubSystemCertOnPremDto
   {
        [JsonProperty("csr")]
        public CsrOnPremDto Csr { get; set; } = new();
    }

    public class CsrOnPremDto
    {
        [JsonProperty("pem")]
        public string Pem { get; set; } = string.Empty;
    }
}
