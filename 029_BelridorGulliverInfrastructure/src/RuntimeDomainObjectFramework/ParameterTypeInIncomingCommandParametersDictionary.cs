/*
 * Keys for the Parameters dictionary of an incoming processor command. Each key's doc comment
 * names the type of value kept under it, such as Byte, UInt16, UInt64 or a byte array. Code that
 * writes an entry has to store that type, and code that reads one has to treat the value as that
 * type. Values run from 0 to 67 with no gaps, and all are explicit except one.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// These are the different types of parameters that are stored in the Parameters dictionary in a ProcesorIncomingCommand.
    /// </summary>
    public enum ParameterTypeInIncomingCommandParametersDictionary
    {
        /// <summary>
        /// Unknown is 0, the default of an unset key, and it has no documented value type.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Uint16
        /// </summary>
        BitmapSize = 1,

        /// <summary>
        /// Byte
        /// </summary>
        BootRevisionBuild = 2,

        /// <summary>
        /// Byte
        /// </summary>
        BootRevisionMajor = 3,

        /// <summary>
        /// Byte
        /// </summary>
        BootRevisionMinor = 4,

        /// <summary>
        /// Byte[]
        /// </summary>
        Command = 5,

        /// <summary>
        /// BitmapLongAddress
        /// </summary>
        ComponentsAddressed = 6,

        /// <summary>
        /// Byte
        /// </summary>
        ComponentNumber = 7,

        /// <summary>
        /// Byte
        /// </summary>
        ComponentsPresent = 8,

        /// <summary>
        /// Byte[] or string
        /// </summary>
        Data = 9,

        /// <summary>
        /// Uint16
        /// </summary>
        DataLength = 10,

        /// <summary>
        /// Uint16
        /// </summary>
        DataType = 11,

        /// <summary>
        /// DeviceDefinition[]
        /// </summary>
        DeviceDefintions = 12,

        /// <summary>
        /// String
        /// </summary>
        Description = 13,

        /// <summary>
        /// Byte
        /// </summary>
        LinkNumber = 14,

        /// <summary>
        /// Byte
        /// </summary>
        NumberOfDevicesInPacket = 15,

        /// <summary>
        /// Byte
        /// </summary>
        OperatingMode = 16,

        /// <summary>
        /// Byte
        /// </summary>
        OSRevisionBuild = 17,

        /// <summary>
        /// Byte
        /// </summary>
        OSRevisionMajor = 18,

        /// <summary>
        /// Byte
        /// </summary>
        OSRevisionMinor = 19,

        /// <summary>
        /// Uint16
        /// </summary>
        PacketNumber = 20,

        /// <summary>
        /// UInt64
        /// </summary>
        SerialNumberOfDevice = 21,
        
        /// <summary>
        /// Byte
        /// </summary>
        Status = 22,
        
        /// <summary>
        /// UInt16
        /// </summary>
        TotalNumberOfDevices = 23,
        
        /// <summary>
        /// UInt16
        /// </summary>
        TotalNumberOfPackets = 24,
		
        /// <summary>
		/// UInt16
		/// </summary>
		ProcessorNumber = 25,
		
        /// <summary>
        /// DeviceFirmwareInformation
        /// </summary>
        DeviceFirmwareInfo = 26,

        /// <summary>
        /// used for sensors... what specifically are we collecting... dimming level, occupancy level, etc
        /// </summary>
        Sensor	= 27,		//remote zone commands
        /// <summary>
        /// used for source information.... such as address.... 
        /// </summary>
        Parameter1	= 28,		//remote zone commands
        /// <summary>
        /// Parameter2 to Parameter4 continue at 29 to 31 after Parameter1. Unlike the earlier keys,
        /// they have no documented value type.
        /// </summary>
        Parameter2	= 29,		//remote zone commands
        Parameter3	= 30,		//remote zone commands
        Parameter4	= 31,		//remote zone commands
        ObjectId	= 32,		//used in add, modify, delete, exists configuration commands
        ObjectType  = 33,       //used in add, modify, delete, exists configuration commands
        /// <summary>
        /// ConfigurationPropertyNumber is 34 here, while the activity parameter key with the same
        /// name is 18. The two enums are separate, and their numbers must not be mixed.
        /// </summary>
        ConfigurationPropertyNumber = 34,   //used ATRM commands to identify property number being configured
        ConfigurationData       = 35,   //used for ATRM commands... this is the property's data
        NumberOfConfigurationPropertiesSent = 36, //used for ATRM commands... indicates the number of properties that were sent in the event where a single object may have multiple ATRMs
        DataFileName = 37,
        DataFileSize = 38,
        BlockNumber = 39,
        InterfaceNumber = 40,
        NumDevicesOnLink = 41,      //resy command used to determine the number of devices on a given ipl or mpl
        ErrorResponseType = 42,     //added for fw upgrades that we want to reboot
        LongAddress = 43,
        ShortAddress = 44,
        FirmwareUpgradeErrorType = 45, //PR214
        UserName = 46,
        Password = 47,
        Uri = 48,
        /// <summary>
        /// TransferErrorResponseType has no explicit value and takes 49, one after Uri. The
        /// explicit IPLMajorVersion = 50 then continues the sequence, so another implicit member
        /// inserted here would also be 50.
        /// </summary>
        TransferErrorResponseType,
        /// <summary>
        /// The IPL version is kept as two separate keys, 50 for the major part and 51 for the minor
        /// part.
        /// </summary>
        IPLMajorVersion = 50,
		IPLMinorVersion = 51,
        SchemaVersion = 52,
        /// <summary>
        /// From this point each transfer outcome comes as a count key followed by a device-list
        /// key: Completed 54/55, Failed 56/57, Pending 58/59, Disconnected 60/61 and Unaddressed
        /// 62/63.
        /// </summary>
        LinkTransferStatus = 53,
        CompletedTransferDeviceCount = 54,
        CompletedTransferDevices = 55,
        FailedTransferDeviceCount = 56,
        FailedTransferDevices = 57,
        PendingTransferDeviceCount = 58,
        PendingTransferDevices = 59,
        DisconnectedTransferDeviceCount = 60,
        DisconnectedTransferDevices = 61,
        UnaddressedTransferDeviceCount = 62,
        UnaddressedTransferDevices = 63,
        ModifiedObjectCount = 64,
        Guid = 65,
        SyncDatabaseUri = 66,
        /// <summary>
        /// DevicesNotInDatabase is the highest key at 67, so the next key added takes 68.
        /// </summary>
        DevicesNotInDatabase = 67,
        // members named by 007, written here; numbers not in the first commit
        AFFECTED_SIZE = 68,
        BLOCK = 69,
        SerialNumber = 70,
        IsDeveloperReport = 71,
        ActionCommandCode = 73,
        Address = 74,
        ErrorCode = 76,
        ProcessorAddress = 79,
        DevicesType = 80,
        DevicesSize = 81,
        CurrentPacket = 82,
        TotalPacket = 83,
        DevicesInDataBaseInfo = 84,
        EngravingCurrentItem = 88,
        // members named by 047, written here; numbers not in the first commit
        ProcessorID = 89,
        IdentifyCommandData = 90,
        ComponentNumberOrProcessorAddress = 91,
        // members named by 047, written here; numbers not in the first commit
        ActionTypeInDeviceOrLinkCommand = 92,
        AssignedDeviceNumber = 93,
        COMPLETE_DESCRIPTION_FLAGS = 94,
        COMPLETE_DESCRIPTION_PEGASUS_SUBNET_ADDRESS = 95,
        COMPLETE_DESCRIPTION_SYSTEM_RF_CHANNEL = 96,
        CmdResponse = 97,
        CommandStatus = 99,
        DEVICE_SERIAL_NUMBER = 100,
        DescriptionCustomization = 101,
        DeviceClassInAddressingOrReceivedKeypad = 102,
        DeviceDefinitionsDictionary = 103,
        DeviceInformation = 105,
        DeviceOrLinkCommandResult = 106,
        DeviceOrLinkCommandStatus = 107,
        DevicePresentOnLinkQueryResponseCustomization = 108,
        DeviceSerialNumber = 109,
        DevicesPresentList = 110,
        ErrorMessage = 111,
        ErrorMessageText = 112,
        ErrorString = 113,
        FailedCommandParameter = 114,
        HeardSerialNumber = 115,
        LinkType = 116,
        OriginalCommandSequenceNumber = 117,
        OutputNumberId = 118,
        QSDDeviceRespondingForPing = 119,
        ResponseForInterfaceCommandErrorResponseType = 120,
        ResponseForInterfaceCommandInterfaceNumber = 121,
        ResponseMessage = 122,
        STATUS_CODE = 123,
        SYSTEM_NAME = 124,
        StatusCustomization = 125,
        StatusOfCommand = 126,
        StatusOfCommandApplication = 127,
        StatusParameter = 128,
        SubnetIdOfSystem = 129,
        SubnetMask = 130,
        SystemRFChannel = 131,
        TotalPackets = 132,
        UserDefinedResponseText = 133,
        ZoneNumberOfResponseRequestedDevice = 134
    }
}
