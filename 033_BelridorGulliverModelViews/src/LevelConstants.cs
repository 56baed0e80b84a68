/*
 * Declared nowhere in the first commit; written from its caller (AfterHourTemplateSettingModelView,
 * which accepts an after-hours level between Nolevel and MaxLevel other than ONLEVEL). The values
 * are those 007's AreaTemplate writes into the same levels: -2 when daylight harvesting decides
 * the level (shown as none), -1 for the on level, 100 for full.
 */
namespace Belridor.Gulliver.ModelViews
{
    public static class LevelConstants
    {
        public const int Nolevel = -2;
        public const int ONLEVEL = -1;
        public const int MaxLevel = 100;
    }
}
