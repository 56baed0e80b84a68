/*
 * String table I18NStringKeysUtility.StringKeys: the generated table is absent from the first commit, so it is
 * written here in its plainest working form: each member is a string key equal to its own name. Only the members
 * that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class I18NStringKeysUtility
    {
        public static class StringKeys
        {
            public const string ArgumentNull = "ArgumentNull";
        }
    }
}
