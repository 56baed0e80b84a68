/*
 * Lists the steps an addressing session can be in: entering and leaving addressing mode, identify,
 * assign and unassign commands, ballast property queries, and activation requests. The values are
 * implicit ints counting up from Idle = 0. Inserting a member anywhere except the end renumbers
 * every later member and changes any value already stored or sent.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public enum CurrentAddressingCommandMode
    {
        Idle = 0,

        EnteringAddressingMode,

        FinalizingAddressingMode,

        ExitingAddressingMode,

        QueryingCurrentAddressStatus,

        InitializingAddressing,

        ReadyToBeginAddressing,

        AssigningNewAddressToComponent,

        /// <summary>
        /// This step is kept separate from UnassigningAddressOfComponent so that an unassign done
        /// ahead of a new assignment can be told apart from a plain unassign.
        /// </summary>
        UnassigningAddressOfComponentInOrderToAssignNewAddress,

        UnassigningAddressOfComponent,

        QueryingCurrentQSDevicesOnLinkMode,

        QueryingCurrentRFDevicesOnLinkMode,

        SendingIdentifyCommandMode,

        SendingStopIdentifyCommandMode,

        SendingQSAssignCommandMode,

        SendingQSUnAssignCommandMode,

        SendingQSUnAssignCommandInOrderToAssignNewSerialNumber,

        ReadyToIdentifyQSDevicesFromSpaceMode,

        ReadyToIdentifyRFDevicesFromSpaceMode,

        ReadyToIdentifyH48DevicesFromSpaceMode,

        SetRFChannelNumber,

        SendingQSIdentifyCommandMode,

        ReadyToIdentifyH48DevicesWithWiggleMode,

        RequestingQ96DeviceInfoMode,

        QueryingBallastProperty,

        SetBallastProperty,

        ResolveDuplicateAddress,

        RefreshingActivation,

        RequestingActivatedDevicesInfo,

        RequestingDeactivateDeviceCommand,
        // members named by 007, written here; numbers not in the first commit
        Unknown = 30,
        DeviceOrLinkPresentStatusRequest = 31,
        FinalizeUnAssignComponentNumber = 32,
        FinalizeAssignComponentNumber = 33,
        StartAddressingMode = 34,
        FinalizeAddressingMode = 36,
        ResolveDuplicateAddresses = 37,
        InitializeAddress = 38,
        CheckAddressStatus = 39,
        StartingNewAddressInTheSeries = 40,
        QueryDevicePropertyCommand = 41,
        SetDevicePropertyCommand = 42,
        // members named by 047, written here; numbers not in the first commit
        ActivateLinkSending = 43,
        ActivateSensors = 44,
        COMMAND_TIMEOUT = 45,
        ChangeComponentNumberOfDeviceCommand = 47,
        DeviceAssignCommand = 49,
        DeviceDeactivateCommand = 50,
        DeviceIdentify = 51,
        DevicePresentCommandSentForCWDetection = 52,
        DevicePresentCommandSentForH48Detection = 53,
        DevicePresentCommandSentForRFDetection = 54,
        DeviceUnAssignCommand = 55,
        EnterAddressingMode = 56,
        EnterAddressingModeCommand = 57,
        EnteredAddressingModeNextPrevious = 59,
        EnteredAddressingModeOnOblaniaNode = 61,
        FetchBallastStatus = 68,
        FinalizeAddressingModeCommand = 69,
        INCOMING_COMMANDS = 70,
        IdentifyingDevice = 72,
        IdentifyingPottedDevice = 73,
        InitializeAddressingModeCommand = 74,
        None = 76,
        NotInAddressingMode = 77,
        PairAllQSDeviceCommand = 78,
        PrepareForLinkActivation = 80,
        QEDShadeWiggleNext = 81,
        QEDShadeWigglePrevious = 82,
        QsPartiallyIdentified = 85,
        RanDeviceAddressingQSDeviceCommand = 87,
        ReadyToIdentifyRFSensorsFromSpace = 88,
        SetRFChannel = 91,
        StartDeviceIdentification = 93,
        StopDeviceIdentification = 94,
        UnassignComponentNumberOfDevice = 95,
        UnassignNTDeviceQSCommand = 96,
        // members named by 047, written here; numbers not in the first commit
        DefaultNoIdentificationOrIdentifyShadesMode = 97,
        SendingShadeIdentifyCommand_Mode = 98,
        StopIdentifyingShade_Mode = 99,
    }
}
