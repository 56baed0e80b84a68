/*
 * String table I18NStringEnum: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class I18NStringEnum
    {
        public const string I18NString12922 = "I18NString12922";
        public const string I18NString12934 = "I18NString12934";
        public const string I18NString12938 = "I18NString12938";
        public const string I18NString16883 = "I18NString16883";
        public const string I18NString28000 = "I18NString28000";
        public const string I18NString29304 = "I18NString29304";
        public const string I18NString722 = "I18NString722";
    }
}
