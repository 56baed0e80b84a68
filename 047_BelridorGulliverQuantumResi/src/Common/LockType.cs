/*
 * Declared nowhere in the first commit; written from its caller, LightingZoneAssignableObjectHandler, which compares
 * the display values of the lighting lock choices with it. The numbers are those that 033's
 * PresetAssignmentModelView.LockedLevelParameterValueCollection trims by the same rule (a Quantum, myRoom or RA3
 * product, or a zone with local lock control, loses 32, which the handler calls LockedDisabled; otherwise 64 goes,
 * its LockedEnabled); NoLocking is no lock option set.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum LockType
    {
        NoLocking = 0,
        LockedDisabled = 32,
        LockedEnabled = 64,
    }
}
