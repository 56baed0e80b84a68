/*
 * Constants and enums used by the activation messages and by their processing.
 */
namespace Belridor.Gulliver.BLEActivation
{
    public enum BleapBusinessRunErrorCode
    {
        None = 0,
        Misc = 1,
        ProductMismatch = 2,
        ProjectMismatch = 3,
        // members named by 047, written here; numbers not in the first commit
        WrongHostIdOrSubnetID = 4,
        WrongRoomID = 5
    }

    public static class CommuniqueTypes
    {
        public const string UpdateRequest = "UpdateRequest";
        public const string ReadRequest = "ReadRequest";
        public const string ReadResponse = "ReadResponse";
    }

    /// <summary>
    /// Member names are compared with header strings through ToString and Enum.Parse, so renaming
    /// one changes which files are accepted.
    /// </summary>
    public enum MessageBodyType
    {
        OnePingResponse,
        OneProjectDefinition,
        MultipleAreaSummaryDefinition,
        MultipleZoneDefinition,
        MultipleDeviceDefinition,
        MultipleLinkNodeDefinition,
        MultipleLinkDefinition
    }

    public enum CredentialType
    {
        None = 0,
        Joiner = 1
    }
}
