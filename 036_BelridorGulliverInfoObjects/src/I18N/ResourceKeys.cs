/*
 * String table ResourceKeys: (namespace I18N.ResourceManagement, which its caller names) the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N.ResourceManagement
{
    public static class ResourceKeys
    {
        public const string InfoObject_CommanTypeRegisterredMultipleTimes = "InfoObject_CommanTypeRegisterredMultipleTimes";
    }
}
