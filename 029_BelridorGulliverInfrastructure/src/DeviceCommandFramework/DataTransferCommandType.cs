/*
 * Names the kinds of data-transfer command that IDataTransferCommand reports, covering linking,
 * addressing, device presence, firmware, shade limits, DMX and DALI test actions.
 */
namespace Belridor.Gulliver.Infrastructure.DeviceCommandFramework
{

public enum DataTransferCommandType
{
    Unknown = 0,
    Link,
    SetDateTime,
    DeviceLinkAddressingMode,
    DeviceOrComponentFinalizeAddressingMode,
    DevOrLinkRequestPresentStatus,
    DevicePresent,
    DeviceComponentPresent,
    DeviceSetIdentifyState,
    DeviceAssignLinkAddress,
    DeviceAssignComponentAddress,
    DevOrLinkInitialize,
    DeviceSetOutputLevel,
    ClearFileSystem,
    TimeclockSetEnableState,
    UploadFirmwareFiles,
    UpdateDeviceFirmware,
    Ping,
    FactoryResetDevice,
    ProcessorSystemOperationMode,
    DaliEmergencyTestStop,
    IdentifyState,
    DeviceFirmwareUpgradeMode,
    RemoteLimitSetMode,
    GoToLevel,
    PresetGoToLiftAndTiltLevels,
    RemoteLimitSetRaiseLower,
    RemoteLimitSetRaiseLowerStop,
    RemoteLimitSetAssignOpenCloseLimit,
    PingLinkDevice,
    DeviceLinkSetConfigProperty,
    QueryBallastProperty,
    SetBallastProperty,
    ShadeIdentifyOnInterfaceAddress,
    DMXOutputFlashLevel,
    DMXVerifyLinkWiring,
    ClearDeviceChecksums,
    GoToLoadState,
    /// <summary>
    /// Values are implicit, so each member's number is its position: Link is 1, Ping is 17 and this
    /// one is 38. New members belong after this one to keep the earlier numbers unchanged.
    /// </summary>
    RequestDeviceNotInDatabase
}

}
