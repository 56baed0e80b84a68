/*
 * Byte codes for how a device is responding, including states for a child not responding, a
 * missing database entry, updating and firmware upgrade. Zero is Unknown.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum DeviceResponseStateEnum : byte
    {
        Unknown = 0x00,

        Responding = 0x01,

        NotResponding = 0x02,

        OneOrMoreChildsNotResponding = 0x03,

        NotInDatabase = 0x04,

        Updating = 0x05,

        NotActivated = 0x06,

        FirmwareUpgrade = 0x07,

        DeviceTypeMismatch = 0x08,

        FirmwareUpgradeWithMultipleErrors = 0x09,
        // members named by 007, written here; numbers not in the first commit
        Present = 0xA,
        NotPresent = 0xB,
        Good = 0xC,
        Partial = 0xD,
        NoResponseReceived = 0xE,
        ResponseReceived = 0xF,
        NoResponse = 0x10,
        Failure = 0x11,
        DeviceNotResponding = 0x12,
        ResponseTimedOut = 0x13,
        NotMatching = 0x14,
        PartialResponse = 0x15,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Active = 0x16,
        BadRocError = 0x17,
        CommunicationRestored = 0x18,
        CompletedResponseState = 0x19,
        DbNotInSync = 0x1A,
        DeviceDisConnected = 0x1B,
        DevicesMissing = 0x1D,
        FirmwareToolAccess = 0x1E,
        Mismatch = 0x1F,
        MissingFromOrOffNetwork = 0x20,
        NOT_RESPONDED = 0x21,
        None = 0x22,
        NotApplicable = 0x23,
        NotConnected = 0x24,
        NotConnectedWithoutBallasts = 0x25,
        NotInDatabaseWhenNoBallast = 0x26,
        NotInDatabaseWithoutBallasts = 0x27,
        Ok = 0x28,
        Orphan = 0x29,
        PartialCompletedResponseState = 0x2A,
        PartialFirmwareToolAccess = 0x2B,
        ProcessorBusy = 0x2C,
        ProcessorNotInDatabase = 0x2D,
        QLVH_PROVISIONED = 0x2E,
        QS_PROVISIONED = 0x2F,
        RESPONDED = 0x30,
        Received = 0x31,
        Responded = 0x32,
        Response = 0x33,
        UnassignedDeviceExist = 0x34,
        Undefined = 0x35,
        // members named by 047, written here; numbers not in the first commit
        CommunicationFailed = 55,
        CommunicationInProgress = 56,
        CompletedWithNoTargetResponding = 58,
        Default = 61,
        DeviceDidNotRespond = 62,
        DeviceOffline = 63,
        DeviceOnline = 64,
        DeviceUnknown = 65,
        DevicesInDatabaseAnalysis = 68,
        DevicesNotInDatabase = 69,
        Error = 70,
        Errors = 71,
        Fail = 72,
        Failed = 73,
        FirmwareNotSupported = 74,
        Healthy = 75,
        Incompatible = 76,
        Initial = 77,
        InstallationRunning = 78,
        Invalid = 79,
        NoFault = 80,
        NoSiblingsAvailable = 81,
        NotKnown = 82,
        NotRespondingToLeap = 83,
        OtherError = 84,
        PartialSuccess = 85,
        PingCompleted = 86,
        ProcessorTypeMisMatch = 89,
        RespondingToLeap = 91,
        ResponseError = 92,
        ResponseReceivedAwaitingResponse = 93,
        ResponseReceivedProcessorAvailableAndDeviceNotAvailable = 95,
        ResponseSuccess = 96,
        Responsive = 97,
        SomeOrAllProcessorCommunicationModeOffline = 98,
        Succeeded = 101,
        Success = 102,
        SystemBusy = 103,
        SystemDBTooOldForThisVersion = 104,
        SystemInDifferentMode = 105,
        SystemOnDifferentVersion = 106,
        Unhealthy = 108,
        Unreachable = 109,
        Visible = 110
    }
}
