/*
 * Defines the project section of an activation file. Every member is required, so the project
 * object, its href, its product type and its name must be present and non-null.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.BLEActivation
{
    [JsonObject(ItemRequired = Required.Always)]
    public class BleapProjectDTO : IBleapObjectDTO
    {
        public BleapProject Project { get; set; }
    }

    [JsonObject(ItemRequired = Required.Always)]
    public class BleapProject : IBleapObject
    {
        [JsonProperty(Required = Required.Always)]
        public string href { get; set; }
        public string ProductType { get; set; }
        public string Name { get; set; }
    }
}
