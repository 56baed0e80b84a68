/*
 * The transition dim curves that a preset assignment's TransitionDimCurveType parameter names
 * (ChromaZoneData compares it with HalogenDimFast). Declared nowhere in the first commit; written
 * from its one caller, with a number of its own that is not in the first commit.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    public enum QSTransitionDimCurveTypes
    {
        HalogenDimFast = 1
    }
}
