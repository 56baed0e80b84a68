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
    RequestDeviceNotInDatabase,
    // members named by 007, written here; numbers not in the first commit
    Firmware_LinkupdateFirmwareCommand = 39,
    DMX_OutPutLinkFlash = 40,
    DMX_VerifyLinkWiringCommand = 41,
    Engraving_Identify = 42,
    Firmware_DeviceFirmwareUpgradeModeCommand = 43,
    DeviceAddressing_RemoteLimitSetModeCommand = 44,
    Blind_RLSGoToLevel = 45,
    Blind_PresetGoToLiftAndTiltLevels = 46,
    Blind_AssignOpenCloseLimit = 47,
    Blind_RaiseLower = 48,
    Blind_RaiseLowerStop = 49,
    Blind_PingLinkDevice = 50,
    Blind_ShadeIdentifyOnInterfaceAddressCommand = 51,
    DLMEvents_DeviceQueryBallastPropertyCommand = 52,
    DLMEvents_DeviceSetBallastPropertyCommand = 53,
    DL2_Goto_Load_State_Command = 54,
    Timeclock_SetDateAndTimeCommand = 55,
    Devices_PingCommand = 56,
    DeviceManagement_RequestDeviceNotInDatabase = 57,
    Firmware_FileUploadMessage = 58,
    FileSystem_Clear = 59,
    DaliDiagnosticsAndMaintenance_EmergencyTestStopCommand = 60,
    Timeclock_SetEnableStateCommand = 61,
    DeviceAddressing_AssignComponentAddress = 62,
    DeviceAddressing_AssignLinkAddress = 63,
    DeviceAddressing_DeviceLinkAddressingModeCommand = 64,
    DeviceAddressing_DeviceOrComponentFinalizeAddressingModeCommand = 65,
    DeviceAddressing_DeviceSetIdentifyStateCommand = 66,
    ConfigurationProperty_DeviceLinkSetConfigPropertyCommand = 67,
    DiagnosticAndMaintenance_SetOutputLevelCommand = 68,
    DeviceAddressing_DevOrLinkInitializeCommand = 69,
    DeviceManagement_RequestPresentOrMissing = 70,
    DeviceAddressing_FactoryReset = 71
}

}
