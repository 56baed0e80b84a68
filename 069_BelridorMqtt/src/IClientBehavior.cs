using System.Text;

namespace Belridor.Mqtt;

/// <summary>
/// Provides all attributes of client behavior.
/// </summary>
public interface IClientBehavior : IProtocolBehavior
{
    /// <summary>
    /// Gets or sets whether to allow an empty or null client identifier.
    /// </summary>
    bool AllowEmptyOrNullClientIdentifier { get; set; }

    /// <summary>
    /// Gets or sets whether to allow more than the standard number of bytes in the client identifier.
    /// </summary>
    bool AllowMoreThanStandardNumberOfBytesInClientIdentifier { get; set; }

    /// <summary>
    /// Gets or sets whether to allow non standard characters in the client identifier.
    /// </summary>
    bool AllowNonstandardCharactersInClientIdentifier { get; set; }

    /// <summary>
    /// Gets or sets the amount of time to wait, in milliseconds, for a Connect request to complete. The default is 10000 milliseconds (10 seconds).
    /// </summary>
    int ConnectTimeout { get; set; }

    /// <summary>
    /// Gets or sets a non-protocol <see cref="Encoding"/> that is used to encode and decode message packets. By default MQTT uses UTF8Encoding without a byte order mark (BOM). Changing this value
    /// property will result in non-standard MQTT messages that should only be used in very specific circumstances.
    /// </summary>
    Encoding? NonProtocolTextEncoding { get; set; }

    /// <summary>
    /// Gets or sets the amount of time to wait, in milliseconds, for an Publish request to complete. The default is 10000 milliseconds (10 seconds).
    /// </summary>
    int PublishTimeout { get; set; }

    /// <summary>
    /// Gets or sets the maximum MQTT control packet length, in bytes, to allow from the Server. It may be null, in which case packet size is only limited by the maximum length defined by the
    /// MQTT protocol.
    /// </summary>
    int? ServerMaxPacketLength { get; set; }

    /// <summary>
    /// Gets or sets the amount of time to wait, in milliseconds, for a Subscribe request to complete. The default is 10000 milliseconds (10 seconds).
    /// </summary>
    int SubscribeTimeout { get; set; }

    /// <summary>
    /// Gets or sets the amount of time to wait, in milliseconds, for a Unsubscribe request to complete. The default is 10000 milliseconds (10 seconds).
    /// </summary>
    int UnsubscribeTimeout { get; set; }
}
