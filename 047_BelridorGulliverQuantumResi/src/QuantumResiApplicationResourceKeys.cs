/*
 * String table QuantumResiApplicationResourceKeys: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 007's VisualId): the application resource keys, each member a string key equal to its own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class QuantumResiApplicationResourceKeys
    {
        public const string CSAllSensorChangeWarning = "CSAllSensorChangeWarning";
        public const string CSSameSensorChangeWarning = "CSSameSensorChangeWarning";
        public const string ConfirmChangingControlStationGlassAppearance = "ConfirmChangingControlStationGlassAppearance";
    }
}
