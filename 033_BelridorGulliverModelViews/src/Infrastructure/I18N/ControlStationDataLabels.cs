/*
 * String table ControlStationDataLabels: the generated table is absent from the first commit, so it is written here in
 * its plainest working form (as 029 and 007 wrote theirs): each member is a string key equal to its own name. Only the
 * members that the callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class ControlStationDataLabels
    {
        public const string RemoteMaestroZoneOutputHeader = "RemoteMaestroZoneOutputHeader";
    }
}
