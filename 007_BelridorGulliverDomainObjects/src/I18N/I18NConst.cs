/*
 * String table I18NConst: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class I18NConst
    {
        public const string DISPLAYNAME_POWER_SUPPLY_LINK_ASSOCIATION = "DISPLAYNAME_POWER_SUPPLY_LINK_ASSOCIATION";
        public const string NULL_LINK = "NULL_LINK";
        public const string OperationNotSupported = "OperationNotSupported";
    }
}
