/*
 * Wraps the client topics of an IoT Core broker. It is valid only when ClientTopics is present and
 * passes its own check.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class IoTCoreBrokerParameters
    {
        [JsonProperty("client_topics")]
        public ClientTopics ClientTopics { get; set; }
        internal bool IsValid()
        {
            return (this.ClientTopics != null ? this.ClientTopics.IsValid() : false);
        }
    }
}
