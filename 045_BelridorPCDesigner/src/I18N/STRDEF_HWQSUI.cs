/*
 * String table STRDEF_HWQSUI: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N.StringManagerDefs
{
    public static class STRDEF_HWQSUI
    {
        public const string HWQSUI_DeleteFailed = "HWQSUI_DeleteFailed";
    }
}
