/*
 * Turns SnappingBehaviour flags into a single SnappingType and tests single flags. When several
 * flags are set, GetSnappingType uses the precedence Edge, Angular, MiddleCenter, then Length. So
 * Edge|Length gives EdgeSnapping while IsLengthSnapping still reports true; no matching flag gives
 * NoSnapping.
 */
namespace Belridor.Gulliver.FloorPlan;

public static class SnappingBehaviourExtension
{
    public static SnappingType GetSnappingType(this SnappingBehaviour snappingBehaviour)
    {
        SnappingType returnSnappingType = SnappingType.NoSnapping;

        if ((snappingBehaviour & SnappingBehaviour.Edge) == SnappingBehaviour.Edge)
        {
            returnSnappingType = SnappingType.EdgeSnapping;
        }
        else if ((snappingBehaviour & SnappingBehaviour.Angular) == SnappingBehaviour.Angular)
        {
            returnSnappingType = SnappingType.AngularSnapping;
        }
        else if ((snappingBehaviour & SnappingBehaviour.MiddleCenter) == SnappingBehaviour.MiddleCenter)
        {
            returnSnappingType = SnappingType.MiddleCenterSnapping;
        }
        else if ((snappingBehaviour & SnappingBehaviour.Length) == SnappingBehaviour.Length)
        {
            returnSnappingType = SnappingType.LengthSnapping;
        }

        return returnSnappingType;
    }

    /// <summary>
    /// True when any bit of the Angular flag is present, whereas GetSnappingType requires all of
    /// its bits.
    /// </summary>
    public static bool IsAngularSnapping(this SnappingBehaviour snappingBehaviour)
    {
        return ((snappingBehaviour & SnappingBehaviour.Angular) != SnappingBehaviour.None);
    }

    public static bool IsLengthSnapping(this SnappingBehaviour snappingBehaviour)
    {
        return ((snappingBehaviour & SnappingBehaviour.Length) != SnappingBehaviour.None);
    }
}
