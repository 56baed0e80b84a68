using System.Net;
using System.Reflection;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Proxy;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using LoopbackProcessor;
using Xunit;

// The communication manager, its reactor and the processor-to-system map are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.Gulliver.RuntimeServer.Tests;

/// <summary>
/// The program's settings file in a folder of the test's own; the communication policy reads it.
/// </summary>
public sealed class ConfiguredFolder : IDisposable
{
    public string Folder { get; } = Directory.CreateTempSubdirectory("runtime-server-tests").FullName;

    /// <summary>
    /// What the program shows the user; the application's shell subscribes the same way.
    /// </summary>
    public static List<Exception> ShownToUser { get; } = new();

    public ConfiguredFolder()
    {
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
            "<configuration><appSettings><add key=\"ApplicationCulture\" value=\"en-US\" /><add key=\"ResendTimeoutMultiplyFactor\" value=\"1\" />" +
            "<add key=\"CrashOnMissingI18NStringKeys\" value=\"false\" /> <add key=\"CommunicationMode\" value=\"Online\" /></appSettings></configuration>");
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        ExceptionProcessor.ExceptionEventHandler += error => ShownToUser.Add(error.Exception);
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// Job c through the link that the device command server chooses in test mode: UnitTestCommunicator
/// over the communication framework's unit-test reactor. The processor's side is played by
/// CommandAcknowledger, which answers each command that reaches the reactor's sender.
/// </summary>
public class DeviceCommandTests : IClassFixture<ConfiguredFolder>
{
    private const ushort SystemId = 1;
    private const byte ProcessorId = 2;

    [Fact]
    public void ACommandReachesTheProcessorAndItsAcknowledgementCompletesTheResult()
    {
        using var communicator = StartCommunicator();
        using var processor = AnswerCommands(ProcessorId);

        MessageResult result = communicator.SendCommandToProcessor(new GoToLevelCommand(0x1234, ObjectType.Zone, 0x7FFF, 0, 0), SystemId, ProcessorId);

        Assert.False(result.Failed, string.Join("; ", result.MessageExceptions.Select(e => e.Message)));
        byte[] sent = SentBuffers().Single();
        Assert.Equal(0x00, sent[3] & 0x07);                       // a Command
        Assert.Equal(ProcessorId, sent[5]);                       // to processor 2
        Assert.Equal(new byte[] { 0x00, 0x0D }, sent[8..10]);     // GoToLevel's operation id
        Assert.Equal(new byte[] { 0x00, 0x00, 0x12, 0x34 }, sent[12..16]); // the zone's object id
    }

    [Fact]
    public void AProcessorThatIsNotThereFailsTheResultWithoutThrowing()
    {
        using var communicator = StartCommunicator();

        MessageResult result = communicator.SendCommandToProcessor(new GoToLevelCommand(0x1234, ObjectType.Zone, 0x7FFF, 0, 0), SystemId, 9);

        Assert.True(result.Failed);
        Assert.Single(result.MessageExceptions);
        Assert.Empty(SentBuffers());
    }

    [Fact]
    public void AProcessorThatStaysSilentIsReportedWithItsReplySet()
    {
        using var communicator = StartCommunicator();

        MessageResult result = communicator.SendCommandToSystem(new GoToLevelCommand(0x1234, ObjectType.Zone, 0x7FFF, 0, 0), SystemId);

        Assert.True(result.Failed);
        NoReplyException noReply = Assert.IsType<NoReplyException>(Assert.Single(result.MessageExceptions));
        Assert.Equal(new byte[] { ProcessorId }, noReply.ReplySet.NoResponseSystems[SystemId]);
        Assert.Single(SentBuffers());
    }

    private static UnitTestCommunicator StartCommunicator()
    {
        var system = new SystemDefVO(IPAddress.Loopback);
        system.Processors[ProcessorId] = new ProcessorDefVO(IPAddress.Loopback, true);
        ProcessorToSystemMap.InstanceWithoutLoad.SetNonDatabaseMode(new() { [SystemId] = system });
        return new UnitTestCommunicator();
    }

    internal static List<byte[]> SentBuffers()
    {
        object senderManager = ((ReactorManager)CommunicationManager.Instance.Reactor).UdpSenderManager;
        var senders = (Dictionary<ushort, MockUdpSender>)senderManager.GetType().GetProperty("UdpSenders")!.GetValue(senderManager)!;
        return senders.TryGetValue(SystemId, out MockUdpSender sender) ? sender.BuffersToSend.ToList() : new List<byte[]>();
    }

    /// <summary>
    /// Plays processor <paramref name="processorId"/>: each command that reaches the reactor's sender
    /// is answered through the system's receiver, as the processor's reply would arrive.
    /// </summary>
    internal static IDisposable AnswerCommands(byte processorId)
    {
        var stop = new CancellationTokenSource();
        Task.Run(async () =>
        {
            int answered = 0;
            while (!stop.IsCancellationRequested)
            {
                List<byte[]> sent = SentBuffers();
                for (; answered < sent.Count; answered++)
                {
                    byte[] answer = CommandAcknowledger.Answer(sent[answered], processorId);
                    if (answer != null)
                    {
                        ((MockUdpReceiver)ReactorManager.Receivers[0]).ReceivedMockMessage(answer);
                    }
                }
                await Task.Delay(20);
            }
        });
        return new Cancellation(stop);
    }

    private sealed class Cancellation(CancellationTokenSource source) : IDisposable
    {
        public void Dispose() => source.Cancel();
    }
}
