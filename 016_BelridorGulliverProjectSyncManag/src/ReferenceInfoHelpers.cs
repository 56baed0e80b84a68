/*
 * Written for the build: the level value that stands for "unaffected" in a programming model's
 * level tweak, which ProjectSyncManager compares the processor's values with and which the first
 * commit declares nowhere. It is -1, the unaffected level the other parts use (036's
 * LevelValuesForShadeGroupStateControlType.Unaffected, 047's and 033's UNAFFECTED_LEVEL values).
 */
namespace Belridor.Gulliver.ProjectSyncManager
{
    internal static class ReferenceInfoHelpers
    {
        internal const int UNAFFECTED_LEVEL = -1;
    }
}
