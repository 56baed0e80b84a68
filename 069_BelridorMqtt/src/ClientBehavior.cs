/*
 * Default client behavior that MqttClient creates for itself: standard client identifiers only,
 * UTF-8 without a byte order mark for text payloads and passwords, 10-second timeouts, and no
 * packet length limit beyond the protocol's own.
 */
using System.Text;

namespace Belridor.Mqtt;

internal class ClientBehavior : IClientBehavior
{
    /// <summary>
    /// The largest remaining length four length bytes can carry.
    /// </summary>
    internal const int ProtocolMaxPacketLength = 268_435_455;
    private const int defaultTimeout = 10000;

    public bool AllowEmptyOrNullClientIdentifier { get; set; }
    public bool AllowMoreThanStandardNumberOfBytesInClientIdentifier { get; set; }
    public bool AllowNonstandardCharactersInClientIdentifier { get; set; }
    public int ConnectTimeout { get; set; } = defaultTimeout;
    public int EffectiveMaxPacketLength => ServerMaxPacketLength is int serverMaxPacketLength && serverMaxPacketLength < ProtocolMaxPacketLength ? serverMaxPacketLength : ProtocolMaxPacketLength;
    public Encoding? NonProtocolTextEncoding { get; set; } = new UTF8Encoding(false);
    public int PublishTimeout { get; set; } = defaultTimeout;
    public int? ServerMaxPacketLength { get; set; }
    public int SubscribeTimeout { get; set; } = defaultTimeout;
    public int UnsubscribeTimeout { get; set; } = defaultTimeout;
}
