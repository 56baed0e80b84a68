/*
 * Holds the Leap topic pair, which is valid only when it is present and both of its topics are
 * non-empty.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class ClientTopics
    {
        [JsonProperty("leap")]
        public Topics Leap { get; set; }

        internal bool IsValid()
        {
            return Leap != null && Leap.IsValid();
        }
    }
}
