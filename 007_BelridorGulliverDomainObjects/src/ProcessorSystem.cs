/*
 * Represents one control system in the design and keeps its network, TCP, DNS, proxy, time-server,
 * certificate and cloud-sync state, along with child lists and associations that are fetched
 * lazily. Every validated property write goes through SetPropertyInternal. It runs the registered
 * business rules on the proposed value first, then stores the field, raises a change that marks
 * the object dirty, and mirrors some values into ProcessorToSystemMap or the runtime TCP server.
 * Loading runs FetchInternal, which checks deletion and the cache before filling a bare instance
 * through InitializeFromDatabase, and WriteProperties saves it. Public add, move and assign
 * methods execute command objects, while the Internal methods change the child lists directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.CertificateHelpers;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Services.Core.LAPFramework.Enums;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
	#region ProcessorSystem Class

	[BelridorLogging]
	public partial class ProcessorSystem : DomainControlBase, IRootAreaParent, IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>, IWhereUsable, IObjectActivationState, ISharedSceneParent, IBelridorCloudSyncable, IInstanceDataProvider<ProcessorSystemInstanceData>
	{

		#region Private data members

		/// <summary>
		/// Fetched or created on the first GetCloudSyncableObjectDetails call and kept for later
		/// calls. WriteProperties saves it only when it is non-null.
		/// DeleteCloudSyncableObjectDetails deletes it and sets it back to null, so the next call
		/// fetches again.
		/// </summary>
		private CloudSyncableObjectDetails cloudSyncableObjectDetails;
		/// <summary>
		/// Shared by the UniqueLocalIPv6NetworkAddress getter and GenerateSubSystemCertificateV2,
		/// so two threads cannot both see a missing value and generate it twice.
		/// ResetSubSystemCertificates and the plain setters do not take it.
		/// </summary>
		private readonly object lockObject = new object();

        /// <summary>
        /// Both certificates are rebuilt from stored PFX bytes in InitializeFromDatabase and
        /// exported back to PFX bytes by WriteProperties. A null field means no certificate of that
        /// version exists, and nothing is written for it.
        /// </summary>
        private X509Certificate2 subSystemCertificate;
        private X509Certificate2 subSystemCertificateV2;

		/// <summary>
		/// Key bytes are stored and written exactly as held. The V2 key is filled together with the
		/// V2 certificate by GenerateSubSystemCertificateV2, and all four certificate and key
		/// values are cleared together by ResetSubSystemCertificates.
		/// </summary>
		private byte[] subSystemPrivateKey;
		private byte[] subSystemPrivateKeyV2;
		private string procWhiteListDuringLastEsclation;

		/// <summary>
		/// Passed as the key size to the ECDSA certificate generator in
		/// GenerateSubSystemCertificateV2.
		/// </summary>
		public const int SubsystemCertificateKeyLength = 384;

		#endregion // Private data members
		#region Public data members/Fields

		/// <summary>
		/// Fallback limit returned by MaximumProcessorsAllowed when no enclosure-specific limit
		/// applies and IsRadioRa3Product is false.
		/// </summary>
		private const int MaxNumberOfProcessorsPerProcessorSystem = 16;

		public const uint MaxNumberOfSystems = 1000;

		internal const int TelnetPortUserLimitPerProcessorSystem = 17;

		/// <summary>
		/// Used wherever the TCP port would otherwise be missing. The constructors, a null TcpPort
		/// column on load and a null value passed to the TcpPort setter all end up with this port.
		/// </summary>
		public const int DefaultRemoteAccessPort = 51023;

		/// <summary>
		/// Starting multicast address for a new system. The four-argument constructor, a non-empty
		/// stored value on load or the validated setter replace it.
		/// </summary>
		private IPAddress multicastAddress = IPAddress.Parse("224.0.37.1");

		/// <summary>
		/// Shared default: the gateway, the preferred DNS address and the TCP address text all
		/// start from it. A null PreferredDnsAddress or SetDNSAddressToDefault puts the preferred
		/// DNS back to it. Because the gateway and preferred DNS start equal, the first accepted
		/// gateway change also moves the preferred DNS.
		/// </summary>
		private static IPAddress defaultIPAddress = IPAddress.Parse("192.168.1.1");
		/// <summary>
		/// Default alternate DNS address, restored when AlternateDnsAddress is set to null or when
		/// SetDNSAddressToDefault runs.
		/// </summary>
		private static IPAddress defaultAlternateDnsAddress = IPAddress.Parse("8.8.8.8");
		private IPAddress defaultGateway = defaultIPAddress;

		private IPAddress subnetMask = IPAddress.Parse("255.255.255.0");

		private IPAddress preferredDNSAddress = defaultIPAddress;
		private IPAddress alternateDNSAddress = defaultAlternateDnsAddress;
		/// <summary>
		/// Proxy settings are kept as text and start empty rather than null for a new system. The
		/// setters store propertyValue.ToString(), so they need a non-null value. Emptiness, port
		/// range and hostname checks are left to the rules registered in the static constructor.
		/// </summary>
		private string socksProxyHostname = string.Empty;
		private string socksProxyPort = string.Empty;
		private string httpsProxyHostname = string.Empty;
		private string httpsProxyPort = string.Empty;
		/// <summary>
		/// A new system starts with an unspecified time-server configuration. Loading replaces the
		/// whole object with the one built from the reader.
		/// </summary>
		private NtpServerProperties ntpServerProperties = new NtpServerProperties { ConfigurationType = NtpServerConfigurationType.None };

		private string tcpAddress = defaultIPAddress.ToString();
		private bool useTcpConnection = true;
		private bool tcpPrivateIPOnly = true;
		/// <summary>
		/// Decides whether ClientSystemId reports Xid or the numeric Id. A new system starts with
		/// true, and the stored value replaces it on load.
		/// </summary>
		private bool isXidUsedForCloudSyncing = true;

		/// <summary>
		/// Only the zero-based address is stored. AddressOfSystemInDomainOneBased adds one on read
		/// and subtracts one on write, so one-based 1 is stored as 0.
		/// </summary>
		private uint addressOfSystemInDomainZeroBased;
		/// <summary>
		/// Null until a gateway processor is set or the loaded row has a GatewayProcessorID. When
		/// loaded, only the id is held, and the Processor is fetched on the first read of the
		/// value.
		/// </summary>
		private ReferenceLazyLoad<uint, ObjectType, Processor> gatewayProcessor;
		/// <summary>
		/// The three associations are built on first access of their private getters. Each loader
		/// queries the database only for a system that is not new.
		/// </summary>
		private AssociationList<Processor, ProcessorSystem> assignedProcessors;
		private AssociationList<ControlStationDevice, ProcessorSystem> assignedTouchScreenDevices;
		private Association<BelridorConnectBridge, ProcessorSystem> assignedConnectBridgeRef;
		/// <summary>
		/// Built on the first read of RuntimeDomainObject and reused afterwards.
		/// LoadAllObjectsFromDB reads it to build it eagerly when the cache asks for runtime
		/// objects.
		/// </summary>
		private ProcessorSystemRuntimeDomainObject runtimeProcessorSystem;
		private GPDGroupSingleChild childGPDGroup;
		private CloudContainerSingleChild childCloudContainer;
		private ProcessorSystemActivationStatus subsystemActivationStatus;

		public static List<uint> InvalidSystemNumbersOneBased = new List<uint>() { 592, 3272, 3005, 2946, 1020 };
		public const int DefaultInitialVacancyTimeoutInSeconds = 1825;
		public const int DefaultDelayedVacancyTimeoutInSeconds = 900;
		public const int DefaultGracePeriodTimeoutInSeconds = 15;
		public const int DefaultFailsafeTimeoutSeconds = 5;

		#endregion // Public data members/Fields

		#region Business Rules Creation

        /// <summary>
        /// Runs once, before the type is first used, and registers every validation rule for the
        /// type. Rules keyed by a property name are pre-validated against the proposed value when
        /// SetPropertyInternal handles that property. Rules keyed by a command type take that
        /// command instead of a property name. Static field initializers run before this body, so
        /// SocksProxyHostnameMaxLength already holds 255 when it is read below.
        /// </summary>
        static ProcessorSystem()
        {
            //Add these rules so that when methods are executed in this order,
            //the invalid operation will be caught by the business rules before
            //any changes are made.
            ProcessorSystemNameUniqueWithInADomain.Create(typeof(ProcessorSystem), "Name",
                I18NStringKey.ProcSystemNameAlreadyInUse);
            CanNotDeleteLastProcessorSystem.Create(typeof(DeleteCommand), typeof(ProcessorSystem),
                I18NStringKey.LastBelridorSystemMayNotBeDeleted);
            ProcessorAssignedToProcessorSystem.Create(typeof(ProcessorSystem),
                typeof(AssignItemCommand),
                I18NStringKey.ProcessorAlreadyAssigned);
            ProcessorsAssignedToProcessorSystemPostValidation.Create(typeof(ProcessorSystem),
                I18NStringKey.ProcessorsMaxLimitViolation);
            ProcessorSystemAddressRangeChecking.Create(typeof(ProcessorSystem),
                "AddressOfSystemInDomainOneBased", I18NStringKey.ProcSystemNumberIsOutRangeError);
            ProcessorSystemAddressOfSystemInDomainOneBasedUniqueWithInADomain.Create(
                typeof(ProcessorSystem), "AddressOfSystemInDomainOneBased", I18NStringKey.ProcSystemNumberAlreadyUsedError);

            ProcessorSystemAllowedTcpPort.Create(typeof(ProcessorSystem), "TcpPort",
                I18NStringKey.InvalidTCPPortNumberErrMsg);

            ValidateAddressAsIpAddressOrDnsName.Create(typeof(ProcessorSystem), "TcpAddress", I18NStringKey.TcpAddressInvalid);

            ValidateDefaultGatewayAddressRule.Create(typeof(ProcessorSystem), "DefaultGateway", I18NStringKey.IPSubnetInvalidFormatErrorMessage);

            // MulticastAddress gets three checks under the same property: a general address-format
            // rule, a multicast-specific rule and a rule that no other system uses the address.
            ValidateIPAddressRule.Create(typeof(ProcessorSystem), "MulticastAddress", I18NStringKey.InvalidMulticastAddressErrorMessage);
            ValidateMultiCastIPAddressRule.Create(typeof(ProcessorSystem), "MulticastAddress", I18NStringKey.InvalidMulticastAddressErrorMessage);
            EnsureUniqueSystemAddressRule.Create(typeof(ProcessorSystem), "MulticastAddress", I18NStringKey.IpAddressIsUsedByAnotherSystemErrorMsg);
            // Registered next to the format rule on DefaultGateway above, so a gateway value is
            // checked both for format and against reserved addresses.
            ValidateGatewayAddressNotUsingReservedAddressRule.Create(typeof(ProcessorSystem), "DefaultGateway", I18NStringKey.InvalidIpAddressMsg);

            // Keyed on SubnetMask, so it also runs when RecalculateSubnetMask writes the mask
            // through the validated setter after a gateway change.
            ValidateIPAddressAgainstSubnetMaskRule.Create(typeof(ProcessorSystem), "SubnetMask",
                I18NStringKey.IPSubnetMismatchMessage);

            //Add the BusinessRules that can be executed through Move
            PresetNameUniqueAtSameLevel.Create(typeof(ProcessorSystem), typeof(MoveChildCommand), I18NStringKey.AnotherPresetInParentHasSameNameErrorMessage);
            PresetNameUniqueAtSameLevel.Create(typeof(ProcessorSystem), typeof(MoveGraphicalShapeCommand), I18NStringKey.AnotherPresetInParentHasSameNameErrorMessage);

            //Add the BusinessRules that can be executed through AddNewChildCommand
            PresetNameUniqueAtSameLevel.Create(typeof(ProcessorSystem), typeof(AddNewChildCommand), I18NStringKey.AnotherPresetInParentHasSameNameErrorMessage);

            DuplicateTelnetPortUserNamesInDevice.Create(typeof(ProcessorSystem),
                typeof(AddNewTelnetPortCommand), I18NStringKey.DuplicateUserNameErrMessage);

            TelnetPortUserLimitPerMainRepeaterRule.Create(typeof(ProcessorSystem), typeof(AddNewTelnetPortCommand), I18NStringKey.TelnetPortUserLimitPerMainRepeaterErrMessage);

            // Add the BusinessRules that can be executed through AddNewChildCommand
            UniqueName.Create(typeof(ProcessorSystem), typeof(AddNewChildCommand), I18NStringKey.NewChildHasSameNameAsSibling);

            // Each DNS address gets a format check, a check that preferred and alternate differ,
            // and a reserved-address check. Because the difference rule is keyed on both
            // properties, changing either one can fail when it would match the other.
            ValidateIPAddressRule.Create(typeof(ProcessorSystem), "PreferredDnsAddress",
                I18NStringKey.IPSubnetInvalidFormatErrorMessage);
            ValidateIPAddressRule.Create(typeof(ProcessorSystem), "AlternateDnsAddress",
                I18NStringKey.IPSubnetInvalidFormatErrorMessage);
            VerifyDNSAddressDifferentInProcessorSystem.Create(typeof(ProcessorSystem), "PreferredDnsAddress",
                I18NStringKey.PreferredDnsAddressandAlternateDnsAddressAreTheSame);
            VerifyDNSAddressDifferentInProcessorSystem.Create(typeof(ProcessorSystem), "AlternateDnsAddress",
                I18NStringKey.PreferredDnsAddressandAlternateDnsAddressAreTheSame);
            ValidateIPAddressNotUsingReservedAddressRule.Create(typeof(ProcessorSystem), "PreferredDnsAddress",
                I18NStringKey.InvalidIpAddressMsg);
            ValidateIPAddressNotUsingReservedAddressRule.Create(typeof(ProcessorSystem), "AlternateDnsAddress",
                I18NStringKey.InvalidIpAddressMsg);


            // The same uniqueness rule is keyed on both TcpAddress and TcpPort, so changing either
            // half of the address and port pair rechecks the pair against other systems.
            MasterProcessorAddressAndPortUniqueRule.Create(typeof(ProcessorSystem), "TcpAddress",
                I18NStringKey.ProcSystemTcpAddressPortIsUsedByAnotherSystemErrMsg);
            MasterProcessorAddressAndPortUniqueRule.Create(typeof(ProcessorSystem), "TcpPort",
               I18NStringKey.ProcSystemTcpAddressPortIsUsedByAnotherSystemErrMsg);

            // ObjectActivationStatePropertyName is the same constant that SetPropertyInternal
            // switches on, so this rule sees every value passed to the ObjectActivationState
            // setter.
            ValidateObjectActivationState.Create(typeof(ProcessorSystem), ObjectActivationStatePropertyName, I18NStringKey.ObjectActivationStateErrMsg);

            ProcessorSystemNumberShouldNotConflictWithReservedPortValue.Create(typeof(ProcessorSystem), "AddressOfSystemInDomainOneBased",
                I18NStringKey.ProcessorSystemNumberConflictSwitchPortValue);

            // Registered with no type, property or message arguments, unlike the rule created just
            // above.
            ProcessorSystemNumberShouldNotConflictWithReservedPort.Create();

            //Add Business rules for AssignItemCommand
            CanAssignOrUnAssignProcessorToProcessorSystem.Create(
                typeof(AssignItemCommand),
                typeof(ProcessorSystem),
                I18NStringKey.NotAllowedToAssignCurrentProcessor);

            // AssignProcessor, AssignConnectBridge and AssignControlStationDevice all execute
            // AssignItemCommand, the command type these assignment rules are keyed on.
            CanAssignToPoEPort.Create(
                typeof(ProcessorSystem),
                typeof(AssignItemCommand),
                I18NStringKey.CanNotBeAssignedToPOEPort);

            // Business rule for PasteCommand
            CanAutoAssignDeviceOnLink.Create(
                typeof(ProcessorSystem),
                typeof (PasteCommand),
                I18NStringKey.CannotAutoAssignDeviceOnLink);

			// Each proxy field gets an emptiness rule and then a port-range or hostname rule. The
			// hostnames also get a length limit of SocksProxyHostnameMaxLength, and the HTTPS
			// hostname reuses the SOCKS length limit and message.
			ProxySettingsEmptyRule.Create(typeof(ProcessorSystem), "SocksProxyPort", I18NStringKey.ProxyPortEmptyValueErrMsg);
			ProxySettingsEmptyRule.Create(typeof(ProcessorSystem), "SocksProxyHostname", I18NStringKey.ProxyPortEmptyValueErrMsg);
			ProxySettingsEmptyRule.Create(typeof(ProcessorSystem),"HttpsProxyPort", I18NStringKey.ProxyPortEmptyValueErrMsg); 
			ProxySettingsEmptyRule.Create(typeof(ProcessorSystem),"HttpsProxyHostname",I18NStringKey.ProxyPortEmptyValueErrMsg);

            ProcessorSystemAllowedTcpPort.Create(typeof(ProcessorSystem), "SocksProxyPort",
               I18NStringKey.InvalidProxyPortNumberErrMsg);
			    ProcessorSystemAllowedTcpPort.Create(typeof(ProcessorSystem), "HttpsProxyPort",
               I18NStringKey.InvalidProxyPortNumberErrMsg);

			IsHostNameValidRule.Create(typeof(ProcessorSystem), "SocksProxyHostname", I18NStringKey.ProxyAddressValidationErrorMsg);
			IsHostNameValidRule.Create(typeof(ProcessorSystem), "HttpsProxyHostname", I18NStringKey.ProxyAddressValidationErrorMsg);
			IsHostNameValidRule.Create(typeof(ProcessorSystem), "NtpServerProperties", I18NStringKey.ProxyAddressValidationErrorMsg);
			StringValidationRules.Create(typeof(ProcessorSystem), "SocksProxyHostname",
              I18NStringKey.SocksProxyHostnameLengthErrorMessage, SocksProxyHostnameMaxLength);
			StringValidationRules.Create(typeof(ProcessorSystem), "HttpsProxyHostname",
			  I18NStringKey.SocksProxyHostnameLengthErrorMessage, SocksProxyHostnameMaxLength);


            // Keyed on all four proxy fields, so editing any SOCKS or HTTPS value is checked
            // against the other proxy kind.
            CannotApplyBothHttpsAndSocksProxySetting.Create(typeof(ProcessorSystem), "SocksProxyPort", I18NStringKey.CannotApplyBothProxyErrMsg);
            CannotApplyBothHttpsAndSocksProxySetting.Create(typeof(ProcessorSystem), "SocksProxyHostname", I18NStringKey.CannotApplyBothProxyErrMsg);
            CannotApplyBothHttpsAndSocksProxySetting.Create(typeof(ProcessorSystem), "HttpsProxyPort", I18NStringKey.CannotApplyBothProxyErrMsg);
            CannotApplyBothHttpsAndSocksProxySetting.Create(typeof(ProcessorSystem), "HttpsProxyHostname", I18NStringKey.CannotApplyBothProxyErrMsg);

            // Keyed on NtpServerProperties, which is always set as a whole object, so the rule
            // receives the configuration type and hostname in one value.
            NtpServerHostnameMustBeProvidedWhenTypeIsStatic.Create(typeof(ProcessorSystem), "NtpServerProperties", I18NStringKey.ProxyPortEmptyValueErrMsg);
        }

		#endregion

		#region Constructors

		/// <summary>
		/// Bare instance for loading. FetchInternal creates it and then fills every other field
		/// from the database, so only the object type and default port are set here, and no
		/// children or defaults are created.
		/// </summary>
		private ProcessorSystem()
		{
			ObjectType = ObjectType.ProcessorSystem;
			tcpPort = DefaultRemoteAccessPort;
		}

		/// <summary>
		/// Builds a brand-new system. Under the processor-system hierarchy, the root area is added
		/// by executing a command before RootArea is read, because the RootArea getter throws when
		/// the root child is missing. The first child area, the default integration command set and
		/// any domain daylighting set-point definitions follow. The subnet mask is then
		/// recalculated from the default gateway through the validated setter.
		/// </summary>
		private ProcessorSystem(string name, ProjectDomainObjectBase belridorParent)
			: base(ObjectType.ProcessorSystem, name, belridorParent)
		{
			if (IsDefaultTelnetLoginSupported)
			{
				AddDefaultTelnetPort();
			}

			if (IsUsingProcessorSystemBasedHierarchy)
			{
				var addRootAreaCommand = new AddNewChildCommand(this, ObjectType.RootArea, Name);
				addRootAreaCommand.Execute();
				RootArea.AddNewArea();
				CreateDefaultIntegrationCommandSet();
				if (Domain.GetDaylightingSetPointDefinitions().Count != 0)
				{
					RootArea.SyncSetPointDefinitionChanges(Domain.GetDaylightingSetPointDefinitions());
				}
			}

			PreferenceDomainObjectBase gpdGroupPreference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.AddGPDGroupByDefault, PreferenceTypes.Project);
			// A missing preference means no GPD group is added. The preference value is unboxed to
			// bool, so it must hold a boolean.
			if (gpdGroupPreference != null && (bool)gpdGroupPreference.PreferenceValue)
			{
				AddNewGPDGroup();
			}

			// Only one product type turns on auto-assignment here. The field is persisted by
			// WriteProperties and exposed read-only through AutoAssignDevices.
			if (GulliverConfiguration.Instance.ProductType == ProductType.RadioRaSelect)
			{
				autoAssignDevices = true;
			}

			RecalculateSubnetMask();
			tcpPort = DefaultRemoteAccessPort;
			// The load-shedding child is always created, whatever the hierarchy and preference
			// checks above decided.
			LoadSheddingSingleChild.SetNew();
		}

		/// <summary>
		/// Runs the full two-argument setup first. It then overwrites the multicast field directly,
		/// which skips its rules, and sets the address through the validated property. For example,
		/// a one-based 3 is stored as zero-based 2. If the rules let a one-based 0 through,
		/// SetPropertyInternal's unchecked uint subtraction would store 4294967295.
		/// </summary>
		private ProcessorSystem(string name, IPAddress multicastAddress, uint addressOfSystemInDomainOneBased, ProjectDomainObjectBase belridorParent)
			: this(name, belridorParent)
		{
			this.multicastAddress = multicastAddress;
			AddressOfSystemInDomainOneBased = addressOfSystemInDomainOneBased;
			tcpPort = DefaultRemoteAccessPort;
		}

		#endregion

		#region public properties

		/// <summary>
		/// Generated on first read when the field is null or empty, under lockObject so that
		/// concurrent readers get one value. Generation raises a change and marks the object dirty,
		/// so a plain read can dirty the object. ResetIPv6Properties clears the field, and the next
		/// read generates a new address.
		/// </summary>
		public string UniqueLocalIPv6NetworkAddress
		{
			get
			{
				lock (lockObject)
				{
					if (string.IsNullOrEmpty(uniqueLocalIPv6NetworkAddress))
					{
						GenerateUniqueLocalIPv6NetworkAddress();
					}

					return uniqueLocalIPv6NetworkAddress;
				}
			}
		}

		public bool IsXidUsedForCloudSyncing => isXidUsedForCloudSyncing;

        /// <summary>
        /// If Device type/Enclosure type falls into Non-Qswitch category then this method checks
        /// if any Non-QSwitch device is present in the Processor System. If yes then adds new device of enclosure type Non-Qswitch.
        /// Same logic is applied for QSwitch enelite. In this case no Qswitch member should be added in a processor system having non-qswitch members.
        /// </summary>
        /// <param name="enclosureType">Enclosure type of Device being added in the processor System</param>
		public bool CanAddProcessorOfTheType(EnclosureType enclosureType)
		{
			var canAddNewProcessor = true;

            //Following logic is only applicable to Quantum project and RA3 type systems
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
				var eXHubAssignedProcessors =
					ObservableAssignedProcessors.Where(proc => proc.EnclosureType.IsClearConnectTypeXHub()).ToList();
				var otherAssignedProcessors = ObservableAssignedProcessors.Except(eXHubAssignedProcessors).ToList();

                if(otherAssignedProcessors.Any() && !Equals(otherAssignedProcessors.First().EnclosureType,enclosureType))
                    {
                    canAddNewProcessor = false;
                }

				if (canAddNewProcessor && enclosureType == EnclosureType.EXHub && eXHubAssignedProcessors.Any())
				{
					canAddNewProcessor = eXHubAssignedProcessors.Count() < Singleton<EnclosureTypeMaxLimitInProject>.Instance.EnclosureMap[enclosureType];
				}
            }

            return canAddNewProcessor;
        }

		/// <summary>
		/// Fetches the cloud details first so the field is set before it is logged. The log records
		/// the previous cloud object id, and only then are the details moved to the new cluster id.
		/// The name and Xid come from the backup, the name through its validated setter. Xid
		/// syncing is forced on, so ClientSystemId reports Xid afterwards.
		/// </summary>
		public void UpdatePropertiesAfterSystemMoved(Guid systemClusterId, MoveSystemBackupDetails moveSystemBackupDetails)
		{
			GetCloudSyncableObjectDetails();

			Log.LogInformation(
				"Updating following properties after system moved SystemClusterId - {SystemClusterId} Processor System Name - {ProcessorSystemName} Xid - {Xid}",
				cloudSyncableObjectDetails.CloudObjectId, Name, Xid);
			cloudSyncableObjectDetails.UpdateCloudObjectDetails(systemClusterId);
			Name = moveSystemBackupDetails.ProcessorSystemName;
			Xid = moveSystemBackupDetails.Xid;
			isXidUsedForCloudSyncing = true;
		}

		/// <summary>
		/// Get or set the lazily loaded gateway processor of this processor system
        /// </summary>
		private Processor LazyLoadedGatewayProcessor
		{
			get
			{
				return (gatewayProcessor != null) ? gatewayProcessor.Value : null;
			}

			set
			{
				if (gatewayProcessor != null)
				{
					gatewayProcessor.Value = value;
				}
				else
				{
					gatewayProcessor = new ReferenceLazyLoad<uint, ObjectType, Processor>(value);
				}
			}
		}

		/// <summary>
		/// Asks the preset list for its next generated name, passing 3; the list decides the
		/// format.
		/// </summary>
		public string NextSharedSceneName
		{
			get
			{
				return ChildPresets.GetNextObjectName(3);
			}
		}

		/// <summary>
		/// The value is stored only by the ObjectActivationStatePropertyName case of
		/// SetPropertyInternal, after ValidateObjectActivationState has run. InitializeFromDatabase
		/// writes the field directly.
		/// </summary>
		public ObjectActivationState ObjectActivationState
		{
			get
			{
				return objectActivationState;
			}
			set
			{
				SetProperty(ObjectActivationStatePropertyName, value);
			}
		}
		
		public bool IsSocksProxyEnabled
		{
			get
			{
				return isSocksProxyEnabled;
			}
			set
			{
				SetProperty("IsSocksProxyEnabled", value);
			}
		}

		/// <summary>
		/// Like the other proxy properties, reading returns the field and writing goes through
		/// SetPropertyInternal, which stores the text form of the value and raises a change only
		/// when it differs.
		/// </summary>
		public string SocksProxyHostname
		{
			get
			{
				return socksProxyHostname;
			}
			set
			{
				SetProperty("SocksProxyHostname", value);
			}
		}

		public string SocksProxyPort
		{
			get
			{
				return socksProxyPort;
			}
			set
			{
				SetProperty("SocksProxyPort", value);
			}
		}

		public bool IsHttpsProxyEnabled
		{
			get
			{
				return isHttpsProxyEnabled;
			}
			set
            {
                SetProperty("IsHttpsProxyEnabled", value);
			}
		}

        public string HttpsProxyHostname
			{
				get
				{
					return httpsProxyHostname;
				}
				set
				{
					SetProperty("HttpsProxyHostname", value);
				}
			}

		public string HttpsProxyPort
            {
                get
				{
					return httpsProxyPort;
                }
                set
                {
					SetProperty("HttpsProxyPort", value);
				}
			}

		/// <summary>
		/// Skips SetProperty entirely when the new object does not compare unequal with !=, so no
		/// rules run for an unchanged value. SetPropertyInternal repeats the same comparison.
		/// </summary>
		public NtpServerProperties NtpServerProperties
		{
			get
			{
				return ntpServerProperties;
			}
			set
			{
				if (ntpServerProperties != value)
				{
					SetProperty("NtpServerProperties", value);
				}
			}
		}

		/// <summary>
		/// Null is allowed: SetPropertyInternal keeps null rather than converting it to text, and
		/// ResetSubSystemCertificates sets it back to null.
		/// </summary>
		public string ProcWhiteListDuringLastEsclation
		{
			get
			{
				return procWhiteListDuringLastEsclation;
			}
			set { SetProperty("ProcWhiteListDuringLastEsclation", value); }
		}

		/// <summary>
		/// Returns the numeric Id as text when Xid is not used for cloud syncing, and Xid
		/// otherwise.
		/// </summary>
		public string ClientSystemId
		{
			get
			{
				if (!IsXidUsedForCloudSyncing)
				{
					return Id.ToString();
				}
				return Xid;
			}
		}

		/// <summary>
		/// Get the address of the processor system in the domain
		/// <br />NOTE: This is a ZERO-BASED value
		/// </summary>
		public uint AddressOfSystemInDomainZeroBased
		{
			get { return addressOfSystemInDomainZeroBased; }
			private set
			{
				if (addressOfSystemInDomainZeroBased != value)
				{
					addressOfSystemInDomainZeroBased = value;
				}
			}
		}

		/// <summary>
		/// Get the address of the processor system in the domain
		/// <br />NOTE: This is an ONE-BASED value
		/// </summary>
		public uint AddressOfSystemInDomainOneBased
		{
			get { return AddressOfSystemInDomainZeroBased + 1; }
			set { SetProperty("AddressOfSystemInDomainOneBased", value); }
		}

		/// <summary>
		/// Get or set the multicast IP address for the processor system
		/// </summary>
		public IPAddress MulticastAddress
		{
			get { return multicastAddress; }
			set { SetProperty("MulticastAddress", value); }
		}

		/// <summary>
		/// Write-only flag read by CloseEarlierTcpConnectionIfPresent. While it is true, changing
		/// TcpAddress does not close the existing connection for this system.
		/// </summary>
		public bool MasterProcessorIPChanged
		{
			set { masterProcessorIPChanged = value; }
		}

		internal bool AutoAssignDevices
		{
			get { return autoAssignDevices; }
		}

		public string TcpAddress
		{
			get { return tcpAddress; }
			set { SetProperty("TcpAddress", value); }
		}

		/// <summary>
		/// Null is never kept: SetPropertyInternal stores DefaultRemoteAccessPort instead.
		/// WriteProperties saves 0 or null as a null column, which reloads as
		/// DefaultRemoteAccessPort.
		/// </summary>
		public int? TcpPort
		{
			get { return tcpPort; }
			set { SetProperty("TcpPort", value); }
		}

		/// <summary>
		/// The setter is private, so callers outside the class cannot change it. A change closes or
		/// resets TCP communication in SetPropertyInternal.
		/// </summary>
		public bool UseTcpConnection
		{
		    get { return useTcpConnection; }
			private set { SetProperty("UseTcpConnection", value); }
		}

		/// <summary>
		/// Get or set the default gateway IP address for the processor system
		/// </summary>
		public IPAddress DefaultGateway
		{
			get { return defaultGateway; }
			set { SetProperty("DefaultGateway", value); }
		}

		/// <summary>
		/// Get or set the subnet mask IP address for the processor system
		/// </summary>
		public IPAddress SubnetMask
		{
			get { return subnetMask; }
			set { SetProperty("SubnetMask", value); }
		}

		/// <summary>
		/// Get or set the preffered dns IP address for the processor system
		/// </summary>
		public IPAddress PreferredDnsAddress
		{
			get { return preferredDNSAddress; }
			set { SetProperty("PreferredDnsAddress", value); }
		}

		/// <summary>
		/// Get or set the alternate dns IP address for the processor system
		/// </summary>
		public IPAddress AlternateDnsAddress
		{
			get { return alternateDNSAddress; }
			set { SetProperty("AlternateDnsAddress", value); }
		}

		/// <summary>
		/// Get or set the gateway processor for the processor system
		/// </summary>
		public Processor GatewayProcessor
		{
			get { return LazyLoadedGatewayProcessor; }

			internal set
			{
				if (LazyLoadedGatewayProcessor != value)
				{
					LazyLoadedGatewayProcessor = value;

					RaisePropertyChangeAndMarkDirty("GatewayProcessor");
				}
			}
		}

		/// <summary>
		/// Creates the association list on first access, giving it
		/// FetchAssignedProcessorsForThisProcessorSystem as its loader.
		/// </summary>
		private AssociationList<Processor, ProcessorSystem> AssignedProcessors
		{
			get
			{
				if (assignedProcessors == null)
				{
					CreateAssignedProcessorsList();
				}
				return assignedProcessors;
			}
		}

		private AssociationList<ControlStationDevice, ProcessorSystem> AssignedTouchScreenDevices
		{
			get
			{
				if (assignedTouchScreenDevices == null)
				{
					assignedTouchScreenDevices = new AssociationList<ControlStationDevice, ProcessorSystem>(this,
						"AssignedTouchScreenDevices", FetchAssignedTouchScreenDevicesForThisProcessorSystem);
				}
				return assignedTouchScreenDevices;
			}
		}

        /// <summary>
        /// Built on first access with FetchAssignedConnectBridgeForThisProcessorSystem as its
        /// loader; AssignedConnectBridge returns its single item.
        /// </summary>
        private Association<BelridorConnectBridge, ProcessorSystem> AssignedConnectBridgeRef
		{
			get
			{
                if(assignedConnectBridgeRef == null)
                {
                    CreateAssignedConnectBridge();
                }
                return assignedConnectBridgeRef;
			}
		}

		public BelridorConnectBridge AssignedConnectBridge
		{
			get
			{
				return AssignedConnectBridgeRef.AssociationItem;
			}
		}

		/// <summary>
		/// Like the other single-child and list wrappers below, the container wrapper is created
		/// and fetched once on first access and then reused, so the first read of any child
		/// property can query the database.
		/// </summary>
		internal CloudContainerSingleChild ChildCloudContainer
		{
			get
			{
				if (childCloudContainer == null)
				{
					childCloudContainer = new CloudContainerSingleChild(this, "Child Cloud Container");
					childCloudContainer.Fetch();
				}
				return childCloudContainer;
			}
		}

		/// <summary>
		/// Raises a change only when the new container differs from the current one; the wrapper's
		/// Set does the replacement.
		/// </summary>
		public CloudContainer CloudContainer
		{
			get
			{
				return ChildCloudContainer.Value;
			}
			set
			{
				if (CloudContainer != value)
				{
					ChildCloudContainer.Set(value);
					RaisePropertyChangeAndMarkDirty("CloudContainer");
				}
			}
		}

		internal GPDGroupSingleChild ChildGPDGroup
		{
            get
            {
                if(childGPDGroup == null)
                {
                    childGPDGroup = new GPDGroupSingleChild(this, "Child GPD Group");
                    childGPDGroup.Fetch();
                }
                return childGPDGroup;
            }
		}

		/// <summary>
		/// Same replace-and-notify pattern as CloudContainer. OnBelridorListChanged also raises
		/// GPDGroup when a list change affects a GPD group.
		/// </summary>
		public GPDGroup GPDGroup
		{
			get
			{
				return ChildGPDGroup.Value;
			}
			set
			{
                if (GPDGroup != value)
                {
                    ChildGPDGroup.Set(value);
                    RaisePropertyChangeAndMarkDirty("GPDGroup");
                }
			}
		}

		/// <summary>
		/// Gets the runtime processor system representation of the ProcessorSystem object
		/// </summary>
		public override IRuntimeDomainObject RuntimeDomainObject
		{
			get
			{
				if (runtimeProcessorSystem == null)
				{
					runtimeProcessorSystem = new ProcessorSystemRuntimeDomainObject(this);
				}

				return runtimeProcessorSystem;
			}
		}

		private RootAreaSingleChild rootAreaSingleChild;
		private RootAreaSingleChild RootAreaSingleChild
		{
			get
			{
                if (rootAreaSingleChild == null)
                {
                    // The display name of the root child is the localized root-area string, read
                    // at first access.
                    rootAreaSingleChild = new RootAreaSingleChild(this, stringManager.GetString(I18NStringKey.AreaDisplayNameRoot));
                    rootAreaSingleChild.Fetch();
                }
                return rootAreaSingleChild;
			}
		}

        /// <summary>
        /// Get  the root area for this processor system
        /// </summary>
        public Area RootArea
        {
            get
		{
                ValidateAsParentForCurrentProductType();

                //this should not happen since the root always exists
                if (RootAreaSingleChild.Value == null)
                {
                    throw new BelridorException(I18NStringKey.LifeSafetyEngraverRootAreaMissingException, ExceptionSeverity.Fatal);
                }

                return RootAreaSingleChild.Value;
            }
        }


		private LinkList childLinks;
        private LinkList ChildLinks
        {
            get
            {
                if(childLinks == null)
                {
                    childLinks = new LinkList(this, "ChildLinks");
                    childLinks.Fetch();
                }
                return childLinks;
            }
        }

		private OccupancyGroupList childOccupancyGroups;
        private OccupancyGroupList ChildOccupancyGroups
        {
            get
            {
                if(childOccupancyGroups == null)
                {
                    childOccupancyGroups = new OccupancyGroupList(this, "ChildOccupancyGroups");
                    childOccupancyGroups.Fetch();
                }
                return childOccupancyGroups;
            }
        }

		private TimeClockList childTimeClocks;
        private TimeClockList ChildTimeClocks
        {
            get
            {
                if(childTimeClocks == null)
                {
                    childTimeClocks = new TimeClockList(this, "ChildTimeClocks");
                    childTimeClocks.Fetch();
                }

                return childTimeClocks;
            }
        }

        private TimeClock vacationModeTimeClock;
        /// <summary>
        /// Caches the first lookup. Single throws when the time clocks hold no vacation-mode clock
        /// or more than one. CreateTimeclockforVacationMode fills the cache directly when it
        /// creates the clock.
        /// </summary>
        public TimeClock VacationModeTimeClock
        {
            get
            {
                return vacationModeTimeClock ?? (vacationModeTimeClock = GetChildTimeclocks().Single(p => p.TimeClockType == TimeClockType.VacationMode));
            }
        }

		private DaylightingGroupList childDaylightingGroups;
        private DaylightingGroupList ChildDaylightingGroups
        {
            get
            {
                if(childDaylightingGroups == null)
                {
                    childDaylightingGroups = new DaylightingGroupList(this, "ChildDaylightingGroups");
                    childDaylightingGroups.Fetch();
                }
                return childDaylightingGroups;
            }
        }

		private IRControlGroupList childIRControlGroups;
        private IRControlGroupList ChildIRControlGroups
        {
            get
            {
                if (childIRControlGroups == null)
                {
                    childIRControlGroups = new IRControlGroupList(this, "ChildIRControlGroups");
                    childIRControlGroups.Fetch();
				}
                return childIRControlGroups;
            }
        }

		private SequenceList childSequences;
        private SequenceList ChildSequences
        {
            get
            {
                if (childSequences == null)
                {
                    childSequences = new SequenceList(this, "ChildSequences");
                    childSequences.Fetch();
                }
                return childSequences;
            }
        }

		/// <summary>
		/// Static, so one value is shared by every system in the process.
		/// </summary>
		private static bool ignoreFutureDuplicatesForIPAddresses = false;
		public static bool IgnoreFutureDuplicatesForIPAddresses
		{
			get { return ignoreFutureDuplicatesForIPAddresses; }
			set { ignoreFutureDuplicatesForIPAddresses = value; }
		}

		private PresetList childPresets;
        /// <summary>
        /// The third argument is the localized three-way group display name, taken from the I18N
        /// reader rather than from stringManager.
        /// </summary>
        private PresetList ChildPresets
        {
			get
			{
                if (childPresets == null)
				{
                    childPresets = new PresetList(this, "ChildPresets", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AreaDisplayNameOf3WayGroup));
                    childPresets.Fetch();
				}
                return childPresets;
			}
		}

		private VariableList childVariables;
        private VariableList ChildVariables
        {
            get
            {
                if (childVariables == null)
                {
                    childVariables = new VariableList(this, "ChildVariables");
                    childVariables.Fetch();
                }
                return childVariables;
            }
        }

		private RentableSpaceList childRentableSpaces;
        private RentableSpaceList ChildRentableSpaces
        {
            get
            {
                if (childRentableSpaces == null)
                {
                    childRentableSpaces = new RentableSpaceList(this, "ChildRentableSpaces");
                    childRentableSpaces.Fetch();
                }
                return childRentableSpaces;
            }
        }

		private bool isSocksProxyEnabled;
		private bool isHttpsProxyEnabled;
		/// <summary>
		/// Static and read by the static constructor for both hostname length rules.
		/// </summary>
		private static uint SocksProxyHostnameMaxLength = 255;

		internal const int DefaultTelnetPortCounter = 1;
		private bool autoAssignDevices;

		private TelnetPortList childTelnetPorts;
        private TelnetPortList ChildTelnetPorts
        {
            get
            {
                if (childTelnetPorts == null)
                {
                    childTelnetPorts = new TelnetPortList(this, "ChildTelnetPorts");
                    childTelnetPorts.Fetch();
                }
                return childTelnetPorts;
            }
        }

        private int? tcpPort;
		private IntegrationCommandSetList childIntegrationCommandSets;
        private IntegrationCommandSetList ChildIntegrationCommandSets
        {
            get
            {
                if (childIntegrationCommandSets == null)
                {
                    childIntegrationCommandSets = new IntegrationCommandSetList(this, "ChildIntegrationCommandSets");
                    childIntegrationCommandSets.Fetch();
                }
                return childIntegrationCommandSets;
            }
        }
        private bool masterProcessorIPChanged;
		internal bool HasRootArea
		{
			get
            {
                return RootAreaSingleChild.Value != null;
            }
		}

		public ProcessorSystemActivationStatus SubsystemActivationStatus
		{
            get { return subsystemActivationStatus; }
            set { SetProperty("SubsystemActivationStatus", value); }
        }

        public bool TcpPrivateIPOnly
        {
		    get { return tcpPrivateIPOnly; }
		    set { SetProperty("TcpPrivateIPOnly", value);  }
        }

        /// <summary>
        /// Declared with new, so this public property hides the base ScopeType rather than
        /// overriding it, and it returns the base value.
        /// </summary>
        public new WhereUsedScopeType ScopeType => base.ScopeType;

        /// <summary>
        /// Column name for the ushort copy of the system address, which WriteProperties writes next
        /// to AddressOfSystemInDomain.
        /// </summary>
        private const string ProcessorAddressOfSystemInDomain = "AddressOfSystemInDomainProc";

		private const string ObjectActivationStatePropertyName = "ObjectActivationState";

		/// <summary>
		/// Column names shared by WriteProperties and InitializeFromDatabase for the certificates
		/// and private keys, so both sides must keep the same names for a value to load back.
		/// </summary>
		private const string SubSystemCertificatePropertyName = "SubsystemCertificate";
		private const string SubSystemCertificateV2PropertyName = "SubsystemCertificateV2";
		private const string SubSystemPrivateKeyPropertyName = "SubSystemPrivateKey";
		private const string SubSystemPrivateKeyV2PropertyName = "SubSystemPrivateKeyV2";

		private LoadSheddingSingleChild loadSheddingSingleChild;

		private ObjectActivationState objectActivationState;
		private string uniqueLocalIPv6NetworkAddress;

		private LoadSheddingSingleChild LoadSheddingSingleChild
		{
			get
			{
				if (loadSheddingSingleChild == null)
				{
					loadSheddingSingleChild = new LoadSheddingSingleChild(this, stringManager.GetString(I18NStringKey.LoadSheddingDisplayName));
					loadSheddingSingleChild.Fetch();
				}
				return loadSheddingSingleChild;
			}
		}

		/// <summary>
		/// The internal setter raises a change only when a different object is set.
		/// DeleteDescendants clears the child, and AddNewChildInternal replaces it with a new one.
		/// </summary>
		public LoadShedding LoadShedding
		{
			get
			{
				return LoadSheddingSingleChild.Value;
			}
			internal set
			{
				if (LoadSheddingSingleChild.Value != value)
				{
					LoadSheddingSingleChild.Set(value);
					RaisePropertyChangeAndMarkDirty("LoadShedding");
				}
			}
		}

		/// <summary>
		/// Takes the limit from the first processor whose enclosure is not an XHub type: its
		/// EnclosureMap entry when one exists, otherwise the project's limit when IsRadioRa3Product
		/// is true, or 16 for other products. For example, a system with no processors in a product
		/// where IsRadioRa3Product is false yields 16. The filtered query is deferred, so it
		/// re-reads ObservableAssignedProcessors each time it is used.
		/// </summary>
		public uint MaximumProcessorsAllowed
		{
			get
			{
				uint maximumProcessorsAllowed;
				var nonXHubProcessors = ObservableAssignedProcessors.Where(proc => !proc.EnclosureType.IsClearConnectTypeXHub());
				var enclosureMap = Singleton<EnclosureTypeMaxLimitInProject>.Instance.EnclosureMap;

				if (!nonXHubProcessors.Any() || !enclosureMap.ContainsKey(nonXHubProcessors.First().EnclosureType))
				{
					if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
					{
						maximumProcessorsAllowed = Project.GetMaximumProcessorsAllowedForRadioRa3();
					}
					else
					{
						maximumProcessorsAllowed = MaxNumberOfProcessorsPerProcessorSystem;
					}
				}
				else
				{
					maximumProcessorsAllowed = enclosureMap[nonXHubProcessors.First().EnclosureType];
				}

				// Doubling happens after the limit is chosen: a map limit of 8 with an EXHub
				// enclosure in the filtered set gives 16.
				if (nonXHubProcessors.Any(proc => proc.EnclosureType == EnclosureType.EXHub))
				{
					maximumProcessorsAllowed *= 2;
				}

				return maximumProcessorsAllowed;
			}
		}

		/// <summary>
		/// The observable collections below come from the same lazily built lists as the Get
		/// methods, so the first read of any of them may query the database.
		/// </summary>
		public BelridorObservableReadOnlyCollection<Processor> ObservableAssignedProcessors
		{
			get { return AssignedProcessors.GetObservableContents(); }
		}

		public BelridorObservableReadOnlyCollection<Link> ObservableLinks
		{
			get { return ChildLinks.GetObservableContents(); }
		}

		public BelridorObservableReadOnlyCollection<OccupancyGroup> ObservableOccupancyGroups
		{
			get { return ChildOccupancyGroups.GetObservableContents(); }
		}

		public BelridorObservableReadOnlyCollection<TimeClock> ObservableTimeClocks
		{
			get { return ChildTimeClocks.GetObservableContents(); }
		}

		public BelridorObservableReadOnlyCollection<DaylightingGroup> ObservableDaylightingGroups
		{
			get { return ChildDaylightingGroups.GetObservableContents(); }
		}

		public BelridorObservableReadOnlyCollection<IRControlGroup> ObservableIRControlGroups
		{
			get { return ChildIRControlGroups.GetObservableContents(); }
		}

		public BelridorObservableReadOnlyCollection<Sequence> ObservableSequences
		{
			get { return ChildSequences.GetObservableContents(); }
		}

		public BelridorObservableReadOnlyCollection<Preset> ObservablePresets
		{
			get { return ChildPresets.GetObservableContents(); }
		}

		public BelridorObservableReadOnlyCollection<RentableSpace> ObservableRentableSpaces
		{
			get { return ChildRentableSpaces.GetObservableContents(); }
		}

		public BelridorObservableReadOnlyCollection<Variable> ObservableVariables
		{
			get { return ChildVariables.GetObservableContents(); }
		}

		public BelridorObservableReadOnlyCollection<TelnetPort> ObservableTelnetPorts
		{
			get { return ChildTelnetPorts.GetObservableContents(); }
		}

		public BelridorObservableReadOnlyCollection<IntegrationCommandSet> ObservableIntegrationCommandSets
		{
			get { return ChildIntegrationCommandSets.GetObservableContents(); }
		}

		/// <summary>
		/// Gets or Sets the Subsystem Private Key
		/// </summary>
		public byte[] SubSystemPrivateKey
		{
			get { return subSystemPrivateKey; }
			set
			{
				if (subSystemPrivateKey != value)
				{
					subSystemPrivateKey = value;

					RaisePropertyChangeAndMarkDirty(SubSystemPrivateKeyPropertyName);
				}
			}
		}

		public byte[] SubSystemPrivateKeyV2
		{
			get { return subSystemPrivateKeyV2; }
			set
			{
				if (subSystemPrivateKeyV2 != value)
				{
					subSystemPrivateKeyV2 = value;

					RaisePropertyChangeAndMarkDirty(SubSystemPrivateKeyV2PropertyName);
				}
			}
		}

		/// <summary>
		/// The X509 certificate for this subsystem
		/// </summary>
		public X509Certificate2 SubSystemCertificate
		{
			get { return subSystemCertificate; }
			private set
			{
				if (subSystemCertificate != value)
				{
					subSystemCertificate = value;

					RaisePropertyChangeAndMarkDirty("SubSystemCertificate");
				}
			}
		}

		/// <summary>
		/// Unlike the V1 setter, this one also pushes the new value into ProcessorToSystemMap
		/// before raising the change, including null on reset.
		/// </summary>
		public X509Certificate2 SubSystemCertificateV2
		{
			get => subSystemCertificateV2;
			private set
			{
				if (subSystemCertificateV2 != value)
				{
					subSystemCertificateV2 = value;

					ProcessorToSystemMap.Instance.SetSystemValue(this, SubSystemCertificatePropertyName, value);

					RaisePropertyChangeAndMarkDirty("SubSystemCertificateV2");
				}
			}
		}

		public bool HasSubsystemCertificateV2 => subSystemCertificateV2 != null;

		public bool HasSubsystemCertificateV1 => subSystemCertificate != null;

		/// <summary>
		/// Generate the ECDSA X509 certificate for this subsystem.
		/// This is related to the private key.
		/// </summary>
		/// <remarks>
		/// This method is thread safe.
		/// </remarks>
		public void GenerateSubSystemCertificateV2()
		{
			lock (lockObject)
			{
				if (SubSystemCertificateV2 == null)
				{
					var certificate = X509CertificateBuilder.GenerateCertificateUsingECDSAlgorithm(SubsystemCertificateKeyLength);
					SubSystemCertificateV2 = certificate.Key;
					SubSystemPrivateKeyV2 = certificate.Value;

					Log.LogInformation("Subsystem Cert V2 Created");
					Log.LogInformation("{PemFormattedCert}", X509CertificateBuilder.GetPemFormattedCert(SubSystemCertificateV2));
				}
			}
		}

		/// <summary>
		/// Clears both certificate versions, both private keys and the stored white list through
		/// their setters. Each value that was set raises a change and marks the object dirty, and
		/// the V2 map entry is set to null. This method does not take lockObject.
		/// </summary>
		public void ResetSubSystemCertificates()
		{
			SubSystemCertificate = null;
			SubSystemCertificateV2 = null;
			SubSystemPrivateKey = null;
			SubSystemPrivateKeyV2 = null;
			ProcWhiteListDuringLastEsclation = null;
			Log.LogInformation("SubSystemCertificate, SubSystemCertificateV2, SubSystemPrivateKey, SubSystemPrivateKeyV2, ProcWhiteListDuringLastEsclation reset");
		}

		/// <summary>
		/// OrderBy is stable, so processors with the same address keep their input order.
		/// </summary>
		public static List<Processor> GetOrderedProcessorCollection(IEnumerable<Processor> processorCollection)
		{
			return processorCollection.OrderBy(processor => processor.AddressOfProcessorInSystemOneBased).ToList();
		}

		/// <summary>
		/// Returns null when no processor is assigned. The processor is chosen by lowest address,
		/// not by assignment order.
		/// </summary>
		public Processor GetFirstProcessor()
		{
			return GetFirstProcessor(GetAssignedProcessors());
		}

        /// <summary>
        /// get the processor in a processor system which is assigned to the system,
        /// and is on the lowest address in the system
        /// </summary>
        public static Processor GetFirstProcessor(IEnumerable<Processor> processorCollection)
        {
            return GetOrderedProcessorCollection(processorCollection).FirstOrDefault();
        }

		/// <summary>
		/// Runs the work inside a command and returns the link that the command reports.
		/// </summary>
		public Link AddNewStandaloneLinkAndAssignDevices()
		{
			var command = new AddNewStandaloneQSLinkAndAssignDevicesCommand(this);
			command.Execute();

			return command.NewStandAloneLink;
		}

		/// <summary>
		/// Reuses the first QS link, or adds one through AddNewLink, which itself executes a
		/// command. The device query is copied to a list before assigning, because each assignment
		/// changes the link set that the filter checks. With three unlinked devices, all three are
		/// assigned to the same link.
		/// </summary>
		internal Link AddNewStandaloneLinkAndAssignDevicesInternal()
		{
			// Assign the new or existing QS link to all devices in this system that are not on any link yet
			Link newLink = GetLinks(LinkType.QSLink).FirstOrDefault();
			if (newLink == null)
			{
				// This system doesn't have a QS link yet, so we add one first
				newLink = AddNewLink(ModelInfoController.GetController().GetLinkInfo(LinkType.QSLink));
			}
            foreach (DomainDeviceBase eachDeviceContainedInThisArea in RootArea.GetAllDevices().Where(device => !device.GetLinksAssignedTo().Any()).ToList())
				{
                newLink.AssignDeviceInternal(eachDeviceContainedInThisArea);
			}

			return newLink;
		}

        /// <summary>
        /// Only time clocks, presets and sequences get a generated name; any other type returns
        /// baseName unchanged.
        /// </summary>
        public string GetNextAvailableNameInList(ObjectType objectType, string baseName)
        {
			switch (objectType)
			{
				case ObjectType.TimeClock:
					return ChildTimeClocks.GenerateNextObjectNameInList(baseName);
				case ObjectType.Preset:
					return ChildPresets.GenerateNextObjectNameInList(baseName);
				case ObjectType.Sequence:
					return ChildSequences.GenerateNextObjectNameInList(baseName);
			}

            return baseName;
        }

        /// <summary>
        /// Writes only Id for a deleted system and every saved column otherwise. The system address
        /// goes out twice, as the uint and as a ushort copy, so addresses above 65535 are truncated
        /// in the copy. Null addresses become IPAddress.None. The IPv6 field is written directly,
        /// so saving never generates an address.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);
            if (IsDeleted == false)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                ushort designRevision = (ushort)1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                writer.Write("Name", Name);


                writer.Write("AddressOfSystemInDomain", AddressOfSystemInDomainZeroBased);
                writer.Write(ProcessorAddressOfSystemInDomain,(ushort)AddressOfSystemInDomainZeroBased);

                if (MulticastAddress != null)
                {
                    writer.Write("MulticastAddress", MulticastAddress);
                }
                else
                {
                    writer.Write("MulticastAddress", IPAddress.None);
                }

                if (DefaultGateway != null)
                {
                    writer.Write("DefaultGateway", DefaultGateway);
                }
                else
                {
                    writer.Write("DefaultGateway", IPAddress.None);
                }

                if (SubnetMask != null)
                {
                    writer.Write("SubnetMask", SubnetMask);
                }
                else
                {
                    writer.Write("SubnetMask", IPAddress.None);
                }

                if (GatewayProcessor != null)
                {
                    writer.Write("GatewayProcessorID", GatewayProcessor.Id);
                }
                else
                {
                    writer.Write("GatewayProcessorID", (int?)null);
                }
                writer.Write("AutoAssignDevices", autoAssignDevices);

                writer.Write("TcpAddress", TcpAddress);

                // For example, a port of 0 is saved as null and comes back as
                // DefaultRemoteAccessPort, 51023, on the next load.
                if (TcpPort == null || TcpPort == 0)
                {
                    writer.Write("TcpPort", (int?)null);
                }
                else
                {
                    writer.Write("TcpPort", TcpPort);
                }

                writer.Write("UseTcpConnection", UseTcpConnection);

                writer.Write("PreferredDNSAddress", PreferredDnsAddress);
                writer.Write("AlternateDNSAddress", AlternateDnsAddress);
                writer.Write("SubsystemActivationStatus", (ushort)SubsystemActivationStatus);
                writer.Write("TcpPrivateIPOnly", TcpPrivateIPOnly);
				writer.Write("BACNetId", BACNetId);
                writer.Write(ObjectActivationStatePropertyName, (byte)ObjectActivationState);

                // Certificates are exported to PFX bytes. Each key and certificate column is
                // written only when its field is non-null, so a reset system writes none of them.
                if (subSystemCertificate != null)
                {
                    writer.Write(SubSystemCertificatePropertyName, SubSystemCertificate.Export(X509ContentType.Pfx));
                }

                if (subSystemPrivateKey != null)
                {
                    writer.Write(SubSystemPrivateKeyPropertyName, subSystemPrivateKey);
                }

				if (subSystemCertificateV2 != null)
				{
					writer.Write(SubSystemCertificateV2PropertyName, SubSystemCertificateV2.Export(X509ContentType.Pfx));
				}

				if (subSystemPrivateKeyV2 != null)
				{
					writer.Write(SubSystemPrivateKeyV2PropertyName, subSystemPrivateKeyV2);
				}

				writer.Write("UniqueLocalIPv6NetworkAddress", uniqueLocalIPv6NetworkAddress);
				writer.Write("ProcWhiteListDuringLastEsclation", procWhiteListDuringLastEsclation);
				writer.Write("Xid", Xid);
				writer.Write("IsXidUsedForCloudSyncing", IsXidUsedForCloudSyncing);
				writer.Write("IsSocksProxyEnabled", isSocksProxyEnabled);
				writer.Write("SocksProxyHostname", socksProxyHostname);
				writer.Write("SocksProxyPort", socksProxyPort);
				writer.Write("IsHttpsProxyEnabled", isHttpsProxyEnabled);
				writer.Write("HttpsProxyHostname", httpsProxyHostname);
				writer.Write("HttpsProxyPort", httpsProxyPort);
                ntpServerProperties.Write(writer);
                // Cloud details are saved only when they were fetched or created on this instance.
                if (cloudSyncableObjectDetails != null)
                {
                    cloudSyncableObjectDetails.Write();
                }
            }
        }

		/// <summary>
		/// Create the child objects within ProcessorSystem from the reader.
		/// The reader will be positioned at the beginning of the child to process.
		/// </summary>
		public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
		{
			if (reader == null)
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.NullObjectNotAllowed, "reader");
			}
			do
			{
				while (reader.Read())
				{
					var processorSystem = CreateNewIfNotInCacheElseReturnCachedVersion(reader);
					if (processorSystem != null && Cache.GetCache().LoadRuntimeDomainObjects)
					{
						var rdo = processorSystem.RuntimeDomainObject;
					}
				}
			}
			while (reader.NextResult());
		}
		#endregion // Public methods

		#region Fetch and Create

		/// <summary>
		/// Returns null when DeleteManager.IsContained is true for the id, and a cached instance
		/// when one exists. Otherwise it fills a new instance from the given reader row, or from
		/// its own database query when no reader is given. Every result passes through
		/// ValidateAndReturn.
		/// </summary>
		private static ProcessorSystem FetchInternal(uint id, IBelridorDataReader reader)
		{
			if (DeleteManager.IsContained(ObjectType.ProcessorSystem, id))
			{
				return null;
			}

			var processorSystem = Cache.GetCache().Get(ObjectType.ProcessorSystem, id) as ProcessorSystem;
			if (processorSystem == null)
			{
				processorSystem = new ProcessorSystem();
				if (reader == null)
				{
					processorSystem.DBFetch(id);
				}
				else
				{
					processorSystem.InitializeFromDatabase(reader);
				}
			}

			return ValidateAndReturn(processorSystem);
		}

		internal static ProcessorSystem Create(string name, ProjectDomainObjectBase belridorParent)
		{
			return new ProcessorSystem(name, belridorParent);
		}

		internal static ProcessorSystem Create(string name, IPAddress multicastAddress, uint addressOfSystemInDomainOneBased, ProjectDomainObjectBase belridorParent)
		{
			return new ProcessorSystem(name, multicastAddress, addressOfSystemInDomainOneBased, belridorParent);
		}

		internal static ProcessorSystem CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
		{
			return FetchInternal(GetProcessorSystemIdFromReader(reader), reader);
		}

		public static ProcessorSystem Fetch(uint id)
		{
			return FetchInternal(id, null);
		}

		/// <summary>
		/// The id column must be non-null; Value throws InvalidOperationException otherwise.
		/// </summary>
		public static uint GetProcessorSystemIdFromReader(IBelridorDataReader reader)
		{
			return reader.GetUInt32("ProcessorSystemID").Value;
		}

		/// <summary>
		/// When the query returns no row, the instance keeps its defaults and is not added to the
		/// cache, since only InitializeFromDatabase adds it.
		/// </summary>
		protected void DBFetch(uint id)
		{
			using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ProcessorSystem"))
			{
				provider.Add("@InpProcessorSystemID", id);
				IBelridorDataReader reader = provider.ExecuteReader();
				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}

		/// <summary>
		/// Events are suppressed while fields are filled, so loading raises no changes. The object
		/// is marked old and added to the cache partway through, with events briefly enabled for
		/// the add. From then on, a cache lookup by this id returns this instance even before the
		/// remaining columns are read. At the end it is marked old again, events are re-enabled,
		/// and an empty assigned-processor list is created for later fetching.
		/// </summary>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			SuppressEvent = true;
			id = GetProcessorSystemIdFromReader(reader);
			uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
			SetWhereUsed(whereUsedId);
			name = reader.GetNotNullString("Name");
			databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
			sortOrder = reader.GetNotNullInt32("SortOrder");
			addressOfSystemInDomainZeroBased = reader.GetNotNullUInt32("AddressOfSystemInDomain");

			// An empty stored address keeps the default; non-empty text that is not an address
			// makes IPAddress.Parse throw FormatException.
			string ipAddressText = reader.GetNotNullString("MulticastAddress");
			if (!string.IsNullOrEmpty(ipAddressText))
			{
				multicastAddress = IPAddress.Parse(ipAddressText);
			}

			string tcpAddressFromDatabase = reader.GetString("TcpAddress");
			if (tcpAddressFromDatabase != null)
			{
				tcpAddress = tcpAddressFromDatabase;
			}

			// A null column falls back to DefaultRemoteAccessPort, which matches WriteProperties
			// saving 0 or null as null.
			tcpPort = reader.GetInt32("TcpPort");
			if (!tcpPort.HasValue)
			{
				tcpPort = DefaultRemoteAccessPort;
			}

			ipAddressText = reader.GetString("DefaultGateway");
			if (!string.IsNullOrEmpty(ipAddressText))
			{
				defaultGateway = IPAddress.Parse(ipAddressText);
			}

			ipAddressText = reader.GetString("SubnetMask");
			if (!string.IsNullOrEmpty(ipAddressText))
			{
				subnetMask = IPAddress.Parse(ipAddressText);
			}

			ObjectType parentType = (ObjectType)reader.GetUInt16("ParentType").Value;
			SetParent(parentType, reader.GetUInt32("ParentDomainID"));
			autoAssignDevices = reader.GetBool("AutoAssignDevices");
			useTcpConnection = reader.GetBool("UseTcpConnection");
			// The stored byte is cast to the enum as it is.
			objectActivationState = (ObjectActivationState)reader.GetByte(ObjectActivationStatePropertyName);

			byte[] certificateData = reader.GetBinary(SubSystemCertificatePropertyName);
			if (certificateData != null)
			{
				subSystemCertificate = CreateSubsystemCertificate(certificateData);
			}

			byte[] certificateV2Data = reader.GetBinary(SubSystemCertificateV2PropertyName);
			if (certificateV2Data != null)
			{
				subSystemCertificateV2 = CreateSubsystemCertificate(certificateV2Data);
			}

			subSystemPrivateKey = reader.GetBinary(SubSystemPrivateKeyPropertyName);
			subSystemPrivateKeyV2 = reader.GetBinary(SubSystemPrivateKeyV2PropertyName);
			uniqueLocalIPv6NetworkAddress = reader.GetString("UniqueLocalIPv6NetworkAddress");
			procWhiteListDuringLastEsclation = reader.GetString("ProcWhiteListDuringLastEsclation");
			xid = reader.GetString("Xid");
			isXidUsedForCloudSyncing = reader.GetBool("IsXidUsedForCloudSyncing");

			MarkOld();
			SuppressEvent = false;
			Cache.GetCache().Add(this);
			SuppressEvent = true;

			// Only the id is kept; Processor.FetchProcessor runs when the gateway value is first
			// read.
			if (reader.GetUInt32("GatewayProcessorID").HasValue)
			{
				gatewayProcessor = new ReferenceLazyLoad<uint, ObjectType, Processor>(reader.GetNotNullUInt32("GatewayProcessorID"), Processor.FetchProcessor);
			}

			ipAddressText = reader.GetString("PreferredDNSAddress");
			if (!string.IsNullOrEmpty(ipAddressText))
			{
				preferredDNSAddress = IPAddress.Parse(ipAddressText);
			}

			ipAddressText = reader.GetString("AlternateDNSAddress");
			if (!string.IsNullOrEmpty(ipAddressText))
			{
				alternateDNSAddress = IPAddress.Parse(ipAddressText);
			}

			subsystemActivationStatus = (ProcessorSystemActivationStatus)reader.GetNotNullUInt16("SubsystemActivationStatus");
			tcpPrivateIPOnly = reader.GetBool("TcpPrivateIPOnly");
			isSocksProxyEnabled = reader.GetBool("IsSocksProxyEnabled");
			socksProxyHostname = reader.GetString("SocksProxyHostname");
			socksProxyPort = reader.GetString("SocksProxyPort");
			IsHttpsProxyEnabled = reader.GetBool("IsHttpsProxyEnabled");
			httpsProxyHostname = reader.GetString("HttpsProxyHostname");
			httpsProxyPort = reader.GetString("HttpsProxyPort");
			// The time-server settings are rebuilt from the same row and replace the default
			// object.
			ntpServerProperties = NtpServerProperties.InitializeFromDatabase(reader);

			MarkOld();
			SuppressEvent = false;
			CreateAssignedProcessorsList();
		}

		/// <summary>
		/// Loads the PFX bytes with an empty password and marks the key exportable, which
		/// WriteProperties needs in order to export the certificate again; the key set is
		/// persisted.
		/// </summary>
		private X509Certificate2 CreateSubsystemCertificate(byte[] subSystemKey)
		{
			return X509CertificateLoader.LoadPkcs12(subSystemKey, string.Empty, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Children that exist only under the processor-system hierarchy are removed only when that
		/// hierarchy is in use. Telnet ports, presets, the cloud container, load shedding and
		/// rentable spaces are removed for every product.
		/// </summary>
		protected override void DeleteDescendants()
		{
			if (IsUsingProcessorSystemBasedHierarchy)
			{
				RootAreaSingleChild.Clear();
				ChildLinks.DeleteAll();
				ChildOccupancyGroups.DeleteAll();
				ChildDaylightingGroups.DeleteAll();
				ChildIRControlGroups.DeleteAll();
				ChildSequences.DeleteAll();
				ChildVariables.DeleteAll();
				ChildIntegrationCommandSets.DeleteAll();
			}

			ChildTelnetPorts.DeleteAll();
			ChildPresets.DeleteAll();
			ChildCloudContainer.Clear();
			LoadSheddingSingleChild.Clear();
			ChildRentableSpaces.DeleteAll();
		}

		/// <summary>
		/// Deletes the cloud-sync record before the base deletion runs.
		/// </summary>
		protected override void DeleteInternal()
		{
			DeleteCloudSyncableObjectDetails();
			base.DeleteInternal();
		}

		/// <summary>
		/// Runs the business rules registered for the property against the proposed value before
		/// any field changes, so a rule failure throws and leaves the object untouched. Each case
		/// returns the old value. Except for the DNS cases, a case raises a change and marks the
		/// object dirty only when the value differs. Properties without a case go to the base
		/// class, and some cases also update ProcessorToSystemMap or the runtime TCP server.
		/// </summary>
		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			Singleton<BusinessRuleManager>.Instance.PreValidate(GetType(), this, propertyName, propertyValue);

			object oldValue;
			switch (propertyName)
			{
				// For example, moving from one-based 3 to 5 stores zero-based 4 and pushes 4 into
				// ProcessorToSystemMap. With a valid TCP address and TCP in use, it also tells the
				// TCP server to move connection 2 to 4. Convert.ToUInt16 throws OverflowException
				// for zero-based addresses above 65535.
				case "AddressOfSystemInDomainOneBased":
					oldValue = AddressOfSystemInDomainOneBased;
					if (AddressOfSystemInDomainOneBased != Convert.ToUInt32(propertyValue))
					{
						uint oldAddressZeroBased = AddressOfSystemInDomainZeroBased;
						AddressOfSystemInDomainZeroBased = Convert.ToUInt32(propertyValue) - 1;
						RaisePropertyChangeAndMarkDirty("AddressOfSystemInDomainOneBased");
						ProcessorToSystemMap.Instance.SetSystemValue(this, "AddressOfSystemInDomain", AddressOfSystemInDomainZeroBased);
						UpdateExistingTcpConnectionIfPresent(Convert.ToUInt16(oldAddressZeroBased), Convert.ToUInt16(AddressOfSystemInDomainZeroBased));
					}
					break;

				case "MulticastAddress":
					oldValue = MulticastAddress;
					if (multicastAddress != (IPAddress)propertyValue)
					{
						multicastAddress = (IPAddress)propertyValue;
						RaisePropertyChangeAndMarkDirty("MulticastAddress");
						ProcessorToSystemMap.Instance.SetSystemValue(this, "MulticastAddress", propertyValue);
					}
					break;

				// Any value is stored as its text. The earlier connection is closed by system
				// address, not by the old IP.
				case "TcpAddress":
					oldValue = TcpAddress;
					if (tcpAddress != propertyValue.ToString())
					{
						tcpAddress = propertyValue.ToString();
						RaisePropertyChangeAndMarkDirty("TcpAddress");
						CloseEarlierTcpConnectionIfPresent();
					}
					break;

				// The value must be a boxed int or null; null is stored as
				// DefaultRemoteAccessPort.
				case "TcpPort":
					oldValue = TcpPort;
					if (tcpPort != (int?)propertyValue)
					{
						tcpPort = (int?)propertyValue;
						if (!tcpPort.HasValue)
						{
							tcpPort = DefaultRemoteAccessPort;
						}
						RaisePropertyChangeAndMarkDirty("TcpPort");
						ProcessorToSystemMap.Instance.SetSystemValue(this, "TcpPort", propertyValue);
					}
					break;

				// Turning TCP off closes this system's connection on a background task. With a
				// valid address and IsRadioRaProduct true, the device command server is reset. The
				// connection validator is cleaned on every change of this value.
				case "UseTcpConnection":
					oldValue = UseTcpConnection;
					if (useTcpConnection != (bool)propertyValue)
					{
						useTcpConnection = (bool)propertyValue;
						RaisePropertyChangeAndMarkDirty("UseTcpConnection");
						ProcessorToSystemMap.Instance.SetSystemValue(this, "UseTcpConnection", propertyValue);
						CloseTcpConnectionIfNeeded();
						if (IsValidTcpAddress() && GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
						{
							RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetDeviceCommandServer().ResetCommunication();
						}
						ProcIPLConnectionValidator.Instance.Clean();
					}
					break;

				case "GatewayProcessor":
					oldValue = GatewayProcessor;
					GatewayProcessor = (Processor)propertyValue;
					break;

				case "DefaultGateway":
					oldValue = DefaultGateway;
					if (propertyValue != null && defaultGateway != (IPAddress)propertyValue)
					{
						defaultGateway = (IPAddress)propertyValue;
						RaisePropertyChangeAndMarkDirty("DefaultGateway");
						RecalculateSubnetMask();
						if (Equals(oldValue, PreferredDnsAddress))
						{
							// The nested set runs its own DNS rules. If they reject the gateway
							// address, the preferred DNS keeps its current value and the gateway
							// change still stands.
							try
							{
								PreferredDnsAddress = DefaultGateway;
							}
							catch (PreValidationException)
							{
								// keep the current preferred DNS address when the rules reject the gateway
							}
						}
					}
					break;

				case "SubnetMask":
					oldValue = SubnetMask;
					if (subnetMask != (IPAddress)propertyValue)
					{
						subnetMask = (IPAddress)propertyValue;
						RaisePropertyChangeAndMarkDirty("SubnetMask");
					}
					break;

				case "Name":
					oldValue = Name;
					if ((string)propertyValue != Name)
					{
						base.SetPropertyInternal("Name", propertyValue);
					}
					break;

				// The DNS cases raise a change and mark the object dirty even when the value is
				// unchanged. Null restores the default rather than being stored.
				case "PreferredDnsAddress":
					oldValue = PreferredDnsAddress;
					if (propertyValue == null)
					{
						preferredDNSAddress = defaultIPAddress;
					}
					else if ((IPAddress)propertyValue != PreferredDnsAddress)
					{
						preferredDNSAddress = (IPAddress)propertyValue;
					}
					RaisePropertyChangeAndMarkDirty("PreferredDnsAddress");
					break;

				case "AlternateDnsAddress":
					oldValue = AlternateDnsAddress;
					if (propertyValue == null)
					{
						alternateDNSAddress = defaultAlternateDnsAddress;
					}
					else if ((IPAddress)propertyValue != AlternateDnsAddress)
					{
						alternateDNSAddress = (IPAddress)propertyValue;
					}
					RaisePropertyChangeAndMarkDirty("AlternateDnsAddress");
					break;

				case "SubsystemActivationStatus":
					oldValue = SubsystemActivationStatus;
					if (subsystemActivationStatus != (ProcessorSystemActivationStatus)propertyValue)
					{
						subsystemActivationStatus = (ProcessorSystemActivationStatus)propertyValue;
						RaisePropertyChangeAndMarkDirty("SubsystemActivationStatus");
					}
					break;

				case "TcpPrivateIPOnly":
					oldValue = TcpPrivateIPOnly;
					if (tcpPrivateIPOnly != (bool)propertyValue)
					{
						tcpPrivateIPOnly = (bool)propertyValue;
						RaisePropertyChangeAndMarkDirty("TcpPrivateIPOnly");
					}
					break;

				case ObjectActivationStatePropertyName:
					oldValue = ObjectActivationState;
					var newActivationState = (ObjectActivationState)propertyValue;
					if (ObjectActivationState != newActivationState)
					{
						objectActivationState = newActivationState;
						RaisePropertyChangeAndMarkDirty(ObjectActivationStatePropertyName);
					}
					break;

				case "ProcWhiteListDuringLastEsclation":
					oldValue = ProcWhiteListDuringLastEsclation;
					string newWhiteList = propertyValue != null ? propertyValue.ToString() : null;
					if (ProcWhiteListDuringLastEsclation != newWhiteList)
					{
						procWhiteListDuringLastEsclation = newWhiteList;
						RaisePropertyChangeAndMarkDirty("ProcWhiteListDuringLastEsclation");
					}
					break;

				case "IsSocksProxyEnabled":
					oldValue = IsSocksProxyEnabled;
					if (IsSocksProxyEnabled != (bool)propertyValue)
					{
						isSocksProxyEnabled = (bool)propertyValue;
						RaisePropertyChangeAndMarkDirty("IsSocksProxyEnabled");
					}
					break;

				// The proxy text cases call ToString on the value, so a null value throws
				// NullReferenceException instead of storing null.
				case "SocksProxyHostname":
					oldValue = SocksProxyHostname;
					if (SocksProxyHostname != propertyValue.ToString())
					{
						socksProxyHostname = propertyValue.ToString();
						RaisePropertyChangeAndMarkDirty("SocksProxyHostname");
					}
					break;

				case "SocksProxyPort":
					oldValue = SocksProxyPort;
					if (SocksProxyPort != propertyValue.ToString())
					{
						socksProxyPort = propertyValue.ToString();
						RaisePropertyChangeAndMarkDirty("SocksProxyPort");
					}
					break;

				case "IsHttpsProxyEnabled":
					oldValue = IsHttpsProxyEnabled;
					if (IsHttpsProxyEnabled != (bool)propertyValue)
					{
						isHttpsProxyEnabled = (bool)propertyValue;
						RaisePropertyChangeAndMarkDirty("IsHttpsProxyEnabled");
					}
					break;

				case "HttpsProxyHostname":
					oldValue = HttpsProxyHostname;
					if (HttpsProxyHostname != propertyValue.ToString())
					{
						httpsProxyHostname = propertyValue.ToString();
						RaisePropertyChangeAndMarkDirty("HttpsProxyHostname");
					}
					break;

				case "HttpsProxyPort":
					oldValue = HttpsProxyPort;
					if (HttpsProxyPort != propertyValue.ToString())
					{
						httpsProxyPort = propertyValue.ToString();
						RaisePropertyChangeAndMarkDirty("HttpsProxyPort");
					}
					break;

				// The whole time-server object is replaced when it differs; the time-server rules
				// have already seen it during pre-validation.
				case "NtpServerProperties":
					oldValue = NtpServerProperties;
					if (NtpServerProperties != (NtpServerProperties)propertyValue)
					{
						ntpServerProperties = (NtpServerProperties)propertyValue;
						RaisePropertyChangeAndMarkDirty("NtpServerProperties");
					}
					break;

				// Properties without a case here are stored by the base class, which also supplies
				// the old value.
				default:
					oldValue = base.SetPropertyInternal(propertyName, propertyValue);
					break;
			}

			return oldValue;
		}

		/// <summary>
		/// Dispatches an assigned item to its association by object type. A null child or any other
		/// type throws, so only processors, a connect bridge and touch-screen devices can be
		/// assigned.
		/// </summary>
		internal override void AssignItemInternal(ProjectDomainObjectBase child)
		{
			if (child == null)
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.NullObjectNotAllowed, "child");
			}

			switch (child.ObjectType)
			{
				case ObjectType.Processor:
					AssignedProcessors.AddItem((Processor)child);
					return;
				case ObjectType.BelridorConnectBridge:
					AssignedConnectBridgeRef.AssignItem((BelridorConnectBridge)child);
					return;
				case ObjectType.ControlStationDevice:
					AssignedTouchScreenDevices.AddItem((ControlStationDevice)child);
					return;
				default:
					throw new BelridorInvalidArgumentException(I18NStringKey.ItemCannotBeAssigned, typeof(ProcessorSystem).ToString());
			}
		}

		/// <summary>
		/// After the base handling, raises GPDGroup as changed when a child list change affects a
		/// GPDGroup object, so listeners of that property refresh.
		/// </summary>
		internal override void OnBelridorListChanged<C>(ReadOnlyCollection<C> sender, string listName, BelridorListChangedType belridorListChangedType, int index, IDomainObject objectAffected)
		{
			base.OnBelridorListChanged(sender, listName, belridorListChangedType, index, objectAffected);

			var affectedDomainObject = objectAffected as DomainObjectBase;
			if (affectedDomainObject != null && affectedDomainObject.ObjectType == ObjectType.GPDGroup)
			{
				OnPropertyChanged("GPDGroup");
			}
		}

		/// <summary>
		/// Only touch-screen devices and processors can be unassigned here; any other type, a
		/// connect bridge included, throws.
		/// </summary>
		internal override void UnassignItemInternal(ProjectDomainObjectBase child)
		{
			if (child == null)
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.NullObjectNotAllowed, "child");
			}

			switch (child.ObjectType)
			{
				case ObjectType.ControlStationDevice:
					AssignedTouchScreenDevices.RemoveItem((ControlStationDevice)child);
					return;
				case ObjectType.Processor:
					AssignedProcessors.RemoveItem((Processor)child);
					return;
			}

			throw new BelridorInvalidArgumentException(I18NStringKey.ItemCannotBeAssigned, typeof(ProcessorSystem).ToString());
		}

		/// <summary>
		/// With no assigned processors, or when the parent's transfer list is empty, only this
		/// system's Id is recorded. Otherwise the targets are this system's own processors under
		/// the processor-system hierarchy, or the parent's transfer list for other products. They
		/// are recorded with the first assigned processor as the lead id. That processor, first in
		/// assignment order rather than lowest address, also becomes the gateway processor.
		/// </summary>
		public override void CompileProcessorsToTransferTo()
		{
			if (GetAssignedProcessors().Count > 0)
			{
				ReadOnlyCollection<uint> processorIds;
				if (IsUsingProcessorSystemBasedHierarchy)
				{
					var assignedProcessorIds = new Collection<uint>();
					foreach (Processor processor in GetAssignedProcessors())
					{
						assignedProcessorIds.Add(processor.Id);
					}
					processorIds = new ReadOnlyCollection<uint>(assignedProcessorIds);
				}
				else
				{
					processorIds = ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds;
				}

				uint firstProcessorId = GetAssignedProcessors()[0].Id;
				if (processorIds.Any())
				{
					ObjectToProcessorMap.Add(this, processorIds, firstProcessorId);
					GatewayProcessor = GetAssignedProcessors()[0];
					return;
				}

				ObjectToProcessorMap.Add(Id);
				return;
			}

			ObjectToProcessorMap.Add(Id);
		}

		/// <summary>
		/// Hands the association checks to the shared resolver and returns the issues it reports
		/// and repairs.
		/// </summary>
		public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
		{
			return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
		}

		#endregion

		#region Cloud syncing

		public void DeleteCloudSyncableObjectDetails()
		{
			if (cloudSyncableObjectDetails != null)
			{
				cloudSyncableObjectDetails.Delete();
				cloudSyncableObjectDetails = null;
				Log.LogInformation("Cleared cloud syncable details data for processor system {ProcessorSystemId}", Id);
			}
		}

		/// <summary>
		/// Tries the stored record by Id first and creates a new record with no cloud ids only when
		/// none exists. The result is cached in the field.
		/// </summary>
		public CloudSyncableObjectDetails GetCloudSyncableObjectDetails()
		{
			if (cloudSyncableObjectDetails == null)
			{
				cloudSyncableObjectDetails = CloudSyncableObjectDetails.Fetch(Id);
				if (cloudSyncableObjectDetails == null)
				{
					cloudSyncableObjectDetails = new CloudSyncableObjectDetails(Id, (ushort)ObjectType, null, null);
				}
			}
			return cloudSyncableObjectDetails;
		}

		#endregion

		#region Associations

		private void CreateAssignedProcessorsList()
		{
			assignedProcessors = new AssociationList<Processor, ProcessorSystem>(this, "AssignedProcessors", FetchAssignedProcessorsForThisProcessorSystem);
		}

		/// <summary>
		/// Loads processors only for a system that already exists in the database, and skips rows
		/// whose processor comes back null. If the object was clean before the fetch, it is marked
		/// clean again, so loading alone never leaves unsaved changes.
		/// </summary>
		private void FetchAssignedProcessorsForThisProcessorSystem()
		{
			bool wasDirty = IsDirty;
			if (!IsNew)
			{
				using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AssignedProcsInProcSystem"))
				{
					provider.Add("@InpProcessorSystemAssignedToID", Id);
					IBelridorDataReader reader = provider.ExecuteReader();
					while (reader.Read())
					{
						Processor processor = Processor.CreateNewProcessorIfNotInCacheElseReturnCachedVersion(reader);
						if (processor != null)
						{
							AssignedProcessors.LoadItem(processor);
						}
					}
				}
			}

			if (!wasDirty)
			{
				MarkClean();
			}
		}

		/// <summary>
		/// Same pattern as the processor fetch, applied to touch-screen devices.
		/// </summary>
		private void FetchAssignedTouchScreenDevicesForThisProcessorSystem()
		{
			bool wasDirty = IsDirty;
			if (!IsNew)
			{
				using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AssignedControlStationDevicesInProcSystem"))
				{
					provider.Add("@InpProcessorSystemAssignedToID", Id);
					IBelridorDataReader reader = provider.ExecuteReader();
					while (reader.Read())
					{
						ControlStationDevice device = ControlStationDevice.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
						if (device != null)
						{
							AssignedTouchScreenDevices.LoadItem(device);
						}
					}
				}
			}

			if (!wasDirty)
			{
				MarkClean();
			}
		}

		private void CreateAssignedConnectBridge()
		{
			assignedConnectBridgeRef = new Association<BelridorConnectBridge, ProcessorSystem>(this, "AssignedConnectBridge", FetchAssignedConnectBridgeForThisProcessorSystem);
		}

		/// <summary>
		/// Same pattern for the connect bridge; every returned row is loaded into the single
		/// association.
		/// </summary>
		private void FetchAssignedConnectBridgeForThisProcessorSystem()
		{
			bool wasDirty = IsDirty;
			if (!IsNew)
			{
				using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AssignedConnectBridgeInProcSystem"))
				{
					provider.Add("@InpProcessorSystemAssignedToID", Id);
					IBelridorDataReader reader = provider.ExecuteReader();
					while (reader.Read())
					{
						BelridorConnectBridge connectBridge = BelridorConnectBridge.CreateNewBelridorConnectBridgeIfNotInCacheElseReturnCachedVersion(reader);
						if (connectBridge != null)
						{
							AssignedConnectBridgeRef.LoadItem(connectBridge);
						}
					}
				}
			}

			if (!wasDirty)
			{
				MarkClean();
			}
		}

		#endregion

		#region Network helpers

		/// <summary>
		/// Goes through the SubnetMask setter, so the SubnetMask rule runs and a change is raised.
		/// The mask is derived from the current gateway field.
		/// </summary>
		private void RecalculateSubnetMask()
		{
			SubnetMask = DomainUtilityFunctions.RecalculateSubnetMask(defaultGateway, this);
		}

		/// <summary>
		/// Only acts when TCP is turned off. The close runs on a long-running task so the caller
		/// does not wait. The lambda reads the system address when the task runs, not when it is
		/// started.
		/// </summary>
		private void CloseTcpConnectionIfNeeded()
		{
			if (!useTcpConnection)
			{
				Task.Factory.StartNew(() =>
				{
					RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetTCPCommunicationServer().CloseConnection((ushort)AddressOfSystemInDomainZeroBased);
				}, TaskCreationOptions.LongRunning);
			}
		}

		private bool IsValidTcpAddress()
		{
			return tcpAddress != null && !IPAddress.Any.ToString().Equals(tcpAddress) && !string.IsNullOrWhiteSpace(tcpAddress);
		}

		/// <summary>
		/// Skipped when MasterProcessorIPChanged was set, when the address is not valid, or when
		/// TCP is not in use.
		/// </summary>
		private void CloseEarlierTcpConnectionIfPresent()
		{
			if (IsValidTcpAddress() && !masterProcessorIPChanged && useTcpConnection)
			{
				RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetTCPCommunicationServer().CloseConnection((ushort)AddressOfSystemInDomainZeroBased);
			}
		}

		/// <summary>
		/// Moves the connection from the old to the new system address, and only with a valid
		/// address and TCP in use.
		/// </summary>
		private void UpdateExistingTcpConnectionIfPresent(ushort oldProcessorSystemAddress, ushort newProcessorSystemAddress)
		{
			if (IsValidTcpAddress() && useTcpConnection)
			{
				RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetTCPCommunicationServer().UpdateSystemAddress(oldProcessorSystemAddress, newProcessorSystemAddress);
			}
		}

		#endregion

		#region Activation

		/// <summary>
		/// Looks up processors through the ProcessorToSystemMap entry for this Id rather than the
		/// assigned-processor list. It skips ids that fetch null and stops at the first activated
		/// processor; an empty map entry gives false.
		/// </summary>
		public bool IsAnyProcessorActivated()
		{
			bool isAnyProcessorActivated = false;
			foreach (uint processorId in ProcessorToSystemMap.Instance.GetProcessorIdsForSystem(Id))
			{
				Processor processor = Processor.FetchProcessor(processorId);
				if (processor != null && processor.IsActivated)
				{
					isAnyProcessorActivated = true;
					break;
				}
			}
			return isAnyProcessorActivated;
		}

		public void UpdateActivationStateOfTransferredSystem(ObjectActivationState objectActivationState)
		{
			var command = new UpdateProcessorSystemActivationStateCommand(this, objectActivationState);
			command.Execute();
		}

		/// <summary>
		/// Uses only the first domain of the project. The system itself is set first, then each
		/// link node mapped to any assigned processor. Deactivation hands the areas to
		/// DisableObjectActivationState, while activation sets each mapped area and its children.
		/// </summary>
		internal void UpdateActivationStateOfTransferredSystemInternal(ObjectActivationState objectActivationState)
		{
			List<Area> allAreas = Project.Fetch().GetDomains()[0].GetAllAreas();
			List<IDomainObject> linkNodes = Cache.GetCache().GetAll(ObjectType.LinkNode);

			// When the map has no entry for this system, the whole map is cleared for every object
			// and rebuilt from all areas and link nodes before any state changes.
			if (!ObjectToProcessorMap.Contains(Id))
			{
				ObjectToProcessorMap.Clear();
				foreach (Area area in allAreas)
				{
					area.CompileProcessorsToTransferTo();
				}
				foreach (IDomainObject linkNode in linkNodes)
				{
					((LinkNode)linkNode).CompileProcessorsToTransferTo();
				}
			}

			SetObjectActivationState(this, objectActivationState);

			// A link node is set once as soon as any assigned processor maps to it; the break
			// stops further checks for that node.
			foreach (LinkNode linkNode in linkNodes)
			{
				foreach (Processor processor in ObservableAssignedProcessors)
				{
					if (ObjectToProcessorMap.Contains(linkNode.Id, processor.Id))
					{
						SetObjectActivationState(linkNode, objectActivationState);
						break;
					}
				}
			}

			// For deactivation, areas are not visited in this method; DisableObjectActivationState
			// decides which areas to deactivate.
			if (objectActivationState == ObjectActivationState.Deactivated)
			{
				DisableObjectActivationState();
				return;
			}

			foreach (Area area in allAreas)
			{
				foreach (Processor processor in ObservableAssignedProcessors)
				{
					if (ObjectToProcessorMap.Contains(area.Id, processor.Id))
					{
						SetObjectActivationState(area, objectActivationState);
						UpdateAreaChilds(area, objectActivationState);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Collects the processors of systems that are still Activated. Because this system was
		/// just set to Deactivated, its own processors drop out. Every area not already Deactivated
		/// and mapped to none of those processors is then deactivated along with its children. An
		/// area mapped only to this system's processors is deactivated; one also mapped to an
		/// activated system's processor is left as it is.
		/// </summary>
		private void DisableObjectActivationState()
		{
			List<Processor> activeProcessors = Project.Fetch().GetDomains()[0].GetChildProcessorSystems()
				.Where(processorSystem => processorSystem.ObjectActivationState == ObjectActivationState.Activated)
				.SelectMany(ps => ps.ObservableAssignedProcessors)
				.ToList();

			var areasWithoutActiveProcessors = Project.Fetch().GetDomains()[0].GetAllAreas()
				.Where(areaNode => areaNode.ObjectActivationState != ObjectActivationState.Deactivated
					&& ObjectToProcessorMap.GetMappedProcessorIds(areaNode.Id).Intersect(activeProcessors.Select(p => p.Id)).Count() == 0);

			foreach (Area area in areasWithoutActiveProcessors)
			{
				SetObjectActivationState(area, ObjectActivationState.Deactivated);
				UpdateAreaChilds(area, ObjectActivationState.Deactivated);
			}
		}

		/// <summary>
		/// Sheet areas pass the state to their graphical sheets. Leaf areas pass it to switch legs,
		/// switch-leg groups, sensors of type Sensor only, shade groups, zones and the time-clock
		/// verification settings when present. An area that is both gets both. Nested areas are
		/// reached only through the caller's area list.
		/// </summary>
		private static void UpdateAreaChilds(Area area, ObjectActivationState objectActivationState)
		{
			if (area.IsSheet())
			{
				foreach (GraphicalSheet graphicalSheet in area.AssignedGraphicalObjects.OfType<GraphicalSheet>())
				{
					SetObjectActivationState(graphicalSheet, objectActivationState);
				}
			}

			if (area.IsLeaf)
			{
				foreach (SwitchLeg switchLeg in area.ObservableSwitchLegs)
				{
					SetObjectActivationState(switchLeg, objectActivationState);
				}
				foreach (SwitchLegGroup switchLegGroup in area.ObservableSwitchLegGroups)
				{
					SetObjectActivationState(switchLegGroup, objectActivationState);
				}
				foreach (SensorBase sensor in area.ObservableSensors.Where(sensorBase => sensorBase is Sensor))
				{
					SetObjectActivationState((Sensor)sensor, objectActivationState);
				}
				foreach (ShadeGroup shadeGroup in area.ObservableShadeGroups)
				{
					SetObjectActivationState(shadeGroup, objectActivationState);
				}
				foreach (Zone zone in area.ObservableZones)
				{
					SetObjectActivationState(zone, objectActivationState);
				}
				if (area.TimeClockVerificationSettings != null)
				{
					SetObjectActivationState(area.TimeClockVerificationSettings, objectActivationState);
				}
			}
		}

		/// <summary>
		/// Activated is applied only to targets that are still Undefined, so an Activated or
		/// Deactivated target is left alone. Any other requested state is applied unconditionally.
		/// For example, activating a Deactivated zone leaves it Deactivated.
		/// </summary>
		private static void SetObjectActivationState(IObjectActivationState target, ObjectActivationState objectActivationState)
		{
			if (objectActivationState == ObjectActivationState.Activated && target.ObjectActivationState == ObjectActivationState.Undefined)
			{
				target.ObjectActivationState = ObjectActivationState.Activated;
				return;
			}

			if (objectActivationState != ObjectActivationState.Activated)
			{
				target.ObjectActivationState = objectActivationState;
			}
		}

		#endregion

		#region Assignment

		/// <summary>
		/// With no arguments, returns all links; otherwise only links whose type is in the list.
		/// </summary>
		public ReadOnlyCollection<Link> GetLinks(params LinkType[] linkTypes)
		{
			var links = new List<Link>();
			foreach (Link link in ChildLinks)
			{
				if (linkTypes.Length == 0 || linkTypes.Contains(link.LinkInfo.LinkType))
				{
					links.Add(link);
				}
			}
			return links.AsReadOnly();
		}

		public void AssignProcessor(Processor processor)
		{
			var command = new AssignItemCommand(this, processor);
			command.Execute();
		}

		public void AssignConnectBridge(BelridorConnectBridge connectBridge)
		{
			var command = new AssignItemCommand(this, connectBridge);
			command.Execute();
		}

		/// <summary>
		/// The address is set before the assignment so the assignment rules see it. If the
		/// assignment throws, the new address stays on the processor. The serial-number state is
		/// reset only after a successful assignment.
		/// </summary>
		public void AssignProcessor(Processor processor, uint addressOfProcessorInSystemFromGUI)
		{
			processor.AddressOfProcessorInSystemOneBased = addressOfProcessorInSystemFromGUI;
			AssignProcessor(processor);
			processor.SerialNumberState = SerialNumberState.Unknown;
		}

		public void UnassignProcessor(Processor processor)
		{
			var command = new UnassignItemCommand(this, processor);
			command.Execute();
		}

		public void AssignControlStationDevice(ControlStationDevice controlStationDevice)
		{
			var command = new AssignItemCommand(this, controlStationDevice);
			command.Execute();
		}

		public void UnAssignControlStationDevice(ControlStationDevice controlStationDevice)
		{
			var command = new UnassignItemCommand(this, controlStationDevice);
			command.Execute();
		}

		public void UnassignConnectBridge(BelridorConnectBridge connectBridge)
		{
			var command = new UnassignItemCommand(this, connectBridge);
			command.Execute();
		}

		public ReadOnlyCollection<Processor> GetAssignedProcessors()
		{
			return AssignedProcessors.GetContents();
		}

		public ReadOnlyCollection<ControlStationDevice> GetAssignedTouchScreenDevices()
		{
			return AssignedTouchScreenDevices.GetContents();
		}

		public string GetNextAvailableNameInList(string baseName)
		{
			return ChildPresets.GenerateNextObjectNameInList(baseName);
		}

		/// <summary>
		/// Only telnet ports are handled; other types return null.
		/// </summary>
		public string GetNextDomainObjectListName(ObjectType objectType, string baseName, int digits)
		{
			if (objectType == ObjectType.TelnetPort)
			{
				return ChildTelnetPorts.GetNextObjectName(baseName, digits);
			}
			return null;
		}

		/// <summary>
		/// Returns null when TCP is off, when no processor is assigned, or when none reports itself
		/// as TCP master.
		/// </summary>
		public Processor GetTcpMasterProcessor()
		{
			Processor tcpMasterProcessor = null;
			if (UseTcpConnection && GetAssignedProcessors().Count > 0)
			{
				tcpMasterProcessor = GetAssignedProcessors().FirstOrDefault(proc => proc.IsTCPMasterProcessor());
			}
			return tcpMasterProcessor;
		}

		/// <summary>
		/// A full system returns MaximumProcessorsAllowed plus one, which lies beyond every valid
		/// slot. Otherwise the processors are walked in address order, and the first index whose
		/// address is not index plus one marks the gap. Addresses 1, 2, 4 give 3, addresses 1, 2, 3
		/// give 4, and an empty system gives 1.
		/// </summary>
		public uint GetNextAvailableProcessorNumberInSystem()
		{
			List<Processor> orderedProcessors = ObservableAssignedProcessors.OrderBy(o => o.AddressOfProcessorInSystemOneBased).ToList();
			int processorCount = orderedProcessors.Count;
			if (processorCount >= MaximumProcessorsAllowed)
			{
				return MaximumProcessorsAllowed + 1;
			}

			int index = 0;
			for (; index < processorCount; index++)
			{
				if (orderedProcessors[index].AddressOfProcessorInSystemOneBased != index + 1)
				{
					break;
				}
			}
			return (uint)(index + 1);
		}

		#endregion

		#region Child management

		/// <summary>
		/// Adds a default child by type. The two sequence object types share one list and pass the
		/// type along, and the single-child types replace their child with SetNew. Types not
		/// listed, RootArea included, throw.
		/// </summary>
		internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
		{
			switch (childObjectType)
			{
				case ObjectType.OccupancyGroup:
					return ChildOccupancyGroups.AddNew();
				case ObjectType.TimeClock:
					return ChildTimeClocks.AddNew();
				case ObjectType.DaylightingGroup:
					return ChildDaylightingGroups.AddNew();
				case ObjectType.IRControlGroup:
					return ChildIRControlGroups.AddNew();
				case ObjectType.Sequence:
				case ObjectType.SecurityModeSequence:
					return ChildSequences.AddNew(childObjectType);
				case ObjectType.Preset:
					return ChildPresets.AddNew();
				case ObjectType.Variable:
					return ChildVariables.AddNew();
				case ObjectType.TelnetPort:
					return ChildTelnetPorts.AddNew();
				case ObjectType.RentableSpace:
					return ChildRentableSpaces.AddNew();
				case ObjectType.IntegrationCommandSet:
					return ChildIntegrationCommandSets.AddNew();
				case ObjectType.GPDGroup:
					return ChildGPDGroup.SetNew();
				case ObjectType.CloudContainer:
					return ChildCloudContainer.SetNew();
				case ObjectType.LoadShedding:
					return LoadSheddingSingleChild.SetNew();
				default:
					throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildObjectType, typeof(ProcessorSystem).ToString());
			}
		}

		/// <summary>
		/// The named variant is the only one that accepts RootArea, which the constructor uses to
		/// create the root. The GPD group, cloud container and load shedding types are not accepted
		/// here.
		/// </summary>
		internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
		{
			switch (childObjectType)
			{
				case ObjectType.OccupancyGroup:
					return ChildOccupancyGroups.AddNew(name);
				case ObjectType.TimeClock:
					return ChildTimeClocks.AddNew(name);
				case ObjectType.RootArea:
					return RootAreaSingleChild.SetNew(name);
				case ObjectType.DaylightingGroup:
					return ChildDaylightingGroups.AddNew(name);
				case ObjectType.IRControlGroup:
					return ChildIRControlGroups.AddNew(name);
				case ObjectType.Sequence:
				case ObjectType.SecurityModeSequence:
					return ChildSequences.AddNew(name, childObjectType);
				case ObjectType.Preset:
					return ChildPresets.AddNew(name);
				case ObjectType.Variable:
					return ChildVariables.AddNew(name);
				case ObjectType.RentableSpace:
					return ChildRentableSpaces.AddNew(name);
				case ObjectType.TelnetPort:
					return ((DomainObjectListBase<TelnetPort, ProjectDomainObjectBase>)ChildTelnetPorts).AddNew(name);
				case ObjectType.IntegrationCommandSet:
					return ChildIntegrationCommandSets.AddNew(name);
				default:
					throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildObjectType, typeof(ProcessorSystem).ToString());
			}
		}

		/// <summary>
		/// Inserts at the given position; single-child types and rentable spaces are not accepted.
		/// </summary>
		internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
		{
			switch (childObjectType)
			{
				case ObjectType.OccupancyGroup:
					return ChildOccupancyGroups.InsertNew(index);
				case ObjectType.TimeClock:
					return ChildTimeClocks.InsertNew(index);
				case ObjectType.DaylightingGroup:
					return ChildDaylightingGroups.InsertNew(index);
				case ObjectType.IRControlGroup:
					return ChildIRControlGroups.InsertNew(index);
				case ObjectType.Sequence:
				case ObjectType.SecurityModeSequence:
					return ChildSequences.InsertNew(index, childObjectType);
				case ObjectType.Preset:
					return ChildPresets.InsertNew(index);
				case ObjectType.Variable:
					return ChildVariables.InsertNew(index);
				case ObjectType.TelnetPort:
					return ChildTelnetPorts.InsertNew(index);
				case ObjectType.IntegrationCommandSet:
					return ChildIntegrationCommandSets.InsertNew(index);
				default:
					throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildObjectType, typeof(ProcessorSystem).ToString());
			}
		}

		internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
		{
			switch (childObjectType)
			{
				case ObjectType.OccupancyGroup:
					return ChildOccupancyGroups.InsertNew(index, name);
				case ObjectType.TimeClock:
					return ChildTimeClocks.InsertNew(index, name);
				case ObjectType.DaylightingGroup:
					return ChildDaylightingGroups.InsertNew(index, name);
				case ObjectType.IRControlGroup:
					return ChildIRControlGroups.InsertNew(index, name);
				case ObjectType.Sequence:
				case ObjectType.SecurityModeSequence:
					return ChildSequences.InsertNew(index, name, childObjectType);
				case ObjectType.Preset:
					return ChildPresets.InsertNew(index, name);
				case ObjectType.Variable:
					return ChildVariables.InsertNew(index, name);
				case ObjectType.TelnetPort:
					return ChildTelnetPorts.InsertNew(index, name);
				case ObjectType.IntegrationCommandSet:
					return ChildIntegrationCommandSets.InsertNew(index, name);
				default:
					throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildObjectType, typeof(Domain).ToString());
			}
		}

		public Link AddNewLinkInternal(LinkInfo linkInfo)
		{
			return ChildLinks.AddNew(linkInfo);
		}

		/// <summary>
		/// Loads existing associations without going through assignment; touch-screen devices are
		/// not handled here and throw.
		/// </summary>
		internal override void LoadItemInternal(DomainObjectBase child)
		{
			switch (child.ObjectType)
			{
				case ObjectType.Processor:
					AssignedProcessors.LoadItem((Processor)child);
					return;
				case ObjectType.BelridorConnectBridge:
					AssignedConnectBridgeRef.LoadItem((BelridorConnectBridge)child);
					return;
				default:
					throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildObjectType, typeof(Domain).ToString());
			}
		}

		/// <summary>
		/// Puts stored children into their lists without the move path. Unlike MoveChildInternal,
		/// it also accepts the root area, GPD group and cloud container.
		/// </summary>
		internal override void LoadChildInternal(DomainObjectBase child)
		{
			switch (child.ObjectType)
			{
				case ObjectType.Link:
				case ObjectType.PegasusLink:
					ChildLinks.LoadItem((Link)child);
					return;
				case ObjectType.OccupancyGroup:
					ChildOccupancyGroups.LoadItem((OccupancyGroup)child);
					return;
				case ObjectType.TimeClock:
					ChildTimeClocks.LoadItem((TimeClock)child);
					return;
				case ObjectType.DaylightingGroup:
					ChildDaylightingGroups.LoadItem((DaylightingGroup)child);
					return;
				case ObjectType.IRControlGroup:
					ChildIRControlGroups.LoadItem((IRControlGroup)child);
					return;
				case ObjectType.Sequence:
					ChildSequences.LoadItem((Sequence)child);
					return;
				case ObjectType.SecurityModeSequence:
					ChildSequences.LoadItem((SecurityModeSequence)child);
					return;
				case ObjectType.Preset:
					ChildPresets.LoadItem((Preset)child);
					return;
				case ObjectType.Variable:
					ChildVariables.LoadItem((Variable)child);
					return;
				case ObjectType.TelnetPort:
					ChildTelnetPorts.LoadItem((TelnetPort)child);
					return;
				case ObjectType.IntegrationCommandSet:
					ChildIntegrationCommandSets.LoadItem((IntegrationCommandSet)child);
					return;
				case ObjectType.RootArea:
					RootAreaSingleChild.Set((Area)child);
					return;
				case ObjectType.GPDGroup:
					ChildGPDGroup.Set((GPDGroup)child);
					return;
				case ObjectType.CloudContainer:
					ChildCloudContainer.Set((CloudContainer)child);
					return;
				default:
					throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildObjectType, typeof(Domain).ToString());
			}
		}

		/// <summary>
		/// Appends to the end of the matching list. Only list children can be moved, so single
		/// children throw.
		/// </summary>
		internal override void MoveChildInternal(DomainObjectBase child)
		{
			switch (child.ObjectType)
			{
				case ObjectType.Link:
				case ObjectType.PegasusLink:
					ChildLinks.Add((Link)child);
					return;
				case ObjectType.OccupancyGroup:
					ChildOccupancyGroups.Add((OccupancyGroup)child);
					return;
				case ObjectType.TimeClock:
					ChildTimeClocks.Add((TimeClock)child);
					return;
				case ObjectType.DaylightingGroup:
					ChildDaylightingGroups.Add((DaylightingGroup)child);
					return;
				case ObjectType.IRControlGroup:
					ChildIRControlGroups.Add((IRControlGroup)child);
					return;
				case ObjectType.Sequence:
					ChildSequences.Add((Sequence)child);
					return;
				case ObjectType.SecurityModeSequence:
					ChildSequences.Add((SecurityModeSequence)child);
					return;
				case ObjectType.Preset:
					ChildPresets.Add((Preset)child);
					return;
				case ObjectType.Variable:
					ChildVariables.Add((Variable)child);
					return;
				case ObjectType.TelnetPort:
					ChildTelnetPorts.Add((TelnetPort)child);
					return;
				case ObjectType.IntegrationCommandSet:
					ChildIntegrationCommandSets.Add((IntegrationCommandSet)child);
					return;
				default:
					throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildObjectType, typeof(Domain).ToString());
			}
		}

		/// <summary>
		/// Same types as the appending variant, inserted at the given index instead.
		/// </summary>
		internal override void MoveChildInternal(DomainObjectBase child, int index)
		{
			switch (child.ObjectType)
			{
				case ObjectType.Link:
				case ObjectType.PegasusLink:
					ChildLinks.Insert(index, (Link)child);
					return;
				case ObjectType.OccupancyGroup:
					ChildOccupancyGroups.Insert(index, (OccupancyGroup)child);
					return;
				case ObjectType.TimeClock:
					ChildTimeClocks.Insert(index, (TimeClock)child);
					return;
				case ObjectType.DaylightingGroup:
					ChildDaylightingGroups.Insert(index, (DaylightingGroup)child);
					return;
				case ObjectType.IRControlGroup:
					ChildIRControlGroups.Insert(index, (IRControlGroup)child);
					return;
				case ObjectType.Sequence:
					ChildSequences.Insert(index, (Sequence)child);
					return;
				case ObjectType.SecurityModeSequence:
					ChildSequences.Insert(index, (SecurityModeSequence)child);
					return;
				case ObjectType.Preset:
					ChildPresets.Insert(index, (Preset)child);
					return;
				case ObjectType.Variable:
					ChildVariables.Insert(index, (Variable)child);
					return;
				case ObjectType.TelnetPort:
					ChildTelnetPorts.Insert(index, (TelnetPort)child);
					return;
				case ObjectType.IntegrationCommandSet:
					ChildIntegrationCommandSets.Insert(index, (IntegrationCommandSet)child);
					return;
				default:
					throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildObjectType, typeof(Domain).ToString());
			}
		}

		public ReadOnlyCollection<Link> GetLinks()
		{
			return ChildLinks.GetContents();
		}

		public IEnumerable<PegasusLink> GetPegasusLinks()
		{
			return GetLinks().OfType<PegasusLink>();
		}

		public ReadOnlyCollection<OccupancyGroup> GetChildOccupancyGroups()
		{
			return ChildOccupancyGroups.GetContents();
		}

		public ReadOnlyCollection<TimeClock> GetChildTimeclocks()
		{
			return ChildTimeClocks.GetContents();
		}

		public ReadOnlyCollection<DaylightingGroup> GetChildDaylightingGroups()
		{
			return ChildDaylightingGroups.GetContents();
		}

		public ReadOnlyCollection<IRControlGroup> GetChildIRControlGroups()
		{
			return ChildIRControlGroups.GetContents();
		}

		public ReadOnlyCollection<Sequence> GetChildSequences()
		{
			return ChildSequences.GetContents();
		}

		/// <summary>
		/// Copies the list and removes every sequence of another type, keeping the original order;
		/// when nothing matches, an empty read-only list is returned.
		/// </summary>
		public ReadOnlyCollection<Sequence> GetChildSequences(SequenceType sequenceType)
		{
			var sequences = new List<Sequence>(GetChildSequences());
			foreach (Sequence sequence in GetChildSequences())
			{
				if (sequence.SequenceType != sequenceType)
				{
					sequences.Remove(sequence);
				}
			}
			return sequences.AsReadOnly();
		}

		public ReadOnlyCollection<Sequence> GetChildSequences(ObjectType objectType)
		{
			// Same filtering as the sequence-type variant, but by object type, so Sequence and
			// SecurityModeSequence can be told apart.
			var sequences = new List<Sequence>(GetChildSequences());
			foreach (Sequence sequence in GetChildSequences())
			{
				if (sequence.ObjectType != objectType)
				{
					sequences.Remove(sequence);
				}
			}
			return sequences.AsReadOnly();
		}

		public ReadOnlyCollection<Preset> GetChildPresets()
		{
			return ChildPresets.GetContents();
		}

		public ReadOnlyCollection<RentableSpace> GetChildRentableSpaces()
		{
			return ChildRentableSpaces.GetContents();
		}

		/// <summary>
		/// Returns null unless exactly one rentable space exists.
		/// </summary>
		public RentableSpace GetSingleRentableSpace()
		{
			if (ChildRentableSpaces.Count != 1)
			{
				return null;
			}
			return ChildRentableSpaces[0];
		}

		public ReadOnlyCollection<Variable> GetChildVariables()
		{
			return ChildVariables.GetContents();
		}

		public ReadOnlyCollection<TelnetPort> GetChildTelnetPorts()
		{
			return ChildTelnetPorts.GetContents();
		}

		public ReadOnlyCollection<IntegrationCommandSet> GetChildIntegrationCommandSets()
		{
			return ChildIntegrationCommandSets.GetContents();
		}

		/// <summary>
		/// Executing the command returns the system, and the new link is read as the last entry of
		/// its list. The add methods below follow the same pattern, reading the last entry or the
		/// given index, so a rule failure throws before any entry is read.
		/// </summary>
		public Link AddNewLink(LinkInfo linkInfo)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewLinkCommand(this, linkInfo)).Execute();
			return processorSystem.ChildLinks[processorSystem.ChildLinks.Count - 1];
		}

		public void MoveLink(Link child)
		{
			((ICommand)new MoveChildCommand(this, child)).Execute();
		}

		public void MoveLink(int index, Link child)
		{
			((ICommand)new MoveChildCommand(this, child, index)).Execute();
		}

		/// <summary>
		/// Only for products using the processor-system hierarchy; others get
		/// NotSupportedException.
		/// </summary>
		public void InsertNewParentRegion(string name)
		{
			if (IsUsingProcessorSystemBasedHierarchy)
			{
				((ICommand)new InsertNewParentRegionCommand(this, name)).Execute();
				return;
			}
			throw new NotSupportedException("This method is not to the products, which are not using Processor based hierarchy");
		}

		/// <summary>
		/// The parent must be an Area, or the cast throws. The generated Floor name is taken from
		/// the new area before this system moves into it. The new area then takes this system's
		/// name and the system takes the generated one, so the old name moves up a level.
		/// </summary>
		internal void InsertNewParentRegionInternal()
		{
			var newParentArea = ((Area)BelridorParent).AddNewChildInternal(ObjectType.RootArea) as Area;
			string nextAvailableName = newParentArea.GetNextAvailableNameInList(ObjectType.ProcessorSystem, "Floor");
			newParentArea.MoveChildInternal(this);
			newParentArea.Name = Name;
			Name = nextAvailableName;
		}

		public OccupancyGroup AddNewOccupancyGroup()
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.OccupancyGroup)).Execute();
			return processorSystem.ChildOccupancyGroups[processorSystem.ChildOccupancyGroups.Count - 1];
		}

		public OccupancyGroup AddNewOccupancyGroup(string name)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.OccupancyGroup, name)).Execute();
			return processorSystem.ChildOccupancyGroups[processorSystem.ChildOccupancyGroups.Count - 1];
		}

		public OccupancyGroup AddNewOccupancyGroup(int index)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.OccupancyGroup, index)).Execute();
			// The index variants read the entry at the requested index, so the command must insert
			// exactly there for the right child to come back.
			return processorSystem.ChildOccupancyGroups[index];
		}

		public OccupancyGroup AddNewOccupancyGroup(int index, string name)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.OccupancyGroup, name, index)).Execute();
			return processorSystem.ChildOccupancyGroups[index];
		}

		public void MoveOccupancyGroup(OccupancyGroup child)
		{
			((ICommand)new MoveChildCommand(this, child)).Execute();
		}

		public void MoveOccupancyGroup(int index, OccupancyGroup child)
		{
			((ICommand)new MoveChildCommand(this, child, index)).Execute();
		}

		public TimeClock AddNewTimeClock()
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.TimeClock)).Execute();
			return processorSystem.ChildTimeClocks[processorSystem.ChildTimeClocks.Count - 1];
		}

		public TimeClock AddNewTimeClock(string name)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.TimeClock, name)).Execute();
			return processorSystem.ChildTimeClocks[processorSystem.ChildTimeClocks.Count - 1];
		}

		public TimeClock AddNewTimeClock(int index)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.TimeClock, index)).Execute();
			return processorSystem.ChildTimeClocks[index];
		}

		public TimeClock AddNewTimeClock(int index, string name)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.TimeClock, name, index)).Execute();
			return processorSystem.ChildTimeClocks[index];
		}

		public void MoveTimeClock(TimeClock child)
		{
			((ICommand)new MoveChildCommand(this, child)).Execute();
		}

		public void MoveTimeClock(int index, TimeClock child)
		{
			((ICommand)new MoveChildCommand(this, child, index)).Execute();
		}

		public DaylightingGroup AddNewDaylightingGroup()
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.DaylightingGroup)).Execute();
			return processorSystem.ChildDaylightingGroups[processorSystem.ChildDaylightingGroups.Count - 1];
		}

		public DaylightingGroup AddNewDaylightingGroup(string name)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.DaylightingGroup, name)).Execute();
			return processorSystem.ChildDaylightingGroups[processorSystem.ChildDaylightingGroups.Count - 1];
		}

		public DaylightingGroup AddNewDaylightingGroup(int index)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.DaylightingGroup, index)).Execute();
			return processorSystem.ChildDaylightingGroups[index];
		}

		public DaylightingGroup AddNewDaylightingGroup(int index, string name)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.DaylightingGroup, name, index)).Execute();
			return processorSystem.ChildDaylightingGroups[index];
		}

		public void MoveDaylightingGroup(DaylightingGroup child)
		{
			((ICommand)new MoveChildCommand(this, child)).Execute();
		}

		public void MoveDaylightingGroup(int index, DaylightingGroup child)
		{
			((ICommand)new MoveChildCommand(this, child, index)).Execute();
		}

		public IRControlGroup AddNewIRControlGroup()
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.IRControlGroup)).Execute();
			return processorSystem.ChildIRControlGroups[processorSystem.ChildIRControlGroups.Count - 1];
		}

		public IRControlGroup AddNewIRControlGroup(string name)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.IRControlGroup, name)).Execute();
			return processorSystem.ChildIRControlGroups[processorSystem.ChildIRControlGroups.Count - 1];
		}

		public IRControlGroup AddNewIRControlGroup(int index)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.IRControlGroup, index)).Execute();
			return processorSystem.ChildIRControlGroups[index];
		}

		public IRControlGroup AddNewIRControlGroup(int index, string name)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.IRControlGroup, name, index)).Execute();
			return processorSystem.ChildIRControlGroups[index];
		}

		public void MoveIRControlGroup(IRControlGroup child)
		{
			((ICommand)new MoveChildCommand(this, child)).Execute();
		}

		public void MoveIRControlGroup(int index, IRControlGroup child)
		{
			((ICommand)new MoveChildCommand(this, child, index)).Execute();
		}

		/// <summary>
		/// Does nothing when no connect bridge is assigned.
		/// </summary>
		public void DeleteOblaniaConfigurations()
		{
			if (AssignedConnectBridge != null)
			{
				AssignedConnectBridge.ClearEncryptedDataAndKey();
			}
		}

		public Sequence AddNewSequence()
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.Sequence)).Execute();
			return processorSystem.ChildSequences[processorSystem.ChildSequences.Count - 1];
		}

		public Sequence AddNewSequence(string sequenceName)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.Sequence, sequenceName)).Execute();
			return processorSystem.ChildSequences[processorSystem.ChildSequences.Count - 1];
		}

		public Sequence AddNewSequence(SequenceType sequenceType)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewSequenceCommand(this, sequenceType)).Execute();
			return processorSystem.ChildSequences[processorSystem.ChildSequences.Count - 1];
		}

		public Sequence AddNewSequenceInternal(SequenceType sequenceType)
		{
			return ChildSequences.AddNew(sequenceType);
		}

		public void MoveSequence(Sequence child)
		{
			((ICommand)new MoveChildCommand(this, child)).Execute();
		}

		public void MoveSequence(int index, Sequence child)
		{
			((ICommand)new MoveChildCommand(this, child, index)).Execute();
		}

		/// <summary>
		/// Throws for any product not using the processor-system hierarchy; the RootArea getter
		/// calls it first.
		/// </summary>
		public void ValidateAsParentForCurrentProductType()
		{
			if (!IsUsingProcessorSystemBasedHierarchy)
			{
				throw new BelridorException(I18NStringKey.LifeSafetyEngraverRootAreaMissingException);
			}
		}

		public Preset AddNewPreset()
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.Preset)).Execute();
			return processorSystem.ChildPresets[processorSystem.ChildPresets.Count - 1];
		}

		public Preset AddNewPreset(string name)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.Preset, name)).Execute();
			return processorSystem.ChildPresets[processorSystem.ChildPresets.Count - 1];
		}

		public Preset AddNewPreset(int index)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.Preset, index)).Execute();
			return processorSystem.ChildPresets[index];
		}

		public Preset AddNewPreset(int index, string name)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.Preset, name, index)).Execute();
			return processorSystem.ChildPresets[index];
		}

		/// <summary>
		/// Reads the last preset after the preset command runs, the same convention as the other
		/// add methods.
		/// </summary>
		public Preset AddNewPreset(PresetType presetType)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewPresetCommand(this, presetType)).Execute();
			return processorSystem.ChildPresets.Last();
		}

		public Preset AddNewPreset(PresetType presetType, string childName)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewPresetCommand(this, presetType, childName)).Execute();
			return processorSystem.ChildPresets.Last();
		}

		public void MovePreset(Preset child)
		{
			((ICommand)new MoveChildCommand(this, child)).Execute();
		}

		public Preset AddNewPresetInternal(PresetType presetType)
		{
			return ChildPresets.AddNew(presetType);
		}

		public Preset AddNewPresetInternal(int index, string childName, PresetType presetType)
		{
			return ChildPresets.InsertNew(index, childName, presetType);
		}

		public Preset AddNewPresetInternal(string childName, PresetType presetType)
		{
			return ChildPresets.AddNew(childName, presetType);
		}

		public void MovePreset(int index, Preset child)
		{
			((ICommand)new MoveChildCommand(this, child, index)).Execute();
		}

		public Variable AddNewVariable()
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.Variable)).Execute();
			return processorSystem.ChildVariables[processorSystem.ChildVariables.Count - 1];
		}

		public Variable AddNewVariable(string name)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.Variable, name)).Execute();
			return processorSystem.ChildVariables[processorSystem.ChildVariables.Count - 1];
		}

		public Variable AddNewVariable(int index)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.Variable, index)).Execute();
			return processorSystem.ChildVariables[index];
		}

		public Variable AddNewVariable(int index, string name)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.Variable, name, index)).Execute();
			return processorSystem.ChildVariables[index];
		}

		public void MoveVariable(Variable child)
		{
			((ICommand)new MoveChildCommand(this, child)).Execute();
		}

		public void MoveVariable(int index, Variable child)
		{
			((ICommand)new MoveChildCommand(this, child, index)).Execute();
		}

		/// <summary>
		/// Returns the first existing rentable space and adds one through a command only when there
		/// is none.
		/// </summary>
		public RentableSpace AddDefaultRentableSpace()
		{
			RentableSpace rentableSpace = ChildRentableSpaces.FirstOrDefault();
			if (rentableSpace == null)
			{
				rentableSpace = AddNewRentableSpace();
			}
			return rentableSpace;
		}

		public RentableSpace AddNewRentableSpace()
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.RentableSpace)).Execute();
			return processorSystem.ChildRentableSpaces[processorSystem.ChildRentableSpaces.Count - 1];
		}

		public RentableSpace AddNewRentableSpace(string name)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.RentableSpace, name)).Execute();
			return processorSystem.ChildRentableSpaces[processorSystem.ChildRentableSpaces.Count - 1];
		}

		/// <summary>
		/// Each telnet add runs AddNewTelnetPortCommand, the command type on which the
		/// duplicate-name and per-repeater limit rules are keyed.
		/// </summary>
		public TelnetPort AddNewTelnetPort()
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewTelnetPortCommand(this, (TelnetPortInfo)null)).Execute();
			return processorSystem.ChildTelnetPorts[processorSystem.ChildTelnetPorts.Count - 1];
		}

		public GPDGroup AddNewGPDGroup()
		{
			((ICommand)new AddNewChildCommand(this, ObjectType.GPDGroup)).Execute();
			return ChildGPDGroup.Value;
		}

		public CloudContainer AddNewCloudContainer()
		{
			((ICommand)new AddNewChildCommand(this, ObjectType.CloudContainer)).Execute();
			return ChildCloudContainer.Value;
		}

		public TelnetPort AddNewTelnetPort(string userName, string password)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewTelnetPortCommand(this, (TelnetPortInfo)null, userName, password)).Execute();
			return processorSystem.ChildTelnetPorts[processorSystem.ChildTelnetPorts.Count - 1];
		}

		/// <summary>
		/// The constructor calls this when default telnet login is supported, so a new system can
		/// start with one default port.
		/// </summary>
		public TelnetPort AddDefaultTelnetPort()
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewTelnetPortCommand(this, (TelnetPortInfo)null, true)).Execute();
			return processorSystem.ChildTelnetPorts[processorSystem.ChildTelnetPorts.Count - 1];
		}

		/// <summary>
		/// The first non-default port gets the plain default user name. Once a non-default port
		/// exists, GetNextUniqueUserName adds a number. Every port gets the localized default
		/// password.
		/// </summary>
		internal TelnetPort AddNewTelnetPortInternal()
		{
			string userName;
			if (ChildTelnetPorts.Any(port => !port.IsDefaultTelentPort))
			{
				userName = GetNextUniqueUserName();
			}
			else
			{
				userName = stringManager.GetString(I18NStringKey.DefaultTelnetUserName);
			}
			return ChildTelnetPorts.AddNew((TelnetPortInfo)null, userName, stringManager.GetString(I18NStringKey.DefaultTelnetPassword));
		}

		internal TelnetPort AddNewTelnetPortInternal(string userName, string password)
		{
			return ChildTelnetPorts.AddNew((TelnetPortInfo)null, userName, password);
		}

		internal TelnetPort AddDefaultTelnetPortInternal()
		{
			return ChildTelnetPorts.AddNew(true);
		}

		/// <summary>
		/// Starts the suffix at the current port count and counts up until no port has the name.
		/// With two ports and base name B, it tries B2, then B3 if B2 is taken. Digits use the
		/// invariant culture, and the base name uses the current UI culture.
		/// </summary>
		private string GetNextUniqueUserName()
		{
			string userName = string.Empty;
			string baseUserName = stringManager.GetString(I18NStringKey.DefaultTelnetUserName, I18NManager.CurrentUICulture);
			int counter = ChildTelnetPorts.Count;
			bool isUnique = false;
			while (!isUnique)
			{
				userName = baseUserName + counter.ToString(I18NManager.InvariantCulture);
				if (!ChildTelnetPorts.Any(telnetPort => telnetPort.UserName == userName))
				{
					isUnique = true;
				}
				counter++;
			}
			return userName;
		}

		public IntegrationCommandSet AddNewIntegrationCommandSet()
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.IntegrationCommandSet)).Execute();
			return processorSystem.ChildIntegrationCommandSets[processorSystem.ChildIntegrationCommandSets.Count - 1];
		}

		public IntegrationCommandSet AddNewIntegrationCommandSet(string name)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.IntegrationCommandSet, name)).Execute();
			return processorSystem.ChildIntegrationCommandSets[processorSystem.ChildIntegrationCommandSets.Count - 1];
		}

		public IntegrationCommandSet AddNewIntegrationCommandSet(int index)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.IntegrationCommandSet, index)).Execute();
			return processorSystem.ChildIntegrationCommandSets[index];
		}

		public IntegrationCommandSet AddNewIntegrationCommandSet(int index, string name)
		{
			var processorSystem = (ProcessorSystem)((ICommand)new AddNewChildCommand(this, ObjectType.IntegrationCommandSet, name, index)).Execute();
			return processorSystem.ChildIntegrationCommandSets[index];
		}

		public void MoveIntegrationCommandSet(IntegrationCommandSet child)
		{
			((ICommand)new MoveChildCommand(this, child)).Execute();
		}

		public void MoveIntegrationCommandSet(int index, IntegrationCommandSet child)
		{
			((ICommand)new MoveChildCommand(this, child, index)).Execute();
		}

		#endregion

		#region Internal methods


		/// <summary>
		/// Only for products where IsQuantumResiOrRadioRa3 is true. The created clock is cached
		/// directly in the field, so VacationModeTimeClock returns it without searching.
		/// </summary>
		internal void CreateTimeclockforVacationMode()
		{
            if(!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                return;
            vacationModeTimeClock = AddNewTimeClock("PreBuiltVacationModeTimeClock");
			vacationModeTimeClock.TimeClockType = TimeClockType.VacationMode;
			// Ignore Catch up on power up flag for default vacation mode time clock.
			vacationModeTimeClock.CatchUpOnPowerUp = false;
		}

		/// <summary>
		/// Adds one integration command set only when the product uses the processor-system
		/// hierarchy and supports third-party devices.
		/// </summary>
		private void CreateDefaultIntegrationCommandSet()
		{
			if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy() && GulliverConfiguration.Instance.ProductType.IsThirdPartyDeviceSupported())
			{
				AddNewIntegrationCommandSet();
			}
		}

		/// <summary>
		/// ParentList must be a ProcessorSystemList; otherwise the as-cast yields null and the call
		/// throws NullReferenceException.
		/// </summary>
		public IPAddress GetNextAvailableSystemAddress()
		{
			return (ParentList as ProcessorSystemList).GetNextAvailableSystemAddress();
		}

		/// <summary>
        /// Reset ( set to their default values) the IPV6 specific properties, after clone of project is done.
		/// </summary>
        public void ResetIPv6Properties()
        {
			uniqueLocalIPv6NetworkAddress = null;
		}

		/// <summary>
		/// Uses the validated setters, so the DNS rules run on the defaults and each setter raises
		/// a change.
		/// </summary>
		public void SetDNSAddressToDefault()
		{
			PreferredDnsAddress = defaultIPAddress;
			AlternateDnsAddress = defaultAlternateDnsAddress;
		}

		#endregion // Internal methods

		/// <summary>
		/// Only Domain and RootArea parents are handled; for any other type no parent is set.
		/// </summary>
		protected override void SetParent(ObjectType parentObjectType, uint? parentID)
		{
			switch (parentObjectType)
			{
				case ObjectType.Domain:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
					break;
				case ObjectType.RootArea:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Area.Fetch));
					break;
			}
		}

		private void GenerateUniqueLocalIPv6NetworkAddress()
		{
			Log.LogInformation("Started generating UniqueLocalIPv6NetworkAddress...");
			uniqueLocalIPv6NetworkAddress = IPv6Utilities.GenerateUniqueLocalIPv6NetworkAddress();
			RaisePropertyChangeAndMarkDirty("UniqueLocalIPv6NetworkAddress");
			Log.LogInformation("UniqueLocalIPv6NetworkAddress has been generated with value {UniqueLocalIPv6NetworkAddress}", uniqueLocalIPv6NetworkAddress);
		}

		/// <summary>
		/// Snapshot of identity, network, IPv6 and V2 certificate values. Reading
		/// UniqueLocalIPv6NetworkAddress here generates an address if none exists, so taking a
		/// snapshot can mark the object dirty.
		/// </summary>
		public ProcessorSystemInstanceData GetInstanceData()
		{
			return new ProcessorSystemInstanceData
			{
				Id = this.Id,
				Name = this.Name,
				ObjectType = this.ObjectType,
                XId = this.Xid,
                IsXIdUsedForCloudSyncing = this.IsXidUsedForCloudSyncing,
                AddressOfSystemInDomainOneBased = this.AddressOfSystemInDomainOneBased,
				MulticastAddress = this.MulticastAddress?.ToString(),
				DefaultGateway = this.DefaultGateway?.ToString(),
				SubnetMask = this.SubnetMask?.ToString(),
				TcpAddress = this.TcpAddress,
				TcpPort = this.TcpPort,
				PreferredDNSAddress = this.PreferredDnsAddress?.ToString(),
				AlternateDNSAddress = this.AlternateDnsAddress?.ToString(),
				UniqueLocalIPv6NetworkAddress = this.UniqueLocalIPv6NetworkAddress,
				ProcWhiteListDuringLastEsclation = this.ProcWhiteListDuringLastEsclation,
				SubSystemCertificateV2 = this.subSystemCertificateV2,
				SubSystemPrivateKeyV2 = this.subSystemPrivateKeyV2
			};
		}

		/// <summary>
		/// An Xid equal to the current one triggers ResetXid instead of an assignment. The system
		/// address is set first, outside the suspended block, so its rules still run. The network
		/// values inside the block skip validation, and text that does not parse as an address,
		/// null included, leaves the current value. The IPv6 address and V2 certificate and key are
		/// written to the fields directly, raising no change and not marking the object dirty.
		/// </summary>
		public void SetInstanceData(ProcessorSystemInstanceData instanceData)
		{
            if(this.Xid == instanceData.XId)
            {
                this.ResetXid();
            }
            else
            {
                this.Xid = instanceData.XId;
            }
            this.isXidUsedForCloudSyncing = instanceData.IsXIdUsedForCloudSyncing;

			this.AddressOfSystemInDomainOneBased = instanceData.AddressOfSystemInDomainOneBased;

			using (Singleton<BusinessRuleManager>.Instance.SuspendValidationsBlock())
			{
				IPAddress multicastAddress;
				if(IPAddress.TryParse(instanceData.MulticastAddress, out multicastAddress))
				{
					this.MulticastAddress = multicastAddress;
				}
				IPAddress defaultGateway;
				if (IPAddress.TryParse(instanceData.DefaultGateway, out defaultGateway))
				{
					this.DefaultGateway = defaultGateway;
				}
				IPAddress subnetMask;
				if (IPAddress.TryParse(instanceData.SubnetMask, out subnetMask))
				{
					this.SubnetMask = subnetMask;
				}
				this.TcpAddress = instanceData.TcpAddress;
				this.TcpPort = instanceData.TcpPort;
				IPAddress preferredDNS;
				if (IPAddress.TryParse(instanceData.PreferredDNSAddress, out preferredDNS))
				{
					this.PreferredDnsAddress = preferredDNS;
				}
				IPAddress alternateDNS;
				if (IPAddress.TryParse(instanceData.AlternateDNSAddress, out alternateDNS))
				{
					this.AlternateDnsAddress = alternateDNS;
				}
				this.ProcWhiteListDuringLastEsclation = instanceData.ProcWhiteListDuringLastEsclation;
			}

			this.uniqueLocalIPv6NetworkAddress = instanceData.UniqueLocalIPv6NetworkAddress;
			this.subSystemCertificateV2 = instanceData.SubSystemCertificateV2;
			this.subSystemPrivateKeyV2 = instanceData.SubSystemPrivateKeyV2;
		}
	}

	#endregion // ProcessorSystem Class
}
