/*
 * Resource addresses the LEAP requests are sent to, named as the request classes name them; the
 * values are those of ProcessorRequestUrl.
 */
namespace Belridor.Services.Core.LAPFramework.Enums
{
    public static class LeapEndPointProvider
    {
        public const string ClientSetting = ProcessorRequestUrl.ClientSetting;
        public const string System = ProcessorRequestUrl.System;
        public const string CommandProcessor = ProcessorRequestUrl.CommandProcessor;
        public const string LinkStatus = ProcessorRequestUrl.LinkStatus;
        public const string LoadControllerStatus = ProcessorRequestUrl.LoadControllerStatusUrl;
        public const string LoadControllerCommandProcessor = ProcessorRequestUrl.LoadCommandUrl;
        public const string SwitchLegController = ProcessorRequestUrl.LoadCommandWithXidUrl;
        public const string SwitchLegControllerTuningSetting = ProcessorRequestUrl.LoadTuningSettingsCommandUrl;
    }

    /// <summary>
    /// Addresses of the firmware upgrade requests.
    /// </summary>
    public static class ListOfFirmwareUpgradeProtocolUrls
    {
        public const string DevicesUrl = ProcessorRequestUrl.Device;
        public const string CommandProcessorUrl = ProcessorRequestUrl.CommandProcessor;
        public const string OperationStatusUrl = ProcessorRequestUrl.OperationStatus;
        public const string ServerStatusPingUrl = ProcessorRequestUrl.Ping;
    }
}
