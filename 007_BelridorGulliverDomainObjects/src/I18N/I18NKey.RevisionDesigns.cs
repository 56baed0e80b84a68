/*
 * Written for the build: the key path that DeviceFirmwareInfoMap names under I18NKey.Strings (its firmware header and
 * binary errors), declared nowhere in the first commit; each key equal to its own name, as the rest of the table.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    public static partial class I18NKey
    {
        public static partial class Strings
        {
            public static class Belridor
            {
                public static class Gulliver
                {
                    public static class Messaging
                    {
                        public static class DomainObjects
                        {
                            public static class RuntimeDomainObject
                            {
                                public static class RevisionDesigns
                                {
                                    public const string BadEntryInFirmwareHeaderFile = "BadEntryInFirmwareHeaderFile";
                                    public const string DeviceInfoCannotBeNull = "DeviceInfoCannotBeNull";
                                    public const string FileNodeNotFoundInXML = "FileNodeNotFoundInXML";
                                    public const string FirmwareBinaryFileNotFound = "FirmwareBinaryFileNotFound";
                                    public const string FirmwareHeaderFileNotFound = "FirmwareHeaderFileNotFound";
                                    public const string ParsingFirmwareHeaderFile = "ParsingFirmwareHeaderFile";
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
