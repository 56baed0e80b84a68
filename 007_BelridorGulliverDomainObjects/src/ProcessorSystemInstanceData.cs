/*
 * Holds the snapshot of a processor system, with its addressing, DNS, IPv6 and server endpoint
 * settings, plus its certificate data. XID checking is switched off, so only existence and object
 * type are validated. The certificate and private key are left out of JSON, so serialising the
 * snapshot never carries them.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;

namespace Belridor.Gulliver.DomainObjects
{
    public class ProcessorSystemInstanceData : InstanceData
    {
        #region Properties
        /// <summary>
        /// Address of System in Domain (1-Based)
        /// </summary>
        public uint AddressOfSystemInDomainOneBased { get; set; }

        /// <summary>
        /// Multicast IP Address of stand alone subsystem
        /// </summary>
        public string MulticastAddress { get; set; }

        /// <summary>
        /// Subnet mask for IP address assigned to this subsystem
        /// </summary>
        public string SubnetMask { get; set; }

        /// <summary>
        /// Gateway address for IP address assigned to this subsystem
        /// </summary>
        public string DefaultGateway { get; set; }

        /// <summary>
        /// IP address of a subsystem to host RuntimServer
        /// </summary>
        public string TcpAddress { get; set; }

        /// <summary>
        /// TCP/port of a subsystem to host RuntimServer
        /// </summary>
        public int? TcpPort { get; set; }

        /// <summary>
        /// Preferred DNS Address for IP address assigned to this subsystem
        /// </summary>
        public string PreferredDNSAddress { get; set; }

        /// <summary>
        /// Alternate DNS Address for IP address assigned to this subsystem
        /// </summary>
        public string AlternateDNSAddress { get; set; }

        /// <summary>
        /// IPv6 Address for this system
        /// </summary>
        public string UniqueLocalIPv6NetworkAddress { get; set; }

        public string ProcWhiteListDuringLastEsclation { get; set; }

        /// <summary>
        /// JsonIgnore leaves this certificate out of the serialised snapshot.
        /// </summary>
        [JsonIgnore]
        public X509Certificate2 SubSystemCertificateV2 { get; set; }

        /// <summary>
        /// The private key bytes are left out of JSON as well, so a round trip through Newtonsoft
        /// leaves this null.
        /// </summary>
        [JsonIgnore]
        public byte[] SubSystemPrivateKeyV2 { get; set; }

        public bool IsXIdUsedForCloudSyncing { get; set; }
        #endregion //Properties

        public override ProjectDomainObjectBase GetDomainObject()
        {
            return ProcessorSystem.Fetch(Id);
        }

        /// <summary>
        /// Always true, so XIdMismatch is never reported for a processor system, whatever XId
        /// holds.
        /// </summary>
        public override bool ValidateXid(ProjectDomainObjectBase domainObject)
        {
            return true;
        }

    }
}
