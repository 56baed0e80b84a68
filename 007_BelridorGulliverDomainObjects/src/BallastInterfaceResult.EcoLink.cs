/*
 * Written here from the caller (Zone's ballast-interface choice on an EcoSystem link): whether this result's
 * interfaces still fit on the link, each of the zone's switch legs taking LoadInterfaceQuantity interface slots
 * beside the slots already in use.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public partial class BallastInterfaceResult
    {
        /// <summary>
        /// True when the slots in use plus this result's interfaces for every switch leg stay within the link's slots.
        /// </summary>
        internal bool CanBeAddedToEcoLink(int totalSlots, int slotsInUse, int totalSwitchLegs)
        {
            return slotsInUse + (LoadInterfaceQuantity * totalSwitchLegs) <= totalSlots;
        }
    }
}
