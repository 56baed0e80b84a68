/*
 * Written here from its one caller, Area.CloneAssociations's paste of integrated controllers and their loads;
 * inferred: a zone is load control when one of its switch legs is.
 */
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Zone
    {
        /// <summary>
        /// True when one of the zone's switch legs controls a lighting load.
        /// </summary>
        public bool IsLoadControl => GetAssignedSwitchLegs().Any(switchLeg => switchLeg.IsLoadControl);
    }
}
