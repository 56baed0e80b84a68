/*
 * String table CoreStringKeys: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class CoreStringKeys
    {
        public const string ERRORPARAMETERVALUEMISSING_WITH_ONE_PLACEHOLD = "ERRORPARAMETERVALUEMISSING_WITH_ONE_PLACEHOLD";
    }
}
