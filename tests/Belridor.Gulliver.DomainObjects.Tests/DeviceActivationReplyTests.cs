using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Device activation: a reply as 029's parser reads it off the wire reaches the wait that
/// 007's QS addressing manager opens for it, and a reply for another link does not.
/// </summary>
[Collection("Configured")]
public class DeviceActivationReplyTests
{
    /// <summary>The activation screen's side: the manager posts each matching reply to it.</summary>
    private sealed class Screen : ICommandReceiver
    {
        public List<IncomingCommandValue> Received { get; } = new();
        public bool InvokeRequired => true;
        public IAsyncResult BeginInvoke(Delegate method, object?[]? args) { method.DynamicInvoke(args); return Task.CompletedTask; }
        public object? EndInvoke(IAsyncResult result) => null;
        public object? Invoke(Delegate method, object?[]? args) => method.DynamicInvoke(args);
        public void CommandReceived(IncomingCommandValue command, object sender = null) { lock (Received) Received.Add(command); }
        public void CommandTimeoutExpired(object sender = null) { }
        public void CommunicationFailed(object sender = null) { }
    }

    [Fact]
    public void ADevicePresentReplyReachesTheQSAddressingWaitOfItsLink()
    {
        Belridor.Gulliver.CoreInfrastructure.CoreInfrastructureUtilities.IsInTestMode = true;
        string mode = GulliverConfiguration.Instance.CommunicationMode;
        GulliverConfiguration.Instance.CommunicationMode = "Online";
        try
        {
            Task.Run(FollowAPresentStatusRequest).Wait();
        }
        finally
        {
            QSAddressingCommunicationsManager.Instance.ForceClearExpectanyParameters();
            GulliverConfiguration.Instance.CommunicationMode = mode ?? "Offline";
        }
    }

    private static void FollowAPresentStatusRequest()
    {
        var processor = (Processor)Activator.CreateInstance(typeof(Processor), nonPublic: true)!;
        var screen = new Screen();

        // The activation screen asks link 3 (one-based) for its devices; the wait is opened for link 2 of processor 0.
        QSAddressingCommunicationsManager.RequestDeviceInfoOfAllDeviceOnLink(processor, 3, screen);

        MonitorClient.GetInstance.Update(new List<IncomingCommandValue> { ReadDevicePresent(processor: 0, link: 5) });
        MonitorClient.GetInstance.Update(new List<IncomingCommandValue> { ReadDevicePresent(processor: 0, link: 2) });

        lock (screen.Received)
        {
            IncomingCommandValue reply = Assert.Single(screen.Received);
            Assert.Equal(IncomingCommandType.DevicePresent, reply.IncomingCommandIdentifier.IncomingCommandType);
            Assert.Equal((byte)2, reply.GetParameterValue(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber));
        }
    }

    /// <summary>The processor's device-present packet with no devices, read by 029's own parser.</summary>
    private static IncomingCommandValue ReadDevicePresent(byte processor, byte link)
    {
        byte[] payload = { processor, link, 1, 1, 0, 0 };
        var header = (MessageHeader)Activator.CreateInstance(typeof(MessageHeader), nonPublic: true)!;   // as read off the wire: system 0, sender 0
        return new DevicePresentCommand().UnmarshalData(header, GulliverProtocolReader.CreateReader(new CLBuffer(payload)));
    }
}
