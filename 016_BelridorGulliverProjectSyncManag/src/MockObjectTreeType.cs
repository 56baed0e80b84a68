/*
 * Kinds of mock-object tree. AreaScene is pinned to 5, so 4 is unused and the members after it run
 * from 6 to 8; Blind and Shade follow at 9 and 10.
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
        NaturalShow,
        Blind = 9,
        Shade = 10
    }
}
