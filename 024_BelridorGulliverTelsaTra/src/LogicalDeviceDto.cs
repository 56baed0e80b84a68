/*
 * Describes a logical device for JSON exchange, nesting its area reference, its network interface
 * settings and its IPL settings.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class LogicalDeviceDto
    {
        [JsonProperty("logical_device_id")]
        public string LogicalDeviceId { get; set; }

        /// <summary>
        /// Name, Xid, Area and DeviceClassType carry no JsonProperty, so Newtonsoft uses their C#
        /// property names as JSON keys.
        /// </summary>
        public string Name { get; set; }

        public string Xid { get; set; }

        public AreaHyperReferenceDTO Area { get; set; }

        [JsonProperty("network_settings")]
        public LogicalNetworkInterfaceDto LogicalNetworkInterface { get; set; }

        [JsonProperty("ipl_settings")]
        public IPLSettingsDto IPLSettings { get; set; }

        public DeviceClass DeviceClassType { get; set; }
    }
}
