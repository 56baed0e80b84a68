/*
 * Identifies a processor inside session error details by its name, MAC address and thing name.
 */
using Newtonsoft.Json;

 namespace Belridor.Gulliver.TelsaTra
{
    public class ProcessorDescription
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("mac_address")]
        public string MacAddress { get; set; }

        [JsonProperty("thing_name")]
        public string ThingName { get; set; }
    };
}
