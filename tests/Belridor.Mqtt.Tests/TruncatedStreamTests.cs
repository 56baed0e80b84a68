// A session restored from a short saved stream, and a received packet cut short
// before its identifier.
using System.Collections.Concurrent;
using Belridor.Mqtt.Protocol;
using Xunit;

namespace Belridor.Mqtt.Tests;

public class TruncatedStreamTests
{
    [Fact]
    public void ASessionRestoredFromAStreamTooShortForItsIdentifierStillDeliversWhatArrives()
    {
        var clientBehavior = new ClientBehavior();
        var arrivals = new BlockingCollection<PublishControlPacket>();
        using ServerSession serverSession = ServerSession.Create(null!, arrivals.Add, new MemoryStream([0x00]), null!, clientBehavior);

        serverSession.ProcessReceivedPacket(ProtocolFactory.CreatePublishControlPacket("zones/7", QualityOfService.AtMostOnce, false, [50], clientBehavior));
        Assert.True(arrivals.TryTake(out PublishControlPacket? arrival, 5000));
        Assert.Equal("zones/7", arrival.TopicName);
    }

    [Fact]
    public void AnAcknowledgmentCutShortBeforeItsIdentifierCarriesNone()
    {
        // PUBACK announcing two bytes of which only one arrives before the stream ends.
        var acknowledgment = (IControlPacketWithPacketIdentifier)ProtocolParser.Parse(new StreamByteReader(new MemoryStream([0x40, 0x02, 0x00])), new ClientBehavior())!;

        Assert.Null(acknowledgment.PacketIdentifier);
    }
}
