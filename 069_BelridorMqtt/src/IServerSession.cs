/*
 * Client-side session state that MqttClient and the communications manager share: packet
 * identifiers, in-flight requests with their completion callbacks, received packets, and the
 * saving of the session to a stream.
 */
using System;
using System.IO;
using Belridor.Mqtt.Protocol;

namespace Belridor.Mqtt;

internal interface IServerSession : IDisposable
{
    string Name { get; set; }

    void AddInflightPacket(ConnectControlPacket connectControlPacket, Action<ConnectAcknowledgmentControlPacket, bool> notificationAction);

    void AddInflightPacket(IControlPacketWithPacketIdentifier controlPacket, Action<IControlPacketWithPacketIdentifier, bool> notificationAction);

    ushort GetNextPacketIdentifier();

    void ProcessReceivedPacket(IControlPacket controlPacket);

    void Serialize(Stream stream);
}
