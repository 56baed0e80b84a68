/*
 * Wraps one DiscoveredDevice for binding. The constructor copies every tag into a dictionary of
 * DiscoveredDeviceTagModelView keyed by tag name and lifts a few values into plain properties. It
 * then matches the device's MAC address against the open project's processors and bridges to set
 * IsActivated and IsUpdating. Most network properties read straight from that dictionary by fixed
 * tag keys, so a getter throws KeyNotFoundException when the device did not report its tag.
 * Identifying and activating both write new text through the tag views, whose setters validate it,
 * and then send the tag set to the device through DeviceIPModelView. Once linked to a processor or
 * bridge, the view listens to that object's PropertyChanged events to keep IsActivated and the
 * address properties current.
 */
namespace Belridor.Gulliver.ModelViews
{
	using System;
	using System.Collections.Generic;
	using System.Net;
	using System.Text;
	using System.ComponentModel;
	using System.Linq;

	using Belridor.Gulliver.Infrastructure;
	using Belridor.Gulliver.Infrastructure.Configuration;
	using Belridor.DeviceIP;
	using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
	using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
	using Belridor.Gulliver.InfoObjects.ModelInfo;
	using Belridor.Gulliver.Infrastructure.I18N;
	using System.Net.NetworkInformation;
	using Microsoft.Extensions.Logging;
	using Belridor.Gulliver.CoreInfrastructure;

	/// <summary>
	/// Model View class for Discoved Device
	/// </summary>
	public class DiscoveredDeviceModelView : ModelViewBase
	{
		/// <summary>
		/// Keyed by tag name. ParseDevice fills it once, and
		/// ValidateAndSetValueInDiscoveredDeviceTags later edits the entries in place before they
		/// are sent to the device.
		/// </summary>
		private Dictionary<string, DiscoveredDeviceTagModelView> discoveredDeviceTags;
		/// <summary>
		/// Tags the device sent outside the recognized set; GUID and CanExtract look up their keys
		/// here.
		/// </summary>
		private Dictionary<string, DiscoveredDeviceTagModelView> unrecognizedDeviceTags;
		private bool isActivated = false;
		/// <summary>
		/// Backing field for ActivatedDevice, whose setter also moves the PropertyChanged
		/// subscription from the old processor to the new one.
		/// </summary>
		private ProcessorModelView processorModelView;
		private BelridorConnectBridgeModelView connectBridgeModelView;
		private string activationErrors;
		private bool isUpdating = false;

		// Version where cachedjson files are created on devices with NS process
		private const string minSupportedVerForExtractionAsString = "1. 9. 9 ";
		/// <summary>
		/// Chosen instead of the other minimum when the configured product is a Quantum or MyRoom
		/// product; IsExtractionSupported compares OSVersion against it.
		/// </summary>
		private const string minSupportedQuantumVersionForExtraction = "2.7.223";

		/// <summary>
		/// Tag names as they appear in DiscoveredDeviceTags. The getters that index with these keys
		/// directly throw when the device did not report the tag; only the getters that check
		/// ContainsKey or TryGetValue tolerate a missing tag.
		/// </summary>
		internal const string PROCESSOR_TYPE_KEY = "DEVTYPE";
		private const string SYSTEM_ADDRESS_KEY = "IPLADDR";
		private const string IP_ADDRESS_KEY = "IPADDR";
		private const string DHCP_KEY = "DHCP";
		private const string SERIAL_NUMBER_KEY = "SERNUM";
		private const string MAC_ADDRESS_KEY = "MACADDR";
		private const string ID_PROC_KEY = "IDPROC";
		private const string PROCESSOR_NUMBER_KEY = "DEVADDR";
		private const string SYSTEM_NUMBER_KEY = "SYSADDR";
		private const string GATEWAY_ADDRESS_KEY = "GATEADDR";
		private const string SUBNET_ADDRESS_KEY = "SUBNETMK";
		private const string HARDWARE_REVISION_KEY = "HARDWAREREV";
		private const string PRODUCT_FAMILY_KEY = "PRODFAM";
		private const string LeapKey = "LEAP";
		private const string GUIDKey = "GUID";
		private const string DNS_ADDRESS_KEY = "DNSADDR";
		private const string ALTERNATE_DNS_ADDRESS_KEY = "ALTDNSADDR";
		private const string CanExtractKey = "CANEXTRACT";
		private const string GUICodeVersionKey = "MINCODEVER";
		private const string FIRMWARE_REVISION_KEY = "CODEVER";
		const int TelnetPort = 23;
		/// <summary>
		/// These two keys carry the system's first assigned processor's serial number and IP
		/// address into the device during activation.
		/// </summary>
		const string PROCSERNUM = "PROCSERNUM";
		const string PROCIP = "PROCIP";

		/// <summary>
		/// Invalid Hardware Revision number
		/// </summary>
		public const uint InvalidHardwareRevision = UInt32.MaxValue;

		/// <summary>
		/// Constructor for DiscoveredDeviceModelView
		/// </summary>
		/// <param name="discoveredDevice">DiscoveredDevice</param>
		internal DiscoveredDeviceModelView(DiscoveredDevice discoveredDevice)
		{
			this.InitializeMyself();
			this.DiscoveredDevice = discoveredDevice;
			// Both dictionaries must exist before ParseDevice, which adds to them.
			this.discoveredDeviceTags = new Dictionary<string, DiscoveredDeviceTagModelView>();
			this.unrecognizedDeviceTags = new Dictionary<string, DiscoveredDeviceTagModelView>();
			// ParseDevice must run before CheckIfActivated, because the project match compares the
			// MacAddress that parsing sets.
			this.ParseDevice(discoveredDevice);
			this.CheckIfActivated();
		}

		/// <summary>
		/// Activated device
		/// </summary>
		public ProcessorModelView ActivatedDevice
		{
			get { return this.processorModelView; }
			private set
			{
				if (this.processorModelView != value)
				{
					// Unsubscribes from the old processor before the swap and subscribes to the
					// new one after it, so only the current processor forwards events here; both
					// helpers skip null.
					this.RemoveProcessorPropertyChangeHandler();
					this.processorModelView = value;
					this.OnPropertyChanged(nameof(this.ActivatedDevice));
					this.AddProcessorPropertyChangeHandler();
				}
			}
		}

		/// <summary>
		/// Activated device
		/// </summary>
		public BelridorConnectBridgeModelView ActivatedConnectBridge
		{
			get { return this.connectBridgeModelView; }
			private set
			{
				if (this.connectBridgeModelView != value)
				{
					// Same subscription swap as ActivatedDevice, applied to the bridge.
					this.RemoveConnectBridgePropertyChangeHandler();
					this.connectBridgeModelView = value;
					this.OnPropertyChanged(nameof(this.ActivatedConnectBridge));
					this.AddConnectBridgePropertyChangeHandler();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the device is activated
		/// </summary>
		public bool IsActivated
		{
			get { return this.isActivated; }
			private set
			{
				if (this.isActivated != value)
				{
					this.isActivated = value;
					this.OnPropertyChanged(nameof(this.IsActivated));
				}
			}
		}

		/// <summary>
		/// Gets the Hardware Revision
		/// </summary>
		public string HardwareRevision { get; private set; }

		/// <summary>
		/// Gets the valid Hardware Revision number from SOMCL.
		/// For invalid/uninitialized reasons, the Hardware revision as returned per SOMCL schemes will be int.MaxValue
		/// The above has been done to maintain consistency between SOMCL old and new way of hardware revision retrieval.
		/// When the old way is removed, we can return UInt32? instead of AN unsigned int, so that in case of unintialization, GUI can receive the same as null.
		/// </summary>
		public uint HardwareRevisionNumber
		{
			get
			{
				// Starts at UInt32.MaxValue and keeps that value for a non-processor that sent no
				// HARDWAREREV tag. Processors take the revision from model info by device class.
				// Other devices parse the tag text, so "3" gives 3, while text that is not numeric
				// makes uint.Parse throw.
				uint hwRevisionNumber = InvalidHardwareRevision;
				if (this.DiscoveredDevice.IsProcessor)
				{
					hwRevisionNumber = ModelInfoObjectBase.GetDeviceHardwareRevision((uint)this.DeviceClassType);
				}
				//Device beyond May-2022 will return the right Hardware revision
				//and will be in the responses packet.
				else if (!string.IsNullOrEmpty(this.HardwareRevision))
				{
					hwRevisionNumber = uint.Parse(this.HardwareRevision, I18NManager.CurrentCulture);
				}

				return hwRevisionNumber;
			}
		}

		/// <summary>
		/// Gets the Device Type
		/// </summary>
		public string DeviceType { get; private set; }

		/// <summary>
		/// Gets the Serial Number
		/// </summary>
		public string SerialNumber { get; private set; }

		/// <summary>
		/// Gets the Mac Address
		/// </summary>
		public string MacAddress { get; private set; }

		/// <summary>
		/// Gets the Firmware Revision
		/// </summary>
		public string FirmwareRevision { get; private set; }

		/// <summary>
		/// Gets the Device Class Type of the discovered device
		/// </summary>
		public DeviceClass DeviceClassType
		{
			get
			{
				// The raw class number is cast to the enum, and numbers DeviceClass does not
				// define become Invalid. An Invalid processor then falls back to
				// HQPXEGUIProcessor, so DeviceFamily, DeviceProduct and HardwareRevisionNumber
				// still have a class to look up.
				DeviceClass deviceClass = (DeviceClass)this.DiscoveredDevice.DeviceClass;

				if (!Enum.IsDefined(typeof(DeviceClass), deviceClass))
				{
					deviceClass = DeviceClass.Invalid;
				}

				if (deviceClass == DeviceClass.Invalid && this.DiscoveredDevice.IsProcessor)
				{
					deviceClass = DeviceClass.HQPXEGUIProcessor;
				}

				return deviceClass;
			}
		}

		/// <summary>
		/// Gets the Device Family of the discovered device
		/// </summary>
		public DeviceFamily DeviceFamily
		{
			get { return ModelInfoObjectBase.GetDeviceFamilyType((uint)this.DeviceClassType); }
		}

		/// <summary>
		/// Gets the Device Product of the discovered device
		/// </summary>
		public DeviceProduct DeviceProduct
		{
			get { return ModelInfoObjectBase.GetDeviceProduct((uint)this.DeviceClassType); }
		}

		/// <summary>
		/// Gets activation errors
		/// </summary>
		public string ActivationErrors
		{
			get
			{
				return this.activationErrors;
			}
			private set
			{
				if (this.activationErrors != value)
				{
					this.activationErrors = value;
					this.OnPropertyChanged(nameof(this.ActivationErrors));
				}
			}
		}

		/// <summary>
		/// Gets Name With IP
		/// </summary>
		public string NameWithIP
		{
			get
			{
				string nameWithIp;

				// An activated device linked to a project processor shows that processor's display
				// name followed by the localized IP text; any other device shows the localized
				// discovered-devices label followed by the raw IP.
				if (this.IsActivated && this.ActivatedDevice != null)
				{
					nameWithIp = this.ActivatedDevice.DisplayName + VisualIdManager.GetManager().GetString(I18NStringKey.INET_ROOM_COLUMN_IP, this.IPAddress);
				}
				else
				{
					nameWithIp = VisualIdManager.GetManager().GetString(I18NStringKey.INET_DISCOVERED_DEVICES) + this.IPAddress;
				}

				return nameWithIp;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is identifying based on the flashing LED
		/// </summary>
		public bool IsIdentifying
		{
			get
			{
				// The IDPROC tag is optional, so its absence reads as not identifying; when it is
				// present, its value text goes through Convert.ToBoolean.
				if (!this.DiscoveredDeviceTags.ContainsKey(ID_PROC_KEY))
				{
					return false;
				}

				return Convert.ToBoolean(this.DiscoveredDeviceTags[ID_PROC_KEY].Value);
			}
		}

		/// <summary>
		/// Gets discovered device ip address
		/// </summary>
		public string IPAddress
		{
			get
			{
				// Reads the tag's display value, so after CopyValuesFromProcessor this returns the
				// project's address rather than the one the device reported.
				return this.DiscoveredDeviceTags[IP_ADDRESS_KEY].Value;
			}
		}

		/// <summary>
		/// Gets gateway address
		/// </summary>
		public string GatewayAddress
		{
			get
			{
				return this.DiscoveredDeviceTags[GATEWAY_ADDRESS_KEY].Value;
			}
		}

		/// <summary>
		/// Gets Subnet mask
		/// </summary>
		public string SubnetMask
		{
			get
			{
				return this.DiscoveredDeviceTags[SUBNET_ADDRESS_KEY].Value;
			}
		}

		/// <summary>
		/// Gets system's ethernet address
		/// </summary>
		public string SystemAddress
		{
			get
			{
				return this.DiscoveredDeviceTags[SYSTEM_ADDRESS_KEY].Value;
			}
		}

		/// <summary>
		/// Gets discovered device system number
		/// </summary>
		public string SystemNumber
		{
			get
			{
				return this.DiscoveredDeviceTags[SYSTEM_NUMBER_KEY].Value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is DHCP enabled
		/// </summary>
		public bool IsDHCPEnabled
		{
			get
			{
				// Convert.ToBoolean accepts only "True" or "False" text (case-insensitive) and
				// throws on anything else.
				return Convert.ToBoolean(this.DiscoveredDeviceTags[DHCP_KEY].Value);
			}
		}

		/// <summary>
		/// Gets local nic's ip address for the device
		/// </summary>
		public IPAddress LocalNicIPAddress
		{
			get
			{
				return this.DiscoveredDevice.LocalNicIPAddress;
			}
		}

		/// <summary>
		/// Gets local nic's subnet mask for the device
		/// </summary>
		public IPAddress LocalNicSubnetMask
		{
			get
			{
				return this.DiscoveredDevice.LocalNicSubnetMask;
			}
		}

		/// <summary>
		/// Gets local nic's default gateway for the device
		/// </summary>
		public IPAddress LocalNicDefaultGateway
		{
			get
			{
				return this.DiscoveredDevice.LocalNicDefaultGateway;
			}
		}

		/// <summary>
		/// Gets local nic's preferred DNS address for the device
		/// </summary>
		public IPAddress LocalNicPreferredDnsAddress
		{
			get
			{
				return this.DiscoveredDevice.LocalNicPreferredDNSAddress;
			}
		}

		/// <summary>
		/// Gets local nic's alternate DNS address for the device
		/// </summary>
		public IPAddress LocalNicAlternateDnsAddress
		{
			get
			{
				return this.DiscoveredDevice.LocalNicAlternateDnsAddress;
			}
		}

		/// <summary>
		/// Gets discovered device description
		/// </summary>
		public string Description
		{
			get
			{
				return this.DiscoveredDevice.DeviceTypeInfo.Description;
			}
		}

		/// <summary>
		/// Gets the project name stored in local NIC
		/// </summary>
		public string ProjectName
		{
			get
			{
				return this.DiscoveredDevice.LocalNicProjectName;
			}
		}

		/// <summary>
		/// Gets Discovered device tag data for tags defined in DiscoveredDeviceTagConfiguration.xml
		/// </summary>
		public Dictionary<string, DiscoveredDeviceTagModelView> DiscoveredDeviceTags
		{
			get { return this.discoveredDeviceTags; }
		}

		/// <summary>
		/// Gets the discovered device
		/// </summary>
		internal DiscoveredDevice DiscoveredDevice { get; private set; }

		/// <summary>
		/// Gets a value indicating whether this instance is updating discovered device properties
		/// </summary>
		public bool IsUpdating
		{
			get { return this.isUpdating; }
			internal set
			{
				if (this.isUpdating != value)
				{
					this.isUpdating = value;
					this.OnPropertyChanged(nameof(this.IsUpdating));
				}
			}
		}

		/// <summary>
		/// Gets or sets the last tweak timestamp.
		/// </summary>
		public UInt32 LastTweakTimestamp { get; set; }

		/// <summary>
		/// Gets the last tweak timestamp as a date (mm/dd/yyyy). Returns empty string if no timestamp.
		/// </summary>
		public string LastTweakTimestampInDateFormat
		{
			get
			{
				// Zero means no timestamp and yields the empty string.
				string timestampInDateFormat = "";
				if (this.LastTweakTimestamp > 0)
				{
					// Any other value counts seconds from the fixed epoch built here; for example,
					// 86400 gives the day after the epoch. The '/' in the format is replaced by
					// the current culture's date separator.
					DateTime timestampInDateTimeFormat = new DateTime(2000, 1, 1, 0, 0, 0).AddSeconds(this.LastTweakTimestamp);
					timestampInDateFormat = string.Format("{0:MM/dd/yyyy}", timestampInDateTimeFormat);
				}
				return timestampInDateFormat;
			}
		}

		/// <summary>
		/// Gets Operating System Version of the device
		/// </summary>
		public Version OSVersion
		{
			get { return this.DiscoveredDevice.OSVersion; }
		}

		/// <summary>
		/// Gets a value indicating whether [secure connection protocol is supported]
		/// </summary>
		public bool IsSecureConnectionSupported
		{
			get { return this.DiscoveredDevice.IsSecureConnectionSupported; }
		}

		/// <summary>
		/// Gets a value indicating whether open belridor connect bridge url opening is required
		/// </summary>
		public bool IsConnectBridgeLicenseUpdateRequired
		{
			get { return this.DiscoveredDevice.IsConnectBridgeLicenseUpdateRequired; }
		}

		/// <summary>
		/// Gets a value indicating whether OSVersion is greater than the minimum supported version for extraction.
		/// </summary>
		public bool IsExtractionSupported
		{
			get
			{
				// The comparison is strict and works component by component, so a device reporting
				// exactly the minimum version is not supported, while a device one build above it
				// is.
				return this.OSVersion > this.MinSupportedOSVersionForExtraction;
			}
		}

		/// <summary>
		/// Gets Product Family
		/// </summary>
		public string ProductFamily
		{
			get
			{
				return DiscoveredDeviceTags[PRODUCT_FAMILY_KEY].Value;
			}
		}

		/// <summary>
		/// Gets Device Product Type
		/// </summary>
		public string DeviceProductType
		{
			get
			{
				// This key is a literal rather than one of the constants, and it throws like the
				// other direct lookups when the tag is missing.
				return DiscoveredDeviceTags["PRODTYPE"].Value;
			}
		}

		/// <summary>
		/// Gets Min GUI Version
		/// </summary>
		public string MinGUIVersion
		{
			get
			{
				DiscoveredDeviceTagModelView discoveredDeviceTagModelView;
				// A missing MINCODEVER tag yields null instead of throwing.
				if (discoveredDeviceTags.TryGetValue(GUICodeVersionKey, out discoveredDeviceTagModelView))
				{
					return discoveredDeviceTagModelView.Value;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether has Leap
		/// </summary>
		public bool Leap
		{
			get
			{
				// A missing tag means false; bool.Parse throws on text other than true or false.
				return DiscoveredDeviceTags.ContainsKey(LeapKey) && bool.Parse(this.DiscoveredDeviceTags[LeapKey].Value);
			}
		}

		/// <summary>
		/// Gets Unrecognized Device tags
		/// </summary>
		public Dictionary<string, DiscoveredDeviceTagModelView> UnrecognizedDeviceTags
		{
			get { return this.unrecognizedDeviceTags; }
		}

		/// <summary>
		/// Gets a value indicating whether discovered device has UnrecognizedDeviceTags
		/// </summary>
		public bool HasUnrecognizedDeviceTags
		{
			get
			{
				// The constructor always assigns this dictionary, so this reads true even when the
				// device sent no unrecognized tags; GUID and CanExtract therefore still check for
				// their keys.
				return this.unrecognizedDeviceTags != null;
			}
		}

		/// <summary>
		/// Exposes GUID tag in DiscoveredDevice.
		/// </summary>
		public string GUID
		{
			get
			{
				if (this.HasUnrecognizedDeviceTags && this.UnrecognizedDeviceTags.ContainsKey(GUIDKey))
				{
					// Returns NetworkValue, the value stored in the tag, rather than the converted
					// display value.
					return this.UnrecognizedDeviceTags[GUIDKey].NetworkValue;
				}
				else
				{
					return String.Empty;
				}
			}
		}

		/// <summary>
		/// Gets value of the IsDeviceInSafeMode property from the device
		/// </summary>
		public bool IsDeviceInSafeMode
		{
			get
			{
				return this.DiscoveredDevice.IsDeviceInSafeMode;
			}
		}

		/// <summary>
		/// Gets the address of the processor in the system.
		/// </summary>
		public uint AddressOfProcessorInSystemOneBased
		{
			get
			{
				// Parses the DEVADDR tag text and throws if the tag is missing or the text is not
				// numeric.
				return uint.Parse(this.DiscoveredDeviceTags[PROCESSOR_NUMBER_KEY].Value);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the device needs cache extraction support
		/// </summary>
		public bool CanExtract
		{
			get
			{
				// A recognized CANEXTRACT tag decides on its own. Otherwise the result is true
				// unless the unrecognized tags carry CANEXTRACT with false text: no tag anywhere
				// gives true, and an unrecognized "False" gives false.
				if (this.DiscoveredDeviceTags.ContainsKey(CanExtractKey))
				{
					return bool.Parse(this.DiscoveredDeviceTags[CanExtractKey].Value);
				}
				else
				{
					return !this.HasUnrecognizedDeviceTags || !this.UnrecognizedDeviceTags.ContainsKey(CanExtractKey) || bool.Parse(this.UnrecognizedDeviceTags[CanExtractKey].Value);
				}
			}
		}
		/// <summary>
		/// Gets the Min Supported OS Version for Extraction based on the product type
		/// </summary>
		private Version MinSupportedOSVersionForExtraction
		{
			get
			{
				// A new Version is parsed on every read, from the constant that matches the
				// configured product type.
				if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
				{
					return new Version(minSupportedQuantumVersionForExtraction);
				}
				else
				{
					return new Version(minSupportedVerForExtractionAsString);
				}
			}
		}

		/// <summary>
		/// Parse device based on device tag constants
		/// </summary>
		/// <param name="discoveredDevice">discovered device</param>
		private void ParseDevice(DiscoveredDevice discoveredDevice)
		{
			// Every tag goes into the dictionary. Five of them are also copied to plain
			// properties, which keep the values from construction time even if the tag values
			// change later.
			foreach (DiscoveredDeviceTag discoveredDeviceTag in discoveredDevice.DiscoveredDeviceTags.Values)
			{
				switch (discoveredDeviceTag.Name)
				{
					case DiscoveredDeviceModelView.PROCESSOR_TYPE_KEY:
						this.DeviceType = discoveredDeviceTag.DisplayValue;
						break;
					case SERIAL_NUMBER_KEY:
						this.SerialNumber = discoveredDeviceTag.DisplayValue;
						break;
					case MAC_ADDRESS_KEY:
						this.MacAddress = discoveredDeviceTag.DisplayValue;
						break;
					case HARDWARE_REVISION_KEY:
						this.HardwareRevision = discoveredDeviceTag.DisplayValue;
						break;
					case FIRMWARE_REVISION_KEY:
						this.FirmwareRevision = discoveredDeviceTag.DisplayValue;
						break;
				}

				// Dictionary.Add throws ArgumentException if two tags share a name.
				this.discoveredDeviceTags.Add(discoveredDeviceTag.Name, new DiscoveredDeviceTagModelView(discoveredDeviceTag));
			}

			this.PopulateUnrecognizedTags(discoveredDevice);
		}

		/// <summary>
		/// Populates the unrecognized tags.
		/// </summary>
		/// <param name="discoveredDevice"></param>
		private void PopulateUnrecognizedTags(DiscoveredDevice discoveredDevice)
		{
			// Skipped when the device reports no unrecognized tags; Add throws on a duplicate name
			// here as well.
			if (discoveredDevice.HasUnrecognizedDeviceTags)
			{
				foreach (DiscoveredDeviceTag unrecognizedDeviceTag in discoveredDevice.UnrecognizedDeviceTags)
				{
					unrecognizedDeviceTags.Add(unrecognizedDeviceTag.Name, new DiscoveredDeviceTagModelView(unrecognizedDeviceTag));
				}
			}
		}

		/// <summary>
		/// Check if the device is activated in DB
		/// </summary>
		internal void CheckIfActivated()
		{
			// In non-database mode with no project open, every discovered device counts as
			// activated without any matching.
			if (ProcessorToSystemMap.Instance.IsNonDatabaseMode && ProjectModelView.IsProjectNull)
			{
				this.IsActivated = true;
				return;
			}

			//If project is not null and device is part of current project, check if the position
			//is actually occupied
			if (!ProjectModelView.IsProjectNull)
			{
				//Match mac address for each processor in the system
				foreach (ProcessorSystemModelView processorSystemModelView in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection)
				{
					foreach (ProcessorModelView processorModelView in processorSystemModelView.ProcessorModelViewCollection)
					{
						// The MAC comparison ignores case. Processors are searched before bridges,
						// and the first match that is activated or updating ends the search. A
						// match that is neither lets the search continue.
						if (String.Compare(this.MacAddress, processorModelView.MacAddress, true) == 0)
						{
							if (processorModelView.IsActivated)
							{
								//Device is activated or in the process of activation
								this.ActivatedDevice = processorModelView;
								this.IsActivated = true;
								return;
							}
							else if (processorModelView.Status == ProcessorStatus.Updating)
							{
								// An updating match sets IsUpdating but leaves IsActivated and
								// ActivatedDevice unchanged.
								this.IsUpdating = true;
								return;
							}
						}
					}
				}

				//Match mac address for each LeapBridge in the Project
				foreach (ProcessorSystemModelView processorSystemModelView in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection)
				{
					// Systems with no assigned bridge are skipped.
					BelridorConnectBridgeModelView belridorConnectBridgeModelView = processorSystemModelView.AssignedConnectBridge;
					if (belridorConnectBridgeModelView != null)
					{
						if (String.Compare(this.MacAddress, belridorConnectBridgeModelView.MacAddress, true) == 0)
						{
							if (belridorConnectBridgeModelView.IsActivated)
							{
								//Device is activated or in the process of activation
								this.ActivatedConnectBridge = belridorConnectBridgeModelView;
								this.IsActivated = true;
								return;
							}
							else if (belridorConnectBridgeModelView.Status == ProcessorStatus.Updating)
							{
								this.IsUpdating = true;
								return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// copies the values from given processor model to the selected device if the values are valid
		/// </summary>
		/// <param name="processorModelView">processor model view</param>
		/// <returns>true if the copying was successful</returns>
		private bool CopyValuesFromProcessor(ProcessorModelView processorModelView)
		{
			// Each call returns either an empty string or that tag's validation error, and the
			// results are concatenated. A tag that passes is changed locally even when a later tag
			// fails, and a tag that fails keeps its old value.
			string errors = String.Empty;
			errors += this.ValidateAndSetValueInDiscoveredDeviceTags(PROCESSOR_NUMBER_KEY, processorModelView.AddressOfProcessorInSystemOneBased);
			errors += this.ValidateAndSetValueInDiscoveredDeviceTags(SYSTEM_NUMBER_KEY, processorModelView.AssignedProcessorSystemModelView.AddressOfSystemInDomainOneBased);
			errors += this.ValidateAndSetValueInDiscoveredDeviceTags(SYSTEM_ADDRESS_KEY, processorModelView.AssignedProcessorSystemModelView.MulticastAddress);
			// Indexing [0] requires the system to have at least one assigned processor. The serial
			// number is written as eight uppercase hex digits, so 0x1A2B becomes "00001A2B".
			errors += this.ValidateAndSetValueInDiscoveredDeviceTags(PROCSERNUM, processorModelView.AssignedProcessorSystemModelView.ProcessorSystem.GetAssignedProcessors()[0].SerialNumber.ToString("X8"));
			errors += this.ValidateAndSetValueInDiscoveredDeviceTags(PROCIP, processorModelView.AssignedProcessorSystemModelView.ProcessorSystem.GetAssignedProcessors()[0].IPAddress);

			// With DHCP on, IPADDR keeps the address the device reported.
			if (!processorModelView.DHCPEnabled)
			{
				errors += this.ValidateAndSetValueInDiscoveredDeviceTags(IP_ADDRESS_KEY, processorModelView.IPAddress);
			}

			errors += this.ValidateAndSetValueInDiscoveredDeviceTags(GATEWAY_ADDRESS_KEY, processorModelView.DefaultGateway);
			errors += this.ValidateAndSetValueInDiscoveredDeviceTags(SUBNET_ADDRESS_KEY, processorModelView.SubnetMask);
			// The bool becomes "True" or "False" through ToString before validation.
			errors += this.ValidateAndSetValueInDiscoveredDeviceTags(DHCP_KEY, processorModelView.DHCPEnabled);
			errors += this.ValidateAndSetValueInDiscoveredDeviceTags(DNS_ADDRESS_KEY, processorModelView.AssignedProcessorSystemModelView.PreferredDnsAddress);
			errors += this.ValidateAndSetValueInDiscoveredDeviceTags(ALTERNATE_DNS_ADDRESS_KEY, processorModelView.AssignedProcessorSystemModelView.AlternateDnsAddress);
			// Always overwritten, so a clean run clears the errors from an earlier attempt.
			this.ActivationErrors = errors;

			return String.IsNullOrEmpty(errors);
		}

		/// <summary>
		/// Validates and set value in discovered device tags
		/// </summary>
		/// <param name="propertyKey">property key</param>
		/// <param name="value">value</param>
		/// <returns>property value string</returns>
		private string ValidateAndSetValueInDiscoveredDeviceTags(string propertyKey, object value)
		{
			// A missing key or a null value is skipped and returns an empty string, so tags the
			// device does not report are silently left unwritten.
			if (this.DiscoveredDeviceTags.ContainsKey(propertyKey) && value != null)
			{
				DiscoveredDeviceTagModelView discoveredDeviceTagModelView = this.DiscoveredDeviceTags[propertyKey];
				// The tag view's setter validates the text; on failure it keeps the previous value
				// and exposes the error read on the next line.
				discoveredDeviceTagModelView.Value = value.ToString();
				return discoveredDeviceTagModelView.ValidationError;
			}

			return string.Empty;
		}

		/// <summary>
		/// Adds the processor property change handler.
		/// </summary>
		private void AddProcessorPropertyChangeHandler()
		{
			if (this.ActivatedDevice != null)
			{
				// Each call builds a new delegate, yet removal still works because delegates
				// compare equal by target and method.
				this.ActivatedDevice.PropertyChanged += new PropertyChangedEventHandler(ActivatedDevice_PropertyChanged);
			}
		}

		/// <summary>
		/// Remove connect bridge property change handler
		/// </summary>
		private void RemoveConnectBridgePropertyChangeHandler()
		{
			if (this.ActivatedConnectBridge != null)
			{
				this.ActivatedConnectBridge.PropertyChanged -= new PropertyChangedEventHandler(ActivatedConnectBridge_PropertyChanged);
			}
		}

		/// <summary>
		/// Adds the connect bridge property change handler.
		/// </summary>
		private void AddConnectBridgePropertyChangeHandler()
		{
			if (this.ActivatedConnectBridge != null)
			{
				this.ActivatedConnectBridge.PropertyChanged += new PropertyChangedEventHandler(ActivatedConnectBridge_PropertyChanged);
			}
		}

		/// <summary>
		/// Remove proccessor property change handler
		/// </summary>
		private void RemoveProcessorPropertyChangeHandler()
		{
			if (this.ActivatedDevice != null)
			{
				this.ActivatedDevice.PropertyChanged -= new PropertyChangedEventHandler(ActivatedDevice_PropertyChanged);
			}
		}

		/// <summary>
		/// Gets called when the processor property changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
		private void ActivatedDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ProcessorModelView processorModelView = sender as ProcessorModelView;
			switch (e.PropertyName)
			{
				case nameof(ProcessorModelView.IsActivated):

					// When the linked processor becomes activated, this view is marked activated,
					// and change notifications are raised for the address properties that read tag
					// values.
					if (processorModelView != null && processorModelView.IsActivated)
					{
						this.IsActivated = true;
						this.OnPropertyChanged(nameof(this.IPAddress));
						this.OnPropertyChanged(nameof(this.SystemAddress));
						this.OnPropertyChanged(nameof(this.IsDHCPEnabled));
						this.OnPropertyChanged(nameof(this.SubnetMask));
					}

					break;

				case nameof(ProcessorModelView.Status):
					// A processor returning to Good status refreshes only IPAddress.
					if (processorModelView != null && processorModelView.Status == ProcessorStatus.Good)
					{
						this.OnPropertyChanged(nameof(this.IPAddress));
					}
					break;
				case nameof(ProcessorModelView.IsDeleted):
					// Only unsubscribes; ActivatedDevice keeps referring to the deleted processor
					// until it is reassigned.
					this.RemoveProcessorPropertyChangeHandler();
					break;
			}
		}

		/// <summary>
		/// Gets called when the connect bridge property changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
		private void ActivatedConnectBridge_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			BelridorConnectBridgeModelView belridorConnectBridgeModelView = sender as BelridorConnectBridgeModelView;
			switch (e.PropertyName)
			{
				case nameof(ProcessorModelView.IsActivated):
					// Mirrors the processor handler, applied to a linked bridge.
					if (belridorConnectBridgeModelView != null && belridorConnectBridgeModelView.IsActivated)
					{
						this.IsActivated = true;
						this.OnPropertyChanged(nameof(this.IPAddress));
						this.OnPropertyChanged(nameof(this.SystemAddress));
						this.OnPropertyChanged(nameof(this.IsDHCPEnabled));
						this.OnPropertyChanged(nameof(this.SubnetMask));
					}

					break;

				case nameof(BelridorConnectBridgeModelView.Status):
					if (belridorConnectBridgeModelView != null && belridorConnectBridgeModelView.Status == ProcessorStatus.Good)
					{
						this.OnPropertyChanged(nameof(this.IPAddress));
					}
					break;
				case nameof(ProcessorModelView.IsDeleted):
					this.RemoveConnectBridgePropertyChangeHandler();
					break;
			}
		}

		/// <summary>
		/// Start identifying device by starting the flashing of LED
		/// </summary>
		public void StartIdentifyDevice()
		{
			// The multicast goes out from the local NIC that found the device, and only when the
			// helper reports no validation error for IDPROC.
			if (String.IsNullOrEmpty(this.ValidateAndSetValueInDiscoveredDeviceTags(ID_PROC_KEY, true)))
			{
				DeviceIPModelView.Instance.UpdateDeviceViaUDPMulticast(this, this.LocalNicIPAddress);
				this.OnPropertyChanged(nameof(this.IsIdentifying));
			}
		}

		/// <summary>
		/// stop identifying device by stopping the flashing of LED
		/// </summary>
		public void StopIdentifyDevice()
		{
			// Same path as StartIdentifyDevice, with IDPROC set to false.
			if (String.IsNullOrEmpty(this.ValidateAndSetValueInDiscoveredDeviceTags(ID_PROC_KEY, false)))
			{
				DeviceIPModelView.Instance.UpdateDeviceViaUDPMulticast(this, this.LocalNicIPAddress);
				this.OnPropertyChanged(nameof(this.IsIdentifying));
			}
		}

		/// <summary>
		/// Activates the device.
		/// </summary>
		/// <param name="processorModelView">processor model view</param>
		/// <returns>true if the activation of the device is successful</returns>
		public bool ActivateDevice(ProcessorModelView processorModelView)
		{
			if (this.IsIdentifying)
			{
				// Sends IDPROC false first, so identification is switched off before the
				// activation values are written.
				this.StopIdentifyDevice();
			}

			// On failure, returns false without contacting the device, and ActivationErrors holds
			// the reasons.
			if (this.CopyValuesFromProcessor(processorModelView))
			{
				// Selects TCP or the other connection type from the system's setting before
				// UpdateDevice uses it.
				DeviceIPModelView.Instance.UpdateConnectionToUse(processorModelView.AssignedProcessorSystemModelView.UseTcpConnection);

				// The system address is passed zero-based, so system 1 becomes 0. The result is
				// compared with "failure" ignoring case, and any other string counts as success.
				if (DeviceIPModelView.Instance.UpdateDevice(this, this.LocalNicIPAddress, (ushort)(processorModelView.AssignedProcessorSystemModelView.AddressOfSystemInDomainOneBased - 1)).ToLower() == "failure")
				{
					return false;
				}

				// IsActivated is not set here. It becomes true later, when the processor raises
				// its own IsActivated change through ActivatedDevice_PropertyChanged.
				this.ActivatedDevice = processorModelView;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Deactivates the device.
		/// </summary>
		internal void DeactivateDevice()
		{
			// Setting null through the property also unsubscribes from the old processor.
			this.ActivatedDevice = null;
			this.IsActivated = false;
		}

		/// <summary>
		/// Deactivates the LeapBridge.
		/// </summary>
		internal void DeactivateConnectBridge()
		{
			this.ActivatedConnectBridge = null;
			this.IsActivated = false;
		}

		#region [Is Compatible to Product]
		/// <summary>
		/// Determines whether compatible to product or not
		/// </summary>
		/// <returns>true if it is compatible to product</returns>
		internal static bool IsCompatibleToProduct(DiscoveredDevice discoveredDevice)
		{
			// Only processors are compatible, and only when the configured product is the design
			// tool; every other case returns false.
			if (GulliverConfiguration.Instance.ProductType.IsDesignToolProduct() && discoveredDevice.IsProcessor)
			{
				return true;
			}

			return false;
		}
		#endregion [Is Compatible to Product]
	}
}
