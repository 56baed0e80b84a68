using ClientSideProxy = Belridor.Gulliver.RuntimeServerProxy.RuntimeServerProxy;
using Xunit;

namespace Belridor.Gulliver.RuntimeServer.Tests;

/// <summary>
/// 072's proxy lists the connected clients on its first call, connecting its own client first.
/// </summary>
public class ProxyClientListTests : IClassFixture<ConfiguredFolder>
{
    public ProxyClientListTests() => Belridor.Gulliver.CoreInfrastructure.CoreInfrastructureUtilities.IsInTestMode = true;

    [Fact]
    public void AFreshProxyListsTheConnectedClients()
    {
        var client = new RecordingClient();
        ClientSideProxy proxy = ClientSideProxy.GetInstance(client);
        try
        {
            Assert.Contains(proxy.GetConnectedClientInfos(), info => info.Guid == client.Identifier.Id);
        }
        finally
        {
            ClientSideProxy.Dispose(client);
        }
    }
}
