/*
 * Diagram item for a group of Ethernet devices; the constructors chain, so the network form takes
 * its Name from the network's first Ethernet device and its Quantity from how many there are.
 */
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;


namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineEthernetDevice : OneLineItem, IOneLineEthernetDevice
    {
        public OneLineEthernetDevice(OneLineItemType oneLineItemType) : base(oneLineItemType)
        {
        }
        public OneLineEthernetDevice(OneLineItemType oneLineItemType, string name) : this(oneLineItemType)
        {
            Name = name;
        }
        /// <summary>
        /// Index 0 is read, so the network needs at least one Ethernet device.
        /// </summary>
        public OneLineEthernetDevice(OneLineItemType oneLineItemType, IOneLineGulliverNetwork iOneLineGulliverNetwork) : this(oneLineItemType, iOneLineGulliverNetwork.EthernetDevices[0].Name)
        {
            Quantity = iOneLineGulliverNetwork.EthernetDevices.Count;
            AssociatedNetwork = iOneLineGulliverNetwork;
        }

        public int Quantity { get; private set; }

        public IOneLineGulliverNetwork AssociatedNetwork { get; private set; }

        public string Name { get; private set; }
    }
}
