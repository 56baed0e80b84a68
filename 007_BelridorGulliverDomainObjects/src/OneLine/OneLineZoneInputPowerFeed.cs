/*
 * Diagram item of zone-input-feed type that stores a voltage string and the index of the owner's
 * wire it connects to.
 */
using Belridor.Gulliver.DomainObjects.OneLine;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineZoneInputPowerFeed : OneLineItem, IConnectableOneLineItem
    {
        public OneLineZoneInputPowerFeed(string voltage, IOneLineItem parent) : base(OneLineItemType.ZoneInputPowerFeed, parent)
        {
            this.Voltage = voltage;
        }

        /// <summary>
        /// Defaults to zero until set, and no range check is made here.
        /// </summary>
        public int ConnectionOwnerWireIndex { get; set; }
    }
}
