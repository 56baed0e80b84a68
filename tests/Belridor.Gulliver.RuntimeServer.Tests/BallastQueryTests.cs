using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Xunit;

namespace Belridor.Gulliver.RuntimeServer.Tests;

/// <summary>
/// A DALI parameter query, built by 007 from the shipped ballast command map, is sent by 013's server to
/// the processor that CommandAcknowledger plays, which acknowledges it (the property value comes later as its own
/// message, which the stand-in does not send).
/// </summary>
public class BallastQueryTests : IClassFixture<ConfiguredFolder>
{
    private const byte ProcessorId = 2;

    public BallastQueryTests() => CoreInfrastructureUtilities.IsInTestMode = true;

    [Fact]
    public void TheDeviceTypeQueryReachesTheProcessorAsItsDaliFrameAndIsAcknowledged()
    {
        using DeviceCommandServer server = RuntimeObjectsMeetServerTests.StartServer();
        using var answering = DeviceCommandTests.AnswerCommands(ProcessorId);
        var processor = (Processor)Activator.CreateInstance(typeof(Processor), nonPublic: true)!;
        typeof(Processor).GetProperty("Id")!.GetSetMethod(nonPublic: true)!.Invoke(processor, new object[] { (uint)ProcessorId });

        MessageResult result = server.Execute(DataTransferCommand.CreateQueryBallastPropertyCommand(processor, 1, 2, 0x0A0B0C0D, 5, BallastCommandType.QueryDeviceType), default);

        Assert.False(result.Failed, string.Join("; ", result.MessageExceptions.Select(e => e.Message)));
        byte[] payload = DeviceCommandTests.SentBuffers().Single()[12..];
        Assert.Equal(new byte[] { 1, 2, 0x0A, 0x0B, 0x0C, 0x0D, 0x02, 5 << 1 | 1, 153 }, payload[1..10]);   // links, serial, short address 5, QUERY DEVICE TYPE
    }
}
