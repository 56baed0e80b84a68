/*
 * Device states for runtime reports, numbered implicitly 0 to 4, with Unknown as the default. Each
 * member's I18NInformation attribute names its localized string id.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    public enum DeviceStatus
    {
        [I18NInformation(String_ID.IDS_UNKNOWN)]
        Unknown,
        [I18NInformation(String_ID.IDS_NOT_RESPONDING)]
        NotResponding,
        [I18NInformation(String_ID.IDS_NOT_IN_DATABSE)]
        NotInDatabase,
        [I18NInformation(String_ID.IDS_GOOD)]
        Good,
        [I18NInformation(String_ID.IDS_PROBLEM)]
        Problem
    }
}
