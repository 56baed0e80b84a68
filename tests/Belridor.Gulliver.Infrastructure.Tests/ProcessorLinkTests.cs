using System.Net;
using System.Net.Sockets;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Xunit;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

// The feature-flag service, the communication manager and the TCP client manager are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>
/// The host's servant for cordless wake-up presses, as the runtime server registers one: it decodes
/// the event and acknowledges the message.
/// </summary>
internal sealed class WakeupRecorder : IServant
{
    public readonly TaskCompletionSource<ActivityValue> Activity = new();

    public IAction Execute(MessageHeader header, GulliverProtocolReader reader)
    {
        Activity.TrySetResult(new CordlessWakeupPressEvent().UnmarshalData(header, reader));
        return new Acknowledgement(header.MessageId);
    }
}

public class ProcessorLinkTests : IClassFixture<ServiceFolder>
{
    // The program subscribes to ExceptionProcessor at its start (047's App); with no subscriber it raises the Windows
    // Forms thread exception, which does not load on Linux. The link's receiver reports the read that the teardown below
    // cuts off on a thread of its own, after the test, so the subscription stays for the run, as the program's does.
    private static readonly System.Collections.Concurrent.ConcurrentBag<ExceptionEventArgs> Reported = new();

    static ProcessorLinkTests() => ExceptionProcessor.ExceptionEventHandler += Reported.Add;

    [Fact]
    public void AProcessorsEventReachesTheHostOverTcpAndIsAcknowledged()
    {
        const ushort systemId = 1;
        const byte processorId = 2;
        TimeSpan wait = TimeSpan.FromSeconds(10);
        using var processor = new LoopbackProcessor.LoopbackProcessor(processorId);

        // The host's set-up without a project database: one TCP system with one processor.
        ProcessorToSystemMap.InstanceWithoutLoad.SetNonDatabaseMode(new() { [systemId] = new SystemDefVO(IPAddress.Any, IPAddress.Loopback, processor.Port, true) });
        var topology = new NetworkTopology(IPAddress.Parse("127.0.0.0"), 1, 0, 0, 0);
        topology.AddSystem(systemId, IPAddress.Loopback, processor.Port, true);
        topology.AddProcessorToSystem(processorId, systemId);
        CommunicationManager.Initialize(topology, CommunicationPolicy.DefaultPolicy());
        // Without a project database no processor certificate is stored, so the link is plain IPL.
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
        var flags = (MockFeatureFlagService)FeatureFlagServiceFactory.GetService();
        flags.Setup("test-env");
        flags.SetFeatureFlagStatus(FeatureFlagType.EnableSecureIPL, false);
        var recorder = new WakeupRecorder();
        ServantFactory.Instance.AddOperationFactory(CommunicationManager.MessageType.Event, (ushort)EventAction.ProcessorEventIdType.CordlessWakeupPressEvent, recorder);
        try
        {
            CommunicationManager.Instance.Reactor = ReactorManager.Instance;

            ushort messageId = processor.ReportEvent((ushort)EventAction.ProcessorEventIdType.CordlessWakeupPressEvent, 0x1234, (ushort)ObjectType.Area, wait);

            ActivityValue activity = recorder.Activity.Task.WaitAsync(wait).Result;
            Assert.Equal(new ActivityIdentifier(0x1234, ObjectType.Area, ActivityType.CordlessWakeupPress), activity.ActivityIdentifier);
            Assert.Equal("CordlessWakeupPress", activity.GetParameterValue(ParameterTypeInActivityParametersDictionary.User));
            Assert.True(processor.WaitForAcknowledgement(messageId, wait));
        }
        finally
        {
            CommunicationManager.Instance.Dispose();
            CommunicationManager.DeInitialize();
            FeatureFlagServiceFactory.DisposeService();
        }
    }

    [Fact]
    public void AReceiverWhoseProcessorClosesTheLinkReportsTheDisconnection()
    {
        const ushort systemId = 5;
        using var processor = new TcpListener(IPAddress.Loopback, 0);
        processor.Start();
        int port = ((IPEndPoint)processor.LocalEndpoint).Port;
        ProcessorToSystemMap.InstanceWithoutLoad.SetNonDatabaseMode(new() { [systemId] = new SystemDefVO(IPAddress.Any, IPAddress.Loopback, port, true) });
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
        var flags = (MockFeatureFlagService)FeatureFlagServiceFactory.GetService();
        flags.Setup("test-env");
        flags.SetFeatureFlagStatus(FeatureFlagType.EnableSecureIPL, false);
        var receiver = (TcpReceiver)TCPClientManager.Instance.GetTCPReceiver(new IPEndPoint(IPAddress.Loopback, port), systemId);
        var disconnected = new TaskCompletionSource();
        receiver.DisconnectionEvent += (sender, e) => disconnected.TrySetResult();
        try
        {
            receiver.Start();
            // The processor closes the link as soon as it has taken it, so the receiver's read ends with no bytes.
            processor.AcceptTcpClient().Dispose();

            Assert.True(disconnected.Task.Wait(TimeSpan.FromSeconds(10)));
        }
        finally
        {
            TCPClientManager.Instance.Reset();
            FeatureFlagServiceFactory.DisposeService();
        }
    }
}
