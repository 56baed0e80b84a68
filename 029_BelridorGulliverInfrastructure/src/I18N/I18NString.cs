/*
 * String table I18NString: the generated table is absent from the first commit, so it is written here in its
 * plainest working form. Each member's name ends with its numeric string id, and its value is that id
 * (read as the key migrated.<id>). Only the members that the part names are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static class I18NString
    {
        public const string CloudContainerChild = "CloudContainerChild";
        public const int Complete_3454 = 3454;
        public const int DatabaseLinkingFailed_32912 = 32912;
        public const int DatabaseObjectCreationFailed_32921 = 32921;
        public const int DefendingAddressingMode_11835 = 11835;
        public const int DefendingSubnet_11836 = 11836;
        public const int FilePublishedSuccessfully_18717 = 18717;
        public const int InitiatingRandomConnectionDelay_11834 = 11834;
        public const string InvalidDBResult = "InvalidDBResult";
        public const int InvalidFileFormat_18907 = 18907;
        public const int NotCompatible_32915 = 32915;
        public const int PDFException_33257 = 33257;
        public const int ProcessorInNDPDeviceDiscoveryMode_20146 = 20146;
        public const int ProjectAndRuntimeVersionMismatch_18718 = 18718;
        public const int ProjectPublishFailed_18719 = 18719;
        public const int PublishNotPossibleExitAllApplications_18721 = 18721;
        public const int UnknownResponse_18720 = 18720;
        public const int Unknown_494 = 494;
    }
}
