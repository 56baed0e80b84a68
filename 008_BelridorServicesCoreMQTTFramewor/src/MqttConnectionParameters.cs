/*
 * Holds the settings needed to reach the broker and its topics, stored exactly as passed, with no
 * validation or trimming. The strategy builds the websocket URI from Scheme, HostName and Port,
 * and uses ClientIdentifier and the credentials for the connect options. It publishes on
 * RequestTopic and subscribes to ResponseTopic. Username and Password can be replaced after
 * construction; the other values are fixed.
 */
namespace Belridor.Services.Core.MQTTFramework
{
    /// <summary>
    /// Generates MQTT channel required parameters for connecting to MQTT server.
    /// </summary>
   public class MqttConnectionParameters
    {

        /// <summary>
        /// Gets or sets username used for connection with MQTT server.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets password corresponding to username for connection with MQTT server.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets scheme used in request.
        /// </summary>
        internal string Scheme { get; }

        /// <summary>
        /// Gets parent host name of MQTT server.
        /// </summary>
        public string HostName { get; }

        /// <summary>
        /// Gets the port associated with MQTT server host.
        /// </summary>
        internal int Port { get; }

        /// <summary>
        /// Gets clientId used for connection with MQTT server.
        /// </summary>
        internal string ClientIdentifier { get; }

        /// <summary>
        /// Gets request topic from where MQTT broker can get the request.
        /// </summary>
        internal string RequestTopic { get;  }

        /// <summary>
        /// Gets response topic to which MQTT broker would subscribe for response.
        /// </summary>
        internal string ResponseTopic { get; }

        /// <summary>
        /// Gets thing name of an MQTT bridge.
        /// </summary>
        public string ThingName { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttConnectionParameters"/> class.
        /// Generates MQTT channel required parameters for connecting to MQTT server.
        /// </summary>
        /// <param name="userName">Username for broker connection.</param>
        /// <param name="password">Password for broker connection.</param>
        /// <param name="thingName">Thing name of MQTT broker.</param>
        /// <param name="scheme">Protocol scheme.</param>
        /// <param name="hostname">Parent host name in request.</param>
        /// <param name="port">The port number of MQTT server.</param>
        /// <param name="clientIdentifierPrefix">The prefix of client identifier.</param>
        /// <param name="requestTopicPrefix">The prefix of request topic.</param>
        /// <param name="responseTopicFilter">The response topic on which server would send the response.</param>
        public MqttConnectionParameters(string userName, string password, string thingName, string scheme, string hostname, int port, string clientIdentifierPrefix, string requestTopicPrefix, string responseTopicFilter)
            :this(thingName, scheme, hostname, port, clientIdentifierPrefix, requestTopicPrefix, responseTopicFilter)
        {
            // Credentials are assigned after the chained constructor has set the endpoint and
            // topic values.
            this.Username = userName;
            this.Password = password;
        }

        /// <summary>
        /// Not public, so every instance is created through the constructor that also takes
        /// credentials.
        /// </summary>
        private MqttConnectionParameters(string thingName, string scheme, string hostname, int port, string clientIdentifierPrefix, string requestTopicPrefix, string responseTopicFilter)
        {
            this.ThingName = thingName;
            this.Scheme = scheme;
            this.HostName = hostname;
            this.Port = port;
            // The prefix is used unchanged as the full client identifier.
            this.ClientIdentifier = clientIdentifierPrefix;
            // Used unchanged as the topic to which every request and the connect envelope are
            // published.
            this.RequestTopic = requestTopicPrefix;
            // Used unchanged as the filter passed to the subscribe call.
            this.ResponseTopic = responseTopicFilter;
        }
    }
}
