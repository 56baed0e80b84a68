/*
 * Describes a broker endpoint by protocol, host name, port and scheme. IsValid accepts only the
 * exact lowercase scheme wss together with a non-empty host name. The port and the protocol are
 * not checked.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class UrlDto
    {
        public const string WebSocketUrlScheme = "wss";

        [JsonProperty("application_layer_protocol")]
        public string ApplicationLayerProtocol { get; set; }
        [JsonProperty("hostname")]
        public string HostName { get; set; }
        [JsonProperty("port")]
        public int Port { get; set; }
        [JsonProperty("scheme")]
        public string Scheme { get; set; }

        public bool IsValid()
        {
            return Scheme == WebSocketUrlScheme && !string.IsNullOrEmpty(HostName);
        }
    }
}
