/*
 * Names the dimming curve an object uses as a byte: 0 to 2 are real curves, and 0xFF marks the
 * curve as unset.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public enum DimmingCurveType : byte
    {
        DIMMING_CURVE__INTENSITY_LINEAR_POWER = 0,
        DIMMING_CURVE__INTENSITY_LINEAR_PERCEIVED = 1,
        DIMMING_CURVE__COLOR_LINEAR_PERCEIVED = 2,

        // A placeholder value for an unset curve type to denote an objects's CurveType
        // is not set, thereby defaulting to the System default oen it is accessed.
        Invalid = 0xFF,
        // members named by 007, written here; numbers not in the first commit
        None = 0x3
    }
}
