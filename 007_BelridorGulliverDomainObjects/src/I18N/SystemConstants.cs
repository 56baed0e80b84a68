/*
 * String table SystemConstants: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class SystemConstants
    {
        public const string EU_INVALID_OPERATION_ERROR = "EU_INVALID_OPERATION_ERROR";
        public const string EU_INVALID_PREFERENCE_KEY = "EU_INVALID_PREFERENCE_KEY";
        public const string EU_MANDATORY_FIELDS_MISSING = "EU_MANDATORY_FIELDS_MISSING";
        public const string EU_OPERATION_NOT_ALLOWED = "EU_OPERATION_NOT_ALLOWED";
        public const string EU_PREFERENCE_INVALID_TYPE = "EU_PREFERENCE_INVALID_TYPE";
    }
}
