/*
 * String table VisualIdentifiers: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 033's StringID): each member is a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class VisualIdentifiers
    {
        public const string BLEUPGRADEMESSAGE = "BLEUPGRADEMESSAGE";
        public const string MRCDISCONTINUE = "MRCDISCONTINUE";
        public const string MRCOSUPGRADE = "MRCOSUPGRADE";
        public const string MRCOSUPGRADECHOOSEMSG = "MRCOSUPGRADECHOOSEMSG";
        public const string MRCOSUPGRADENO = "MRCOSUPGRADENO";
        public const string MRCOSUPGRADEYES = "MRCOSUPGRADEYES";
        public const string MRCUPGRADE = "MRCUPGRADE";
        public const string MRCUPGRADEPROMPT = "MRCUPGRADEPROMPT";
    }
}
