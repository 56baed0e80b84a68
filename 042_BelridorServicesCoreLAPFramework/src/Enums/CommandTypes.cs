/*
 * String names of the LEAP commands sent to a processor. They fall into firmware, logging and
 * maintenance, configuration transfer, shade limit setup, level and motion control, device
 * addressing, and link diagnostics groups.
 */
namespace Belridor.Services.Core.LAPFramework.Enums
{
	/// <summary>
	/// Holds string constants rather than enum members. It is separate from the CommandType enum
	/// one namespace up.
	/// </summary>
	public static class CommandTypes
	{
		public const string BeginFirmwareUpdateSession = "BeginFirmwareUpdateSession";
		public const string BeginDeviceFirmwarePackageUpdateSession = "BeginDeviceFirmwarePackageUpdateSession";
		public const string InstallFirmware = "InstallFirmware";
        public const string StartIdentify = "StartIdentify";
        public const string StopIdentify = "StopIdentify";
        public const string GenerateLogPackage = "GenerateLogPackage";
        public const string GenerateCustomerLogPackage = "GenerateCustomerLogPackage";
        public const string SetLoggingLevel = "SetLoggingLevel";
        public const string Ping = "Ping";
		public const string Reboot = "Reboot";
		/// <summary>
		/// The name and value differ here: UpdateMasterDeviceList holds SetDeviceList, and that
		/// text is what callers receive.
		/// </summary>
		public const string UpdateMasterDeviceList = "SetDeviceList";
		public const string BeginTransferSession = "BeginTransferSession";
        /// <summary>
        /// ApplyNow, PerformDatabaseBackup and RetransferConfiguration sit with
        /// BeginTransferSession among the configuration transfer commands.
        /// </summary>
        public const string ApplyNow = "ApplyNow";
		public const string PerformDatabaseBackup = "PerformDatabaseBackup";
		public const string RetransferConfiguration = "RetransferConfiguration";
		public const string DisableUDPAndEnableWSS = "DisableUDPAndEnableWSS";
		/// <summary>
		/// The shade limit group runs from entering and exiting the mode through save, raise and
		/// lower commands for lift, tilt and horizontal reference. OperatingMode has a matching
		/// ShadeLimitSet value.
		/// </summary>
		public const string EnterShadeLimitSetMode = "EnterShadeLimitSetMode";
		public const string ExitShadeLimitSetMode = "ExitShadeLimitSetMode";
		public const string ShadeLimitSaveOpenLift = "ShadeLimitSaveOpenLift";
		public const string ShadeLimitSaveClosedLift = "ShadeLimitSaveClosedLift";
		public const string ShadeLimitSaveOpenTilt = "ShadeLimitSaveOpenTilt";
		public const string ShadeLimitSaveClosedTilt = "ShadeLimitSaveClosedTilt";
		public const string ShadeLimitSaveHorizontalReference = "ShadeLimitSaveHorizontalReference";
		public const string ShadeLimitRaiseTilt = "ShadeLimitRaiseTilt";
		public const string ShadeLimitLowerTilt = "ShadeLimitLowerTilt";
		public const string ShadeLimitRaiseLift = "ShadeLimitRaiseLift";
		public const string ShadeLimitLowerLift = "ShadeLimitLowerLift";
		/// <summary>
		/// Go-to commands for shade, scene, tilt, tuning, dimmed, switched, CCO, receptacle and fan
		/// levels. Every value here equals its name.
		/// </summary>
		public const string GoToShadeLevel = "GoToShadeLevel";
        public const string GoToScene = "GoToScene";
        public const string GoToShadeLevelWithTilt = "GoToShadeLevelWithTilt";
		public const string GoToShadeLevelWithTiltWhenClosed = "GoToShadeLevelWithTiltWhenClosed";
		public const string GoToTilt = "GoToTilt";
		public const string GoToSpectrumTuningLevel = "GoToSpectrumTuningLevel";
		public const string GoToWhiteTuningLevel = "GoToWhiteTuningLevel";
		public const string GoToDimmedLevel = "GoToDimmedLevel";
		public const string GoToSwitchedLevel = "GoToSwitchedLevel";
        public const string GoToCCOLevel = "GoToCCOLevel";
        public const string GoToReceptacleLevel = "GoToReceptacleLevel";
		public const string GoToFanSpeed = "GoToFanSpeed";
		/// <summary>
		/// Plain motion commands, followed by lift-specific and tilt-specific ones.
		/// </summary>
		public const string Raise = "Raise";
		public const string Lower = "Lower";
		public const string Stop = "Stop";
		public const string RaiseLift = "RaiseLift";
		public const string RaiseTilt = "RaiseTilt";
		public const string LowerLift = "LowerLift";
		public const string LowerTilt = "LowerTilt";
		/// <summary>
		/// Leap command for unasociate device discovery
		/// </summary>
		public const string BeginUnassociatedDeviceDiscovery = "RequestBeginUnassociatedDeviceDiscovery";
		/// <summary>
		/// Leap command for unasociate device discovery
		/// </summary>
		public const string RequestDeviceHeard = "RequestDeviceHeard";
		/// <summary>
		/// Addressing pair. RequestDeviceHeard above keeps the Request prefix in both its name and
		/// its value, while BeginUnassociatedDeviceDiscovery adds it only to its value.
		/// </summary>
		public const string AddressDevice = "AddressDevice";
		public const string UnaddressDevice = "UnaddressDevice";
        /// <summary>
        /// Trim test commands for the high end and the low end.
        /// </summary>
        public const string TestHighEndTrim = "TestHighEndTrim";
        public const string TestLowEndTrim = "TestLowEndTrim";
        public const string BeginLinkMemberDiscovery = "BeginLinkMemberDiscovery";
        public const string RefreshLinkDiagnostics = "RefreshLinkDiagnostics";
        /// <summary>
        /// Every value in this class is distinct text, so an exact string match selects exactly one
        /// command.
        /// </summary>
        public const string RevertToDefaultSettings = "RevertToDefaultSettings";
        public const string Overwrite = "Overwrite";
	}
}
