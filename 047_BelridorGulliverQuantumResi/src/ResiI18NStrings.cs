/*
 * String table ResiI18NStrings: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class ResiI18NStrings
    {
        public const string OCCUPIED_SCENE_DEFAULT_NAME = "OCCUPIED_SCENE_DEFAULT_NAME";
    }
}
