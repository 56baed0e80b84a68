/*
 * Written here from the switch-leg rules: the number of switch legs a zone takes, which the rules
 * compare a zone's count after an edit with; every zone takes up to MaxZonableCount (the limit the zone's own
 * grouping checks use).
 */
namespace Belridor.Gulliver.DomainObjects
{
    public partial class Zone
    {
        internal int GetMaxAssignedSwitchLegCount()
        {
            return MaxZonableCount;
        }
    }
}
