/*
 * Resource paths and query fragments for processor requests. Many hold composite-format items that
 * string.Format fills with a path prefix, an ID or a filter value. A few are bare query strings
 * that get appended to a path.
 */
namespace Belridor.Services.Core.LAPFramework.Enums
{
    public static class ProcessorRequestUrl
    {
        public const string SubsystemCertificate = "/certpool/subsystem/certificate";
        public const string Root = "/certpool/root";
        public const string ClientSetting = "/clientsetting";
        /// <summary>
        /// Fixed to network interface 1, with no format item.
        /// </summary>
        public const string NetworkInterface = "/networkinterface/1";
        public const string NetworkProxy = "/networkproxy";
        public const string System = "/system";
        public const string IPL = "/server/ipl";
        public const string Device = "/device";
        public const string CommandProcessor = "/commandprocessor";
        public const string Processor = "/processor";
        public const string SystemCommandProcessor = "/system/commandprocessor";
        public const string OperationStatus = "/operation/status";
        public const string OperationStatusWithV2 = "/v2/operation/status";
        public const string SystemStatus = "/system/status";
        public const string FirmwareUpdateSession = "/firmwareupdatesession";
        public const string ThisNetworkInterface = "/thisnetworkinterface";
        /// <summary>
        /// Templates that begin with {0} expect a path prefix. For example, /device/5 gives
        /// /device/5/logger/commandprocessor.
        /// </summary>
        public const string Logger = "{0}/logger/commandprocessor";
        /// <summary>
        /// A bare command name, not a path; it has the same text as
        /// CommandTypes.GenerateLogPackage.
        /// </summary>
        public const string GenerateLogPackage = "GenerateLogPackage";
        /// <summary>
        /// Same text as DeviceCommandUrl; for example, ID 5 gives /device/5/commandprocessor.
        /// </summary>
        public const string DeviceStatus = "/device/{0}/commandprocessor";
        public const string UpdateMasterDeviceList = "/project/masterdevicelist/commandprocessor";
        public const string ClaimingCertificates = "/certpool/subsystem";
        public const string LOOBKeyUrl = "/loobk/csr";
        public const string MasterDeviceList = "/project/masterdevicelist";
        public const string Server = "/server";
        /// <summary>
        /// URL for reading and updating the BACnet settings.
        /// </summary>
        public const string BACnetSettings = "/service/bacnet/bacnetsettings";
        public const string BACnetSettingServices = "/service";
		public const string AssociatedLinkNodeExpanded = "{0}/associatedlinknode/expanded";
        public const string Status = "{0}/status";
		/// <summary>
		/// Path for SessionSignableCommuniqueRequest type
		/// </summary>
		public const string EndpointConnectivityTestSession = "/endpointconnectivitytestsession";
		public const string Ping = "/server/status/ping";
		/// <summary>
		/// Here {0} is the device href, left unquoted. The expanded form below wraps its value in
		/// quotes, and its [0] index is literal text, not a format item.
		/// </summary>
		public const string DeviceStatusUrl = "/device/status?where=Device.href:{0}";
        public const string DeviceStatusExpandedUrl = "/device/status/expanded?where=Device.OwnedLinks[0].href:\"{0}\"";
        public const string DeviceResourceUrl = "/device?where=IsThisDevice:true";
        /// <summary>
        /// A query fragment with no path and no format item; the provider href is appended after
        /// the colon.
        /// </summary>
        public const string ProcNetworkSettingUrl = "?where=Provider.href:";
        public const string LoadCommandUrl = "/loadcontroller/{0}/commandprocessor";
        public const string ZoneCommandUrl = "/zone/{0}/commandprocessor";
        public const string DeviceCommandUrl = "/device/{0}/commandprocessor";
        public const string ZoneSceneCommandUrl = "/zonescene/{0}";
        /// <summary>
        /// Gets appended to a link node path; {0} is an addressed state placed inside quotes.
        /// </summary>
        public const string LinkNodeExpandedAddressedStateQueryString = "?where=Parent.AddressedState:\"{0}\"";
        public const string LinkStatus = "/link/{0}/status";
        public const string CurveUrl = "/curve/{0}";
        public const string UnaddressedDeviceCommandUrl = "/device/commandprocessor";
        public const string MultipleDeviceStatusUrl = "/project/masterdevicelist/device/status/expanded";
        public const string Link = "/link/{0}";
        public const string LoadControllerStatusUrl = "/loadcontroller/{0}/status";
        public const string DeviceHeardUrl = "/device/status/deviceheard";
        public const string LinkCommandUrl = "/link/{0}/commandprocessor";
        /// <summary>
        /// The xid variants put xid: before the identifier instead of a bare ID.
        /// </summary>
        public const string LoadTuningSettingsCommandUrl = "/loadcontroller/xid:{0}/tuningsettings";
        public const string LoadCommandWithXidUrl = "/loadcontroller/xid:{0}/commandprocessor";
        public const string ZoneCommandWithXidUrl = "/zone/xid:{0}/commandprocessor";
        /// <summary>
        /// Takes two items: a path prefix and a rule identifier.
        /// </summary>
        public const string EnableDataShippingUrl = "{0}/logger/datashippingrule/{1}";
        public const string LinkMemberInformationUrl = "{0}/memberinfo/status";
        /// <summary>
        /// Uses literal #U32 and #STRID tokens rather than {0}, so string.Format alone leaves them
        /// in place.
        /// </summary>
        public const string LinkDiscoveryReponseStatus = "/link/#U32/memberdiscoverysession/#STRID/status";
        /// <summary>
        /// Cloud service and NTP server paths, with no format items.
        /// </summary>
        public const string CloudService="/service/cloud";
        public const string NTPServerUrl = "/ntpserver";
    }
}
