/*
 * String table BelridorI18NKey: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 033's StringID): each member is a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class BelridorI18NKey
    {
        public const string Continue = "Continue";
        public const string LevelMarkupOverlapsWithlevelMarkupOfOtherFloorMsg1 = "LevelMarkupOverlapsWithlevelMarkupOfOtherFloorMsg1";
        public const string ShadeDriverSideChangedMessage = "ShadeDriverSideChangedMessage";
    }
}
