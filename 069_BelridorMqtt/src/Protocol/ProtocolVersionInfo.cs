/*
 * The protocol name and level a connect packet announces. Version311 is MQTT 3.1.1: name "MQTT",
 * level 4.
 */
namespace Belridor.Mqtt.Protocol;

internal interface IProtocolVersionInfo
{
    byte ProtocolLevel { get; }

    string ProtocolName { get; }
}

internal class ProtocolVersionInfo : IProtocolVersionInfo
{
    private ProtocolVersionInfo(string protocolName, byte protocolLevel)
    {
        ProtocolName = protocolName;
        ProtocolLevel = protocolLevel;
    }

    public static ProtocolVersionInfo Version311 { get; } = new("MQTT", 4);

    public byte ProtocolLevel { get; }

    public string ProtocolName { get; }
}
