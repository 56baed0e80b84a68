using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.RuntimeServer.Exceptions;
using ClientSideProxy = Belridor.Gulliver.RuntimeServerProxy.RuntimeServerProxy;
using Xunit;

namespace Belridor.Gulliver.RuntimeServer.Tests;

/// <summary>
/// A client of the runtime server, as the program's monitoring views are: it records what the
/// server tells it.
/// </summary>
public sealed class RecordingClient : MonitorObserver
{
    public List<(ServerInfo Property, object Value)> Statuses { get; } = new();
    public List<MonitorValue> Values { get; } = new();
    public List<ActivityValue> Activities { get; } = new();
    public List<IncomingCommandValue> Commands { get; } = new();

    public RecordingClient(int pushInterval = 0, bool pull = false) =>
        subscriptionPolicy = pull ? new SubscriptionPolicy(null, true) : new SubscriptionPolicy(pushInterval, null, true);

    public override void Update(List<MonitorValue> monitorValues) { lock (Values) Values.AddRange(monitorValues); }
    public override void Update(List<ActivityValue> activityValues) { lock (Activities) Activities.AddRange(activityValues); }
    public override void Update(List<IncomingCommandValue> incomingCommandValues) { lock (Commands) Commands.AddRange(incomingCommandValues); }
    public override void NotifyDisconnection(string message) { }
    public override void NotifyConnection() { }
    public override void NotifyStatus(ServerInfo property, object value) { lock (Statuses) Statuses.Add((property, value)); }
}

/// <summary>
/// Jobs a, b, d, e and f in process (the same host): the locator and 072's proxy connect clients,
/// the processor's values reach subscribers through tolerance and aggregation, activities and
/// incoming commands fan out, and floor plans are published and served.
/// </summary>
public class RuntimeServerTests : IClassFixture<ConfiguredFolder>
{
    // The program's test mode: the device command server talks through UnitTestCommunicator and the
    // locator makes no network check.
    public RuntimeServerTests() => Belridor.Gulliver.CoreInfrastructure.CoreInfrastructureUtilities.IsInTestMode = true;

    [Fact]
    public void AClientConnectsIsToldTheServerStatusAndDisconnects()
    {
        var client = new RecordingClient();
        ServiceLocator locator = ServiceLocator.Instance;

        Assert.True(locator.Connect(client));
        Assert.Contains(client.Identifier, locator.MonitorClients);
        Assert.Contains(client.Statuses, s => s.Property == ServerInfo.RuntimeDatabaseStatus);
        Assert.Equal(ServerStatus.ClientsConnected, locator.ServerStatus);
        Assert.False(locator.Connect(client));   // the same client twice is refused

        locator.Disconnect(client);
        Assert.DoesNotContain(client.Identifier, locator.MonitorClients);
    }

    [Fact]
    public void TheClientsProxyHandsOutTheServersOfTheSameProcess()
    {
        var client = new RecordingClient();

        ClientSideProxy proxy = ClientSideProxy.GetInstance(client);
        IMonitorSubject monitorServer = proxy.GetMonitorServer();   // connects through the locator

        Assert.Same(ServiceLocator.Instance.RuntimeMonitorServer, monitorServer);
        Assert.Same(ServiceLocator.Instance.RuntimeActivityServer, proxy.GetActivityServer());
        Assert.Contains(client.Identifier, ServiceLocator.Instance.MonitorClients);
        ClientSideProxy.Dispose(client);
        Assert.DoesNotContain(client.Identifier, ServiceLocator.Instance.MonitorClients);
    }

    [Fact]
    public void ASubscribedClientGetsTheProcessorsValuesThatLeaveItsTolerance()
    {
        var client = new RecordingClient(pushInterval: 20);   // the server pushes every 20 ms
        var zoneLevel = new LeafMonitorIdentifier(0x1234, ObjectType.Zone, (ushort)RuntimePropertyNumberEnum.Level, true);
        Assert.True(ServiceLocator.Instance.Connect(client));
        try
        {
            ServiceLocator.Instance.RuntimeMonitorServer.Subscribe(client, zoneLevel, 10);   // 10 percent

            // as the processor's telemetry reaches the tolerator
            Tolerator.Instance.HandleTelemetry(new RuntimeTelemetry(zoneLevel, (ushort)50));
            WaitUntil(() => client.Values.Count == 1);
            Tolerator.Instance.HandleTelemetry(new RuntimeTelemetry(zoneLevel, (ushort)52));
            Tolerator.Instance.HandleTelemetry(new RuntimeTelemetry(zoneLevel, (ushort)70));
            WaitUntil(() => client.Values.Any(v => Equals(v.ParameterValue, (ushort)70)));

            // The subscription queues the value at once (UpdateProxyImmediatelyOnSubscription); a push loop that drains it
            // after the cache took 50 but before the tolerator queued 50 sends 50 twice: repeats are allowed, 52 (inside the
            // tolerance) is not.
            Assert.Equal(new object[] { (ushort)50, (ushort)70 }, client.Values.Select(v => v.ParameterValue).Distinct());
            Assert.Equal((ushort)70, MonitorCache.Instance.GetLastUpdatedValue(zoneLevel).ParameterValue);
        }
        finally
        {
            ServiceLocator.Instance.Disconnect(client);
        }
    }

    [Fact]
    public void AnAreasLampFailureCountIsAggregatedFromItsSwitchLegsAndPushed()
    {
        var client = new RecordingClient(pushInterval: 20);
        var legs = new[] { 0x21u, 0x22u, 0x23u }.Select(id => new LeafMonitorIdentifier(id, ObjectType.SwitchLeg, (ushort)RuntimePropertyNumberEnum.LampStatus, true)).ToList();
        var area = new CompositeMonitorIdentifier(0x20, ObjectType.Area, (ushort)RuntimePropertyNumberEnum.LampFailCount, true, MonitorValueCalculatorType.LampFailure);
        legs.ForEach(area.AddChild);
        Assert.True(ServiceLocator.Instance.Connect(client));
        try
        {
            ServiceLocator.Instance.RuntimeMonitorServer.Subscribe(client, area, null);
            // the tolerator hands the area to the aggregator on its own thread
            WaitUntil(() => Tolerator.Instance.monitorIdentifierStack.Count == 0 && Tolerator.Instance.aggregatorIdentifierStack.Count == 0);
            // the stacks empty when the aggregator thread takes the area, before it has registered it; give it that time
            Thread.Sleep(1000);

            // 65532 is a failed lamp; the third leg has not reported and is left out
            Tolerator.Instance.HandleTelemetry(new RuntimeTelemetry(legs[0], 65532));
            Tolerator.Instance.HandleTelemetry(new RuntimeTelemetry(legs[1], 1));
            WaitUntil(() => client.Values.Any(v => v.MonitorIdentifier.Equals(area)));

            Assert.Equal(1, client.Values.Last(v => v.MonitorIdentifier.Equals(area)).ParameterValue);
        }
        finally
        {
            ServiceLocator.Instance.Disconnect(client);
        }
    }

    [Fact]
    public void ActivitiesAndIncomingCommandsReachTheirSubscribers()
    {
        var watcher = new RecordingClient();              // real-time: the server calls it at once
        var puller = new RecordingClient(pull: true);     // asks for its data
        var newcomer = new RecordingClient();
        ServiceLocator locator = ServiceLocator.Instance;
        Assert.True(locator.Connect(watcher));
        Assert.True(locator.Connect(puller));
        try
        {
            // activity: the locator reports each client that connects
            locator.RuntimeActivityServer.Subscribe(watcher);
            Assert.True(locator.Connect(newcomer));
            Assert.Contains(watcher.Activities, a => a.ActivityIdentifier.ActivityType == ActivityType.RuntimeClientStatus);

            // incoming commands: a pull client gets what a processor sent when it asks
            locator.RuntimeIncomingCommandServer.Subscribe(puller);
            var devicePresent = new IncomingCommandValue(new IncomingCommandIdentifier(IncomingCommandType.Unknown, 1, 2));
            locator.RuntimeIncomingCommandServer.Notify(devicePresent);
            Assert.Empty(puller.Commands);
            locator.RuntimeIncomingCommandServer.RequestData(puller);
            Assert.Same(devicePresent, Assert.Single(puller.Commands));
            Assert.Throws<ClientNotSubscribedException>(() => locator.RuntimeIncomingCommandServer.RequestData(newcomer));
        }
        finally
        {
            locator.Disconnect(watcher);
            locator.Disconnect(puller);
            locator.Disconnect(newcomer);
        }
    }

    [Fact]
    public void PublishedFloorPlansAreServedAndTheFormerOnesArchived()
    {
        var client = new RecordingClient();
        string common = GulliverConfiguration.Instance.CommonFolderPathWRTCommonApplicationData;
        string published = Path.Combine(common, "FloorplanImages.zip"), archive = Path.Combine(common, "BelridorFloorPlanArchive");
        string upload = Path.Combine(Path.GetTempPath(), "floor-plans-upload.zip");
        IFileServer server = RuntimeFileServer.GetFileServer(FileType.FloorplanImages);
        try
        {
            foreach (byte[] plans in new[] { new byte[] { 1, 2, 3 }, new byte[] { 4, 5 } })
            {
                File.WriteAllBytes(upload, plans);
                using FileStream stream = File.OpenRead(upload);
                Assert.Equal(FilePublishResult.PublishSucceded, server.PutFile(stream, client));
            }

            Assert.True(server.IsFilePublished());
            Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(published));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Assert.Single(Directory.GetFiles(archive))));

            // a publish while the runtime database is being synchronised is refused
            Semaphore synchronisation = BinarySystemSemaphore.GetSemaphore(@"Global\BelridorDatabaseSynchronizationSemaphore");
            synchronisation.WaitOne();
            try
            {
                using FileStream stream = File.OpenRead(upload);
                Assert.Throws<BelridorException>(() => server.PutFile(stream, client));
            }
            finally
            {
                synchronisation.Release();
            }
        }
        finally
        {
            File.Delete(upload);
            File.Delete(published);
            if (Directory.Exists(archive)) Directory.Delete(archive, true);
        }
    }

    [Fact]
    public void AnExpressionThatDoesNotParseOrNamesAnUnknownObjectIsRefused()
    {
        Assert.Throws<InvalidSyntaxException>(() => SubscriptionExpressionParser.GenerateListOfMonitorIdentifiers("Area..LightLevel"));
        Assert.Throws<InvalidSubscriptionParametersException>(() => SubscriptionExpressionParser.GenerateListOfMonitorIdentifiers("Gadget.12.LightLevel"));
    }

    internal static void WaitUntil(Func<bool> condition)
    {
        for (int i = 0; i < 1000 && !condition(); i++) Thread.Sleep(20);
    }
}
