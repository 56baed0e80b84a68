/*
 * Builds replies as the tag text a device sends, measures them with
 * CommunicationManager.ParseResponseMessage, and parses them into DiscoveredDevice objects that
 * DeviceInfo.Validate checks in network form against the loaded catalogue. Each test reads the
 * outcome from the device: its ValidationErrors text, the matched DeviceTypeInfo, the parsed tags
 * with their display or default values, and any tags set aside. Single tags are then checked again
 * through DiscoveredDeviceTag.Validate, which leaves its message in ValidationError. The last test
 * builds a tag description directly from catalogue device types and expects settings that
 * contradict each other to be refused.
 */
using System.Collections.ObjectModel;
using System.Net;
using System.Text;
using Belridor.DeviceIP.Exceptions;
using Xunit;

// DeviceInfo's catalogue is loaded once per process on first use; the classes here run one at a time, so no two
// threads load it at once and a tag keeps the device types it was loaded with.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belridor.DeviceIP.Tests
{
    /// <summary>
    /// Replies parsed and checked against the DeviceInfo catalogue, as discovery and the installer grid do.
    /// </summary>
    public class ParsingTests
    {
        /// <summary>
        /// Seven tags and no closing &lt;/BELRIDOR&gt;, so the tests append more tags and the end
        /// tag. Its 117 characters plus the 11 of the end tag give the 128 expected below.
        /// </summary>
        private const string Reply = "<BELRIDOR=2><MACADDR=0011AABBCC01><PRODFAM=DeviceIP><PRODTYPE=Processor><CODEVER=4.2.1><DEVADDR=05><IPADDR=10.0.0.11>";

        /// <summary>
        /// Every test goes through this helper, so each device is parsed with a loopback address
        /// and checked in network form before any assertion. Problems are collected in
        /// ValidationErrors, and the tests read them afterwards.
        /// </summary>
        private static DiscoveredDevice Validated(string reply)
        {
            DiscoveredDevice device = new DiscoveredDevice(reply, IPAddress.Loopback);
            DeviceInfo.Validate(ValidationType.Network, device);
            return device;
        }

        /// <summary>
        /// The expected length runs to the end of the closing tag: 12+22+11+11 = 56 for the
        /// version-4 reply, so the trailing text is not counted. A reply with no closing tag gives
        /// 0, and so does the version-1 reply.
        /// </summary>
        [Theory]
        [InlineData(Reply + "</BELRIDOR>", 128)]
        [InlineData("<BELRIDOR=4><MACADDR=0011AABBCC01><RESULT=OK></BELRIDOR>trailing", 56)]
        [InlineData(Reply, 0)]
        [InlineData("<BELRIDOR=1></BELRIDOR>", 0)]
        public void ParseResponseMessageGivesTheLengthOfACompleteReply(string received, int expected)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(received);

            // The first argument is how many bytes were received, here the whole buffer.
            Assert.Equal(expected, CommunicationManager.ParseResponseMessage(bytes.Length, bytes));
        }

        [Fact]
        public void ValidReplyFindsItsDeviceTypeAndShowsTagsForDisplay()
        {
            // DEVCLASS=04030201 is read as hex into the unsigned value 0x04030201.
            DiscoveredDevice device = Validated(Reply + "<DEVCLASS=04030201></BELRIDOR>");

            Assert.Equal("", device.ValidationErrors);
            Assert.Equal(MessageTypes.DiscoveryResponse, device.MessageType);
            Assert.Equal("Processor", device.DeviceTypeInfo.Description);
            // Display values are reformatted from the raw text: the MAC gets colons between byte
            // pairs, and DEVADDR's 05 loses its leading zero.
            Assert.Equal("00:11:AA:BB:CC:01", device.DiscoveredDeviceTags["MACADDR"].DisplayValue);
            Assert.Equal("5", device.DiscoveredDeviceTags["DEVADDR"].DisplayValue);
            Assert.Equal(0x04030201u, device.DeviceClass);
            // The default comes from the catalogue entry for the tag, not from the reply's
            // 10.0.0.11.
            Assert.Equal("192.168.1.5", device.DiscoveredDeviceTags["IPADDR"].DefaultValue);
        }

        [Fact]
        public void ReplyWithoutItsEndCountsTheMissingRequiredTag()
        {
            // The end tag counts as a required tag: the reply has 7 of the 8 its version asks for,
            // and the error quotes the received text.
            DiscoveredDevice device = Validated(Reply);

            Assert.Contains("Not all required tags were returned in response (7 of 8)", device.ValidationErrors);
            Assert.Contains("Received: " + Reply, device.ValidationErrors);
        }

        [Fact]
        public void UnknownProductTypeIsReportedAndLeavesNoDeviceType()
        {
            // Product family and type are looked up as a pair. With no match, DeviceTypeInfo stays
            // null and the error names both values.
            DiscoveredDevice device = Validated(Reply.Replace("Processor", "Dimmer") + "</BELRIDOR>");

            Assert.Null(device.DeviceTypeInfo);
            Assert.Contains("Unknown product family and type combination of 'DeviceIP' and 'Dimmer'", device.ValidationErrors);
        }

        [Fact]
        public void UnrecognizedTagIsSetAsideWithoutAnError()
        {
            // A tag the catalogue does not know goes to UnrecognizedDeviceTags rather than
            // DiscoveredDeviceTags and adds no error.
            DiscoveredDevice device = Validated(Reply + "<VENDORX=12></BELRIDOR>");

            Assert.Equal("", device.ValidationErrors);
            Assert.False(device.DiscoveredDeviceTags.ContainsKey("VENDORX"));
            Assert.Equal("VENDORX", Assert.Single(device.UnrecognizedDeviceTags).Name);
        }

        [Fact]
        public void UpdateReplyNeedsItsResult()
        {
            // A version-4 reply needs four tags, the end tag included. Without RESULT it has
            // three.
            Assert.Equal("", Validated("<BELRIDOR=4><MACADDR=0011AABBCC01><RESULT=OK></BELRIDOR>").ValidationErrors);
            Assert.Contains("(3 of 4)", Validated("<BELRIDOR=4><MACADDR=0011AABBCC01></BELRIDOR>").ValidationErrors);
        }

        [Theory]
        [InlineData("BELRIDOR", ValidationType.Network, "7", "Value 7 is not in the range of 1 to 4")]
        [InlineData("MACADDR", ValidationType.Network, "0011AABB", "Value 0011AABB is not a valid hex mac address")]
        [InlineData("MACADDR", ValidationType.Network, "0011AABBCCXX", "Value 0011AABBCCXX is not a valid HEX number.")]
        [InlineData("DEVADDR", ValidationType.Network, "5", "Length of value(5) is not correct.")]
        [InlineData("DEVADDR", ValidationType.UI, "0", "Value 0 is not in the range of 1 to 255")]
        [InlineData("DEVCLASS", ValidationType.Network, "0403020G", "Value 0403020G it not a valid HEX int")]
        [InlineData("IPADDR", ValidationType.UI, "10.0.0.256", "Value 256 is not a valid octet value")]
        [InlineData("IPADDR", ValidationType.UI, "10.0.0", "Value 10.0.0 does not have the right number of segments")]
        [InlineData("PRODFAM", ValidationType.UI, "", "Empty string passed into method.")]
        [InlineData("PRODFAM", ValidationType.UI, "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456", "Length of value(ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456) is not within required range (0 to 32)")]
        [InlineData("DHCP", ValidationType.Network, "2", "Value 2 is not a valid boolean value. The only valid values for a boolean are 'TRUE' or 'FALSE'")]
        [InlineData("DHCP", ValidationType.UI, "yes", "Value yes is not a valid boolean value. The only valid values for a boolean are 'TRUE' or 'FALSE'")]
        public void TagRejectsAValueItsTypeDoesNotAllow(string tag, ValidationType validationType, string value, string error)
        {
            // DHCP=0 passes in network form here, while the rows expect 2 to be rejected in
            // network form and yes in UI form. DEVADDR arrives as 05, so network form rejects the
            // one-digit 5 by its length, while UI form rejects 0 as outside 1 to 255.
            DiscoveredDevice device = Validated(Reply + "<DEVCLASS=04030201><DHCP=0></BELRIDOR>");
            DiscoveredDeviceTag discoveredDeviceTag = device.DiscoveredDeviceTags[tag];

            // The message for the given value is read back from ValidationError. For IPADDR it
            // names only the failing octet, 256.
            discoveredDeviceTag.Validate(validationType, value);

            Assert.Equal(error, discoveredDeviceTag.ValidationError);
        }

        [Fact]
        public void ConnectBridgeFirmwareWithALetterIsReadByItsNumbers()
        {
            // The firmware text 4.1.0b7 is read up to its letter, giving version 4.1.0.
            DiscoveredDevice device = Validated(Reply.Replace("Processor", "Connect Bridge").Replace("4.2.1", "4.1.0b7") + "</BELRIDOR>");

            Assert.Equal(new Version(4, 1, 0), device.OSVersion);
            Assert.True(device.IsSecureConnectionSupported);
            Assert.False(device.IsConnectBridgeLicenseUpdateRequired);
        }

        [Theory]
        [InlineData("", "Processor", MessageTypes.DiscoveryResponse, MessageTypes.None)]
        [InlineData("MainRepeater", "Processor", MessageTypes.DiscoveryResponse, MessageTypes.None)]
        [InlineData("Processor", "", MessageTypes.None, MessageTypes.DiscoveryResponse)]
        [InlineData("Processor", "", MessageTypes.DiscoveryResponse, MessageTypes.SetResponse)]
        public void CatalogueEntryThatContradictsItselfIsRefused(string user, string writer, MessageTypes usedIn, MessageTypes required)
        {
            // Selects the catalogue's device types whose ProductType equals the given text, as the
            // read-only list both device-type arguments of the constructor take.
            Func<string, ReadOnlyCollection<DeviceTypeInfo>> types = productType => DeviceInfo.DeviceTypeInfos.Values.Where(type => type.ProductType == productType).ToList().AsReadOnly();

            // Each row combines device types, the message types the tag is used in and those it is
            // required in so that the entry contradicts itself. The constructor throws
            // ConfigurationFileException instead of returning.
            Assert.Throws<ConfigurationFileException>(() => new MacAddressDeviceTagInfo("MACADDR", new Dictionary<DeviceTypeInfo, string>(), "MAC address", types(user), types(writer), usedIn, required, true));
        }
    }
}
