/*
 * Defines the devices section of an activation file. Each device names its area and zone by href
 * and carries its class, type, model, serial number and sort order.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.BLEActivation
{
    /// <summary>
    /// In Newtonsoft, ItemRequired makes Devices required and non-null both when reading and when
    /// writing. The empty-array default keeps a newly created collection valid.
    /// </summary>
    [JsonObject(ItemRequired = Required.Always)]
    public class BleapDeviceCollection : IBleapObjectDTO
    {
        public IEnumerable<BleapDevice> Devices { get; set; } = Array.Empty<BleapDevice>();
    }

    public class BleapDevice : IBleapObject
    {
        [JsonProperty(Required = Required.Always)]
        public string href { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string DeviceType { get; set; } = string.Empty;
        public string ModelNumber { get; set; } = string.Empty;
        public BleapBelridorParentDTO AssociatedArea { get; set; }
        public BleapBelridorParentDTO BLEAPinZone { get; set; }
        public DeviceClassInfo DeviceClass { get; set; }
        public int SortOrder { get; set; }
        public uint SerialNumber { get; set; }
    }

    public class DeviceClassInfo : IBleapObject
    {
        public uint U32 { get; set; }
    }
}
