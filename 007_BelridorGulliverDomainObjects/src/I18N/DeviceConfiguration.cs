/*
 * String table DeviceConfiguration (with its nested Devicetype): the generated table is absent from the first commit,
 * so it is written here in its plainest working form (as 029 wrote its tables): each member is a string key equal to
 * its own name. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class DeviceConfiguration
    {
        public static class Devicetype
        {
            public const string WallMountWDimmers_Wavelinx = "WallMountWDimmers_Wavelinx";
        }
    }
}
