/*
 * Holds the snapshot of a processor, with its network settings, certificate properties and
 * optional BACnet id. It looks up the live processor by Id and inherits the device checks.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;

namespace Belridor.Gulliver.DomainObjects
{
    public class ProcessorInstanceData : DeviceInstanceData
    {
        #region Properties

        public bool DHCPEnabled { get; set; }

        public string IPAddress { get; set; }

        public string SubnetMask { get; set; }

        public string DefaultGateway { get; set; }

        public string MacAddress { get; set; }

        /// <summary>
        /// JsonIgnore keeps this certificate out of Newtonsoft serialisation, so it is neither
        /// written nor read back with the rest of the snapshot.
        /// </summary>
        [JsonIgnore]
        public X509Certificate2 ProcessorCertificate { get; set; }

        /// <summary>
        /// Also left out of JSON, for the same reason.
        /// </summary>
        [JsonIgnore]
        public X509Certificate2 LoobKey { get; set; }

        public bool IsUsingV2Certificate { get; set; }

        public uint? BACnetId { get; set; }

        #endregion //Properties

        public override ProjectDomainObjectBase GetDomainObject()
        {
            return Processor.Fetch(Id);
        }
    }
}
