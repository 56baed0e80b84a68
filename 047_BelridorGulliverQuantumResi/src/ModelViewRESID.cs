/*
 * String table ModelViewRESID: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007's VisualId): the model views' resource ids, each member a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class ModelViewRESID
    {
        public const string ApplyingAppearanceInArea = "ApplyingAppearanceInArea";
        public const string ApplyingAppearanceInProject = "ApplyingAppearanceInProject";
        public const string KeyApplyChanges = "KeyApplyChanges";
    }
}
