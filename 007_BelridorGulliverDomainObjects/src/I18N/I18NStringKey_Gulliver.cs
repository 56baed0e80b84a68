/*
 * String table I18NStringKey_Gulliver: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class I18NStringKey_Gulliver
    {
        public const string IsNull = "IsNull";
        // named by 047's standalone QS fixture schedule (as I18NStringKeyGulliver)
        public const string SureToDeleteLoadType = "SureToDeleteLoadType";
    }
}
