/*
 * Models a link node's status: its href, link, link type, link node and a block of noise floor and
 * health readings. Every reading is nullable, so a value the JSON omits stays null instead of
 * becoming zero or the first enum member.
 */
using Belridor.Services.Core.LAPFramework.LeapResponses;


namespace Belridor.Services.Core.LAPFramework.RequestResponseParameters.CCX
{
    public class ClearConnectTypeXLinkNodeStatus
    {
        public int? NoiseFloor { get; set; }
        public uint? NoiseFloorDeviation { get; set; }
        public CcxLinkHealthStatus? NoiseFloorStatus { get; set; }
        public CcxLinkHealthStatus? ConnectivityStatus { get; set; }
        public CcxLinkHealthStatus? ReturnPathStatus { get; set; }
        public CcxLinkHealthStatus? CombinedDeviceStatus { get; set; }
    }

    public class LinkNodeStatus
    {
        [Newtonsoft.Json.JsonProperty("href")]
        public string Href { get; set; }

        public HyperReference Link { get; set; }

        public string LinkType { get; set; }

        public HyperReference LinkNode { get; set; }

        public ClearConnectTypeXLinkNodeStatus ClearConnectTypeXLinkNodeStatus { get; set; }
    }
}
