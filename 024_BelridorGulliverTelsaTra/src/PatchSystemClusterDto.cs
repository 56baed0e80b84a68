/*
 * Patch body listing intended CCX and CCA channels and CCA subnet addresses, each as strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    public class PatchSystemClusterDto
    {
        [JsonProperty("intendedCCXChannels")]
        public List<string> IntendedCcxChannels { get; set; }
        [JsonProperty("intendedCCAChannels")]
        public List<string> IntendedCcaChannels { get; set; }

        [JsonProperty("ccaSubnetAddresses")]
        public List<string> CCASubnetAddresses { get; set; }
    }
}
