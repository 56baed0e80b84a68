/*
 * String table gApp_commonIDs: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class gApp_commonIDs
    {
        public const string txt_Unknown = "txt_Unknown";
    }
}
