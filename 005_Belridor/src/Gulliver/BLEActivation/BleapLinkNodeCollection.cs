/*
 * Defines the link node section of an activation file, which is also read back on import to
 * collect claim data.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.BLEActivation
{
    [JsonObject(ItemRequired = Required.Always)]
    public class BleapLinkNodeCollection : IBleapObjectDTO
    {
        public IEnumerable<BleapLinkNode> LinkNodes { get; set; }
    }

    /// <summary>
    /// Members marked Required.Always, and everything in UpdateRecord, must be present and
    /// non-null. A node missing its href, PegasusProperties, update record, updater GUID or
    /// timestamp therefore fails to deserialise. The IPv6 address, type, parent and link may be
    /// absent.
    /// </summary>
    public class BleapLinkNode : IBleapObject
    {
        [JsonProperty(Required = Required.Always)]
        public string href { get; set; }
        public string BleapLinkNodeType { get; set; }
        public BleapBelridorParentDTO Parent { get; set; }
        [JsonProperty(Required = Required.Always)]
        public PegasusProperties PegasusProperties { get; set; }
        public BleapBelridorParentDTO BleapLink { get; set; }
    }

    public class PegasusProperties
    {
        public string BLEAPIPv6Address { get; set; }
        [JsonProperty(Required = Required.Always)]
        public UpdateRecord UpdateRecord { get; set; }
    }

    [JsonObject(ItemRequired = Required.Always)]
    public class UpdateRecord
    {
        public string UpdaterGUID { get; set; }
        public ClaimedTime UpdateTimestamp { get; set; }
    }
}
