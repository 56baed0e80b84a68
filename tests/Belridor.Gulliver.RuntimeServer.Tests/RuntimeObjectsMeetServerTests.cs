using System.Collections.ObjectModel;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using InvalidReplyException = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.InvalidReplyException;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.RetrofitCommand;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.RuntimeServer.Tests;

/// <summary>
/// 007's runtime objects meet 013's runtime server: the commands that 007's factories and property
/// commands build are read by DeviceCommandServer under the names it switches on, and sent to the processor that
/// CommandAcknowledger plays; the calculator kinds that 007's area composites name are computed by the Aggregator.
/// The server's constructor first asks SQL Server whether the runtime database exists, so the server is taken
/// without it and its own ResetCommunicator gives it the link it chooses in test mode (UnitTestCommunicator).
/// </summary>
public class RuntimeObjectsMeetServerTests : IClassFixture<ConfiguredFolder>
{
    private const ushort SystemId = 1;
    private const byte ProcessorId = 2;

    public RuntimeObjectsMeetServerTests() => CoreInfrastructureUtilities.IsInTestMode = true;

    [Fact]
    public void PingAndTimeSetFrom007AreSentToTheSystemAndAcknowledged()
    {
        using DeviceCommandServer server = StartServer();
        using var processor = DeviceCommandTests.AnswerCommands(ProcessorId);
        var systems = new ReadOnlyCollection<uint>(new uint[] { SystemId });

        MessageResult ping = server.Execute(DataTransferCommand.CreatePingCommand(systems), default);
        MessageResult time = server.Execute(DataTransferCommand.SetDateTimeCommand(systems), default);

        // The stand-in acknowledges the ping without the firmware details a processor reports, which PingCommand
        // reads from the reply; the time set asks for no more than the acknowledgement.
        Assert.IsType<InvalidReplyException>(Assert.Single(ping.MessageExceptions));
        Assert.False(time.Failed, string.Join("; ", time.MessageExceptions.Select(e => e.Message)));
        Assert.Equal(new[] { new PingCommand(default).GetOperationId(), new GulliverCommandProcessorSetDateTime().GetOperationId() },
                     DeviceCommandTests.SentBuffers().Select(OperationId));
    }

    [Fact]
    public void PropertyGetAndSetFrom007ReachTheProcessorWithTheValue()
    {
        using DeviceCommandServer server = StartServer();
        using var processor = DeviceCommandTests.AnswerCommands(ProcessorId);
        var systems = new List<ushort> { SystemId };
        // a runtime property get as RuntimeProperty builds it, and the shade settings a switch-leg controller writes
        var targetCct = new LeafMonitorIdentifier(0x1234, ObjectType.Zone, (ushort)RuntimePropertyNumberEnum.TargetCCT, true);
        var shade = new MultiPropertyMonitorValue(0x55, ObjectType.SwitchLegController, new Dictionary<ConfigurationPropertyNumberEnum, object>
        {
            { ConfigurationPropertyNumberEnum.ShadeTubeRadius, (ushort)0x0A0B },
            { ConfigurationPropertyNumberEnum.ShadeFabricThickness, (ushort)0x0C0D },
        });

        MessageResult get = server.Execute(new DeviceCommandBase(DeviceCommandType.GetRuntimeProperty, targetCct), systems, default);
        MessageResult set = server.Execute(new DeviceCommandBase(DeviceCommandType.SetConfigurationProperty, shade), systems, default);

        Assert.False(get.Failed, string.Join("; ", get.MessageExceptions.Select(e => e.Message)));
        Assert.False(set.Failed, string.Join("; ", set.MessageExceptions.Select(e => e.Message)));
        List<byte[]> sent = DeviceCommandTests.SentBuffers();
        Assert.Equal(new byte[] { 0x00, 0x00, 0x12, 0x34 }, sent[0][12..16]);   // the zone
        Assert.Equal(new byte[] { 0x00, 0x00, 0x00, 0x55 }, sent[1][12..16]);   // the controller
        string setBytes = Convert.ToHexString(sent[1]);
        Assert.Contains("0A0B", setBytes);
        Assert.Contains("0C0D", setBytes);
    }

    [Fact]
    public void ACommandForASystemTheTopologyDoesNotHoldFailsWithoutSending()
    {
        using DeviceCommandServer server = StartServer();
        var targetCct = new LeafMonitorIdentifier(0x1234, ObjectType.Zone, (ushort)RuntimePropertyNumberEnum.TargetCCT, true);

        MessageResult result = server.Execute(new DeviceCommandBase(DeviceCommandType.GetRuntimeProperty, targetCct), new List<ushort> { 9 }, default);

        Assert.True(result.Failed);
        Assert.Empty(DeviceCommandTests.SentBuffers());
    }

    [Fact]
    public void APingOnALayoutWithoutSystemsFindsTheTopologyUnchanged()
    {
        ProcessorToSystemMap.InstanceWithoutLoad.SetNonDatabaseMode(new());
        var server = (DeviceCommandServer)RuntimeHelpers.GetUninitializedObject(typeof(DeviceCommandServer));
        typeof(DeviceCommandServer).GetMethod("ResetCommunicator", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(server, null);
        using (server)
        {
            MessageResult ping = server.Execute(DataTransferCommand.CreatePingCommand(new ReadOnlyCollection<uint>(new uint[0])), default);

            // the empty layout matches the empty topology, so there is no system to ping
            Assert.False(ping.Failed);
            Assert.Empty(DeviceCommandTests.SentBuffers());
        }
    }

    [Fact]
    public void ADaliEmergencyStopForAnObjectThatIsNoLineOrLinkIsRefused()
    {
        Assert.Throws<BelridorInvalidArgumentException>(() => DataTransferCommand.CreateDaliEmergencyTestStopCommand(ObjectType.Zone, new List<uint> { 7 }));
    }

    /// <summary>
    /// An area's light level and lamps nearing end of life, as AreaRuntimeDomainObject composes them (a non-leaf
    /// area over its leaf areas and their switch-leg controllers) with the calculator kinds it names.
    /// </summary>
    [Fact]
    public void AnAreasRolledUpValuesAreComputedWithTheCalculatorsItNames()
    {
        var levels = new[] { 0x31u, 0x32u }.Select(id => new LeafMonitorIdentifier(id, ObjectType.SwitchLegController, (ushort)RuntimePropertyNumberEnum.LightLevel, true)).ToList();
        var lightLevel = new CompositeMonitorIdentifier(0x30, ObjectType.Area, (ushort)RuntimePropertyNumberEnum.LightLevel, true, MonitorValueCalculatorType.Aggregation);
        levels.ForEach(lightLevel.AddChild);
        var leafAreas = new[] { 0x41u, 0x42u, 0x43u }.Select(id => new LeafMonitorIdentifier(id, ObjectType.Area, (ushort)RuntimePropertyNumberEnum.LampsNearingEndOfLife, true)).ToList();
        var nearingEnd = new CompositeMonitorIdentifier(0x40, ObjectType.Area, (ushort)RuntimePropertyNumberEnum.LampsNearingEndOfLife, true, MonitorValueCalculatorType.LampsNearingEndOfLife);
        leafAreas.ForEach(nearingEnd.AddChild);

        MonitorCache.Instance.UpdateLastUpdatedValue(new MonitorValue(levels[0], new LightLevelInfo(40, default)));
        MonitorCache.Instance.UpdateLastUpdatedValue(new MonitorValue(levels[1], new LightLevelInfo(25, default)));
        MonitorCache.Instance.UpdateLastUpdatedValue(new MonitorValue(leafAreas[0], 2));
        MonitorCache.Instance.UpdateLastUpdatedValue(new MonitorValue(leafAreas[1], 3));   // the third has not reported

        Assert.Equal((ushort)65, ((LightLevelInfo)Assert.Single(Aggregator.Instance.CalculateValues(lightLevel)).ParameterValue).Level);
        Assert.Equal(5, Convert.ToInt32(Assert.Single(Aggregator.Instance.CalculateValues(nearingEnd)).ParameterValue));
        // a kind the aggregator has no calculator for (a DALI test group's running flag) yields nothing
        var testRunning = new CompositeMonitorIdentifier(0x50, ObjectType.DaliEmergencyTestGroup, (ushort)ConfigurationPropertyNumberEnum.IsDaliEmergencyGroupTestRunning, false, MonitorValueCalculatorType.DaliEmergencyGroupTestRunning);
        testRunning.AddChild(levels[0]);
        Assert.Empty(Aggregator.Instance.CalculateValues(testRunning));
    }

    internal static DeviceCommandServer StartServer()
    {
        var system = new SystemDefVO(IPAddress.Loopback);
        system.Processors[ProcessorId] = new ProcessorDefVO(IPAddress.Loopback, true);
        ProcessorToSystemMap.InstanceWithoutLoad.SetNonDatabaseMode(new() { [SystemId] = system });
        var server = (DeviceCommandServer)RuntimeHelpers.GetUninitializedObject(typeof(DeviceCommandServer));
        typeof(DeviceCommandServer).GetMethod("ResetCommunicator", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(server, null);
        return server;
    }

    private static ushort OperationId(byte[] sent) => (ushort)(sent[8] << 8 | sent[9]);
}
