/*
 * String table I18NStringNames: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class I18NStringNames
    {
        public const string StrIncompatibleLocalLockFoundErrorMessage = "StrIncompatibleLocalLockFoundErrorMessage";
        public const string StrIncompatibleLockOrUnlockFoundErrorMessage = "StrIncompatibleLockOrUnlockFoundErrorMessage";
        public const string StrUnaffectedLockUnlockFoundErrorMessage = "StrUnaffectedLockUnlockFoundErrorMessage";
        public const string StrZoneWithGCMProgrammingCantBeAssociatedErrorMessage = "StrZoneWithGCMProgrammingCantBeAssociatedErrorMessage";
    }
}
