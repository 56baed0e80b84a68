/*
 * String table IDMap: absent from the first commit (Project names three of its keys), so it is written here in its
 * plainest working form, as ResourceConstants: each member is a string key equal to its own name.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class IDMap
    {
        public const string IDS_ALERT_OPERATION_ALERTSETTINGSCHILD = "IDS_ALERT_OPERATION_ALERTSETTINGSCHILD";
        public const string IDS_SENSOR_OPERATION_SENSORSETTINGSCHILD = "IDS_SENSOR_OPERATION_SENSORSETTINGSCHILD";
        public const string IDS_UNKNOWN_INTEGRATIONID_TEMPLATE = "IDS_UNKNOWN_INTEGRATIONID_TEMPLATE";
    }
}
