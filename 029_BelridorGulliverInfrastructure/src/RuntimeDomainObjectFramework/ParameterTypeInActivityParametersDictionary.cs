/*
 * Keys for the parameters attached to an activity record. They cover who and what changed, levels
 * and timings, device and transfer results, alert times, and the names shown in GUI notifications.
 * Numbering starts at 1, so 0 belongs to no member, yet it is still the default of an unset key.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum ParameterTypeInActivityParametersDictionary
    {
        /// <summary>
        /// User is 1. Since no member is 0, the default value of this enum matches none of the
        /// keys.
        /// </summary>
        User = 1,
        Value = 2,
        Application = 3,
        ComponentNumber = 4,
        UpdateType = 5,
        UploadStatus = 6,
        AssignableObjectName = 7,
        Fade = 8,
        Delay = 9,
        Level = 10,
        BelridorFileName = 11,
        FloorplanBuilderFileName = 12,
        DeviceFirmwareUpdateErrorType = 13,
        ErrorDeviceBitMap = 14,
        SuccessDeviceBitMap = 15,
        /// <summary>
        /// Used to determine the type of BACnet event. Assigned values from the BACnetEventType class
        /// </summary>
        BACnetEventType = 16,
        /// <summary>
        /// Used to indicate the property number modified within a polled or runtime object class
        /// </summary>
        RuntimePropertyNumber = 17,
        /// <summary>
        /// Used to indicate the property number modified within a configuration object class
        /// </summary>
        ConfigurationPropertyNumber = 18,
        SerialNumber = 19,
        DaliEmergencyTestType = 20,
        DaliEmergencyGroupIds = 21,
        DaliEmergencyTestResult = 22,
        InfraRedAddress = 23,
        InfraRedCommand = 24,
        InfraRedAction = 25,
        /// <summary>
        /// Members without an explicit value continue from the one before. LoadShedStatus is 26,
        /// TransferStatus 27, SucceededDeviceCount 28 and FailedDeviceCount 29, which meets the
        /// explicit UserAffected = 30 that follows.
        /// </summary>
        LoadShedStatus,
        TransferStatus,
        SucceededDeviceCount,
        /// <summary>
        /// A member added here would also take 30 and share that value with UserAffected. C#
        /// accepts duplicate enum values without complaint.
        /// </summary>
        FailedDeviceCount,
        /// <summary>
        /// Whether an operation affected the user, used in PlaceObjectChangedEvent.		
        /// </summary>
        UserAffected = 30,
        OldValue = 31,
        ApplicationChanged = 32,
        BelridorParent = 33,
        /// <summary>
        /// After IPAddress = 34 the members are implicit again: ObjectTypes is 35, and the sequence
        /// runs on to AreaName at 53.
        /// </summary>
        IPAddress = 34,
        /// <summary>
        /// this is used by down counting monitor value calculator. this will track the objects being incremented or decremented
        /// </summary>
        ObjectTypes,
        ErrorType,
        RuntimeClientStatusValue,
        SensorType,
        CurrentLightLevel,
        ExpectedLightLevel,
        MachineName,
        /// <summary>
        /// MinimumFreeSpace is 42, so AlertActivatedTime is 43 and AlertClearedTime is 44.
        /// </summary>
        MinimumFreeSpace,
        /// <summary>
        /// AlertActivatedTimeStamp
        /// </summary>
        AlertActivatedTime,
        /// <summary>
        /// AlertClearedTimeStamp
        /// </summary>
        AlertClearedTime,
        /// <summary>
        /// The role/group of the user in the smart buliding
        /// </summary>
        UserRole,

        /// <summary>
        /// Zone name in GUI notification
        /// </summary>
        ZoneName,

        /// <summary>
        /// Scene name in GUI notification
        /// </summary>
        SceneName,

        /// <summary>
        /// Event name in GUI notification
        /// </summary>
        EventName,

        /// <summary>
        /// The name of a space type
        /// </summary>
        SpaceTypeName,

        /// <summary>
        /// Time clock name in GUI notification
        /// </summary>
        TimeClockName,

        /// <summary>
        /// direction of the (single) raise/lower command
        /// </summary>
        CommandDirection,

        /// <summary>
        /// region name in GUI notification
        /// </summary>
        RegionName,

        /// <summary>
        /// area name in GUI notification
        /// </summary>
        AreaName,
        Description,
        // members named by 007, written here; numbers not in the first commit
        FirmwareUpdateFailedBitMap = 55,
        UpdateDeviceFirmwareErrorType = 56,
        FirmwareUpdateSucceededBitMap = 57,
        FirmwareUpgradeStatus = 58,
        RunningVersion = 59,
        DirtyObjectTypes = 60,
        SoftwareApplicationId = 61,
        UserName = 62,
        StreamName = 63,
        FileName = 64,
        ApplicationId = 65,
        MACAddress = 66,
        ComponentTransferType = 67,
        TransferProgressStatus = 68,
        ComponentType = 69
    }
}
