// The rules the client's jobs rest on: packet framing, reserved values, identifier numbering,
// connect-time checks and the connect timeout. None of these needs a broker.
using System.Net;
using System.Net.Sockets;
using Belridor.Mqtt.Exceptions;
using Belridor.Mqtt.Protocol;
using Xunit;

namespace Belridor.Mqtt.Tests;

public class ProtocolRulesTests
{
    [Fact]
    public void PublishPacketRoundTripsWithMultiByteRemainingLength()
    {
        var clientBehavior = new ClientBehavior();
        // The arguments are the topic, QoS 2, retain set, packet identifier 258 and a 300-byte
        // payload. The payload pushes the remaining length past 127, so it needs two bytes.
        PublishControlPacket sent = ProtocolFactory.CreatePublishControlPacket("zones/7", QualityOfService.ExactlyOnce, true, 258, new byte[300], clientBehavior);
        sent.Validate();
        var stream = new MemoryStream();
        sent.WriteData(new StreamByteWriter(stream));

        byte[] bytes = stream.ToArray();
        // PUBLISH (3) with QoS 2 and retain set; 9 + 2 + 300 = 311 bytes follow, encoded as 0xB7 0x02.
        Assert.Equal(new byte[] { 0x35, 0xB7, 0x02 }, bytes[..3]);
        stream.Position = 0;
        // The packet is parsed back from the start of the same stream. The tuple checks that the
        // identifier, payload length and retain flag survive the round trip.
        var received = (PublishControlPacket)ProtocolParser.Parse(new StreamByteReader(stream), clientBehavior)!;
        Assert.Equal(("zones/7", (ushort?)258, 300, true), (received.TopicName, received.PacketIdentifier, received.Payload!.Length, received.Retain));
        Assert.Same(QualityOfService.ExactlyOnce, received.QualityOfService);
    }

    [Fact]
    public void ReservedValuesOnTheWireAreRefused()
    {
        // A publish whose flags claim QoS 3, and a connect acknowledgment with return code 6.
        Assert.Throws<ReservedProtocolValueException>(() => ProtocolParser.Parse(new StreamByteReader(new MemoryStream([0x36, 0x03, 0x00, 0x01, 0x61])), new ClientBehavior()));
        // The bytes are a connect acknowledgment, remaining length 2, session-present byte 0, then
        // return code 6. Only return codes 0 to 5 are defined.
        Assert.Throws<ReservedProtocolValueException>(() => ProtocolParser.Parse(new StreamByteReader(new MemoryStream([0x20, 0x02, 0x00, 0x06])), new ClientBehavior()));
    }

    [Fact]
    public void RestoredSessionContinuesNumberingAndWrapsPastTheLastIdentifier()
    {
        // The first two bytes set the stored counter to 0xFFFF. The assertions show that it yields
        // 65535 and then 2, so numbering wraps past the top without ever returning 0.
        var stream = new MemoryStream([0xFF, 0xFF, 0x00, 0x00, 0x00, 0x00]);
        using ServerSession serverSession = ServerSession.Create(null!, null!, stream, null!, new ClientBehavior());

        Assert.Equal(ushort.MaxValue, serverSession.GetNextPacketIdentifier());
        Assert.Equal((ushort)2, serverSession.GetNextPacketIdentifier());
    }

    [Fact]
    public void ConnectChecksTheClientIdentifierAndGivesUpAfterTheTimeout()
    {
        using var silentBroker = new SilentBroker();
        using IMqttClient client = MqttClientFactory.CreateTcpMqttClient("localhost", silentBroker.Port);

        // With default behavior, the hyphen in the identifier is refused before anything is sent.
        Assert.Throws<ClientIdentifierInvalidCharacterException>(() => client.Connect(MqttClientFactory.CreateConnectOptions("lamp-1")));
        client.ClientBehavior.AllowNonstandardCharactersInClientIdentifier = true;
        client.ClientBehavior.ConnectTimeout = 200;
        // Once the hyphen is allowed, the connect reaches SilentBroker. No acknowledgment ever
        // comes, so Connect returns null when ConnectTimeout runs out.
        Assert.Null(client.Connect(MqttClientFactory.CreateConnectOptions("lamp-1")));
    }

    [Fact]
    public void FactoryRefusesUnusableArguments()
    {
        // A blank host, port 0 and TLS options without a TargetHost are each refused when the
        // client is created.
        Assert.Throws<ArgumentNullException>(() => MqttClientFactory.CreateTcpMqttClient(" "));
        Assert.Throws<ArgumentOutOfRangeException>(() => MqttClientFactory.CreateTcpMqttClient("localhost", 0));
        Assert.Throws<InvalidOperationException>(() => MqttClientFactory.CreateTlsMqttClient(new System.Net.Security.SslClientAuthenticationOptions()));
    }

    /// <summary>
    /// Accepts connections on a free loopback port and never answers.
    /// </summary>
    private sealed class SilentBroker : IDisposable
    {
        /// <summary>
        /// The listener is never asked to accept, yet the client's TCP connect still completes
        /// through the listen backlog, so it connects but gets no reply.
        /// </summary>
        private readonly TcpListener listener = new(IPAddress.Loopback, 0);

        public SilentBroker()
        {
            listener.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Dispose() => listener.Stop();
    }
}
