/*
 * Defines the wireless link section of an activation file. BleapPegasusLink holds the network
 * settings: the channel as a byte, the PAN ID as a ushort, and the extended PAN ID and master key
 * as Base64 text.
 */
namespace Belridor.Gulliver.BLEActivation
{
    public class BleapLinkCollection : IBleapObjectDTO
    {
        public IEnumerable<BleapLink> Links
        {
            get;
            set;
        }
    }

    public class BleapLink : IBleapObject
    {
        public string LinkType { get; set; }
        public BleapPegasusLink PegasusLink { get; set; }
        public string href { get; set; }
    }

    public class BleapPegasusLink
    {
        public byte Channel { get; set; }
        public ushort PANID { get; set; }
        public string ExtendedPANID { get; set; }
        public string NetworkName { get; set; }
        public string NetworlorneRenKey { get; set; }
    }
}
