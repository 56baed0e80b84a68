using System.Net;
using Xunit;

namespace Belridor.DeviceIP.Tests
{
    /// <summary>
    /// A reply without a MAC address can be compared and hashed, and a firmware revision with a
    /// part that holds no digits still reads as a version.
    /// </summary>
    public class DiscoveredDeviceTests
    {
        private const string Reply = "<BELRIDOR=2><MACADDR=0011AABBCC01><PRODFAM=DeviceIP><PRODTYPE=Processor><CODEVER=4.2.1><DEVADDR=05><IPADDR=10.0.0.11></BELRIDOR>";

        [Fact]
        public void AReplyWithoutAMacAddressIsNotEqualToAnotherAndHasAHash()
        {
            var withoutMac = new DiscoveredDevice(Reply.Replace("<MACADDR=0011AABBCC01>", ""), IPAddress.Loopback);
            var withMac = new DiscoveredDevice(Reply, IPAddress.Loopback);

            Assert.False(withoutMac.Equals(withMac));
            Assert.False(withMac.Equals(withoutMac));
            Assert.NotEqual(withMac.GetHashCode(), withoutMac.GetHashCode());
        }

        [Fact]
        public void FirmwareWithALetterPartKeepsItsNumbersForTheSecureConnection()
        {
            var device = new DiscoveredDevice(Reply.Replace("Processor", "Connect Bridge").Replace("4.2.1", "5.x"), IPAddress.Loopback);
            DeviceInfo.Validate(ValidationType.Network, device);

            Assert.Equal(new Version(5, 0), device.OSVersion);
            Assert.True(device.IsSecureConnectionSupported);
        }
    }
}
