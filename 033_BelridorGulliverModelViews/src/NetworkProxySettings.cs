/*
 * Record pairing SOCKS5 and HTTPS proxy properties; two instances are equal when both properties
 * compare equal.
 */
using Belridor.Services.Core.LAPFramework;
using System.Collections.Immutable;

namespace Belridor.Gulliver.ModelViews;
public record class NetworkProxySettings
{
    public Socks5ProxyProperties Socks5ProxyProperties { get; set; }
    public HttpsProxyProperties HTTPSProxyProperties { get; set; }
}
