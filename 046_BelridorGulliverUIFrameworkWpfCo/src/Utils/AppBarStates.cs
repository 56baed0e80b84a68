/*
 * Written for the build (the first commit names it and lacks it): the taskbar states that
 * SHAppBarMessage(ABM_GETSTATE) reports, as Windows numbers them.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    public enum AppBarStates
    {
        AutoHide = 1,
        AlwaysOnTop = 2,
    }
}
