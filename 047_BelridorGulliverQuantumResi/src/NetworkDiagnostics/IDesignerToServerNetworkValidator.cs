/*
 * Written here (not in the first commit): the network checks the designer-to-server diagnostic runs,
 * written from DesignerToServerNetworkValidator (its implementation, registered by the Bootstrapper)
 * and DesignerToServerNetworkDiagnosticViewModel, which calls them one step after another.
 */
using System.Net;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics;

public interface IDesignerToServerNetworkValidator
{
    Task<IPAddress[]> ResolveServerAddressesAsync(string host);

    Task OpenTcpConnectionAsync(IPAddress address, int port);

    Task<DesignerToServerCertificateInfo> ReadServerCertificateAsync(string host, int port);

    Task<HttpStatusCode> ValidateApiKeyAsync();
}
