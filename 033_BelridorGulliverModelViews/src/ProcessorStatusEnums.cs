/*
 * Holds the value sets the model views use for processor health, connection, claiming, security
 * and firmware states, shade and preset actions, telnet permissions, sensor class codes and
 * transfer results. None holds logic. Many members carry an I18NInformation id from the I18N
 * infrastructure. Enums with implicit values renumber every later member when one is inserted or
 * moved, so only the explicitly numbered ones can be reordered freely.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    #region VenetianBlindAction
    /// <summary>
    /// Values are implicit 0 to 3, so Unaffected is the default and inserting a member shifts every
    /// later value.
    /// </summary>
    public enum VenetianBlindAction
    {
        [I18NInformation(954)]
        Unaffected,
        [I18NInformation(16381)]
        LiftLevel,
        [I18NInformation(15772)]
        TiltLevel,
        [I18NInformation(24057)]
        LiftAndTiltLevel,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        LiftAndTiltUp = 4
    }
    #endregion

    #region ProcessorStatus
    /// <summary>
    /// Values run 0 to 18 without gaps, and default(ProcessorStatus) is Unknown.
    /// </summary>
    public enum ProcessorStatus
    {
        [I18NInformation(12056)]
        Unknown = 0,
        [I18NInformation(12062)]
        Good = 1,
        [I18NInformation(15272)]
        PartiallyGood = 2,
        /// <summary>
        /// NotResponding, ValidationFailure, IPLCommunicationFailure and RegistryKeyMissing all
        /// carry id 1691, and Failed, MulticastFailure and RootCertificateMissing all carry 12038,
        /// so the attribute cannot tell them apart; compare the enum value instead.
        /// </summary>
        [I18NInformation(1691)]
        NotResponding = 3,
        [I18NInformation(12039)]
        Updating = 4,
        [I18NInformation(1691)]
        ValidationFailure = 5,
        [I18NInformation(23541)]
        DuplicateSettings = 6,
        [I18NInformation(28782)]
        Incompatible = 7,
        [I18NInformation(12038)]
        Failed=8,
        [I18NInformation(32947)]
        FirmwareUpgradeRequired = 9,//FirmwareUpgrade
        [I18NInformation(14410)]
        UnknownError=10,
        [I18NInformation(1691)]
        IPLCommunicationFailure=11,
        [I18NInformation(12038)]
        MulticastFailure=12,
        [I18NInformation(12038)]
        RootCertificateMissing = 13,
        [I18NInformation(1691)]
        RegistryKeyMissing = 14,
        [I18NInformation(37787)]
        LocalServerModeIsNotSet = 15,
        [I18NInformation(37865)]
        ProxySettingFailed = 16,
        [I18NInformation(37926)]
        LocalServerModeIsNotReset = 17,
        [I18NInformation(38042)]
        NtpServerSettingFailed = 18,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Ok = 19,
        UpToDate = 20,
        // members named by 047, written here; numbers not in the first commit
        Activatable = 21,
        ActivatableWithWSS = 22,
        ActivatedClaimed = 24,
        ActivatedOffline = 25,
        ActivatedRepeaterMode = 26,
        ActivationInProgress = 28,
        Cancelled = 30,
        ConfigurationFileReadError = 32,
        ConfigurationNotOverriden = 33,
        Connected = 34,
        ConnectionSuccessful = 37,
        CouldNotRetrieveVersion = 38,
        DhcpOrStaticMustBeReenabled = 40,
        HardwareFactoryResetFailed = 43,
        HardwareFactoryResetSucceeded = 44,
        IncompatibleFirmwareVersion = 45,
        InvalidResponse = 46,
        NTPServerAddressNotSet = 49,
        NoDatabase = 50,
        NotActivatable = 51,
        NotFound = 52,
        ProtocolMismatch = 53,
        ReadyForActivation = 54,
        ReimageActivatable = 55,
        Removed = 56,
        SoftwareVersionNotSupported = 57,
        SystemVersionMismatch = 59,
        Timeout = 60,
        Unreachable = 61,
        UpdateFail = 62,
        UpdateFailed = 63
    }
    #endregion

    #region ProcessorNetworkStatus
    public enum ProcessorNetworkStatus
    {
        InternetWorking = 0,
        InternetNotWorking = 1,
    }
    #endregion

    #region ProcessorConnectionStatus
    public enum ProcessorConnectionStatus
    {
        Unknown = 0,
        Connected = 1,
        Disconnected = 2,
        Updating = 3,
        ActivationStateChanging = 4,
        // members named by 047, written here; numbers not in the first commit
        Activating = 5,
        DataMatch = 6,
        Deactivating = 7,
        Discovered = 8,
        None = 9,
        Rebooting = 11,
        UpdatingConfiguration = 12
    }
    #endregion

    #region ProcessorClaimStatus
    public enum ProcessorClaimStatus
    {
        Unknown = 0,
        Claimed = 1,
        Unclaimed = 2
    }
    #endregion

    #region ProcessorSecurityStatus
    /// <summary>
    /// Numbers here differ from ProcessorStatus even where names match: Good is 5 here but 1 there,
    /// and Updating is 1 here but 4 there, so converting one enum to the other through int gives
    /// the wrong member.
    /// </summary>
    public enum ProcessorSecurityStatus
    {
        [I18NInformation(12056)]
        Unknown=0,
        [I18NInformation(12039)]
        Updating=1,
        [I18NInformation(34939)]
        LoobkeyFailed=2,
        [I18NInformation(34939)]
        MasterDeviceListFailed=3,
        [I18NInformation(34939)]
        EnableWSSFailed=4,
        [I18NInformation(12062)]
        Good=5,
        [I18NInformation(1691)]
        NotLEAPConnected = 6,
        [I18NInformation(35548)]
        ReactivationRequired = 7,//ReactivationRequired
        // named by 033 (ModelViews), written here; numbers not in the first commit
        CertificateNotReadable = 8,
        OpenSSLCreationError = 9,
        UnknownError = 10,
        // members named by 047, written here; numbers not in the first commit
        ActivationSettingsMissingOrCorrupted = 11,
        Enabled = 13,
        Enabling = 14,
        ErrorEnablingProject = 15,
        Fail = 16,
        Failed = 17,
        FailedToDecryptSecureKeyForConnectedProcessor = 18,
        Ignore = 19,
        InProgress = 20,
        MasterDeviceListFailure = 21,
        NetworkFailure = 22,
        None = 23,
        RelockStatusUpdatePending = 24,
        Secured = 25,
        SecuritySetupFailedAndIgnored = 26,
        SecuritySetupFailedAsNotConnected = 27,
        SecuritySetupFailedWithException = 28,
        Started = 30,
        UnsupportedFirmware = 31,
        UpToDate = 32,
        Update = 33
    }
    #endregion

    #region ProcessorFirmwareStatus
    /// <summary>
    /// InternalError is -1 and Rebooting is 0, so default(ProcessorFirmwareStatus) is Rebooting
    /// rather than an error or idle state.
    /// </summary>
    public enum ProcessorFirmwareStatus
    {
        InternalError = -1,
        Rebooting = 0,//update in progress , rebooting
        NoUpdate = 1,
        Installing = 2,
        InstallFailed = 3,
        PostInstall = 4,
        UpgradeSuccess = 5,
        UpgradeFailed = 6,
        InvalidFwServerUrl = 7,
        CheckingUpdate = 8,
        StartingFirmwareUpgrade = 9,
        UpdateFailed = 10,
        ListUpgradeFailed = 11,
        AutoRemoveFailed = 12,
        DownloadFailed = 13,
        AlreadyUptoDate = 14,
        FirmwareUpgradeNeeded = 15,
        NotAvailableForDeviceUpgrade = 16,
        // members named by 047, written here; numbers not in the first commit
        CheckNotRequired = 17,
        Required = 23
    }
    #endregion

    #region ProcessorLoadConsiderationType
    internal enum ProcessorLoadConsiderationType
    {
        Device = 0,
        TempSensor = 1,
        AuxRepeater = 2,
    }
    #endregion

    #region PhysicallyClaimStatus
    /// <summary>
    /// Values are implicit 0 to 6, so RootCertificateMissing is 5 and RegistryKeyMissing is 6 here,
    /// against 13 and 14 in ProcessorStatus; map the two enums by name, not by number.
    /// </summary>
    public enum PostClaimingStatus
    {
        Unknown,
        PhysicallyClaimed,
        PhysicallyUnclaimed,
        ClaimedInAnotherProject,
        ClaimedButUnknownError,//Or, an internal error type
        RootCertificateMissing,
        RegistryKeyMissing,
        // members named by 047, written here; numbers not in the first commit
        ClaimAndDeactivateAfterTimeOut = 7,
        Deactivating = 8
    }
    #endregion

    #region RealTimeStatus
    public enum RealTimeStatus
    {
        None,
        Responding,
        NotResponding,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        PartiallyResponding = 3
    }
    #endregion

    #region PowerSupplyType
    /// <summary>
    /// Unknown (0) and PowerSupply (3) have no I18NInformation attribute, unlike None and Auto.
    /// </summary>
    public enum PowerSupplyType
    {
        Unknown,
        [I18NInformation(3350)]
        None,
        [I18NInformation(9117)]
        Auto,
        PowerSupply
    }
    #endregion

    #region PresetType
    public enum PresetType
    {
        Unknown = 0,
        Preset = 1,
        DoubleTapPreset = 2,
        PressPreset = 3,
        ReleasePreset = 4,
        ONPreset = 5,
        OFFPreset = 6,
        TerminatePreset = 7,
        Event = 8,
        RaisePreset = 9,
        LowerPreset = 10,
        InfraredLightsPreset = 11,
        ShadeGroupPresetOne = 12,
        ShadeGroupPresetTwo = 13,
        HoldPreset = 14,
        StepPreset = 15,
        // named by 033's PresetContainerModelView, written here; number not in the first commit
        HoldReleasePreset = 16,
        // named by 047's DeviceAssignableObjectTreeViewModel, written here; numbers not in the first commit
        LoadProgramming = 17,
        RFDSK = 18,
        SecurityInput = 19,
        // members named by 047, written here; numbers not in the first commit
        DoubleTapForSpace = 20,
        HoldForSpace = 21,
        NoPreset = 22,
        Normal = 23,
        PressForSpace = 24,
        PressForSpaceIfPressed = 25,
        RampForSpace = 26,
        ReleaseForSpace = 27,
        TYPE_ZONAR_TIMECLOCK = 28,
        // members named by 047, written here; numbers not in the first commit
        PressOff = 29,
        PressandRelease = 30,
        Sequence = 31,
        // named by 047's occupancy and preset-selection grids, written here; numbers not in the first commit
        WarningPreset = 34,
        TimeClockSchedule = 35,
        // named by 047's preset assignment grid sort; number not in the first commit
        DeviceDelayPreset = 36
    }
    #endregion

    #region TelnetPortType
    /// <summary>
    /// This enum is not marked Flags, yet each Build value contains its Tweak bit. For example,
    /// BuildButton 0x101 &amp; TweakButton 0x100 gives 0x100, and the same holds for 0x202 with
    /// 0x200 and 0x404 with 0x400. A bitwise test for a Tweak member is therefore also true for the
    /// matching Build member, while an equality test is not.
    /// </summary>
    public enum TelnetPortPermissionType
    {
        [I18NInformation(3350)]
        None = 0x0,
        [I18NInformation(7341)]
        TweakButton= 0x100,
        [I18NInformation(25247)]
        BuildButton = 0x101,
        [I18NInformation(7341)]
        TweakTimeClock = 0x200,
        [I18NInformation(25247)]
        BuildTimeClock= 0x202,
        [I18NInformation(7341)]
        TweakHvac = 0x400,
        [I18NInformation(25247)]
        BuildHvac = 0x404,
        // named by 033's TelnetPortModelView, written here: each keep-mask clears its own group's bits
        HvacResetter = 0xFBFB,
        KeypadResetter = 0xFEFE,
        TimeclockResetter = 0xFDFD
    }
    #endregion

    #region QSMDeviceType
    /// <summary>
    /// Values are explicit and sparse (7, 8, 13, 18, 19, 20, 0xFF), so casting any other integer
    /// gives an unnamed value. The last two members have no attribute.
    /// </summary>
    public enum QSMAssignedDeviceClassType
    {
        [I18NInformation(12906)]
        OCCUPANCY_SENSOR = 7,
        [I18NInformation(11205)]
        PICO_LITE = 8,
        [I18NInformation(19618)]
        DAYLIGHT_SENSOR = 13,
        [I18NInformation(22934)]
        SHADOW_DAYLIGHT_SENSOR = 18,
        [I18NInformation(23744)]
        MULLION_SENSOR = 19,
        MAX_PROGRAMMING_DEVICE_TYPES = 20,
        PROGRAMMING_DEVICE_TYPE_GLOBAL = 0xFF,
        // members named by 047, written here; numbers not in the first commit
        TemperatureHumiditySensor = 256,
        TemperatureSensor = 257
    }
    #endregion

    #region WhereProgrammedDisplayObjectType
    /// <summary>
    /// Values are implicit 0 to 15 in declaration order, so adding a member before Door changes
    /// Door's value.
    /// </summary>
    public enum WhereProgrammedDisplayObjectType
    {
        Unknown,
        [I18NInformation(4273)]
        Devices,
        [I18NInformation(1219)]
        Timeclocks,
        [I18NInformation(492)]
        Occupancy,
        [I18NInformation(518)]
        AreaScenes,
        [I18NInformation(7192)]
        Sequences,
        [I18NInformation(16735)]
        LoadShed,
        [I18NInformation(21210)]
        SecurityMode,
        [I18NInformation(17267)]
        VacationMode,
        [I18NInformation(283)]
        Sensors,
        [I18NInformation(27312)]
        GPD,
        [I18NInformation(27640)]
        Rollback,
        [I18NInformation(35121)]
        NaturalLightOptimization,
        [I18NInformation(36854)]
        CloudCoverageBucket,
        [I18NInformation(12627)]
        SharedScenes,
        [I18NInformation(27061)]
        Door,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        AreasLinkedPartitionListing = 16,
        AudioTimeClock = 17,
        NotPartOfPartition = 18,
        // members named by 047, written here; numbers not in the first commit
        CCI = 20,
        ColorCCTFavorite = 21,
        DayLightingConfiguration = 22,
        GPDGroup = 23,
        GlobalFade = 24,
        KeypadButton = 25,
        MusicSetting = 26,
        NaturalLightingConfiguration = 27,
        Scene = 28,
        SecurityModeSequence = 29,
        Sequence = 30,
        SharedPreset = 31,
        SpectrumTuneable = 32,
        TimeSchedule = 33,
        Zone = 34
    }
    #endregion

    #region Pico4buttonEngravingType
    public enum Pico4ButtonEngravingType
    {
        Unknown,
        [I18NInformation(13563)]
        Standard,
        [I18NInformation(13153)]
        Suggestions,
        [I18NInformation(13154)]
        Custom,
        // named by 047's design screens, written here; numbers not in the first commit
        Advanced = 7
    }
    #endregion

    #region ShadeLimitSetModeErrorCode
    /// <summary>
    /// Codes are explicit and fit in one byte. Only 0x00 means limit set mode is active, 0x01 to
    /// 0x06 give reasons it is inactive, and 0xFE and 0xFF stand apart at the top of the byte
    /// range. default(ShadeLimitSetModeErrorCode) is LimitSetModeActive.
    /// </summary>
    public enum ShadeLimitSetModeErrorCode
    {
        LimitSetModeActive = 0x00,//Shade controller is currently in LimitSet Mode
        LimitSetModeInactiveUsetRequestedExit = 0x01,//The user requested the controller to exit LimitSet Mode
        LimitSetModeInactiveTimeout = 0x02,//Limit Set Mode timed out
        LimitSetModeInactiveSystemIsInAnotherMode = 0x03,//The Repeater is in Day Tank Fill mode
        LimitSetModeInactiveAnotheDeviceIsCurrentlyActive = 0x04,//A different shade controller or the repeater is in LimitSet Mode
        LimitSetModeInactiveInvalidDevice = 0x05,//The addressed shade controller did not return a valid response
        LimitSetModeInactiveDeviceNotResponding = 0x06,//The addressed shade controller is not responding
        LimitSetModeUnknownInternalError = 0xFE,
        LimitSetModeInvalidStatus = 0xFF,
        // members named by 047, written here; numbers not in the first commit
        LinkNotIdle = 256,
        ShadeIsOfflineError = 257,
        UnratedProcessorShade = 258
    }
    #endregion

    #region TransferOutcome
    /// <summary>
    /// Success is 0 and so the default; there is no Unknown member.
    /// </summary>
    public enum TransferOutcome
    {
        Success = 0,
        Failed = 1,
        Cancelled = 2,
        // members named by 047, written here; numbers not in the first commit
        UnexpectedFailure = 3,
        Unknown = 4,
        UserCancelled = 5
    }
    #endregion

    #region TransferType
    public enum TransferType
    {
        Unknown = 0,
        DatabaseTransfer = 1,
        TransferToAllDevices = 2,
        TransferToFailedDevice = 3,
    }
    #endregion
}
