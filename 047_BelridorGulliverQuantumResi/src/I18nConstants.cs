/*
 * String table I18nConstants: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 033's StringID): each member is a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class I18nConstants
    {
        public const string CCXLinkResponsivenessWarning = "CCXLinkResponsivenessWarning";
        public const string Cancel = "Cancel";
        public const string Continue = "Continue";
        public const string Warning = "Warning";
    }
}
