using System.Net;
using System.Net.Sockets;
using Belridor.Services.Core.LeapClientFramework;
using Belridor.Services.Core.LeapClientFramework.Tests;
using LeapProcessor;
using Xunit;

namespace Belridor.Services.Core.LAPFramework.Tests;

/// <summary>
/// Job e against the stand-in processor on loopback: an endpoint-connectivity test session started
/// and polled until complete over the communication manager, as the network diagnostics start it.
/// </summary>
public class EndpointConnectivityTestSessionTests
{
    static EndpointConnectivityTestSessionTests()
    {
        // The settings file an installation puts beside the program; the manager reads its answer wait from it.
        File.WriteAllText(Path.Combine(Environment.CurrentDirectory, "Belridor.Gulliver.Core.Configuration.dll.config"),
            "<configuration><appSettings><add key=\"LeapCommunicationResponseWaitTimeout\" value=\"5000\" /></appSettings></configuration>");
    }

    [Fact]
    public void StartsASessionAndPollsItUntilEachCloudEndpointPassedOrFailed()
    {
        var reachable = new TcpListener(IPAddress.Loopback, 0);
        reachable.Start();
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        int closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();

        var responder = new LeapResponder("70123456", 1.23, 201);
        string reachableUrl = $"https://127.0.0.1:{((IPEndPoint)reachable.LocalEndpoint).Port}";
        string closedUrl = $"https://127.0.0.1:{closedPort}";
        responder.SetResource("/service/cloud", new
        {
            Service = new { Type = "Cloud", CloudProperties = new { BrokerProvisionerHost = new { Url = reachableUrl }, DeviceAuthHost = new { Url = closedUrl } } },
        });
        using var processor = new TlsLeapProcessor(ProcessorLinkTests.NewCertificate(), responder);
        var sequencer = new TaskWorkSequencer();
        using var connection = new LeapCommunicationClient(IPAddress.Loopback, processor.Port, ProcessorLinkTests.NewCertificate(), (_, _, _, _) => true, sequencer);
        using var manager = new LeapCommunicationManager(connection) { WorkSequencer = sequencer };
        var client = new EndpointConnectivityTestSessionClient(manager);

        // firmware without the session answers 405, which the client reports as unsupported
        responder.MarkNextAnswerAsError("/endpointconnectivitytestsession", "405 Method Not Allowed");
        Assert.Equal(EndpointConnectivityRequestOutcome.Unsupported, client.StartSession().Outcome);

        StartEndpointConnectivityTestSessionResult started = client.StartSession();
        Assert.True(started.Succeeded);
        var updates = new List<EndpointConnectivityTestSessionResult>();
        EndpointConnectivityTestSessionResult result = client.PollUntilComplete(started.Session.href, CancellationToken.None, TimeSpan.FromMilliseconds(50), updates.Add);

        Assert.Equal(EndpointConnectivityTestSessionState.Complete, result.State);
        Assert.Same(result, updates[^1]);
        EndpointConnectivityResult passed = Assert.Single(result.Endpoints, endpoint => endpoint.Passed);
        Assert.Equal((reachableUrl, "127.0.0.1"), (passed.Endpoint, passed.ResolvedIPAddress));
        EndpointConnectivityResult failed = Assert.Single(result.Endpoints, endpoint => !endpoint.Passed);
        Assert.Equal((closedUrl, string.Empty), (failed.Endpoint, failed.ResolvedIPAddress));

        // a session the processor does not know reads as not found
        Assert.Equal(EndpointConnectivityRequestOutcome.NotFound, client.ReadStatus("/endpointconnectivitytestsession/99").Outcome);
        reachable.Stop();
    }
}
