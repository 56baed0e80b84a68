/*
 * Defines the message_type values used in envelopes and decides which received values mean the
 * link has failed.
 */
namespace Belridor.Services.Core.MQTTFramework
{
    /// <summary>
    /// This is custom message type.
    /// </summary>
    internal static class MessageType
    {
        /// <summary>
        /// Sent by the client as the handshake request.
        /// </summary>
        internal const string Connect = "connect";

        /// <summary>
        /// Carried by the client's last-will envelope, and also treated as a failure when received.
        /// </summary>
        internal const string Disconnect = "disconnect";

        internal const string Connected = "connected";

        internal const string Disconnected = "disconnected";

        internal const string ConnectionRefused = "connection_refused";

        internal const string ConnectionReset = "connection_reset";
    }

    /// <summary>
    /// Extension methods for message type.
    /// </summary>
    internal static class MessageTypeExtensionMethods
    {
        /// <summary>
        /// Is message has failed status.
        /// </summary>
        /// <param name="messageType">Message type</param>
        /// <returns>Returns true if failure else false</returns>
        internal static bool IsConnectionFailed(this string messageType)
        {
            // Plain string equality, so matching is case-sensitive; null and any other value give
            // false.
            return messageType == MessageType.Disconnect || 
                messageType == MessageType.Disconnected || 
                messageType == MessageType.ConnectionReset ||
                messageType == MessageType.ConnectionRefused;
        }
    }
}
