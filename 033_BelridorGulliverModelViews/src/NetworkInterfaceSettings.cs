/*
 * Record pairing a network interface's IPv4 and IPv6 properties; two instances are equal when both
 * properties compare equal.
 */
using Belridor.Services.Core.LAPFramework;
using System.Collections.Immutable;

namespace Belridor.Gulliver.ModelViews;
public record class NetworkInterfaceSettings
{
    public Ipv4Properties Ipv4Properties { get; set; }
    public IPv6Properties IPv6Properties { get; set; }
}
