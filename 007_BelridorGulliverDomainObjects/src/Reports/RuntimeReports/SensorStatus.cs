/*
 * Sensor connection states for runtime reports, numbered implicitly 0 to 3, with Unknown as the
 * default. Each attribute names a localized string id.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    public enum SensorStatus
    {
        [I18NInformation(String_ID.IDS_UNKNOWN)]
        Unknown,
        [I18NInformation(String_ID.IDS_NOT_CONNECTED)]
        NotConnected,
        [I18NInformation(String_ID.IDS_NOT_IN_DATABSE)]
        NotInDatabase,
        [I18NInformation(String_ID.IDS_CONNECTED)]
        Connected,
        // members named by 007, written here; numbers not in the first commit
        NotConfigured
    }
}
