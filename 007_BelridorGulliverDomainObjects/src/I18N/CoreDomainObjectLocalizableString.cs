/*
 * String table CoreDomainObjectLocalizableString: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class CoreDomainObjectLocalizableString
    {
        public const string Area = "Area";
        public const string AreaRequired = "AreaRequired";
        public const string Name = "Name";
        public const string NullOrEmpty = "NullOrEmpty";
    }
}
