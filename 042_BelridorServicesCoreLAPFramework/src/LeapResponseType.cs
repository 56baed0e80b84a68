/*
 * Tags which kind of LEAP response a parsed message holds, from command, status and subscription
 * replies through to ExceptionResponse.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public enum LeapResponseType
    {
        /// <summary>
        /// Zero default, so an untagged response reads as Unknown.
        /// </summary>
        Unknown,
        OperationStatusCommandResponse,
        DatabaseCommandResponse,
        BeginTransferSessionResponse,
        SubscribeLinkStatusCommandResponse,
        StartIdentifyCommandResponse,
        InstallFirmwareCommandResponse,
        BeginFirmwareUpdateSessionCommandResponse,
        SupportFileCommandResponse,
        RemoteSupportFileCommandResponse,
        /// <summary>
        /// DeviceStatus and LinkDiscoveryStatus lack the Response suffix that most other members
        /// carry.
        /// </summary>
        DeviceStatus,
        SubscribeLoadControllerStatusCommandResponse,
        ReadLoadControllerStatusCommandResponse,
        EnterOrExitAddressingModeResponse,
        DeviceHeardSubscribeResponse,
        UnassociatedDeviceDiscoveryResponse,
        ExceptionResponse,
        ReadLinkStatusCommandResponse,
        ReadLinkInformationCommandResponse,
        LinkDiscoveryStatus,
        LinkUpdateResponse,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        BeginUnassociatedDeviceDiscovery = 22,
        CommandResponse = 23,
        DelayedResponse = 24,
        Event = 25,
        EventBroadcast = 26,
        Multiple = 27,
        Response = 29,
        SubscribeResponse = 30,
        SuccessResponse = 31,
        UnassociatedDeviceEvent = 33,
        // members named by 047, written here; numbers not in the first commit
        DeviceHeard = 34,
        DeviceHeardResponse = 35,
        EnterOrExitAddressingMode = 36,
        RemoveAllDevicesOnLinkResponse = 37,
        RequestExceptionResponse = 38
    }
}
