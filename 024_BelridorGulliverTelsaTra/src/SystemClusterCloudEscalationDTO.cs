/*
 * Certificate material sent to escalate a system cluster to the cloud: a subsystem certificate and
 * an allowlist. The allowlist holds a JWT and an issuer with its PEM certificate and chain, while
 * the certificate holds a PEM signed by the subsystem.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Belridor.Gulliver.TelsaTra
{
    public class SystemClusterCloudEscalationDTO
    {
        /// <summary>
        /// Nesting runs sub, then signed_by_sub, then pem.
        /// </summary>
        [JsonProperty("sub")]
        public SignedByInfo SubsystemCertificate {
            get; set;
        }

        /// <summary>
        /// The JSON key is sub_Allowlist, mixed case; matching is by that exact name, not by the
        /// property name.
        /// </summary>
        [JsonProperty("sub_Allowlist")]
        public ProcessorSystemWhitelist Whitelist {
            get; set;
        }
    }

    public class SignedBySub {
        [JsonProperty("pem")]
        public string PemFormattedCertificate {
            get; set;
        }
    }

    public class SignedByInfo
    {
        [JsonProperty("signed_by_sub")]
        public SignedBySub SignedByCertificate{
            get; set;
        }
    }

    public class Chain {
        [JsonProperty("pem")]
        public string PemFormattedChain {
            get; set;
        }
    }

    public class Issuer{
        [JsonProperty("pem")]
        public string PemFormattedCertificate{
            get; set;
        }

        [JsonProperty("chain")]
        public Chain CertificateChain {
            get; set;
        }
    }

    /// <summary>
    /// JWT and issuer are separate fields, so nothing here ties the token to the issuer.
    /// </summary>
    public class ProcessorSystemWhitelist {
        [JsonProperty("jwt")]
        public string JWT {
            get; set;
        }

        [JsonProperty("issuer")]
        public Issuer Issuer {
            get; set;
        }
    }
}
