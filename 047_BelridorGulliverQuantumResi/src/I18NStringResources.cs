/*
 * String table I18NStringResources: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007's VisualId): the program's string keys, each member a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class I18NStringResources
    {
        public const string Percent = "Percent";
        public const string UnAffectedFadeRateDisplayText = "UnAffectedFadeRateDisplayText";
    }
}
