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
    }
}
