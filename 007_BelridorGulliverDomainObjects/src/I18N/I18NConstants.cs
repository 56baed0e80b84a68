/*
 * String table I18NConstants: the generated table is absent from the first commit, so it is written here in its
 * plainest working form (as 029 wrote its tables): a caller casts or assigns its members to int ids, so they are int
 * constants numbered from 1 (a number converts to an I18NStringKey implicitly). Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class I18NConstants
    {
        public const int CANNOT_ASSIGN_ELI_ON_VIVE_AND_ESN_SAME_TIME = 1;
        public const int EthernetLinkSupportsMaximum64Device = 2;
        public const int GPDNotSupported = 3;
        public const int GPDNotSupportedOnDelete = 4;
        public const int IntegrationDeviceConnectionTypeNotSupported = 5;
        public const int IPAddressNotValid = 6;
        public const int MaestroAndZoneVoltageOrBalanceMismatch = 7;
        public const int MessageErrorBalanceIssue = 8;
        public const int NotUniqueIPAddressAndPortNumber = 9;
        public const int NullArgument = 10;
        public const int TamperedIntegrationBackslashInLoginName = 11;
        public const int TamperedIntegrationNameOrPasswordLengthExceed = 12;
        public const int VALIDATION_ERROR_NAME = 13;
        public const int ZONE_SPANNING_MULTIPLE_SYSTEMS = 14;
        // named by 033 (EnclosureModelView), which hands it to the dialog as its message: a string key equal to its name,
        // as the string tables write them
        public const string SharedProcessorSwitchProcessorMessage = "SharedProcessorSwitchProcessorMessage";
        // named by 047, written here (keys equal to their names, as the string tables write them)
        public const string CancelButton = "CancelButton";
        public const string DialogHeader_Information = "DialogHeader_Information";
    }
}
