/*
 * Builds the text that asks the device with the given MAC address to update its network interface
 * settings, as an UpdateRequest to "/thisnetworkinterface".
 */
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class NetworkSettingsHttpLeapRequest
    {
        public string TargetMACAddress { get; set; }
        public string Timestamp { get; set; }
        public Ipv4Properties Ipv4Properties { get; set; }
        public IPv6Properties IPv6Properties { get; set; }

        /// <summary>
        /// Only the IPv4 properties go into the body, and IPv6Properties is not used.
        /// Ipv4Properties must be set, or reading its members throws.
        /// </summary>
        public string GetLeapMessage()
        {
            var request = new
            {
                TargetMACAddress = this.TargetMACAddress,
                Timestamp = this.Timestamp,
                Payload = new
                {
                    CommuniqueType = "UpdateRequest",
                    Header = new
                    {
                        Url = "/thisnetworkinterface",
                    },
                    Body = new
                    {
                        NetworkInterface = new
                        {
                            IPv4Properties = new
                            {
                                Type = this.Ipv4Properties.Type,
                                IP = this.Ipv4Properties.IP,
                                SubnetMask = this.Ipv4Properties.SubnetMask,
                                Gateway = this.Ipv4Properties.Gateway,
                                DNS1 = this.Ipv4Properties.DNS1,
                                DNS2 = this.Ipv4Properties.DNS2
                            }
                        }
                    }
                }
            };

            // Serialized with the shared LocalAssociationProtocolHelper settings and ended with
            // CRLF, as JsonParsingHelper.Serialize also does.
            return $"{JsonConvert.SerializeObject(request, LocalAssociationProtocolHelper.JsonSerializerSettings)}\r\n";
        }
    }
}
