using System.Drawing;
using System.Net;
using System.Net.Sockets;
using Belridor.DeviceIP.StandIns;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ProcessorInformation;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using LoopbackProcessor;
using Xunit;
using DeviceIPCommunicationManager = Belridor.DeviceIP.CommunicationManager;
using NicSelection = Belridor.Gulliver.Infrastructure.ProcessorInformation.ProcessorDiscoverer;
using ReturnValue = Belridor.Gulliver.Infrastructure.ProcessorInformation.ProcessorDiscoverer.SetNicAddressThatTalksToProcessorsReturnValue;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>
/// A settings file that the NIC check may rewrite (it writes UTF-16, so the file names no encoding).
/// </summary>
public sealed class DiscoveryFolder : IDisposable
{
    /// <summary>
    /// The property initializer runs before the constructor body, so the temporary folder exists
    /// when the settings file is written into it.
    /// </summary>
    public string Folder { get; } = Directory.CreateTempSubdirectory("discovery-tests").FullName;

    public DiscoveryFolder()
    {
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName),
            "<configuration><appSettings><add key=\"IsI18NFeatureBeingTested\" value=\"false\" />" +
            "<add key=\"CrashOnMissingI18NStringKeys\" value=\"false\" /><add key=\"UseMulticast\" value=\"false\" /></appSettings></configuration>");
        // The working directory and the search order together make the configuration agent read
        // the file just written; the Reset then drops anything read from an earlier file.
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
        // The cast reaches UseTestXmlDocument and Reset, which the interface-typed Instance does
        // not expose.
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        configuration.UseTestXmlDocument = false;
        configuration.Reset();
    }

    public void Dispose()
    {
        // The working directory is moved out of the folder before the folder is deleted
        // recursively.
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// Processor discovery against stand-in processors that answer on a multicast group of the tests'
/// choosing joined on the loopback interface, and the UDP link with a stand-in processor on a loopback
/// address.
/// </summary>
public class DiscoveryAndUdpTests : IClassFixture<DiscoveryFolder>
{
    /// <summary>
    /// The setting the NIC check reads and may rewrite.
    /// </summary>
    private const string ConfigKey = "LocalIPAddressForProcessorCommunications";

    public DiscoveryAndUdpTests(DiscoveryFolder folder)
    {
        DeviceIPCommunicationManager.MulticastEndPoint = new IPEndPoint(IPAddress.Parse("239.255.37.42"), FreeUdpPort());
    }

    /// <summary>
    /// Binding to port 0 lets the system choose a free port. The client is disposed on return, so
    /// the port is only free at that moment and is not reserved.
    /// </summary>
    private static int FreeUdpPort()
    {
        using var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
    }

    private static DeviceIPDevice Processor(string macAddress, string family, string type)
    {
        var device = new DeviceIPDevice(macAddress, type, "127.0.0.1", "01");
        device["PRODFAM"] = family;
        device.Listen(DeviceIPCommunicationManager.MulticastEndPoint);
        return device;
    }

    [Fact]
    public void TheStartupCheckPicksTheNicOfTheProcessorFoundWhenTheSavedAddressIsNotOnThisMachine()
    {
        using var processor = Processor("0011AABBCC21", "Gulliver", "Processor");
        // A documentation address, on no machine.
        GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair(ConfigKey, "192.0.2.1");

        Assert.Equal(ReturnValue.AddressSet, NicSelection.CheckConfigIPAddressForProcessorCommunications());
        Assert.Equal(IPAddress.Loopback, GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications);
        // The file still holds the old address: the in-memory address changed, but the stored
        // value did not.
        Assert.Equal("192.0.2.1", GulliverConfiguration.Instance.GetConfigFileKeyValueDictionary()[ConfigKey]);

        // A saved address with a processor on its NIC is kept.
        GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair(ConfigKey, "127.0.0.1");
        // A saved address whose NIC has a processor yields ValueInFileIsValid rather than
        // AddressSet.
        Assert.Equal(ReturnValue.ValueInFileIsValid, NicSelection.CheckConfigIPAddressForProcessorCommunications());
    }

    [Fact]
    public void OnlyARadioRA2MainRepeaterAnsweringOnTheNicCountsAsOne()
    {
        var communicator = new ProcessorCommunicator();
        using (Processor("0011AABBCC22", "Gulliver", "Processor"))
        {
            Assert.False(communicator.AreThereAnyRadioRA2MainRepeaterOnNic(IPAddress.Loopback));
        }

        using (Processor("0011AABBCC23", "RadioRA2", "MainRepeater"))
        {
            Assert.True(communicator.AreThereAnyRadioRA2MainRepeaterOnNic(IPAddress.Loopback));
        }
    }

    [Fact]
    public void ADrawingTooLargeIsReportedInTheDrawingsUnit()
    {
        var exception = new InvalidDrawingSizeException("plan.dxf", new Size(10, 20));
        // Ten inches at 25.4 mm each gives 254 mm, and 20 inches gives 508 mm.
        Assert.Equal("10 in × 20 in", exception.GetErrorMessage(MeasurementUnit.Inches));
        Assert.Equal("254 mm × 508 mm", exception.GetErrorMessage(MeasurementUnit.mm));
        // An empty size is accepted by the constructor and refused only when the message is built.
        Assert.Throws<ArgumentException>(() => new InvalidDrawingSizeException("plan.dxf", Size.Empty).GetErrorMessage(MeasurementUnit.Inches));
    }

    /// <summary>
    /// One UDP system in the 127.0.0.0 prefix: the host is processor 1, the system's address is
    /// 127.0.0.3 and stand-in processor 2 owns 127.0.0.2; the settings file sets UseMulticast false.
    /// </summary>
    private static int StartUdpSystem()
    {
        // Subtracting one makes basePort + 1, the port returned for the system, equal to the port
        // just probed free.
        int basePort = FreeUdpPort() - 1;
        GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications = IPAddress.Loopback;
        // Without a database, system 1 is mapped straight to the address 127.0.0.3.
        ProcessorToSystemMap.InstanceWithoutLoad.SetNonDatabaseMode(new() { [1] = new SystemDefVO(IPAddress.Parse("127.0.0.3"), IPAddress.Any, 0, false) });
        var topology = new NetworkTopology(IPAddress.Parse("127.0.0.0"), 1, 0, 0, basePort);
        topology.AddProcessorSystem(1, 3);
        topology.AddProcessorToSystem(2, 1);
        // Initialize must come before any use of CommunicationManager.Instance; the callers'
        // finally blocks undo it with DeInitialize.
        CommunicationManager.Initialize(topology, CommunicationPolicy.DefaultPolicy());
        return basePort + 1;
    }

    [Fact]
    public void AProcessorsEventReachesTheHostOverUdp()
    {
        TimeSpan wait = TimeSpan.FromSeconds(10);
        int systemPort = StartUdpSystem();
        var recorder = new WakeupRecorder();
        ushort wakeup = (ushort)EventAction.ProcessorEventIdType.CordlessWakeupPressEvent;
        // Replaces the servant another test may have left.
        ServantFactory.Instance.RemoveOperationFactory(CommunicationManager.MessageType.Event, wakeup, null);
        // The recorder is registered for Event messages carrying the wakeup id and is removed
        // again in finally, so later tests do not receive these events.
        ServantFactory.Instance.AddOperationFactory(CommunicationManager.MessageType.Event, wakeup, recorder);
        using var processor = new UdpLoopbackProcessor(2, new IPEndPoint(IPAddress.Parse("127.0.0.2"), 0));
        try
        {
            // The reactor listens on the system's port, as it does for each UDP system.
            CommunicationManager.Instance.Reactor = ReactorManager.Instance;
            // The pause gives the reactor time to bind; a datagram sent to a port that nothing is
            // bound to yet is dropped.
            Thread.Sleep(200);
            // The object id 0x1234 and the Area type sent here reappear in the ActivityIdentifier
            // expected below.
            processor.ReportEvent((ushort)EventAction.ProcessorEventIdType.CordlessWakeupPressEvent, 0x1234, (ushort)ObjectType.Area, new IPEndPoint(IPAddress.Parse("127.0.0.3"), systemPort));

            // WaitAsync fails with a timeout after ten seconds, and Result then throws, so a lost
            // datagram fails the test instead of hanging it.
            ActivityValue activity = recorder.Activity.Task.WaitAsync(wait).Result;
            Assert.Equal(new ActivityIdentifier(0x1234, ObjectType.Area, ActivityType.CordlessWakeupPress), activity.ActivityIdentifier);
            // The processor's address is learnt from its datagram.
            Assert.Equal(IPAddress.Parse("127.0.0.2"), CommunicationManager.Instance.Topology.GetProcessorIPAddress(2, 1));
        }
        finally
        {
            ServantFactory.Instance.RemoveOperationFactory(CommunicationManager.MessageType.Event, wakeup, recorder);
            // The instance is disposed before DeInitialize clears it.
            CommunicationManager.Instance.Dispose();
            CommunicationManager.DeInitialize();
        }
    }

    [Fact]
    public void TheHostsAcknowledgementReachesTheProcessorOverUdp()
    {
        int systemPort = StartUdpSystem();
        // A processor listens on its own address at its system's port.
        using var processor = new UdpLoopbackProcessor(2, new IPEndPoint(IPAddress.Parse("127.0.0.2"), systemPort));
        // No datagram from processor 2 has arrived in this test, so its address is set by hand so
        // the sender can reach it.
        CommunicationManager.Instance.Topology.SetProcessorIPAddress(2, 1, IPAddress.Parse("127.0.0.2"));
        try
        {
            // The reply the reactor makes to message 7 of processor 2.
            var acknowledgement = new NetworkMessage(new MessageHeader(1, false, CommunicationManager.MessageType.Acknowledgement, 1, 2, 7));
            acknowledgement.UnicastMessage = new Acknowledgement(7).UnicastMessage();
            acknowledgement.MarshalData(new Acknowledgement(7));
            new HybridSenderManager().HandleMessage(acknowledgement);

            Assert.True(processor.WaitForAcknowledgement(7, TimeSpan.FromSeconds(5)));
        }
        finally
        {
            // The sender factory is reset before the communication manager is deinitialized.
            SenderManagerFactory.Reset();
            CommunicationManager.DeInitialize();
        }
    }
}
