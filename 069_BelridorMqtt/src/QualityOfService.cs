/*
 * The three MQTT delivery levels as a closed set of shared instances, in the style of
 * SubscribeReturnCode: each holds its two-bit protocol value, a description and whether a publish
 * at that level carries a packet identifier. GetFromIntValue maps a decoded value back to its
 * instance; 3 is reserved by the protocol and is refused.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Mqtt.Exceptions;

namespace Belridor.Mqtt;

/// <summary>
/// Represents the Quality of Service level of a publish, a subscription or a will message.
/// </summary>
public class QualityOfService
{
    private QualityOfService(byte value, string description, bool publishRequiresPacketIdentifier)
    {
        Value = value;
        Description = description;
        PublishRequiresPacketIdentifier = publishRequiresPacketIdentifier;
    }

    /// <summary>
    /// At most once delivery ("fire and forget", QOS: 0).
    /// </summary>
    public static QualityOfService AtMostOnce { get; } = new(0, "At Most Once (QOS: 0)", false);

    /// <summary>
    /// At least once delivery ("acknowledged delivery", QOS: 1).
    /// </summary>
    public static QualityOfService AtLeastOnce { get; } = new(1, "At Least Once (QOS: 1)", true);

    /// <summary>
    /// Exactly once delivery ("assured delivery", QOS: 2).
    /// </summary>
    public static QualityOfService ExactlyOnce { get; } = new(2, "Exactly Once (QOS: 2)", true);

    internal static IEnumerable<QualityOfService> All { get; } = [AtMostOnce, AtLeastOnce, ExactlyOnce];

    /// <summary>
    /// Gets a description of the level.
    /// </summary>
    public string Description { get; private set; }

    /// <summary>
    /// Gets a value indicating whether a publish at this level carries a packet identifier.
    /// </summary>
    public bool PublishRequiresPacketIdentifier { get; private set; }

    /// <summary>
    /// Gets the protocol value of the level.
    /// </summary>
    public byte Value { get; private set; }

    /// <summary>
    /// Converts a protocol value to its Quality of Service instance.
    /// </summary>
    /// <exception cref="ReservedProtocolValueException">Thrown for any value other than 0, 1 or 2.</exception>
    public static QualityOfService GetFromIntValue(int value)
    {
        return All.SingleOrDefault(qualityOfService => qualityOfService.Value == value) ?? throw new ReservedProtocolValueException(value, typeof(QualityOfService));
    }

    public override string ToString()
    {
        return Description;
    }
}
