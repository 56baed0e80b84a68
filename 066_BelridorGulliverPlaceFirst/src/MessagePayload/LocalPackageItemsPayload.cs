/*
 * Generic payload that wraps any reference-type value, serialized by Newtonsoft under the JSON key
 * "items"; it always validates.
 */
using Belridor.Gulliver.TelsaTra;
using Newtonsoft.Json;
namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    public class LocalPackageItemsPayload<T> : IPlaceFirstMessagePayload where T: class
    {
        [JsonProperty("items")]
#nullable enable
        public T? Items { get; set; }

#nullable disable
        public bool Validate() 
        {
            return true;
        }
    }
}
