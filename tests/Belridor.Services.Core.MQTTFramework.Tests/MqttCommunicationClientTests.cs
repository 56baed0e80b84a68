using System.Net;
using Belridor.Mqtt.Tests;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LeapClientFramework.Tests;
using LeapProcessor;
using Xunit;

namespace Belridor.Services.Core.MQTTFramework.Tests;

/// <summary>
/// 008's job: reaching a processor through an MQTT broker over WebSocket. Needs Debian's mosquitto,
/// started here on free loopback ports; the processor's side is the bridge stand-in of
/// stubs/LeapProcessor, which answers the session handshake and LEAP requests.
/// </summary>
public class MqttCommunicationClientTests
{
    private const string RequestTopic = "processors/70123456/request";
    private const string ResponseTopic = "processors/70123456/response";

    static MqttCommunicationClientTests()
    {
        // The settings file an installation puts beside the program; the manager reads its answer wait from it.
        File.WriteAllText(Path.Combine(Environment.CurrentDirectory, "Belridor.Gulliver.Core.Configuration.dll.config"),
            "<configuration><appSettings><add key=\"LeapCommunicationResponseWaitTimeout\" value=\"5000\" /></appSettings></configuration>");
    }

    [Fact]
    public void ReachesAProcessorThroughTheBrokerAndIsRefusedWhenTheProcessorRefusesTheSession()
    {
        using var broker = new MosquittoBroker();
        var responder = new LeapResponder("70123456", 1.23, 201);
        using var bridge = new MqttProcessorBridge("localhost", broker.TcpPort, RequestTopic, ResponseTopic, responder);
        var sequencer = new TaskWorkSequencer();
        var parameters = new MqttConnectionParameters(null, null, "70123456", "ws", "localhost", broker.WebSocketPort, "designer-1", RequestTopic, ResponseTopic);

        using (var client = new MqttCommunicationClient(new MqttCommunicationClientStrategy(IPAddress.Loopback, sequencer), sequencer, parameters))
        {
            Assert.True(client.IsConnected);
            Assert.Single(bridge.OpenSessions);
            Assert.Equal(3, (int)responder.GetResource("/clientsetting")["ClientSetting"]["ClientMajorVersion"]);

            using var manager = new LeapCommunicationManager(client) { WorkSequencer = sequencer };
            PingCommandResponse ping = manager.SendRequestAndGetBackResponse<PingCommandResponse>(new PingCommandRequest(), 5000);
            Assert.Equal(1.23f, ping.Body.PingResponse.LEAPVersion);
        }

        bridge.RefuseSessions = true;
        // Not disposed: the refusal already disconnected it, and 069's Disconnect, which Dispose
        // calls again, throws once the WebSocket is closed (reported on the issue).
        var refused = new MqttCommunicationClient(new MqttCommunicationClientStrategy(IPAddress.Loopback, sequencer), sequencer, parameters);
        Assert.False(refused.IsConnected);
    }
}
