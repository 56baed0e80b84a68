/*
 * Carries a single user reference string, sent under the JSON key user_reference.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class AnonymizeUserDto
    {
        [JsonProperty("user_reference")]
        public string UserReference { get; set; }
    }
}
