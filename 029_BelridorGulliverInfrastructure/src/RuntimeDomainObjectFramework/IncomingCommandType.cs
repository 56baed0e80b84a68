namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Types of Belridor App incoming commands
    /// </summary>
    public enum IncomingCommandType : byte
    {
        /// <summary>
        /// Unknown command type
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// Responde back to the device component present MFER command
        /// </summary>
        DeviceComponentPresent = 0x01,

        /// <summary>
        /// Response command sent back from processor regarding the last command sent to it
        /// </summary>
        DeviceOrLinkCommandStatus = 0x02,

        /// <summary>
        /// Respond back to initial device present command from App
        /// </summary>
        DevicePresent = 0x03,

        /// <summary>
        /// Continuous update regarding link and device statuses
        /// </summary>
        DiagnosticBeacon = 0x04,

        /// <summary>
        /// Firmware upgrade status
        /// </summary>
        ProcessorFirmwareUpdateStatus = 0x05,

        /// <summary>
        /// RF component gets the device ID to display via LED's
        /// </summary>
        DeviceLinkRFComponentSelfIdentify = 0x06,

        /// <summary>
        /// Configuration property (Configuration property update, configuration property)
        /// </summary>
        ConfigurationProperty = 0x07,

        /// <summary>
        /// End of configuration property
        /// </summary>
        EndConfigurationProperty = 0x08,

        /// <summary>
        /// Remote limit set command feedback
        /// </summary>
        RemoteLimitSetCommandStatus = 0x09,

        /// <summary>
        /// Ping Link Device Status
        /// </summary>
        PingLinkDeviceStatus = 0x0A,

        /// <summary>
        /// Data file transfer start request
        /// </summary>
        DataFileTransferStartRequest = 0x0B,

        /// <summary>
        /// Data file transfer block
        /// </summary>
        DataFileTransferBlock = 0x0C,

        /// <summary>
        /// Data file transfer complete
        /// </summary>
        DataFileTransferComplete = 0x0D,

        /// <summary>
        /// Low end trim command response
        /// </summary>
        VerifyLowEndTrim = 0x0E,

        /// <summary>
        /// Low end trim command response
        /// </summary>
        SendDeviceToLowEndTrim = 0x0F,

        /// <summary>
        /// Low end trim command response
        /// </summary>
        RaiseRelativeLowEndTrim = 0x10,

        /// <summary>
        /// Low end trim command response
        /// </summary>
        StopRaiseRelativeLowEndTrim = 0x11,

        /// <summary>
        /// Low end trim command response
        /// </summary>
        SaveLowEndTrim = 0x12,

        /// <summary>
        /// Low end trim command response
        /// </summary>
        CancelLowEndTrimSession = 0x13,

        /// <summary>
        /// '[CommRev 2]' Tweaked data run command response - initial response
        /// </summary>
        StartTweakedDataExtraction = 0x14,

        /// <summary>
        /// '[CommRev 2]' Tweaked data run command response - data packet
        /// </summary>
        TweakedObjectDataBlock = 0x15,

        /// <summary>
        /// '[CommRev 2]' Tweaked data run command response - run complete
        /// </summary>
        EndTweakedDataExtraction = 0x16,

        /// <summary>
        /// Determines the number of devices present for a specific interface address
        /// </summary>
        DevicesNumberOnInterfaceAddress = 0x17,

        /// <summary>
        /// Response for an interface address command
        /// </summary>
        ResponseForInterfaceAddress = 0x18,

        /// <summary>
        /// Response for a QueryBallastProperty command
        /// </summary>
        QueryBallastPropertyResponse = 0x19,

        /// <summary>
        /// Reply associated with getting current list of duplicates
        /// </summary>
        DuplicateBallastAddresses = 0x1A,

        /// <summary>
        /// Firmware Upgrade error
        /// </summary>
        FirmwareUpgradeError = 0x1B,

        /// <summary>
        /// Request telnet diagnostic user
        /// </summary>
        RequestTelnetDiagnosticUser = 0x1C,

        /// <summary>
        /// Database URI
        /// </summary>
        DatabaseUri = 0x1D,

        /// <summary>
        /// Database transfer status
        /// </summary>
        DatabaseTransferStatus = 0x1E,

        /// <summary>
        /// Report schema version
        /// </summary>
        ReportSchemaVersion = 0x1F,

        /// <summary>
        /// Report IPL protocol version
        /// </summary>
        ReportIPLProtocolVersion = 0x20,

        /// <summary>
        /// Report device transfer status
        /// </summary>
        ReportDeviceTransferStatus = 0x21,

        /// <summary>
        /// Report database synchronization information
        /// </summary>
        ReportDatabaseSyncInfo = 0x22,

        /// <summary>
        /// Database synchronization URI
        /// </summary>
        DatabaseSyncUri = 0x23,

        /// <summary>
        /// Report device not in database
        /// </summary>
        ReportDeviceNotInDatabase = 0x24,

        // The six wholehouse panel responses below are named by IncomingCommandTypeExtensionMethods
        // but were not declared; no table of their processor numbers is here, so they take the
        // next numbers.

        /// <summary>
        /// ProvideTheLEDMaxNitsFromWholehousePanelResponse
        /// </summary>
        ProvideTheLEDMaxNitsFromWholehousePanelResponse = 0x25,

        /// <summary>
        /// ProvideTheLEDMinNitsFromWholehousePanelResponse
        /// </summary>
        ProvideTheLEDMinNitsFromWholehousePanelResponse = 0x26,

        /// <summary>
        /// ProvideTheIncandMaxNitsFromWholehousePanelResponse
        /// </summary>
        ProvideTheIncandMaxNitsFromWholehousePanelResponse = 0x27,

        /// <summary>
        /// ProvideTheIncandMinNitsFromWholehousePanelResponse
        /// </summary>
        ProvideTheIncandMinNitsFromWholehousePanelResponse = 0x28,

        /// <summary>
        /// ProvideTheLEDLowEndTrimFromWholehousePanelResponse
        /// </summary>
        ProvideTheLEDLowEndTrimFromWholehousePanelResponse = 0x29,

        /// <summary>
        /// ProvideTheIncandLowEndTrimFromWholehousePanelResponse
        /// </summary>
        ProvideTheIncandLowEndTrimFromWholehousePanelResponse = 0x2A,
        // members named by 007, written here; numbers not in the first commit
        ShadeResponseCommand = 0x34,
        ShadeIdentifyResponseCommand = 0x36,
        // members named by 047, written here; numbers not in the first commit
        PreSetAndAddressingCommand = 59,
        QSDResponse = 60
    }
}
