/*
 * Kinds of mock-object tree. AreaScene is pinned to 5, so 4 is unused and the members after it run
 * from 6 to 8.
 */
namespace Belridor.Gulliver.ProjectSyncManager
{
    public enum MockObjectTreeType
    {
        Unknown,
        Timeclock,
        ShareScene,
        KeypadButton,
        AreaScene = 5,
        ActivatableObject,
        Area,
        NaturalShow
    }
}
