/*
 * Reports whether a snapping type applies while a shape moves: only MiddleCenterSnapping does,
 * every other value returns false.
 */
namespace Belridor.Gulliver.FloorPlan
{
    public static class SnappingTypeExtensions
    {
        public static bool SupportsSnappingWhileMoving(this SnappingType snappingType)
        {
            switch (snappingType)
            {
                case (SnappingType.MiddleCenterSnapping):
                    return true;
                default:
                    return false;
            }
        }
    }
}
