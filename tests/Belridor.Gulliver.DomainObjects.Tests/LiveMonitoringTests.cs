using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.RuntimeServer;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>Job g: live monitoring through the runtime server hosted in the program's own process.</summary>
[Collection("Configured")]
public class LiveMonitoringTests
{
    [Fact]
    public void TheMonitorClientRaisesTheZoneLevelsTheServerPushes()
    {
        // The program's test mode (the server's locator makes no network check), online with the server in this process.
        Belridor.Gulliver.CoreInfrastructure.CoreInfrastructureUtilities.IsInTestMode = true;
        string mode = GulliverConfiguration.Instance.CommunicationMode;
        GulliverConfiguration.Instance.CommunicationMode = "Online";
        try
        {
            // off the test runner's thread, as the program's own threads call the client
            Task.Run(FollowAZoneLevel).Wait();
        }
        finally
        {
            // back to the settings' mode (none given: offline); left online, the run stopped after the next test
            GulliverConfiguration.Instance.CommunicationMode = mode ?? "Offline";
        }
    }

    private static void FollowAZoneLevel()
    {
        var received = new List<object>();
        var zoneLevel = new LeafMonitorIdentifier(0x4321, ObjectType.Zone, (ushort)RuntimePropertyNumberEnum.Level, true);

        MonitorClient client = MonitorClient.GetInstance;   // pings the in-process server, which connects it
        client.MonitorValueReceived += (sender, args) =>
        {
            lock (received) received.AddRange(args.Values.Where(v => v.MonitorIdentifier.Equals(zoneLevel)).Select(v => v.ParameterValue));
        };
        client.SubscribeMonitorIdentifier(zoneLevel, 10);
        client.SubscribeMonitorIdentifier(zoneLevel, 10);   // already subscribed: nothing is sent again

        // as the processor's telemetry reaches the server; it pushes the latest value every 20 ms
        Tolerator.Instance.HandleTelemetry(new RuntimeTelemetry(zoneLevel, (ushort)40));
        WaitFor(received, (ushort)40);
        Tolerator.Instance.HandleTelemetry(new RuntimeTelemetry(zoneLevel, (ushort)42));   // within 10 %: not sent
        Tolerator.Instance.HandleTelemetry(new RuntimeTelemetry(zoneLevel, (ushort)75));
        WaitFor(received, (ushort)75);

        lock (received)
        {
            Assert.Equal(new object[] { (ushort)40, (ushort)75 }, received.Distinct());
        }
    }

    private static void WaitFor(List<object> received, ushort level)
    {
        for (int wait = 0; wait < 100; wait++)
        {
            lock (received)
            {
                if (received.Contains(level))
                {
                    return;
                }
            }
            Thread.Sleep(50);
        }
    }
}
