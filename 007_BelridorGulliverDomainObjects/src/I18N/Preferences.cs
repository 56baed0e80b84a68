/*
 * String table Preferences.Domain.Error.ErrorCodes: the generated table is absent from the first commit, so it is
 * written here in its plainest working form (as 029 wrote its tables): each member is a string key equal to its own
 * name. Only the members that the callers name are listed. The callers name it I18N.Preferences.Domain.Error, so
 * Preferences.Domain.Error is a namespace under I18N, not a class that files importing I18N would see.
 */
namespace Belridor.Gulliver.Infrastructure.I18N.Preferences.Domain.Error
{
    public static class ErrorCodes
    {
        public const string INVALID_PREFERENCE_VALUE = "INVALID_PREFERENCE_VALUE";
        public const string INVALID_REQUEST = "INVALID_REQUEST";
        public const string SAVE_ALL_PREFERENCES_NOT_SUPPORTED = "SAVE_ALL_PREFERENCES_NOT_SUPPORTED";
        public const string UNKNOWN_PREFERENCE_TYPE = "UNKNOWN_PREFERENCE_TYPE";
        public const string VISITOR_ERROR = "VISITOR_ERROR";
    }
}
