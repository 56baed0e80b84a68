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
        EndAddressingMode = 35,
        FinalizeAddressingMode = 36,
        ResolveDuplicateAddresses = 37,
        InitializeAddress = 38,
        CheckAddressStatus = 39,
        StartingNewAddressInTheSeries = 40,
        QueryDevicePropertyCommand = 41,
        SetDevicePropertyCommand = 42
    }
}
