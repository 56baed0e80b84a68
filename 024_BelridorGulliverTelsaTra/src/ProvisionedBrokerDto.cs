/*
 * Describes one broker offered to a provisioned device: its identifier, priority, candidate URLs
 * and MQTT parameters. IsValid needs valid broker parameters and at least one URL that passes
 * UrlDto.IsValid. A list holding only non-wss URLs fails, and so does a null or empty list.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.TelsaTra
{
    public class ProvisionedBrokerDto
    {
        [JsonProperty("broker_identifier")]
        public string BrokerIdentifier { get; set; }
        [JsonProperty("priority")]
        public int Priority { get; set; }
        [JsonProperty("urls")]
        public List<UrlDto> Urls { get; set; }
        [JsonProperty("mqtt_broker_parameters")]
        public BrokerParameters BrokerParameters { get; set; }

        public bool IsValid()
        {
            return (this.BrokerParameters != null
                          && this.BrokerParameters.IsValid()
                          && this.Urls != null && this.Urls.Any(url => url.IsValid()));
        }
    }
}
