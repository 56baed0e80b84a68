/*
 * MQTT broker credentials and AWS IoT Core topic settings for one provisioned broker. IsValid
 * requires a non-empty client id, username and password. It also requires an IoT Core section that
 * passes its own IsValid, which checks down through ClientTopics and Topics.
 */
using Newtonsoft.Json;
using System;

namespace Belridor.Gulliver.TelsaTra
{
    public class BrokerParameters
    {
        [JsonProperty("client_identifier")]
        public string ClientIdentifier { get; set; }
        [JsonProperty("username")]
        public string Username { get; set; }
        [JsonProperty("password")]
        public string Password { get; set; }
        [JsonProperty("aws_iot_core_broker_parameters")]
        public IoTCoreBrokerParameters IoTCoreBrokerParameters { get; set; }

        internal bool IsValid()
        {
            return
                  !String.IsNullOrEmpty(this.ClientIdentifier) &&
                  !String.IsNullOrEmpty(this.Username) &&
                  !String.IsNullOrEmpty(this.Password) &&
                  (this.IoTCoreBrokerParameters != null &&
                   this.IoTCoreBrokerParameters.IsValid());
        }
    }
}
