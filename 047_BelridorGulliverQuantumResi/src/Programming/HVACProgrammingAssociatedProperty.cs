/*
 * Tag of the HVAC scheduling tabs (HvacSchedulingTreeView): programming by area or by sensor; Unknown when the
 * selected tab has no tag.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    public enum HVACProgrammingAssociatedProperty
    {
        Unknown,
        Area,
        Sensor
    }
}
