/*
 * Defines the part of the client that the connection helper needs: publishing a raw payload and
 * observing every parsed envelope, which together let the helper run the handshake.
 */
using Belridor.Services.Core.LAPFramework;
using System;

namespace Belridor.Services.Core.MQTTFramework
{
    /// <summary>
    /// Represents a MQTT communication client.
    /// </summary>
    public interface IMqttCommunicationClient
    {
        /// <summary>
        /// Raised for each envelope whose session id matches, before any payload is extracted.
        /// </summary>
        event EventHandler<MqttResponseEventArgs> MqttResponseReceived;

        /// <summary>
        /// Publishes the specified payload to the configured topic
        /// </summary>
        /// <param name="payload">Payload</param>
        /// <returns>Returns true if request is sent successfully.</returns>
        bool Publish(string payload);
    }
}
