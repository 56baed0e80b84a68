/*
 * The return code a broker puts in its connect acknowledgment, as a closed set of shared
 * instances in the style of SubscribeReturnCode. Only ConnectionAccepted means the connection is
 * open; the other five are the refusals the MQTT 3.1.1 specification defines. Values 6 to 255 are
 * reserved and are refused by GetFromByteValue.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Mqtt.Exceptions;

namespace Belridor.Mqtt;

/// <summary>
/// Represents the result of a Connect request.
/// </summary>
public class ConnectReturnCode
{
    private ConnectReturnCode(byte value, string description)
    {
        Value = value;
        Description = description;
    }

    public static ConnectReturnCode ConnectionAccepted { get; } = new(0, "Connection accepted");

    public static ConnectReturnCode RefusedUnacceptableProtocolVersion { get; } = new(1, "Connection refused, unacceptable protocol version");

    public static ConnectReturnCode RefusedIdentifierRejected { get; } = new(2, "Connection refused, identifier rejected");

    public static ConnectReturnCode RefusedServerUnavailable { get; } = new(3, "Connection refused, server unavailable");

    public static ConnectReturnCode RefusedBadUserNameOrPassword { get; } = new(4, "Connection refused, bad user name or password");

    public static ConnectReturnCode RefusedNotAuthorized { get; } = new(5, "Connection refused, not authorized");

    internal static IEnumerable<ConnectReturnCode> All { get; } =
    [
        ConnectionAccepted,
        RefusedUnacceptableProtocolVersion,
        RefusedIdentifierRejected,
        RefusedServerUnavailable,
        RefusedBadUserNameOrPassword,
        RefusedNotAuthorized,
    ];

    /// <summary>
    /// Gets a description of the return code.
    /// </summary>
    public string Description { get; private set; }

    /// <summary>
    /// Gets the value of the return code.
    /// </summary>
    public byte Value { get; private set; }

    /// <summary>
    /// Converts a byte value to a connect return code instance.
    /// </summary>
    /// <exception cref="ReservedProtocolValueException">Thrown for a reserved value.</exception>
    public static ConnectReturnCode GetFromByteValue(byte value)
    {
        return All.SingleOrDefault(connectReturnCode => connectReturnCode.Value == value) ?? throw new ReservedProtocolValueException(value, typeof(ConnectReturnCode));
    }

    public override string ToString()
    {
        return Description;
    }
}
