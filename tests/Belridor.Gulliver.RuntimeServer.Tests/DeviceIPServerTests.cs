using System.Net;
using Belridor.DeviceIP;
using Belridor.DeviceIP.StandIns;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.RuntimeServerProxy;
using Xunit;

namespace Belridor.Gulliver.RuntimeServer.Tests;

/// <summary>
/// Job g: DeviceIP discovery and update through a processor's TCP link, against the stand-in
/// processor that relays the DeviceIP protocol to its devices on loopback.
/// </summary>
public class DeviceIPServerTests : IClassFixture<ConfiguredFolder>
{
    private const ushort SystemId = 3;

    [Fact]
    public void DevicesBehindAProcessorAreDiscoveredAndUpdated()
    {
        var bridge = new DeviceIPDevice("0011AABBCC21", "Processor", "10.0.0.21", "01");
        var repeater = new DeviceIPDevice("0011AABBCC22", "MainRepeater", "10.0.0.22", "02");
        using var processor = new DeviceIPProcessor(bridge, repeater);
        ProcessorToSystemMap.InstanceWithoutLoad.SetNonDatabaseMode(new() { [SystemId] = new SystemDefVO(IPAddress.Any, IPAddress.Loopback, processor.EndPoint.Port, true) });
        UsePlainIplLink();
        try
        {
            IList<DiscoveredDevice> devices = DeviceIPServer.Instance.SendDiscovery(SystemId);

            Assert.Equal(new[] { "0011AABBCC21", "0011AABBCC22" }, devices.Select(device => device.DiscoveredDeviceTags["MACADDR"].Value).OrderBy(mac => mac));
            DiscoveredDevice found = devices.Single(device => device.DiscoveredDeviceTags["MACADDR"].Value == "0011AABBCC22");
            found.DiscoveredDeviceTags["DHCP"].StoreDisplayValue("True");

            Assert.Equal("OK", DeviceIPServer.Instance.UpdateDevice(found, SystemId));
            Assert.Equal("1", repeater["DHCP"]);
            Assert.Equal("0", bridge["DHCP"]);
        }
        finally
        {
            CloseLinks();
        }
    }

    [Fact]
    public void ASystemWithoutAProcessorAddressFindsNoDevicesAndAnUnknownSystemIsRefused()
    {
        ProcessorToSystemMap.InstanceWithoutLoad.SetNonDatabaseMode(new() { [4] = new SystemDefVO(IPAddress.Any) });

        // A processor without a TCP address is not asked at all.
        Assert.Empty(DeviceIPServer.Instance.SendDiscovery(4));
        // A system that the map does not hold has no port: the lookup fails before any link is made.
        Assert.Throws<InvalidOperationException>(() => DeviceIPServer.Instance.SendDiscovery(7));
    }

    /// <summary>
    /// Without a project database no processor certificate is stored, so the link is plain IPL.
    /// </summary>
    private static void UsePlainIplLink()
    {
        FeatureFlagServiceConfiguration.Instance.CurrentServiceType = FeatureFlagServiceType.MockService;
        var flags = (MockFeatureFlagService)FeatureFlagServiceFactory.GetService();
        flags.Setup("test-env");
        flags.SetFeatureFlagStatus(FeatureFlagType.EnableSecureIPL, false);
    }

    private static void CloseLinks()
    {
        TCPClientManager.Instance.Reset();
    }
}
