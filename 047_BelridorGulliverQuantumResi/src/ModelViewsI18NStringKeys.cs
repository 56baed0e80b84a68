/*
 * String table ModelViewsI18NStringKeys: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007's VisualId): the model views' string keys, each member a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class ModelViewsI18NStringKeys
    {
        public const string GRAFIK_PRIMARY = "GRAFIK_PRIMARY";
        public const string GRAFIK_SECONDARY = "GRAFIK_SECONDARY";
        public const string QGKP_PRIMARY = "QGKP_PRIMARY";
        public const string QGKP_PRIMARY_BUTTON_GROUP = "QGKP_PRIMARY_BUTTON_GROUP";
        public const string QGKP_PRIMARY_DULICATE_YELLOW = "QGKP_PRIMARY_DULICATE_YELLOW";
        public const string QGKP_PRIMARY_DUPLICATE = "QGKP_PRIMARY_DUPLICATE";
        public const string QGKP_SECONDARY = "QGKP_SECONDARY";
    }
}
