// One test per job of the MQTT client, each against a real mosquitto broker on loopback.
using System.Collections.Concurrent;
using System.Text;
using Xunit;

namespace Belridor.Mqtt.Tests;

/// <summary>
/// Every test uses the one broker that xUnit creates for the class and disposes after the last
/// test.
/// </summary>
public class MqttClientTests(MosquittoBroker broker) : IClassFixture<MosquittoBroker>
{
    /// <summary>
    /// Bounds each wait for an event raised on a client's own thread, as well as the SpinUntil
    /// poll.
    /// </summary>
    private const int WaitMilliseconds = 5000;

    [Theory]
    [InlineData("tcp")]
    [InlineData("websocket")]
    [InlineData("tls")]
    public void FactoryClientConnectsOverEachTransport(string transport)
    {
        using IMqttClient client = transport switch
        {
            "tcp" => MqttClientFactory.CreateTcpMqttClient("localhost", broker.TcpPort),
            "websocket" => MqttClientFactory.CreateWebSocketMqttClient(broker.WebSocketUri),
            _ => MqttClientFactory.CreateTlsMqttClient(broker.CreateSslClientAuthenticationOptions(), broker.TlsPort),
        };
        bool brokerDisconnected = false;
        // The flag is checked after Disconnect, so the client is expected to raise
        // BrokerDisconnected on its own disconnect too.
        client.BrokerDisconnected += (_, _) => brokerDisconnected = true;

        // Assert.Same requires the client to return the very ConnectReturnCode instance, not just
        // an equal value.
        Assert.Same(ConnectReturnCode.ConnectionAccepted, client.Connect(MqttClientFactory.CreateConnectOptions()));
        Assert.True(client.CommunicationsProvider.Connected);
        Assert.Equal(MqttClientFactory.DefaultKeepAliveTime, client.KeepAliveTime);

        client.Disconnect();
        Assert.False(client.CommunicationsProvider.Connected);
        Assert.True(brokerDisconnected);
    }

    [Fact]
    public void IdleClientStaysConnectedPastItsKeepAliveTime()
    {
        using IMqttClient client = MqttClientFactory.CreateTcpMqttClient("localhost", broker.TcpPort);
        // The keep-alive is 1 second, so the broker's limit is 1.5 seconds of silence. Staying
        // connected through 7 seconds shows that the idle client itself sends something to keep
        // the connection open.
        Assert.Same(ConnectReturnCode.ConnectionAccepted, client.Connect(MqttClientFactory.CreateConnectOptions("idle1", null, (string)null, 1)));

        // The broker drops a client that sends nothing for one and a half keep-alive times; it
        // checks every few seconds.
        Thread.Sleep(7000);
        Assert.True(client.CommunicationsProvider.Connected);
        Assert.True(client.PublishAtLeastOnceAndWaitForResponse("zones/idle", "still here"));
        client.Disconnect();
    }

    [Fact]
    public void TwoClientsExchangeMessagesAtEachQualityOfService()
    {
        using IMqttClient subscriber = MqttClientFactory.CreateTcpMqttClient("localhost", broker.TcpPort);
        using IMqttClient publisher = MqttClientFactory.CreateWebSocketMqttClient(broker.WebSocketUri);
        // Events arrive on client threads. The blocking collections let the test thread wait for
        // them with TryTake and a timeout.
        var arrivals = new BlockingCollection<PublishArrivalEventArgs>();
        var completions = new BlockingCollection<PublishCompleteEventArgs>();
        subscriber.PublishArrival += (_, arrival) => arrivals.Add(arrival!);
        publisher.PublishComplete += (_, completion) => completions.Add(completion!);
        Assert.Same(ConnectReturnCode.ConnectionAccepted, subscriber.Connect(MqttClientFactory.CreateConnectOptions("keypad1")));
        Assert.Same(ConnectReturnCode.ConnectionAccepted, publisher.Connect(MqttClientFactory.CreateConnectOptions("processor1")));

        // A subscription granted at QoS 2 delivers each message at the QoS it was published with.
        // The four assertions below check this for QoS 1, 2, 2 and 0.
        Assert.Same(SubscribeReturnCode.MaximumExactlyOnceQualityOfService, subscriber.SubscribeAndWaitForResponse("zones/#", QualityOfService.ExactlyOnce));
        Assert.True(publisher.PublishAtLeastOnceAndWaitForResponse("zones/1", "on"));
        Assert.True(publisher.PublishExactlyOnceAndWaitForResponse("zones/2", "off"));
        // PublishExactlyOnce returns the packet identifier at once. The PublishComplete event with
        // that identifier and Succeeded set marks the end of the handshake.
        ushort packetIdentifier = publisher.PublishExactlyOnce("zones/3", "dim");
        Assert.True(completions.TryTake(out PublishCompleteEventArgs? completion, WaitMilliseconds));
        Assert.Equal((packetIdentifier, true), (completion.PacketIdentifier, completion.Succeeded));
        publisher.PublishAtMostOnce("zones/4", "50");

        var received = new Dictionary<string, (string, QualityOfService)>();
        // The messages are stored by topic, so the test does not depend on the order in which they
        // arrive.
        for (int index = 0; index < 4; index++)
        {
            Assert.True(arrivals.TryTake(out PublishArrivalEventArgs? arrival, WaitMilliseconds));
            received[arrival.TopicName] = (Encoding.UTF8.GetString(arrival.GetPayload()!), arrival.QualityOfService);
        }

        Assert.Equal(("on", QualityOfService.AtLeastOnce), received["zones/1"]);
        Assert.Equal(("off", QualityOfService.ExactlyOnce), received["zones/2"]);
        Assert.Equal(("dim", QualityOfService.ExactlyOnce), received["zones/3"]);
        Assert.Equal(("50", QualityOfService.AtMostOnce), received["zones/4"]);

        // After unsubscribing, only the new subscription's messages arrive.
        Assert.True(subscriber.UnsubscribeAndWaitForResponse("zones/#"));
        Assert.Same(SubscribeReturnCode.MaximumAtMostOnceQualityOfService, subscriber.SubscribeAndWaitForResponse("scenes/#", QualityOfService.AtMostOnce));
        // The zones/1 message is published first. Taking scenes/evening as the next arrival
        // therefore shows that the unsubscribed topic is no longer delivered.
        publisher.PublishAtMostOnce("zones/1", "ignored");
        publisher.PublishAtMostOnce("scenes/evening", "recall");
        Assert.True(arrivals.TryTake(out PublishArrivalEventArgs? next, WaitMilliseconds));
        Assert.Equal("scenes/evening", next.TopicName);

        publisher.Disconnect();
        subscriber.Disconnect();
    }

    [Fact]
    public void SavedSessionResumesAndDeliversWhatWasPublishedOffline()
    {
        using IMqttClient listener = MqttClientFactory.CreateTcpMqttClient("localhost", broker.TcpPort);
        var arrivals = new BlockingCollection<PublishArrivalEventArgs>();
        listener.PublishArrival += (_, arrival) => arrivals.Add(arrival!);
        Assert.Same(ConnectReturnCode.ConnectionAccepted, listener.Connect(MqttClientFactory.CreateConnectOptions("listener1")));
        Assert.NotNull(listener.SubscribeAndWaitForResponse("occupancy/#", QualityOfService.AtLeastOnce));

        var sessionStream = new MemoryStream();
        ushort packetIdentifier;
        using (IMqttClient sensor = MqttClientFactory.CreateTcpMqttClient("localhost", broker.TcpPort))
        {
            // The 30 passed here comes back below as the resumed client's KeepAliveTime, read from
            // the saved session.
            Assert.Same(ConnectReturnCode.ConnectionAccepted, sensor.Connect(MqttClientFactory.CreateConnectOptions("sensor1", null, (string)null, 30, false)));
            sensor.Disconnect();
            // Published while offline: the packet stays in flight and is saved with the session.
            packetIdentifier = sensor.PublishAtLeastOnce("occupancy/room12", "occupied");
            sensor.SerializeSession(sessionStream);
        }

        // The stream is rewound so that CreateConnectOptions reads the saved session from its
        // start.
        sessionStream.Position = 0;
        using IMqttClient resumed = MqttClientFactory.CreateTcpMqttClient("localhost", broker.TcpPort);
        var completions = new BlockingCollection<PublishCompleteEventArgs>();
        resumed.PublishComplete += (_, completion) => completions.Add(completion!);
        // The connect options come only from the stream. The identifier, keep-alive and in-flight
        // packet must all be restored from it.
        Assert.Same(ConnectReturnCode.ConnectionAccepted, resumed.Connect(MqttClientFactory.CreateConnectOptions(sessionStream)));

        Assert.Equal("sensor1", resumed.ClientIdentifier);
        Assert.Equal((ushort)30, resumed.KeepAliveTime);
        Assert.True(resumed.SessionPresent);
        // A completion with the saved identifier shows the in-flight QoS 1 packet was resent after
        // connecting. The listener's arrival then shows the broker delivered it.
        Assert.True(completions.TryTake(out PublishCompleteEventArgs? completion, WaitMilliseconds));
        Assert.Equal((packetIdentifier, true), (completion.PacketIdentifier, completion.Succeeded));
        Assert.True(arrivals.TryTake(out PublishArrivalEventArgs? arrival, WaitMilliseconds));
        Assert.Equal(("occupancy/room12", "occupied"), (arrival.TopicName, Encoding.UTF8.GetString(arrival.GetPayload()!)));
        resumed.Disconnect();
        listener.Disconnect();
    }

    [Fact]
    public void WebSocketClientReconnectsAfterTheBrokerClosedItsConnection()
    {
        using IMqttClient first = MqttClientFactory.CreateWebSocketMqttClient(broker.WebSocketUri);
        using IMqttClient second = MqttClientFactory.CreateWebSocketMqttClient(broker.WebSocketUri);
        Assert.Same(ConnectReturnCode.ConnectionAccepted, first.Connect(MqttClientFactory.CreateConnectOptions("dimmer7")));
        // The same identifier takes the session over, and the broker closes the first connection.
        Assert.Same(ConnectReturnCode.ConnectionAccepted, second.Connect(MqttClientFactory.CreateConnectOptions("dimmer7")));
        // The first client learns of the closed connection asynchronously, so the test polls for
        // it.
        Assert.True(SpinWait.SpinUntil(() => !first.CommunicationsProvider.Connected, WaitMilliseconds));

        // A different identifier is used so that reconnecting does not take the session over from
        // the second client.
        Assert.Same(ConnectReturnCode.ConnectionAccepted, first.Connect(MqttClientFactory.CreateConnectOptions("dimmer8")));
        first.Disconnect();
        Assert.False(first.CommunicationsProvider.Connected);
        second.Disconnect();
    }

    [Fact]
    public void BrokerRefusesAWrongPassword()
    {
        using IMqttClient intruder = MqttClientFactory.CreateTcpMqttClient("localhost", broker.PasswordPort);
        // PasswordPort is the only listener with a password file, so a wrong password is refused
        // there as not authorized.
        Assert.Same(ConnectReturnCode.RefusedNotAuthorized, intruder.Connect(MqttClientFactory.CreateConnectOptions("panel1", MosquittoBroker.UserName, "wrong")));

        using IMqttClient commissioner = MqttClientFactory.CreateTcpMqttClient("localhost", broker.PasswordPort);
        Assert.Same(ConnectReturnCode.ConnectionAccepted, commissioner.Connect(MqttClientFactory.CreateConnectOptions("panel2", MosquittoBroker.UserName, MosquittoBroker.Password)));
        commissioner.Disconnect();
    }
}
