using Belridor.Gulliver.QuantumResi.NetworkDiagnostics;
using Belridor.Services.Core.LAPFramework;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// The session states the processor's connectivity client gives (042's Complete and Canceled) are the ones
/// the connection tool's customer view reads, and its preview results are requests that succeeded.
/// </summary>
public class ConnectivitySessionStateTests
{
    [Fact]
    public void TheConnectionToolsBannerReadsTheClientsCompleteAndCanceledSessions()
    {
        static EndpointConnectivityTestSessionResult Session(EndpointConnectivityTestSessionState state) => new()
        {
            Outcome = EndpointConnectivityRequestOutcome.Ok,
            State = state,
            Endpoints = [new EndpointConnectivityResult { Endpoint = "device-login.vendor.example:443", Passed = true, ResolvedIPAddress = "127.0.0.1" }],
        };
        static NetworkDiagnosticsBanner Banner(EndpointConnectivityTestSessionResult result)
            => NetworkDiagnosticsCustomerView.BuildBanner(result, NetworkDiagnosticsCustomerView.BuildGroups(result, true), true);

        Assert.Equal(NetworkDiagnosticsBanner.OkTone, Banner(Session(EndpointConnectivityTestSessionState.Complete)).Tone);
        Assert.Equal("networkDiagnostics.banner.stopped", Banner(Session(EndpointConnectivityTestSessionState.Canceled)).TextKey);
        Assert.True(NetworkDiagnosticsFixtures.Get(NetworkDiagnosticsFixtures.MixedPassFail).Succeeded);
    }
}
