/*
 * String table StringResourcesStrings: the generated table is absent from the first commit, so it is written here
 * in its plainest working form (as 029 wrote its tables): the callers cast its members to ushort ids, so it is an
 * enum numbered from 1. Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public enum StringResourcesStrings
    {
        None = 1,
        AfterHours = 2,
        Sensor = 3,
    }
}
