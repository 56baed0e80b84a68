/*
 * Wraps a Processor domain object and its runtime object so the configuration and update screens
 * can bind to one processor. Most settings, such as addresses, DHCP, BACnet, certificates and
 * serial data, read and write straight through to the domain object. Firmware properties compare
 * version strings from the runtime FirmwareRevStatus with the packages found in the shared
 * DeviceFirmwareInfoMap, using "0.0.0" for an unknown version. Area and link collections, their
 * views and the BACnet model view are built on first read and then kept. Device and zone limits
 * are summed over the links on each link node. Counters and statuses raise property-change
 * notifications only when their value changes, and some setters also notify or refresh the parent
 * enclosure, the link nodes or the owning processor system.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Net;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.IO;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects;
using System.ComponentModel.DataAnnotations;
using Belridor.Services.Core.LAPFramework;
using System.Security.Cryptography.X509Certificates;
using Belridor.Services.Core.MQTTFramework;

namespace Belridor.Gulliver.ModelViews
{
	/// <summary>
	/// Processor ModelView
	/// </summary>
	[BelridorLogging]
	public partial class ProcessorModelView : EnclosureDeviceModelView, IFirmwareUpgradeSupport, IPoEPortConnectableModelView, IParentModelViewType<EnclosureModelView, Enclosure>, IClientManager
	{
		private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
		private class LogT { }

		/// <summary>
		/// Wait time to unclam processor after unclaiming and resetting to default if there is some error
		/// </summary>
		private const int WaitTimeToUnclaimProcessor = 10000;

		/// <summary>
		/// Stipulated time required to process network settings after pushing to processor, to avoid screen flickers
		/// </summary>
		public const int WaitTimeAfterPushingNetworkSettings = 60000;

		/// <summary>
		/// Stipulated time required to process ip link settings after pushing to processor, if time out flow goes to LEAPConnection mode
		/// </summary>
		public const int WaitTimeToPushIPLSettings = 120000;

		/// <summary>
		/// Connection status 20 seconds
		/// </summary>
		public const int ConnectionStatusRequestResendTimeout = 20000;

		/// <summary>
		/// Maximum number of auxiliary repeaters per processor
		/// </summary>
		public const int MaxAuxRepeatersCountPerProcessor = 4;

		/// <summary>
		/// Maximum number of auxiliary repeaters per in-built processor
		/// </summary>
		public const int DefaultNumberOfRepeatersOnJanusProc = 1;

		/// <summary>
		/// Processor connection status.
		/// </summary>
		private ProcessorConnectionStatus connectionStatus;

		/// <summary>
		/// LEAP Connection retry count down in seconds.
		/// </summary>
		private int leapConnectionRetryCountdownSeconds;

		/// <summary>
		/// Maximum number of Temp sensors allowed per link.
		/// </summary>
		public const int MaxTempSensorsOnLinkPerProcessor = 5;

		/// <summary>
		/// Maximum number of temp sensors on a link or attached to link devices
		/// Per Processor
		/// </summary>
		public const int MaxTempSensorsOnLinkOrAttachedPerProcessor = 5;

		/// <summary>
		/// Backup firmware file full path
		/// </summary>
		public static readonly string OLD_BOOT_FIRMWARE_UPDATE_FILE_PATH = Path.Combine(GulliverResourceConstants.FIRMWARE_BOOT_ROM_1_FILE_SAVEPATH, "backup_old_boot_rom.bl2");

		/// <summary>
		/// Map of status strings to progress percentages.
		/// </summary>
		private static IDictionary<string, int> stringToPercentMap;

		/// <summary>
		/// Maximum number of devices.
		/// </summary>
		private const string maxDevices = "maxDevices";

		/// <summary>
		/// Maximum number of zones.
		/// </summary>
		private const string maxZones = "maxZones";

		/// <summary>
		/// Assigned zones.
		/// </summary>
		private const string assignedZones = "assignedZones";
		/// <summary>
		/// Defines the firstIPLFirmwareUpdateSupportedBootVersion 
		/// </summary>
		private static System.Version FirstIPLFirmwareUpdateSupportedBootVersion = new System.Version("2.2.0");

		/// <summary>
		/// Whether device firmware upgrade is requested.
		/// </summary>
		private bool? isDeviceFirmwareUpgradeRequested;

		/// <summary>
		/// Background worker of the processor.
		/// </summary>
		private BackgroundWorker backgroundWorker;

		/// <summary>
		/// Status tool tip message.
		/// </summary>
		private string statusToolTipMessage;

		/// <summary>
		/// Lock used while finding the processor on the network.
		/// </summary>
		private static object findProcessorOnNetworkWriteLock;

		/// <summary>
		/// Response state of the processor.
		/// </summary>
		private DeviceResponseStateEnum processorResponseState;

		/// <summary>
		/// Firmware image of the processor.
		/// </summary>
		private FirmwareImage processorFirmwareImage;

		/// <summary>
		/// Device firmware package.
		/// </summary>
		private DeviceFirmwarePackage deviceFirmwarePackage;

		/// <summary>
		/// Wait time for the processor IPL server reboot.
		/// </summary>
		public const int ProcessorIPLServerRebootWaitTime = 30000;

		/// <summary>
		/// Ping interval.
		/// </summary>
		private const int PingInterval = 60000;

		/// <summary>
		/// Registry path of the ECC curves.
		/// </summary>
		private const string EccCurveRegistryPath = "SYSTEM\\CurrentControlSet\\Control\\Cryptography\\Configuration\\Local\\SSL\\00010002";

		/// <summary>
		/// Registry key name of the ECC curves.
		/// </summary>
		private const string EccCurveKeyName = "EccCurves";

		/// <summary>
		/// ECC curve value for SHA512.
		/// </summary>
		private const string EccCurveSha512Value = "secp521r1";

		/// <summary>
		/// ECC curve value for SHA384.
		/// </summary>
		private const string EccCurveSha384Value = "nistp384";

		/// <summary>
		/// Registry path of the functions.
		/// </summary>
		private const string FunctionsRegistryPath = "SYSTEM\\CurrentControlSet\\Control\\Cryptography\\Configuration\\Local\\SSL\\00010003";

		/// <summary>
		/// Registry key name of the functions.
		/// </summary>
		private const string FunctionsKeyName = "Functions";

		/// <summary>
		/// RSA SHA512 function value.
		/// </summary>
		private const string RsaSha512Value = "rsa/sha512";

		/// <summary>
		/// ECDSA SHA512 function value.
		/// </summary>
		private const string EcdsaSha512Value = "ecdsa/sha512";

		/// <summary>
		/// RSA SHA384 function value.
		/// </summary>
		private const string RsaSha384Value = "rsa/sha384";

		/// <summary>
		/// ECDSA SHA384 function value.
		/// </summary>
		private const string EcdsaSha384Value = "ecdsa/sha384";

		/// <summary>
		/// Discovered processor used for claiming.
		/// </summary>
		private DiscoveredProcessorModelView discoveredProcessorForClaiming;

		/// <summary>
		/// Failed response statuses.
		/// </summary>
		private static readonly HashSet<string> FailedResponseStatus;

		/// <summary>
		/// Network settings status.
		/// </summary>
		private NetworkSettingsStatus networkSettingsStatus;

		/// <summary>
		/// Minimum supported LEAP version for proxy settings.
		/// </summary>
		private const int MinimumSupportedLeapVersionForProxySettings = 249;

		/// <summary>
		/// Count of devices not in database.
		/// </summary>
		private int notInDatabaseDevicesCount;

		/// <summary>
		/// Number of device failures.
		/// </summary>
		private uint numberOfDeviceFailure;

		/// <summary>
		/// Assigned third party devices.
		/// </summary>
		private ThirdPartyDeviceModelViewCollection assignedThirdPartyDevices;

		/// <summary>
		/// Assigned phantom keypads.
		/// </summary>
		private PhantomKeypadDeviceModelViewCollection assignedPhantomKeypads;

		/// <summary>
		/// Firmware upgrade progress status.
		/// </summary>
		private FirmwareUpgradeProgressStatus firmwareUpgradeProgressStatus;

		/// <summary>
		/// Device firmware request status.
		/// </summary>
		private string deviceFirmwareRequestStatus;

		/// <summary>
		/// Whether post activation is being processed.
		/// </summary>
		private bool processingPostActivation;

		/// <summary>
		/// Whether firmware update is forced.
		/// </summary>
		private bool forceUpdateFirmware;

		/// <summary>
		/// Whether boot update is forced.
		/// </summary>
		private bool forceBootUpdate;

		/// <summary>
		/// Reads and writes the key stored on the domain object. IsLOOBKeyMissing and
		/// IsValidForMasterDeviceListUpdate both treat a null key on an activated processor as
		/// missing.
		/// </summary>
		public X509Certificate2 LoobKey
		{
			get
			{
				return Processor.Loobkey;
			}
			set
			{
				Processor.Loobkey = value;
			}
		}
		/// <summary>
		/// Plain flag with no logic of its own; the IPAddress setter below neither reads nor sets
		/// it.
		/// </summary>
		public bool IsIpAddressEdited { get; set; }
		/// <summary>
		/// Get or set IP Address of the processor
		/// </summary>
		public IPAddress IPAddress
		{
			get
			{
				return Processor.IPAddress;
			}
			set
			{
				// When the processor belongs to a system, the master is looked up before the new
				// address is stored. If this model view is that master, the system is flagged and
				// its TCP settings are refreshed so they follow the new address.
				if (AssignedProcessorSystemModelView != null)
				{
					ProcessorModelView processorModelViewObj = AssignedProcessorSystemModelView.MasterProcessor;
					Processor.IPAddress = value;
					if (Equals(processorModelViewObj))
					{
						AssignedProcessorSystemModelView.MasterProcessorIPChanged = true;
						UpdateTcpSettingForMasterProcessor();
					}
				}
				else
				{
					// With no assigned system only the domain object changes, and no system flag
					// or TCP update follows.
					Processor.IPAddress = value;
				}
			}
		}

		/// <summary>
		/// Get Whether ProcessorIP and subnetMask are valid for TCP Communication.
		/// </summary>
		public bool IsIPAddressValidForTCPCommunication
		{
			get
			{
				return Processor.IsIPAddressValidForTCPCommunication;
			}
		}

		/// <summary>
		/// Get Unique Local IPv6 Address 
		/// </summary>
		/// <returns>UniqueLocalIPv6 Address of the processor</returns>
		public string UniqueLocalIPv6Address
		{
			get
			{
				// Joins the system's IPv6 network part and this processor's node part with ":" and
				// parses the result. For example, "fd00:1:2:3" and "0:0:0:5" parse to the
				// normalised "fd00:1:2:3::5". An empty string is returned when the node part is
				// empty, the processor has no system, or parsing fails.
				string uniqueLocalIPv6Address = string.Empty;

				if (!string.IsNullOrEmpty(Processor.UniqueLocalIPv6NodeAddress) &&
				    Processor.ProcessorSystemAssignedTo != null)
				{
					if (IPAddress.TryParse(Processor.ProcessorSystemAssignedTo.UniqueLocalIPv6NetworkAddress + ":" + Processor.UniqueLocalIPv6NodeAddress, out IPAddress uniqueLocalIPv6Address1))
					{
						uniqueLocalIPv6Address = uniqueLocalIPv6Address1.ToString();
					}
				}
				return uniqueLocalIPv6Address;
			}
		}

		/// <summary>
		/// Get whether the processor is master or not.
		/// </summary>
		/// <returns>True if processor is master - otherwise, false</returns>
		public bool IsMasterProcessor
		{
			get
			{
				// The master is whichever processor sits at index 0 of the system's assigned
				// processors, compared by reference, so the order of that list decides mastership
				// rather than any address.
				return this.Processor.ProcessorSystemAssignedTo != null && this.Processor.ProcessorSystemAssignedTo.GetAssignedProcessors()[0] == this.Processor;
			}
		}

		/// <summary>
		/// Gets or sets  whether DHCP is enabled for the processor.
		/// </summary>
		/// <returns>True if DHCP is enabled - otherwise, false</returns>
		public bool DHCPEnabled
		{
			get
			{
				return this.Processor.DHCPEnabled;
			}
			set
			{
				this.Processor.DHCPEnabled = value;
			}
		}

		/// <summary>
		/// Gets or sets  whether BACnet is enabled for the processor.
		/// </summary>
		/// <returns>True if BACnet is enabled - otherwise, false</returns>
		public bool IsBACnetEnabled
		{
			get
			{
				return this.Processor.IsBACnetEnabled;
			}
			set
			{
				this.Processor.IsBACnetEnabled = value;
			}
		}

		/// <summary>
		/// Gets the underlying domain object that this model view is concerned with.
		/// </summary>
		public Processor Processor
		{
			get
			{
				return (Processor)this.DomainObject;
			}
		}

		/// <summary>
		/// The phantom keypads assigned to the processor, built on first read over its observable phantom keypads; changes are mirrored into the ethernet-assigned items.
		/// </summary>
		public PhantomKeypadDeviceModelViewCollection AssignedPhantomKeypads
		{
			get
			{
				if (this.assignedPhantomKeypads == null)
				{
					this.assignedPhantomKeypads = new PhantomKeypadDeviceModelViewCollection(this.Processor.ObservablePhantomKeypads, this);
					this.assignedPhantomKeypads.CollectionChanged += assignedEthernetDevices_CollectionChanged;
				}
				return this.assignedPhantomKeypads;
			}
		}

		/// <summary>
		/// The third-party devices assigned to the processor, built on first read over its observable third-party devices; changes are mirrored into the ethernet-assigned items.
		/// </summary>
		public ThirdPartyDeviceModelViewCollection AssignedThirdPartyDevices
		{
			get
			{
				if (this.assignedThirdPartyDevices == null)
				{
					this.assignedThirdPartyDevices = new ThirdPartyDeviceModelViewCollection(this.Processor.ObservableThirdPartyDevices, this);
					this.assignedThirdPartyDevices.CollectionChanged += assignedEthernetDevices_CollectionChanged;
				}
				return this.assignedThirdPartyDevices;
			}
		}

		/// <summary>
		/// Gets the Id of the system this processor belongs to.
		/// </summary>
		public uint SystemId
		{
			get
			{
				// Callers need an assigned system here, because the getter reads the system's Id
				// directly.
				return this.Processor.ProcessorSystemAssignedTo.Id;
			}
		}

		/// <summary>
		/// Gets and Sets Address Of Processor In System
		/// </summary>
		public uint AddressOfProcessorInSystemOneBased
		{
			get
			{
				return this.Processor.AddressOfProcessorInSystemOneBased;
			}
			set
			{
				this.Processor.AddressOfProcessorInSystemOneBased = value;
			}
		}

		/// <summary>
		/// Gets Address Of Processor In System
		/// </summary>
		public uint AddressOfProcessorInSystemZeroBased
		{
			get
			{
				return this.Processor.AddressOfProcessorInSystemZeroBased;
			}
		}

		/// <summary>
		/// Gets and Sets Processor as V2 certificate processor
		/// </summary>
		public bool IsUsingV2Certificate
		{
			get
			{
				return Processor.IsUsingV2Certificate;
			}
			set
			{
				Processor.IsUsingV2Certificate = value;
			}
		}

		/// <summary>
		/// Gets private Key generated for the processor.
		/// </summary>
		public byte[] SubSystemPrivateKey
		{
			get
			{
				return Processor.SubSystemPrivateKey;
			}
		}

		/// <summary>
		/// Gets the SubSystemCertificate generated for the processor.
		/// </summary>
		internal X509Certificate2 SubSystemCertificate
		{
			get
			{
				return Processor.SubSystemCertificate;
			}
		}

		/// <summary>
		/// Gets whether the SerialNumber is selected or not.
		/// </summary>
		public bool IsSerialNumberSelected
		{
			get
			{
				// A serial number of zero means none has been chosen.
				return SerialNumber != 0;
			}
		}

		/// <summary>
		/// Gets the SerialNumber in hex form.
		/// </summary>
		public string SerialNumberHex
		{
			get
			{
				// Formats the serial as eight upper-case hex digits padded with zeros, so 0x1A2B
				// becomes "00001A2B".
				return SerialNumber.ToString("X8");
			}
		}

		/// <summary>
		/// Gets and sets the Mac Address of processor
		/// </summary>
		public string MacAddress
		{
			get
			{
				return Processor.MacAddress;
			}
			set
			{
				Processor.MacAddress = value;
			}
		}

		/// <summary>
		/// Gets PublicKeyFingerprint of processor
		/// </summary>
		public byte[] PublicKeyFingerprint
		{
			get
			{
				return Processor.PublicKeyFingerprint;
			}
		}

		/// <summary>
		/// Gets the underlying runtime domain object that this model view is concerned with.
		/// </summary>
		internal ProcessorRuntimeDomainObject ProcessorRuntimeDomainObject
		{
			get
			{
				return (ProcessorRuntimeDomainObject)RuntimeDomainObject;
			}
		}

		/// <summary>
		/// Gets the latest available firmware info from device firmware info map
		/// </summary>
		/// <remarks>Gets the latest available firmware info from device firmware info map</remarks>
		public DeviceFirmwareInfo AvailableProcessorFirmwareInfo
		{
			get
			{
				// The getter has a side effect. It first writes the lookup key into the shared
				// static DeviceFirmwareInfoMap.ProcessorDeviceInfo and then reads the singleton's
				// answer, so the key must be set before the read. The first key uses the product
				// type and hardware revision that the device reported.
				if (ProcessorDeviceFirmwareInfo != null)
				{
					DeviceFirmwareInfoMap.ProcessorDeviceInfo = new DeviceInfo(DeviceFamily.Processor, ProcessorDeviceFirmwareInfo.DeviceHardwareInformation.DeviceProductType, ProcessorDeviceFirmwareInfo.DeviceHardwareInformation.DeviceHardwareRevision);

					// If no firmware info available in firmware info map for the hardware, get from product type info
					if ((Singleton<DeviceFirmwareInfoMap>.Instance.AvailableProcessorFirmwareInfo == null))
					{
						// When no package matches the reported hardware, the key falls back to the
						// OS firmware product type from ProductTypeInfo. It uses this processor's
						// HardwareRevision, or the default OS firmware revision when that value is
						// 0.
						DeviceFirmwareInfoMap.ProcessorDeviceInfo = new DeviceInfo(DeviceFamily.Processor, ProductTypeInfo.Instance.OSFirmwareDeviceProductType, this.HardwareRevision == 0 ? ProductTypeInfo.Instance.OSFirmwareDeviceHardwareRevision : this.HardwareRevision);
					}
				}
				else
				{
					// Without a device response the fallback key is used straight away.
					DeviceFirmwareInfoMap.ProcessorDeviceInfo = new DeviceInfo(DeviceFamily.Processor, ProductTypeInfo.Instance.OSFirmwareDeviceProductType, this.HardwareRevision == 0 ? ProductTypeInfo.Instance.OSFirmwareDeviceHardwareRevision : this.HardwareRevision);
				}
				// The result depends on the last key written to the shared map, so the answer
				// belongs to whichever processor set it most recently.
				return Singleton<DeviceFirmwareInfoMap>.Instance.AvailableProcessorFirmwareInfo;
			}
		}

		/// <summary>
		/// Gets current processor's firmware info
		/// </summary>
		/// <remarks>This will contain the available product type and revision as per the device's response which may or may not be available in product type info</remarks>
		public DeviceFirmwareInfo ProcessorDeviceFirmwareInfo
		{
			get
			{
				return this.ProcessorRuntimeDomainObject.ProcessorDeviceFirmwareInfo;
			}
		}

		/// <summary>
		/// Return true if firmware upgrade is available for this device, false
		/// otherwise.
		/// </summary>
		public override bool IsFirmwareUpgradeAvailable
		{
			get
			{
				// Takes the ready-made flag from the runtime object's FirmwareRevStatus instead of
				// comparing versions here.
				return ProcessorRuntimeDomainObject.FirmwareRevStatus.IsFirmwareUpgradeAvailable;
			}
		}

		/// <summary>
		/// check boot firmware update is available for this processor,
		/// </summary>
		public bool IsBootFirmwareUpgradeAvailable
		{
			get
			{
				// Offers a boot upgrade only when the current boot version is known and lower than
				// the available one. For example, current 2.1.0 and available 2.3.0 gives true,
				// while the "0.0.0" sentinel from ProcessorBootFirmwareRev always gives false. A
				// missing package or an unparsable version string is caught and also gives false.
				try
				{
					System.Version availboot = new System.Version(AvailableProcessorFirmwareInfo.DeviceBootInformation.RevString);
					System.Version currboot = new System.Version(ProcessorBootFirmwareRev);
					System.Version defaultValue = new System.Version(0, 0, 0);
					return (!(currboot == defaultValue)) && currboot < availboot;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Gets boot firmware version to be updated
		/// </summary>
		public string BootFirmwareVersion
		{
			get
			{
				// The catch-all turns a missing package or missing boot information into an empty
				// string instead of an exception.
				try
				{
					return AvailableProcessorFirmwareInfo.DeviceBootInformation.RevString;
				}
				catch
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets present boot firmware's revision of this processor.
		/// </summary>
		/// <returns>Processor Boot Firmware Rev is String type</returns>
		public string ProcessorBootFirmwareRevApplicable
		{
			get
			{
				// Boot versions below 2.2.0 are shown as "Unknown". For example, "2.1.5" becomes
				// "Unknown" and "2.2.0" is returned as is; the "0.0.0" sentinel is also shown as
				// "Unknown".
				return (new System.Version(this.ProcessorBootFirmwareRev) >= FirstIPLFirmwareUpdateSupportedBootVersion) ? this.ProcessorBootFirmwareRev : "Unknown";
			}
		}

		/// <summary>
		/// Gets present firmware's revision of this processor.
		/// </summary>
		/// <returns>Firmware revision of the processor.</returns>
		public string OSFirmwareVersion
		{
			get
			{
				try
				{
					// Returns the OS revision of the package found by
					// AvailableProcessorFirmwareInfo, or an empty string when that lookup yields
					// nothing.
					return AvailableProcessorFirmwareInfo.DeviceOSInformation.RevString;
				}
				catch
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets response state
		/// </summary>
		public DeviceResponseStateEnum ResponseReceived
		{
			get
			{
				// The runtime response state is reported only when CommunicationMode equals
				// "Online", compared without regard to case. In every other mode the result is
				// NotApplicable.
				DeviceResponseStateEnum responseTime = DeviceResponseStateEnum.NotApplicable;

				if (string.Compare(GulliverConfiguration.Instance.CommunicationMode, "Online", StringComparison.OrdinalIgnoreCase) == 0)
				{
					responseTime = ProcessorRuntimeDomainObject.ResponseRecieved;
				}

				return responseTime;
			}
		}

		/// <summary>
		/// Gets present boot firmware's revision of this processor.
		/// </summary>
		/// <returns>Processor Boot Firmware Rev is String type</returns>
		public string ProcessorBootFirmwareRev
		{
			get
			{
				// Revisions of 100.0.0 or more are treated as not valid and replaced by "0.0.0",
				// as is a missing FirmwareRevStatus. For example, "2.4.1" is returned and
				// "255.0.0" becomes "0.0.0". The sentinel feeds IsBootFirmwareUpgradeAvailable,
				// ProcessorBootFirmwareRevApplicable and IsOldMainRepeater.
				if (this.ProcessorRuntimeDomainObject.FirmwareRevStatus != null &&
				new System.Version(this.ProcessorRuntimeDomainObject.FirmwareRevStatus.ProcessorBootFirmwareRev) < new System.Version("100.0.0"))
				{
					return this.ProcessorRuntimeDomainObject.FirmwareRevStatus.ProcessorBootFirmwareRev;
				}
				else
				{
					return "0.0.0";
				}
			}
		}

		/// <summary>
		/// Gets present firmware's revision of this processor.
		/// </summary>
		/// <returns>Partial Firmware Rev is String Type</returns>
		public string ProcessorFirmwareRev
		{
			get
			{
				// Falls back to the same "0.0.0" sentinel when no status has been received.
				return this.ProcessorRuntimeDomainObject.FirmwareRevStatus != null ?
							this.ProcessorRuntimeDomainObject.FirmwareRevStatus.ProcessorFirmwareRev : "0.0.0";
			}
		}

		/// <summary>
		/// Gets the number of device failure.
		/// </summary>
		public uint NumberOfDeviceFailure
		{
			get
			{
				// Adds the devices missing from the database to the failure count, so 3 failures
				// and 2 missing devices report 5.
				return this.numberOfDeviceFailure + (uint)this.NotInDatabaseDevicesCount;
			}
		}

		/// <summary>
		/// Gets or sets NotInDatabaseDevicesCount
		/// </summary>
		internal int NotInDatabaseDevicesCount
		{
			get
			{
				return this.notInDatabaseDevicesCount;
			}
			set
			{
				// Notifies NumberOfDeviceFailure rather than this property, because the screens
				// bind to the combined total.
				if (value != notInDatabaseDevicesCount)
				{
					notInDatabaseDevicesCount = value;
					this.OnPropertyChanged("NumberOfDeviceFailure");
				}
			}
		}

		/// <summary>
		/// Gets or sets NetworkSettingsStatus.
		/// </summary>
		public NetworkSettingsStatus NetworkSettingsStatus
		{
			get
			{
				return this.networkSettingsStatus;
			}
			set
			{
				// Raises a notification only on a real change, so repeated status pushes do not
				// refresh bindings.
				if (value != this.networkSettingsStatus)
				{
					this.networkSettingsStatus = value;
					this.OnPropertyChanged("NetworkSettingsStatus");
				}
			}
		}

		/// <summary>
		/// Gets or sets ProcessingPostActivation.
		/// </summary>
		public bool ProcessingPostActivation
		{
			get
			{
				return this.processingPostActivation;
			}
			set
			{
				// Unlike the other setters, this one raises no property-change notification.
				this.processingPostActivation = value;
			}
		}

		/// <summary>
		/// True if this processor is a built in (Janus) processor
		/// </summary>
		public bool IsSystemObjectInstance
		{
			get
			{
				return this.Processor.IsSystemObjectInstance;
			}
		}

		/// <summary>
		/// True if this processor missing LOOBKey
		/// </summary>
		public bool IsLOOBKeyMissing
		{
			get
			{
				// A processor that is not activated is never reported as missing its key.
				return this.IsActivated && this.LoobKey == null;
			}
		}

		/// <summary>
		/// Gets or sets LEAP connection retry count down message.
		/// </summary>
		public int LeapConnectionRetryCountdownSeconds
		{
			get
			{
				return leapConnectionRetryCountdownSeconds;
			}

			set
			{
				// Raises a notification only when the countdown value actually changes, so
				// rewriting the same second does not refresh the binding.
				if (this.leapConnectionRetryCountdownSeconds != value)
				{
					leapConnectionRetryCountdownSeconds = value;
					this.OnPropertyChanged("LeapConnectionRetryCountdownSeconds");
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the Processor node is valid for masterdevicelist update
		/// </summary>
		public bool IsValidForMasterDeviceListUpdate
		{
			get
			{
				bool isValid = false;

				// True exactly when the processor is activated and its key is present, which is
				// the opposite of IsLOOBKeyMissing for an activated processor.
				if (IsActivated && Processor.Loobkey != null)
				{
					isValid = true;
				}

				return isValid;
			}
		}
		/// <summary>
		/// To Deside if a system is selected for Transfer
		/// </summary>
		public bool IsSelectedForTransfer
		{
			get
			{
				return isSelectedForTransfer;
			}
			set
			{
				// The owning system's model view is notified too, so bindings on the system
				// re-read IsSelectedForTransfer; this needs an assigned system.
				if (value != isSelectedForTransfer)
				{
					isSelectedForTransfer = value;
					OnPropertyChanged("IsSelectedForTransfer");
					AssignedProcessorSystemModelView.OnPropertyChanged("IsSelectedForTransfer");
				}
			}
		}

		/// <summary>
		/// To identify is any ESN DALI device is assigned on existing LINK/Link Node or not
		/// </summary>
		private bool isAnyESNDALiAssignedOnLink;
		public bool IsAnyESNDALIAssignedOnLink
		{
			get
			{
				return isAnyESNDALiAssignedOnLink;
			}
			set
			{
				if (value != isAnyESNDALiAssignedOnLink)
				{
					// The value is stored and announced before the parent enclosure refreshes, so
					// the enclosure sees the new value when it recalculates.
					isAnyESNDALiAssignedOnLink = value;
					OnPropertyChanged("IsAnyESNDALIAssignedOnLink");
					RefreshESNDALIDeviceStateForParent();
				}
			}
		}

		private void RefreshESNDALIDeviceStateForParent()
		{
			// Hands the refresh to the enclosure model view that contains this processor.
			EnclosureModelView.RefreshESNDALIDeviceState();
		}

		/// <summary>
		/// Gets firmware revision status of the device in response uptime request
		/// </summary>
		public override FirmwareRevStatus FirmwareRevStatus
		{
			get
			{
				return base.FirmwareRevStatus;
			}
		}

		/// <summary>
		/// Gets parent device model view.
		/// </summary>
		public DeviceGroupModelViewBase ParentDeviceModelView
		{
			get
			{
				// The parent device of a processor is its enclosure model view.
				return EnclosureModelView;
			}
		}
		/// <summary>
		/// Boolean value to identify if DALI parameters should be extracted, Default is False
		/// </summary>
		private bool? isSelectedForDaliParameterExtraction = false;
		public bool? IsSelectedForExtractingDaliParameter
		{
			get
			{
				return this.isSelectedForDaliParameterExtraction;
			}
			set
			{
				// A null value is turned into false before it is passed on. The setter does not
				// write the backing field itself; it hands the value to the child helper first and
				// then to the parent helper.
				if (value == null)
				{
					value = false;
				}
				this.SetIsSelectedForExtractingDaliParameterForChild(value);
				this.SetIsSelectedForExtractingDaliParameterForParent(value);
			}
		}

		/// <summary>
		/// get the Enclosure Type of this processor
		/// </summary>
		public EnclosureType EnclosureType
		{
			get
			{
				return Processor.EnclosureType;
			}
		}

		/// <summary>
		/// Get the Status of the Model View
		/// </summary>
		private ProcessorStatus processorStatus;
		public ProcessorStatus Status
		{
			get
			{
				return this.processorStatus;
			}
			// A change also notifies SecurityStatus, because that getter reads Status.
			private set
			{
				if (this.processorStatus != value)
				{
					this.processorStatus = value;
					OnPropertyChanged("Status");
					OnPropertyChanged("SecurityStatus");
				}
			}
		}

		/// <summary>
		/// Get the Security Status of the Model View
		/// </summary>
		private ProcessorSecurityStatus securityStatus;
		public ProcessorSecurityStatus SecurityStatus
		{
			get
			{
				// ReactivationRequired and NotLEAPConnected are always shown as stored. Any other
				// stored value is shown only while Status is Good, and otherwise the getter
				// returns Unknown.
				return securityStatus == ProcessorSecurityStatus.ReactivationRequired || securityStatus == ProcessorSecurityStatus.NotLEAPConnected || Status == ProcessorStatus.Good ? securityStatus : ProcessorSecurityStatus.Unknown;
			}
			private set
			{
				if (this.securityStatus != value)
				{
					this.securityStatus = value;
					OnPropertyChanged("SecurityStatus");
				}
			}
		}

		/// <summary>
		/// Sets or gets RS232 Connect type, not valid if Processor is on ECL+ backup firmware version
		/// </summary>
		public RS232ConnectionType RS232ConnectionType
		{
			get
			{
				return this.Processor.RS232ConnectionType;
			}
			set
			{
				this.Processor.RS232ConnectionType = value;
			}
		}

		/// <summary>
		/// Sets or gets Processor Device ECP Details
		/// </summary>
		public uint BaudRate
		{
			get
			{
				return this.Processor.BaudRate;
			}
			set
			{
				this.Processor.BaudRate = value;
			}
		}

		/// <summary>
		/// Sets or gets keypad ecp Address
		/// </summary>
		public byte KeypadEcpAddress
		{
			get
			{
				return this.Processor.KeypadEcpAddress;
			}
			set
			{
				this.Processor.KeypadEcpAddress = value;
			}
		}
		/// <summary>
		/// Sets or gets Ris ecp address
		/// </summary>
		public byte RisEcpAddress
		{
			get
			{
				return this.Processor.RisEcpAddress;
			}
			set
			{
				this.Processor.RisEcpAddress = value;
			}
		}

		/// <summary>
		/// Get the PostClaiming Status of the Model View
		/// </summary>
		private PostClaimingStatus postClaimingStatus;
		public PostClaimingStatus PostClaimingStatus
		{
			get
			{
				return this.postClaimingStatus;
			}
			private set
			{
				if (this.postClaimingStatus != value)
				{
					this.postClaimingStatus = value;
					OnPropertyChanged("PostClaimingStatus");
				}
			}
		}

		/// <summary>
		/// Dertermines whether a System Update operation is in progress - which can then be cancelled
		/// </summary>
		public bool CanUpdateBeCancelled
		{
			get
			{
				return this.canUpdateBeCancelled;
			}
			private set
			{
				// Raises a notification only when the value changes.
				if (this.canUpdateBeCancelled != value)
				{
					this.canUpdateBeCancelled = value;
					OnPropertyChanged("CanUpdateBeCancelled");
				}
			}
		}

		/// <summary>
		/// Changes the count of devices not in database
		/// </summary>
		/// <param name="updatedCount">number of devices need to increment</param>
		public void UpdateNotInDatabaseDevicesCount(int updatedCount)
		{
			// updatedCount is a change, not a total, and may be negative. For example, a count of
			// 2 with -1 becomes 1. Both status calculations are then rerun, and the same change is
			// passed to the enclosure so its total moves by the same amount.
			NotInDatabaseDevicesCount = NotInDatabaseDevicesCount + updatedCount;
			UpdateStatus();
			UpdateStatusWithoutBallasts();
			// To update the count in Enclosure Model View
			EnclosureModelView.UpdateNotInDatabaseDevicesCount(updatedCount);
		}

		/// <summary>
		/// Gets or sets whether Boot firmware update is in progress
		/// </summary>
		public bool IsBootFirmwareUpdateInProgress { get; set; }
		#region ModelView properties

		/// <summary>
		/// Gets the ProcessorSystemModelView this processor is assigned to.
		/// </summary>
		public ProcessorSystemModelView AssignedProcessorSystemModelView
		{
			get
			{
				// Returns the cached model view for the assigned system, or null when there is
				// none. The IPAddress setter and IsSelectedForTransfer depend on it.
				return this.Processor.ProcessorSystemAssignedTo != null ? ModelViewCache.GetModelView<ProcessorSystemModelView>(this.Processor.ProcessorSystemAssignedTo) : null;
			}
		}

		/// <summary>
		/// Gets the PoEPortModelView this Processor is assigned to.
		/// </summary>
		public PoEPortModelView PoEPortAssignedTo
		{
			get
			{
				// Looks the port up in ModelViewCache, so the same domain object maps to the
				// cached model view; null when no port is assigned.
				return this.Processor.PoEPortAssignedTo != null ? ModelViewCache.GetModelView<PoEPortModelView>(this.Processor.PoEPortAssignedTo) : null;
			}
		}

		/// <summary>
		/// Gets the IPoEPortConnectable this Processor is assigned to.
		/// </summary>
		public IPoEPortConnectable PoEPortConnectable
		{
			get
			{
				// The processor domain object itself is the connectable object.
				return this.Processor;
			}
		}

		/// <summary>
		/// Gets the AreaModelViewCollection this processor is assigned to.
		/// </summary>
		private AreaModelViewCollection associatedAreaModelViewCollection;
		public AreaModelViewCollection AssociatedAreaModelViewCollection
		{
			get
			{
				// Built once over the domain object's observable area list, so later area changes
				// reach it through that list rather than by rebuilding.
				if (this.associatedAreaModelViewCollection == null)
				{
					this.associatedAreaModelViewCollection = new AreaModelViewCollection(this.Processor.ObservableAssignedAreas, this);
				}

				return this.associatedAreaModelViewCollection;
			}
		}

		private BACNetPropertiesModelView bACNetPropertiesModelView;
		/// <summary>
		/// Gets the BACnet properties model view
		/// </summary>
		public  BACNetPropertiesModelView BACNetPropertiesModelView
		{
			get
			{
				if (this.bACNetPropertiesModelView == null)
				{
					// Fetched from ModelViewCache on first read and then held in the field.
					this.bACNetPropertiesModelView = ModelViewCache.GetModelView<BACNetPropertiesModelView>(this.Processor.BACNetProperties);
				}
				return this.bACNetPropertiesModelView;
			}
		}

		/// <summary>
		/// Gets the CompositeCollection the processor is in.
		/// </summary>
		/// <remarks>This is intended for XAML binding. Only bind as a source.</remarks>
		public CompositeCollection CompositeAssociatedAreaModelViewCollection
		{
			get
			{
				// Builds a new CompositeCollection on every read. It holds the sorted area view
				// followed by one AddNewAreaModelView linked back to this processor, so the add
				// entry always comes after the areas.
				CompositeCollection cc = new CompositeCollection();

				CollectionContainer cc1 = new CollectionContainer();
				cc1.Collection = this.AssociatedAreasCollectionView;
				cc.Add(cc1);
				cc.Add(new AddNewAreaModelView() { ProcessorModelView = this });

				return cc;
			}
		}

		/// <summary>
		/// Gets the ListCollectionView the processor is in.
		/// </summary>
		/// <remarks>This is intended for XAML binding. Only bind as a source.</remarks>
		private ObservableCollectionView associatedAreasCollectionView;
		public ListCollectionView AssociatedAreasCollectionView
		{
			get
			{
				// The view is created once, with the SortAssociatedAreasByIndex comparer and
				// SortOrder registered in PropertyChangedDescriptions.
				if (this.associatedAreasCollectionView == null)
				{
					this.associatedAreasCollectionView = new ObservableCollectionView(this.AssociatedAreaModelViewCollection);
					this.associatedAreasCollectionView.CustomSort = new SortAssociatedAreasByIndex();
					this.associatedAreasCollectionView.PropertyChangedDescriptions.Add("SortOrder");
				}

				// Bindings receive the inner ListCollectionView, not the ObservableCollectionView
				// wrapper.
				return this.associatedAreasCollectionView.View;
			}
		}

		List<DomainObjectModelViewBase> ethernetAndLinkNodeModelViewCollection;
		public List<DomainObjectModelViewBase> EthernetAndLinkNodeModelViewCollection
		{
			get
			{
				// Filled by PopulateEthernetAndLinkNodeModelViewCollection on first read; after
				// that the same list is returned.
				if (this.ethernetAndLinkNodeModelViewCollection == null)
				{
					PopulateEthernetAndLinkNodeModelViewCollection();
				}

				return this.ethernetAndLinkNodeModelViewCollection;
			}
		}

		public bool HasEthernetLink
		{
			get
			{
				// Reading this property fills the Ethernet and link node list if that has not
				// happened yet.
				return EthernetAndLinkNodeModelViewCollection.Any(e => e is EthernetModelView);
			}
		}
		/// <summary>
		/// Gets the LinkNodeModelViewCollection this processor is assigned to.
		/// </summary>
		private LinkNodeModelViewCollection linkNodeModelViewCollection;
		public LinkNodeModelViewCollection LinkNodeModelViewCollection
		{
			get
			{
				if (this.linkNodeModelViewCollection == null)
				{
					this.linkNodeModelViewCollection = new LinkNodeModelViewCollection(this.Processor.ObservableLinkNodes, this);
				}

				return this.linkNodeModelViewCollection;
			}
		}

		public LinkNodeModelViewCollection LinkNodeModelViewCollectionForDevicesScreen
		{
			get
			{
				// With EnableDeviceHealthV2 on, each read builds a new collection over the same
				// link nodes and drops every link whose IsCcaLink is true. With the flag off, the
				// shared cached collection is returned unchanged.
				if (FeatureFlagServiceProvider.FeatureFlagType.EnableDeviceHealthV2.IsFeatureFlagEnabled())
				{
					LinkNodeModelViewCollection linksForDevicesScreen = new LinkNodeModelViewCollection(this.Processor.ObservableLinkNodes, this);
					foreach(LinkNodeModelView link in this.LinkNodeModelViewCollection)
					{
						if(link.IsCcaLink)
						{
							linksForDevicesScreen.Remove(link);
						}
					}
					return linksForDevicesScreen;
				}
				return this.LinkNodeModelViewCollection;
			}
		}

		/// <summary>
		/// Gets the filtered link nodes this processor is assigned to.
		/// </summary>
		private ObservableFilteredCollection<LinkNodeModelView> linkNodeMVCollectionFilteredOnLinkType;
		public ObservableFilteredCollection<LinkNodeModelView> LinkNodeMVCollectionFilteredOnLinkType
		{
			get
			{
				if (this.linkNodeMVCollectionFilteredOnLinkType == null)
				{
					// Created once over LinkNodeModelViewCollection with
					// DomainModelViewCollectionFilter as the test. A change notification is raised
					// when it is first created.
					this.linkNodeMVCollectionFilteredOnLinkType = new ObservableFilteredCollection<LinkNodeModelView>(this.DomainModelViewCollectionFilter, this.LinkNodeModelViewCollection, "ShowLinkNodeForUpgrade");
					OnPropertyChanged("LinkNodeMVCollectionFilteredOnLinkType");
				}

				return this.linkNodeMVCollectionFilteredOnLinkType;
			}
		}

		/// <summary>
		/// Filter model views
		/// </summary> 
		private bool DomainModelViewCollectionFilter(object linkNodeModelView)
		{
			LinkNodeModelView linkNode = (LinkNodeModelView)linkNodeModelView;
			// Keeps a link node only when its link type is applicable for device firmware upgrade.
			// RF links are kept only when the project allows RF links to be shown. The cast means
			// only LinkNodeModelView items are expected.
			return linkNode.LinkType.IsApplicableForDeviceFirmwareUpgrade() && (ProjectModelView.GetInstance.CanShowRFLinks || !linkNode.IsRFLink);
		}

		/// <summary>
		/// Gets the sorted LinkNodeModelViewCollection.
		/// </summary>
		private List<DomainObjectModelViewBase> sortedLinkNodeModelViewCollection;
		public List<DomainObjectModelViewBase> SortedLinkNodeModelViewCollection
		{
			get
			{
				if (this.sortedLinkNodeModelViewCollection == null)
				{
					// Takes a snapshot list of the link nodes and reverses it when
					// LinkNodeModelViewCollectionNeedsToBeReversed says so. The snapshot is cached
					// and does not follow later link node changes.
					this.sortedLinkNodeModelViewCollection = this.LinkNodeModelViewCollection.Cast<DomainObjectModelViewBase>().ToList<DomainObjectModelViewBase>();
					if (this.LinkNodeModelViewCollectionNeedsToBeReversed())
					{
						this.sortedLinkNodeModelViewCollection.Reverse();
					}
				}

				return this.sortedLinkNodeModelViewCollection;
			}
		}

		/// <summary>
		///   Gets the number of assigned third party devices.
		/// </summary>
		public int EthernetAssignedCount
		{
			get
			{
				// The count comes from AssignedThirdPartyDevices, not from any Ethernet link
				// collection.
				return this.AssignedThirdPartyDevices.Count;
			}
		}

		/// <summary>
		/// Gets or sets whether processor is in boot mode.
		/// </summary>
		public bool IsInBootMode { set; get; }
		/// <summary>
		/// Gets or sets Main repeater Status
		/// </summary>
		public string MainRepeaterStatus { get; set; }

		public bool IsOldMainRepeater
		{
			get
			{
				// True for boot versions below 2.2.0, including the "0.0.0" sentinel returned when
				// the version is unknown.
				System.Version boot = new System.Version(ProcessorBootFirmwareRev);
				return FirstIPLFirmwareUpdateSupportedBootVersion > boot;
			}
		}

		/// <summary>
		/// Gets the number of assigned devices on all links on this processor.
		/// </summary>
		/// <returns>Number of assigned devices on all links.</returns>
		public int AssignedDeviceCount
		{
			get
			{
				int numberDevicesAssigned = 0;

				// Sums AssignedLinkLoadCount over the associated areas, so the device total comes
				// from area link loads rather than from the links themselves.
				foreach (AreaModelView area in this.AssociatedAreaModelViewCollection)
				{
					numberDevicesAssigned += area.AssignedLinkLoadCount;
				}

				return numberDevicesAssigned;
			}
		}

		/// <summary>
		/// Gets the maximum number of devices that can be assigned excluding repeaters (auxiliary and main).
		/// </summary>
		/// <returns></returns>
		public int MaximumNonRepeaterDevicesAllowed
		{
			get
			{
				// Reserves MaxAuxRepeatersCountPerProcessor slots, so a maximum of 100 devices
				// leaves 96. With no counted links the maximum is 0 and the result is -4.
				return this.MaximumNumberOfDevices - ProcessorModelView.MaxAuxRepeatersCountPerProcessor;
			}
		}

		/// <summary>
		/// Gets the number of assigned devices excluding repeaters (auxiliary and main).
		/// </summary>
		/// <returns></returns>
		public int AssignedNonRepeaterDevicesCount
		{
			get
			{
				// Removes the auxiliary repeaters and one main repeater, so 20 assigned devices
				// with 2 auxiliary repeaters leave 17.
				return this.AssignedDeviceCount - this.AssignedAuxRepeatersCount - 1; // Subtracting 1 for main repeater
			}
		}

		/// <summary>
		/// Gets the maximum number of devices that can be assigned on all links on this processor.
		/// </summary>
		/// <returns>Number of maximum devices that can be assigned on all links.</returns>
		public int MaximumNumberOfDevices
		{
			get
			{
				// Sums each counted link's MaximumNumberOfDevices.
				return this.CalculateNumberOfDevicesOrZones(ProcessorModelView.maxDevices);
			}
		}

		/// <summary>
		/// Gets the maximum number of zones that can be assigned on all links on this processor.
		/// </summary>
		/// <returns>Number of maximum zones that can be assigned on all links, -1 if the processor is full</returns>
		public int MaximumNumberOfZones
		{
			get
			{
				// Sums each counted link's MaximumNumberOfZones.
				return this.CalculateNumberOfDevicesOrZones(ProcessorModelView.maxZones);
			}
		}

		/// <summary>
		/// Gets the number of assigned devices on all links on this processor.
		/// </summary>
		/// <returns>Number of assigned devices on all links.</returns>
		private int numberOfAssignedDevices;
		public int NumberOfAssignedDevices
		{
			get
			{
				return this.numberOfAssignedDevices;
			}
			private set
			{
				if (this.numberOfAssignedDevices != value)
				{
					this.numberOfAssignedDevices = value;
					this.OnPropertyChanged("NumberOfAssignedDevices");
				}
			}
		}

		/// <summary>
		/// Gets the number of  devices on all links on this processor
		/// which needs activation.
		/// </summary>
		private int numberOfAssignedDevicesNeedsActivation;
		public int NumberOfAssignedDevicesNeedsActivation
		{
			get
			{
				return this.numberOfAssignedDevicesNeedsActivation;
			}
			private set
			{
				if (this.numberOfAssignedDevicesNeedsActivation != value)
				{
					this.numberOfAssignedDevicesNeedsActivation = value;
					this.OnPropertyChanged("NumberOfAssignedDevicesNeedsActivation");
				}
			}
		}

		/// <summary>
		/// Gets the number of activated devices on all links on this processor.
		/// </summary>
		/// <returns>Number of activated devices on all links.</returns>
		private int numberOfActivatedDevices;
		public int NumberOfActivatedDevices
		{
			get
			{
				return this.numberOfActivatedDevices;
			}
			private set
			{
				if (this.numberOfActivatedDevices != value)
				{
					this.numberOfActivatedDevices = value;
					this.OnPropertyChanged("NumberOfActivatedDevices");
				}
			}
		}

		/// <summary>
		/// Gets the number of assigned ballasts on all links on this processor.
		/// </summary>
		/// <returns>Number of assigned devices on all links.</returns>
		private int numberOfAssignedBallasts;
		public int NumberOfAssignedBallasts
		{
			get
			{
				return this.numberOfAssignedBallasts;
			}
			private set
			{
				if (this.numberOfAssignedBallasts != value)
				{
					this.numberOfAssignedBallasts = value;
					this.OnPropertyChanged("NumberOfAssignedBallasts");
				}
			}
		}

		/// <summary>
		/// Gets the number of activated ballasts on all links on this processor.
		/// </summary>
		/// <returns>Number of activated ballasts on all links.</returns>
		private int numberOfActivatedBallasts;
		public int NumberOfActivatedBallasts
		{
			get
			{
				return this.numberOfActivatedBallasts;
			}
			private set
			{
				if (this.numberOfActivatedBallasts != value)
				{
					this.numberOfActivatedBallasts = value;
					this.OnPropertyChanged("NumberOfActivatedBallasts");
				}
			}
		}

		/// <summary>
		/// Gets the number of sensors assigned on QSM on all links on associated with processor.
		/// </summary>
		private int numberOfSensorsAssignedOnQSM;
		public int NumberOfSensorsAssignedOnQSM
		{
			get
			{
				return this.numberOfSensorsAssignedOnQSM;
			}
			private set
			{
				if (this.numberOfSensorsAssignedOnQSM != value)
				{
					this.numberOfSensorsAssignedOnQSM = value;
					this.OnPropertyChanged("NumberOfSensorsAssignedOnQSM");
				}
			}
		}

		/// <summary>
		/// Gets the number of sensors activated on QSM on all links on associated with processor.
		/// </summary>
		private int numberOfSensorsActivatedOnQSM;
		public int NumberOfSensorsActivatedOnQSM
		{
			get
			{
				return this.numberOfSensorsActivatedOnQSM;
			}
			private set
			{
				if (this.numberOfSensorsActivatedOnQSM != value)
				{
					this.numberOfSensorsActivatedOnQSM = value;
					this.OnPropertyChanged("NumberOfSensorsActivatedOnQSM");
				}
			}
		}

		/// <summary>
		/// Gets the number of zones assigned on all links on this processor.
		/// </summary>
		/// <returns>Number of assigned zones on all links.</returns>
		public int NumberOfAssignedZones
		{
			get
			{
				// Sums the occupied zone slots on each counted link.
				return this.CalculateNumberOfDevicesOrZones(ProcessorModelView.assignedZones);
			}
		}

		/// <summary>
		/// Method to calculate the number of devices or zones.
		/// </summary>
		/// <param name="whatToCalculate">what to calculate: maxDevices for maximum allowed devices, maxZones for maximum allowed zones and assignedZones for number of assigned zones.</param>
		/// <returns>returns number of devices or zones based on whatToCalculate.</returns>
		private int CalculateNumberOfDevicesOrZones(string whatToCalculate)
		{
			// Walks every link node, skips nodes with no link and DMX input links, and adds the
			// value chosen by the key. For example, two links allowing 99 devices each plus one
			// DMX input link give 198. An unknown key adds nothing and returns 0.
			int number = 0;

			LinkModelView link = null;

			foreach (LinkNodeModelView link_node in this.LinkNodeModelViewCollection)
			{
				link = link_node.LinkAssignedTo;

				if (link != null && !link.IsDMXInputLink)
				{
					switch (whatToCalculate)
					{
						case ProcessorModelView.maxDevices:
							number += Convert.ToInt32(link.MaximumNumberOfDevices);
							break;

						case ProcessorModelView.maxZones:
							number += Convert.ToInt32(link.MaximumNumberOfZones);
							break;

						case ProcessorModelView.assignedZones:
							number += link.NumberOfOccupiedZoneSlotsOnLink;
							break;
					}
				}
			}

			return number;
		}

		private bool? isFirmwareUpgradeRequested;

		/// <summary>
		/// Gets or sets wether this device should be upgraded
		/// </summary>
		public bool? IsFirmwareUpgradeRequested
		{
			get { return this.isFirmwareUpgradeRequested; }
			set
			{
				// Acts only on a change. It notifies, then pushes the value down to the link nodes
				// and up to the parent enclosure, in that order. Unlike
				// IsSelectedForExtractingDaliParameter, a null value is passed along unchanged.
				if (this.isFirmwareUpgradeRequested != value)
				{
					this.isFirmwareUpgradeRequested = value;
					this.OnPropertyChanged("IsFirmwareUpgradeRequested");
					this.UpdateFirmwareUpgradeCheckedForChildLinkNodes(value);
					this.UpdateParentEnclosureFirmwareUpgradeChecked(value);
				}
			}
		}
		#endregion
	}
}
