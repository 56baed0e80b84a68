/*
 * String table InfoObjectsResourceKey: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class InfoObjectsResourceKey
    {
        public const string METHOD_INVALIDINPUTPARAMETER = "METHOD_INVALIDINPUTPARAMETER";
        public const string METHOD_INVALIDOBJECTTYPE = "METHOD_INVALIDOBJECTTYPE";
        public const string NOTIMPLEMENTED_FORCLASS = "NOTIMPLEMENTED_FORCLASS";
    }
}
