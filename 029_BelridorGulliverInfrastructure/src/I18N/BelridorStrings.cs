/*
 * String table BelridorStrings: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is the string key of its own name. Only the members that the
 * callers name are listed; they are I18NStringKey values, so the exceptions that take them translate them.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class BelridorStrings
    {
        // named by 033 (TimeClockEventModelView)
        public static readonly I18NStringKey BACNetIDInUse = "BACNetIDInUse";
        public static readonly I18NStringKey BACNetIDRange = "BACNetIDRange";
        public static readonly I18NStringKey DiskFullFirmwareDownload = "DiskFullFirmwareDownload";
        public static readonly I18NStringKey InvalidFirmwareFile = "InvalidFirmwareFile";
        public static readonly I18NStringKey STR_GULLIVER_PRODUCT_PROPERTY_PHYSICAL_HIGH_END_DEFAULT_VALUE_ERROR_MSG = "STR_GULLIVER_PRODUCT_PROPERTY_PHYSICAL_HIGH_END_DEFAULT_VALUE_ERROR_MSG";
        public static readonly I18NStringKey STR_ID_GRAFIK_T_CANNOT_BE_WITHOUT_ZONE = "STR_ID_GRAFIK_T_CANNOT_BE_WITHOUT_ZONE";
        public static readonly I18NStringKey STR_ID_GRAFIK_T_CANNOT_BE_WITHOUT_ZONE_ERROR = "STR_ID_GRAFIK_T_CANNOT_BE_WITHOUT_ZONE_ERROR";
        public static readonly I18NStringKey UnableAccessFirmwareUpdateServer = "UnableAccessFirmwareUpdateServer";
        public static readonly I18NStringKey UnableAccessInternet = "UnableAccessInternet";
        public static readonly I18NStringKey UnableToAccessInternetEthernet = "UnableToAccessInternetEthernet";
        public static readonly I18NStringKey UnableToAccessInternetTimeout = "UnableToAccessInternetTimeout";
        public static readonly I18NStringKey UnableToDownloadFirmwareFile = "UnableToDownloadFirmwareFile";
        public static readonly I18NStringKey UnableToDownloadFirmwareFileServerIssue = "UnableToDownloadFirmwareFileServerIssue";
        public static readonly I18NStringKey UnauthorizedAccessFirmwareDirectory = "UnauthorizedAccessFirmwareDirectory";
    }
}
