/*
 * Gives the HVAC system modes Normal, Away and Green the values 0, 1 and 2.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public enum HVACSystemMode
    {
        Normal = 0,
        Away = 1,
        Green = 2,
        // members named by 007, written here; numbers not in the first commit
        Off = 3
    }
}
