using System.Net;
using System.Net.Sockets;
using Belridor.DeviceIP.StandIns;
using Belridor.Gulliver.NetworkFramework;
using Xunit;

namespace Belridor.DeviceIP.Tests
{
    /// <summary>
    /// Discovery and update against stand-in devices on this machine: multicast on the loopback interface
    /// (a group of the tests' choosing, time to live 0) and a stand-in processor on a loopback TCP port.
    /// </summary>
    public class CommunicationTests : IDisposable
    {
        private readonly DeviceIPDevice first = new DeviceIPDevice("0011AABBCC01", "Processor", "10.0.0.11", "01");
        private readonly DeviceIPDevice second = new DeviceIPDevice("0011AABBCC02", "MainRepeater", "10.0.0.12", "02");

        public CommunicationTests()
        {
            // xUnit builds a new instance per test, so each test overwrites the static endpoint
            // with a port of its own.
            CommunicationManager.MulticastEndPoint = new IPEndPoint(IPAddress.Parse("239.255.37.42"), FreeUdpPort());
            BelridorProtocolExtensions.RegisterValidator(BelridorProtocol.DeviceIP, CommunicationManager.ParseResponseMessage);
        }

        public void Dispose()
        {
            first.Dispose();
            second.Dispose();
        }

        private static int FreeUdpPort()
        {
            // Binding to port 0 lets the system pick a free port. The probe is closed before
            // returning so the devices can bind it.
            using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
        }

        private static IList<DiscoveredDevice> DiscoverOnLoopback()
        {
            return CommunicationManager.Discover(IPAddress.Loopback, 700, 0, 1);
        }

        private static DiscoveredDevice ByMac(IList<DiscoveredDevice> devices, string mac)
        {
            // Single throws if no device or more than one device has the MAC, so it also checks
            // that each device answered exactly once.
            return devices.Single(device => device.DiscoveredDeviceTags["MACADDR"].Value == mac);
        }

        [Fact]
        public void DiscoverFindsEachDeviceOnTheLocalInterfaceAndUpdateChangesOneTag()
        {
            first.Listen(CommunicationManager.MulticastEndPoint);
            second.Listen(CommunicationManager.MulticastEndPoint);

            IList<DiscoveredDevice> devices = DiscoverOnLoopback();

            Assert.Equal(2, devices.Count);
            DiscoveredDevice repeater = ByMac(devices, "0011AABBCC02");
            // An empty ValidationErrors means the reply passed validation.
            Assert.Equal("", repeater.ValidationErrors);
            Assert.True(repeater.IsMainRepeater);
            Assert.Equal(IPAddress.Loopback, repeater.LocalNicIPAddress);
            Assert.Equal("10.0.0.12", repeater.DiscoveredDeviceTags["IPADDR"].DisplayValue);

            repeater.DiscoveredDeviceTags["IPADDR"].StoreDisplayValue("10.0.0.99");
            Assert.Equal("OK", CommunicationManager.UpdateDevice(repeater, IPAddress.Loopback, 0));

            // A fresh discovery shows the new address. The other device keeps its own, so the
            // update reached only the repeater.
            Assert.Equal("10.0.0.99", ByMac(DiscoverOnLoopback(), "0011AABBCC02").DiscoveredDeviceTags["IPADDR"].DisplayValue);
            Assert.Equal("10.0.0.11", first["IPADDR"]);
            Assert.Equal("255.255.255.0", second["SUBNETMK"]);
        }

        [Fact]
        public void DiscoverKeepsADeviceWhoseReplyBreaksTheProtocolWithItsErrors()
        {
            // An address with only three parts breaks the protocol. The device is still returned,
            // and its errors quote the bad tag and the raw reply.
            second["IPADDR"] = "10.0.12";
            first.Listen(CommunicationManager.MulticastEndPoint);
            second.Listen(CommunicationManager.MulticastEndPoint);

            IList<DiscoveredDevice> devices = DiscoverOnLoopback();

            Assert.Equal("", ByMac(devices, "0011AABBCC01").ValidationErrors);
            string errors = ByMac(devices, "0011AABBCC02").ValidationErrors;
            Assert.Contains("IPADDR=10.0.12", errors);
            Assert.Contains("Received: <BELRIDOR=2><MACADDR=0011AABBCC02>", errors);
        }

        [Fact]
        public void UpdateThatNoDeviceAnswersReportsNoResponse()
        {
            DiscoveredDevice absent = new DiscoveredDevice("<BELRIDOR=2><MACADDR=0011AABBCC09><PRODFAM=DeviceIP><PRODTYPE=Processor><CODEVER=4.2.1><DEVADDR=09><IPADDR=10.0.0.19></BELRIDOR>", IPAddress.Loopback);
            // The device is built from a hand-written reply and validated, so the update targets a
            // MAC that no device is listening for. The result names that MAC in colon form.
            DeviceInfo.Validate(ValidationType.Network, absent);

            string result = CommunicationManager.UpdateDevice(absent, IPAddress.Loopback, 0);

            Assert.Contains("No response received from targeted device '00:11:AA:BB:CC:09'", result);
        }

        [Fact]
        public void DiscoverAndUpdateGoThroughAProcessorLink()
        {
            using (DeviceIPProcessor processor = new DeviceIPProcessor(first, second))
            using (DeviceIPProcessorLink link = new DeviceIPProcessorLink(processor.EndPoint))
            {
                IList<DiscoveredDevice> devices = CommunicationManager.Discover(link, link);

                Assert.Equal(2, devices.Count);
                DiscoveredDevice processorDevice = ByMac(devices, "0011AABBCC01");
                Assert.True(processorDevice.IsProcessor);
                processorDevice.DiscoveredDeviceTags["DHCP"].StoreDisplayValue("True");

                Assert.Equal("OK", CommunicationManager.UpdateDevice(processorDevice, link, link));
                // "True" is stored as "1" on the targeted device only, while the other device
                // keeps "0".
                Assert.Equal("1", first["DHCP"]);
                Assert.Equal("0", second["DHCP"]);
            }
        }
    }
}
