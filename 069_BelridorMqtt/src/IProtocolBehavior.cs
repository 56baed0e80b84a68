/*
 * The settings that packet building, validation and parsing read: which client identifiers the
 * connect packet accepts, and the largest packet length that may be written.
 */
namespace Belridor.Mqtt;

/// <summary>
/// Provides the attributes that override default MQTT protocol behavior.
/// </summary>
public interface IProtocolBehavior
{
    bool AllowEmptyOrNullClientIdentifier { get; }

    bool AllowMoreThanStandardNumberOfBytesInClientIdentifier { get; }

    bool AllowNonstandardCharactersInClientIdentifier { get; }

    /// <summary>
    /// Gets the largest control packet length, in bytes after the remaining length, that may be
    /// written: the protocol's own limit, or a smaller limit the behavior sets.
    /// </summary>
    int EffectiveMaxPacketLength { get; }
}
