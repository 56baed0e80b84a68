/*
 * Models a lighting processor in the project as an enclosure device. It carries network settings
 * (IP address, DHCP, gateway, subnet mask, MAC), certificates and a BACnet flag kept in a shared
 * value object, along with RS232 settings and its links to a processor system, a PoE port, areas,
 * third-party devices and phantom keypads. Instances come from FetchInternal, which checks the
 * delete manager and the object cache before parsing a row in InitializeFromDatabase, and
 * WriteProperties writes them back field by field. Every property write goes through
 * SetPropertyInternal, which pre-validates against the rules registered in the static constructor,
 * compares, stores, mirrors some values into ProcessorToSystemMap and marks the object dirty.
 * Static IP addresses come from two generators, and CreateLeapConnection opens a TLS client whose
 * server check compares certificate thumbprints.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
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
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This object will handle all processors.
    /// </summary>
    [BelridorLogging]
    public class Processor : EnclosureDevice, IAssociationObject<Processor, ProcessorSystem>, ILinkConnectionOwner, IPoEPortConnectable, IInstanceDataProvider<ProcessorInstanceData>
    {
        /// <summary>
        /// Gets the log.
        /// </summary>
        /// <value>The log.</value>
        static ILogger<Processor> Log            
        {
            get
            {
                // Returns the logger kept by BelridorLogging for this type, looked up on every
                // access; only the LEAP connection methods near the end of the class write to it.
                return BelridorLogging<Processor>.Log;
            }
        }

        #region Variables

        /// <summary>
        /// Lazy reference to the PoE port. It stays null on a newly created processor until
        /// PoEPortAssignedTo is first set, while InitializeFromDatabase creates it keyed by this
        /// processor's own Id with PoEPort.FetchPoEPortOfPoEPortConnectable as the loader.
        /// </summary>
        ReferenceLazyLoad<UInt32, ObjectType, PoEPort> poEPortAssignedTo;
        /// <summary>
        /// Certificate the device is expected to present: VerifyLeapConnection compares its
        /// thumbprint with the one received, and WriteProperties stores it in PFX form.
        /// </summary>
        private X509Certificate2 processorCertificate;
        private byte[] publicKeyFingerprint;
        /// <summary>
        /// Zero-based slot of this processor inside its processor system. The one-based property
        /// adds 1 to it, and the database column holds it as a byte.
        /// </summary>
        private UInt32 addressOfProcessorInSystemZeroBased;
        /// <summary>
        /// Null until an address is assigned or a non-empty IPAddress column is loaded;
        /// IPAddressForProcessor substitutes IPAddress.None when writing.
        /// </summary>
        private System.Net.IPAddress processorIPAddress;
        /// <summary>
        /// Cache of the IPv6 node address derived from macAddress. The MacAddress case of
        /// SetPropertyInternal resets it to null so the getter rebuilds it on the next read.
        /// </summary>
        private string uniqueLocalIPv6NodeAddress;
        /// <summary>
        /// Counter behind GetNextComponentNumber, loaded from and written to the
        /// LastIssuedComponentNumber column.
        /// </summary>
        private UInt16 lastIssuedComponentNumber;
        /// <summary>
        /// DHCP starts enabled; the public-parameter constructor turns it off when the product type
        /// disables DHCP by default.
        /// </summary>
        private bool dhcpEnabled = true;
        private bool isUsingV2Certificate = true;
        /// <summary>
        /// Marker for "not set yet". The gateway and mask fields below start as this same
        /// IPAddress.None instance, and their getters compare against it to decide when to copy the
        /// processor system's values.
        /// </summary>
        private System.Net.IPAddress defaultIPAddress = IPAddress.None;
        private System.Net.IPAddress defaultGateway = IPAddress.None;
        private System.Net.IPAddress subnetMask = IPAddress.None;
        /// <summary>
        /// Lazy reference to the owning processor system; null when the processor is unassigned or
        /// the row has no ProcessorSystemAssignedToID.
        /// </summary>
        private ReferenceLazyLoad<UInt32, ObjectType, ProcessorSystem> processorSystemAssignedTo;
        /// <summary>
        /// Runtime counterpart, created once on the first read of RuntimeDomainObject and reused
        /// afterwards.
        /// </summary>
        private ProcessorRuntimeDomainObject runtimeProcessor;
        /// <summary>
        /// Association lists start null and are built on first use by their private properties,
        /// except the area list, which InitializeFromDatabase builds eagerly.
        /// </summary>
        AssociationList<Area, Processor> assignedAreas;
        AssociationList<ThirdPartyDevice, Processor> assignedThirdPartyDevices;
        AssociationList<PhantomKeypad, Processor> assignedPhantomKeypads;
        string macAddress;
        /// <summary>
        /// Certificate stored in the LoobKey column; WriteProperties exports it in Cert form, so
        /// only the certificate itself, without a private key, is written.
        /// </summary>
        X509Certificate2 loobKey;
        /// <summary>
        /// Column names shared by the database read and write code and by
        /// RaisePropertyChangeAndMarkDirty, so the notification name and the stored column cannot
        /// drift apart.
        /// </summary>
        const string OrderOnCommunicationLinkProperty = "OrderOnCommunicationLink";
        const string ProcessorCertificateProperty = "ProcessorCertificate";
        const string LoobKeyProperty = "LoobKey";
        /// <summary>
        /// Holds the IsBACnetEnabled column between InitializeFromDatabase and the lazy parent
        /// fetch. The flag belongs to a value object chosen through the parent enclosure, which is
        /// not loaded yet when the row is read.
        /// </summary>
        bool isBackNetEnabledWhenInitializingFromDB = false;
        /// <summary>
        /// RS232 settings. Setting RS232ConnectionType refreshes the baud rate and both ECP
        /// addresses from an RS232ConnectionInfo row, and RS232Parameters packs the two addresses
        /// for the database.
        /// </summary>
        RS232ConnectionType rs232ConnectionType;
        UInt32 baudRate;
        byte keypadEcpAddress;
        byte risEcpAddress;

        #endregion

        #region Constants
        /// <summary>
        /// A maximum of 5 third-party devices can be assigned to a processor.
        /// </summary>
        public const UInt32 MaxNumberOfThirdPartyDevicesCanBeAssigned = 5;
        /// <summary>
        /// The number of remote access in international location
        /// </summary>
        public const UInt32 NumberOfRemoteAccessInInternationalLocation = 1;
        /// <summary>
        /// The number of remote access in domestic location
        /// </summary>
        public const UInt32 NumberOfRemoteAccessInDomesticLocation = 2;        
        /// <summary>
        /// Property name for the AddressOfProcessorInSystemOneBased
        /// </summary>
        public const string AddressOfProcessorInSystemOneBasedPropertyName = "AddressOfProcessorInSystemOneBased";
        #endregion

        #region Business Rules and Validations

        /// <summary>
        /// Registers the validation rules once per type. Each registration ties a rule to a
        /// property name (or a command type) and to the I18N message it reports. The property
        /// strings must match the names handed to SetProperty and SetPropertyInternal, or the rule
        /// is never consulted for that change.
        /// </summary>
        static Processor()
        {

            // Both address rules watch the zero-based address, checking it for uniqueness within
            // the system and for range; a change through the one-based property reaches them
            // because that case sets the zero-based property in turn.
            ProcessorAssignedToProcessorSystem.Create(typeof(Processor),
                                                           "AddressOfProcessorInSystemZeroBased",
                                                           I18NStringKey.SystemWarningProcessorAddressNotUnique);

            ProcessorAddressSystemRangeChecking.Create(typeof(Processor),
                                                       "AddressOfProcessorInSystemZeroBased",
                                                       I18NStringKey.SystemWarningProcessorAddressNotInRange);

            IsMacAddressValidRule.Create(typeof(Processor), "MacAddress", I18NStringKey.SystemWarningMacAddressInvalid);
            // Several IPAddress rules are registered on the same property, each with its own
            // message, so the user sees which check failed: general validity, reserved range,
            // subnet fit and link-local range.
            ValidateIPAddressRule.Create(typeof(Processor),
                                         "IPAddress",
                                         I18NStringKey.SystemWarningIPAddressInvalid);
            ValidateIPAddressNotUsingReservedAddressRule.Create(typeof(Processor),
                                                                "IPAddress",
                                                                I18NStringKey.SystemWarningIPAddressInReservedRange);
            ValidateIPAddressAgainstSubnetMaskRule.Create(typeof(Processor),
                                                          "IPAddress",
                                                          I18NStringKey.SystemWarningIPAddressAndSubnetMaskNotValid);
            ValidateIPAddressNotUsingLinkLocalAddressRule.Create(typeof(Processor),
                                                                "IPAddress",
                                                                I18NStringKey.SystemErrorIPAddressInLinkLocalRange);            
            // Uniqueness among subsystems sharing a gateway is registered for both IPAddress and
            // DefaultGateway, since changing either one can create a clash.
            IPAddressUniqueAtSubSystemsWithSameGatewayAddress.Create(typeof(Processor),
                                                               "IPAddress",
                                                               I18NStringKey.SystemWarningIPAddressNotUnique);

            IPAddressUniqueAtSubSystemsWithSameGatewayAddress.Create(typeof(Processor),
                                                               "DefaultGateway",
                                                               I18NStringKey.SystemWarningIPAddressNotUnique);

            SerialNumberUniqueForAllProcessors.Create(typeof(Processor),
                                                      "SerialNumber",
                                                      I18NStringKey.SystemWarningSerialNumberMustBeUnique);

            SceneSaveApplicableToDevice.Create(typeof(Processor), "IsSceneSaveEnabled", I18NStringKey.WarningSceneSaveIsNotSupported);

            // Keypad and RIS ECP addresses share one rule type and message; registering both
            // properties lets an edit of either one trigger the check.
            ValidateKeypadEcpAndRisEcpAddress.Create(typeof(Processor),
                                            "KeypadEcpAddress",
                                            I18NStringKey.WarningKeypadEcpRisEcpAddressNotValid);
            ValidateKeypadEcpAndRisEcpAddress.Create(typeof(Processor),
                                                        "RisEcpAddress",
                                                        I18NStringKey.WarningKeypadEcpRisEcpAddressNotValid);

            ValidateDefaultGatewayAddressRule.Create(typeof(Processor), 
                                                     "DefaultGateway", 
                                                     I18NStringKey.SystemWarningIPAddressInvalid);
            ValidateIPAddressAgainstSubnetMaskRule.Create(typeof(Processor),
                                                               "SubnetMask",
                                                               I18NStringKey.SystemWarningIPAddressAndSubnetMaskNotValid);

            RangeValidationOfBacnetID.Create(typeof(Processor),
                                      "BACNetId",
                                      I18NStringKey.WarningBacnetIdOutOfRange);

            // The ethernet device limit is checked for both assign and unassign commands on a
            // ProcessorSystem, because either command changes how many devices the link carries.
            MaxNumberOfEthernetDevicesCanBeAssignedOnEthernetLink.Create(
                typeof(AssignItemCommand), 
                typeof(ProcessorSystem),
                I18NStringKey.WarningToDeactivateTooManyDevicesCannotBeAssignedToSoftwareProcessor);

            MaxNumberOfEthernetDevicesCanBeAssignedOnEthernetLink.Create(
                typeof(UnassignItemCommand), 
                typeof(ProcessorSystem),
                I18NStringKey.WarningToDeactivateTooManyDevicesCannotBeAssignedToSoftwareProcessor);
            UniqueName.Create(typeof(Processor), "Name", I18NStringKey.WarningProcessorNameNotUnique);
            // Command-level rules: a duplicate TCP/IP socket is checked on assignment, and
            // deleting a processor is checked against the touchscreen limit.
            IPAddressAndPortNumberShouldBeUnique.Create(typeof(Processor), typeof(AssignItemCommand), I18NStringKey.WarningToDeactivateDuplicateTcpIpSocketProcessor);

            CanNotDeleteProcessorAsTouchscreenLimitIsReached.Create(typeof(DeleteCommand), typeof(Processor), I18NStringKey.WarningTouchscreenLimitIsReached);

            // Ties the DHCPEnabled property to the NTP configuration rule, so turning DHCP off can
            // be rejected before SetPropertyInternal stores the value.
            CannotSetStaticIPAddressIfNtpConfigurationTypeIsDhcp.Create(typeof(Processor),
                                                        "DHCPEnabled",
                                                        I18NStringKey.ErrorStaticIpAssigmentCanNotBeSetAsNtpConfigTypeIsDHCP);

        }
        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of Processor
        /// </summary>
        private Processor()
        {
            // Used only by FetchInternal, right before InitializeFromDatabase or DBFetch fills
            // every field; it sets nothing but the object type.
            ObjectType = ObjectType.Processor;
        }


        /// <summary>
        /// Creates a new instance of Processor
        /// </summary>
        private Processor(string name, ModelInfo modelInfo, uint position, Enclosure belridorParent)
            : base(ObjectType.Processor, name, modelInfo, position, belridorParent)
        {
            // An integration id is assigned only when the product supports the feature and
            // IsVingCardProgrammingSupported already holds, which means a VingcardProgramming link
            // node plus at least one button among the children.
            if (GulliverConfiguration.Instance.ProductType.IsVingCardFeatureSupported() && IsVingCardProgrammingSupported)
            {
                SetIntegrationId();
            }
            // Product types that disable DHCP by default start new processors with a static
            // address configuration.
            if(GulliverConfiguration.Instance.ProductType.IsDHCPDisabledByDefault() == true)
            {
                dhcpEnabled = false;
            }
            // Adds this processor to the domain's GCU count when its enclosure type is a MyRoom
            // processor; DeleteInternal calls the same method, which then subtracts because
            // IsDeleted is set.
            UpdateGCUCount();
            if (SupportsBACnetIntegration())
            {
                // The change to HasBACNetId is bracketed by BeginEdit and EndEdit on the shared
                // BACNetIdManager, the same pattern SetInstanceData uses when it assigns BACNetId.
                var bacnetManager = BACNetIdManager.GetManager();
                bacnetManager.BeginEdit();
                this.HasBACNetId = true;
                bacnetManager.EndEdit();
                // Advanced Vive processors, identified by the Guardian enclosure device type,
                // start with BACnet enabled; the other supporting types only receive an id.
                if(IsAdvancedVive())
                {
                    IsBACnetEnabled = true;
                }

            }
        }
        #endregion

        #region Private BACNet Properties
        private BACNetPropertiesSingleChild BACNetPropertiesSingleChild
        {
            get
            {
                // Created and fetched from the database once, on first use. BACNetProperties,
                // DeleteDescendants, CreateDescendants and CopySingleChildPropertyInternal all
                // reach the child through this property.
                if (bacNetPropertiesSingleChild == null)
                {
                    bacNetPropertiesSingleChild = new BACNetPropertiesSingleChild(this, "BACNetProperties");
                    bacNetPropertiesSingleChild.Fetch();
                }
                return bacNetPropertiesSingleChild;
            }
        }

        #endregion

        #region BacNetGroupObjectType

        /// <summary>
        /// Get the BACnetGroupObjectType.
        /// </summary>
        public override ObjectType BacnetGroupObjectType
        {
            get
            {
                // BACnet grouping for processors is done per Area.
                return ObjectType.Area;
            }
        }


        #endregion

        #region PrivateKey byte array
        /// <summary>
        /// Gets the Private Key PKCS8 for the device.
        /// </summary>
        public Byte[] SubSystemPrivateKey
        {
            get
            {
                // Chooses the legacy or V2 key of the assigned processor system according to
                // IsUsingV2Certificate; a processor system must be assigned before this is read.
                if (IsUsingV2Certificate == false)
                {
                    return ProcessorSystemAssignedTo.SubSystemPrivateKey;
                }
                return ProcessorSystemAssignedTo.SubSystemPrivateKeyV2;
            }
        }
        #endregion

        #region SubSystemCertificate
        /// <summary>
        /// The Certificate of the Subsystem containing private key
        /// </summary>
        public X509Certificate2 SubSystemCertificate
        {
            get
            {
                // Uses the same V1/V2 choice as SubSystemPrivateKey; CreateLeapConnection passes
                // this certificate to the LEAP client.
                if (IsUsingV2Certificate == false)
                {
                    return ProcessorSystemAssignedTo.SubSystemCertificate;
                }
                return ProcessorSystemAssignedTo.SubSystemCertificateV2;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Handler attached to the shared ProcessorValueObject. Any property change on that object
        /// is reported as an IsBACnetEnabled change on this processor and marks it dirty, whichever
        /// property actually changed.
        /// </summary>
        void processorValueObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChangeAndMarkDirty("IsBACnetEnabled");
            // When area functions are supported, area BACnet items are revalidated, but only if at
            // least one link node's link type supports BACnet; otherwise the call does nothing.
            if (GulliverConfiguration.Instance.ProductType.IsAreaFunctionsSupported())
            {
                UpdateAreaItemsForBACnet(ObservableLinkNodes.Select(node => node.LinkAssignedTo).Any(link => link.LinkInfo.LinkType.IsBACNetSupported()));
            }
        }
        #endregion


        #region PoEPortAssignedTo
        /// <summary>
        /// Power over Ethernet (PoE) port to which this device is connected.
        /// </summary>
        public PoEPort PoEPortAssignedTo
        {
            get
            {
                // Returns null until the lazy wrapper exists, which for a new processor means
                // until a port is first assigned.
                if (poEPortAssignedTo != null)
                {
                    return poEPortAssignedTo.Value;
                }
                return null;
            }
            private set
            {
                // Reuses the existing lazy wrapper when there is one; otherwise it wraps the value
                // directly, so the first assignment on a new processor needs no loader.
                if (poEPortAssignedTo != null)
                {
                    poEPortAssignedTo.Value = value;
                }
                else
                {
                    poEPortAssignedTo = new ReferenceLazyLoad<uint, ObjectType, PoEPort>(value);
                }
            }
        }
        #endregion

        #region ParentEnclosureType

        /// <summary>
        /// Get the Type of the parent enclosure.
        /// </summary>
        public EnclosureType ParentEnclosureType
        {
            get
            {
                // The parent is cast with as and used at once, so this requires BelridorParent to
                // be an Enclosure whose model has EnclosureInfo.
                return (this.BelridorParent as Enclosure).ModelInfo.EnclosureInfo.EnclosureType;
            }
        }

        /// <summary>
        /// Gets the type of the enclosure.
        /// </summary>
        /// <value>The type of the enclosure.</value>
        public EnclosureType EnclosureType
        {
            get
            {
                // Falls back to EnclosureType.All when the model has no EnclosureInfo;
                // ConnectionTypes and CanConnectOnCanvas read it to decide PoE support.
                EnclosureType type = EnclosureType.All;
                if (ModelInfo.EnclosureInfo != null)
                {
                    type = ModelInfo.EnclosureInfo.EnclosureType;
                }
                return type;
            }
        }

        #endregion

        #region IsBACsenEnabled

        /// <summary>
        /// Determines whether BACnet is enabled.
        /// </summary>
        /// 
        /// <returns type="Boolean">
        /// <c>true</c> if BACnet is enabled; otherwise, <c>false</c>.
        /// </returns>
        public bool IsBACnetEnabled
        {
            get
            {
                // The flag is not kept on the processor. It lives on the ProcessorValueObject
                // picked by GetProcessorValueObject, so every processor resolving to the same
                // object sees the same value, and each read also makes sure the change handler is
                // attached.
                return HookProcessorValueObjectPropertyChange().IsBACNetEnabled;
            }
            set
            {
                // Hooks the handler before the write, so even a processor that has never read the
                // flag is subscribed when the shared value changes.
                HookProcessorValueObjectPropertyChange();
                SetProperty("IsBACnetEnabled", value);                
            }
        }

        private ProcessorValueObject HookProcessorValueObjectPropertyChange()
        {
            // Returns the value object picked by GetProcessorValueObject for the parent enclosure;
            // the cast requires BelridorParent to be an Enclosure.
            ProcessorValueObject valueObject = GetProcessorValueObject((Enclosure)BelridorParent);
            if (valueObject != null)
            {
                // Removing before adding leaves exactly one subscription however often the
                // property is accessed. Delegates built from the same method and target compare
                // equal, and removing one that is not attached has no effect.
                valueObject.PropertyChanged -= new PropertyChangedEventHandler(processorValueObject_PropertyChanged);
                valueObject.PropertyChanged += new PropertyChangedEventHandler(processorValueObject_PropertyChanged);
            }

            return valueObject;
        }

        #endregion

        #region IsIPAddressValidForTCPCommunication

        /// <summary>
        /// Gets a value indicating whether this Instance is compatible with TCP Communication.
        /// </summary>
        /// <returns></returns>
        public bool IsIPAddressValidForTCPCommunication
        {
            get
            {
                // TCP use needs both a serial number in the Verified state and an assigned IP
                // address; either one missing gives false.
                return SerialNumberState == SerialNumberState.Verified && IPAddress != null;
            }
        }

        #endregion

        #region IsActivated
        /// <summary>
        /// Is activated
        /// </summary>
        public bool IsActivated
        {
            get
            {
                // Activation here means only that the serial number state is Verified; no network
                // setting is checked.
                return SerialNumberState == SerialNumberState.Verified;
            }
        }
        #endregion

        #region LazyLoadedProcessorSystemAssignedTo

        private ProcessorSystem LazyLoadedProcessorSystemAssignedTo
        {
            get
            {
                // Returns null when no system reference was created, which happens for a new
                // processor or a row without ProcessorSystemAssignedToID.
                if (processorSystemAssignedTo != null)
                {
                    return processorSystemAssignedTo.Value;
                }
                return null;
            }
            set
            {
                // Reuses the lazy wrapper or creates one around the value. Every assignment,
                // including null, then refreshes the parent enclosure's graphical data, which
                // requires BelridorParent to be an Enclosure.
                if (processorSystemAssignedTo != null)
                {
                    processorSystemAssignedTo.Value = value;
                }
                else
                {
                    processorSystemAssignedTo = new ReferenceLazyLoad<uint, ObjectType, ProcessorSystem>(value);
                }
                (this.BelridorParent as Enclosure).RefreshGraphicalData();
            }
        }
        #endregion

        #region AddressOfProcessorInSystemZeroBased

        /// <summary>
        ///  Address of processor within System 
        /// </summary> 
        public uint AddressOfProcessorInSystemZeroBased
        {
            get
            {
                return addressOfProcessorInSystemZeroBased;
            }
            internal set
            {
                // Skips SetProperty when the value is unchanged, so no validation runs and nothing
                // is marked dirty. The one-based case of SetPropertyInternal and
                // SetProcessorSystemAssignedTo write through here.
                if (addressOfProcessorInSystemZeroBased != value)
                {
                    SetProperty("AddressOfProcessorInSystemZeroBased", value);
                }
            }
        }

        /// <summary>
        /// Gets or Sets the current IP address to the IPAddressForProcessor value
        /// of the Processor.
        /// Note: The IP Address provider is the Processor System.
        /// If the IP Address provider is other than the processor system,
        /// we need to modify this property
        /// </summary>
        /// <value>
        /// The IP Address of the Processor
        /// </value>
        internal System.Net.IPAddress IPAddressForProcessor
        {
            get
            {
                // Null becomes IPAddress.None so WriteProperties always has an address to write
                // for the IPAddress column.
                if (IPAddress == null)
                {
                    return IPAddress.None;
                }
                else
                {
                    return IPAddress;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if this processor is the first processor within it's
        /// assigned system.
        /// </summary>
        /// <value>
        /// True if this processor's address is the assigned system is the 
        /// minimum of all processors
        /// </value>
        public bool IsSystemObjectInstance
        {
            get
            {
                // True when no processor in the assigned system has a smaller zero-based address.
                // With addresses 0, 1 and 2 only the processor at 0 qualifies, and two processors
                // sharing the lowest address both do; a processor system must be assigned.
                return
                    !
                    ProcessorSystemAssignedTo.ObservableAssignedProcessors.Any(x => x.AddressOfProcessorInSystemZeroBased < AddressOfProcessorInSystemZeroBased);
            }
        }

        /// <summary>
        /// Gets the RS232 parameters, which is calculated as 
        /// (((System.UInt32)KeypadEcpAddress) << 8) + (((System.UInt32)RisEcpAddress) << 16).
        /// </summary>
        internal int RS232Parameters
        {
            get
            {
                // Packs the keypad address into bits 8 to 15 and the RIS address into bits 16 to
                // 23, leaving the low byte zero. Example: keypad 5 and RIS 2 give 1280 + 131072 =
                // 132352. WriteProperties stores the result as RS232Parameters_Processor.
                return ((KeypadEcpAddress << 8) + (RisEcpAddress << 16));
            }
        }

        #endregion
        #region AddressOfProcessorInSystemOneBased

        /// <summary>
        /// Gets the 1 Based Address of processor within system.
        /// </summary>
        /// <value>The 1 Based Address of processor within system.</value>
        public UInt32 AddressOfProcessorInSystemOneBased
        {
            get
            {
                // Derived on every read, never stored: zero-based address 2 reads as 3.
                return AddressOfProcessorInSystemZeroBased + 1;
            }
            set
            {
                // Routes through SetProperty under the one-based name; SetPropertyInternal turns
                // it back into a zero-based address by subtracting 1.
                SetProperty(AddressOfProcessorInSystemOneBasedPropertyName, value);
            }
        }

        #endregion

        #region Associated Areas

        private AssociationList<Area, Processor> AssignedAreas
        {
            get
            {
                // Normally already built by InitializeFromDatabase. This covers new processors,
                // and the list receives FetchAssignedAreasForThisProcessor as its fetch callback.
                if (assignedAreas == null)
                {
                    CreateAssociatedAreaList();
                }

                return assignedAreas;
            }
        }

        #endregion

        #region AssociatedThirdPartyDevices

        private AssociationList<ThirdPartyDevice, Processor> AssignedThirdPartyDevices
        {
            get
            {
                if (assignedThirdPartyDevices == null)
                {
                    // The fetch method builds the list and fills it from the database in one step,
                    // unlike the area list, whose construction and fetch callback are separate.
                    FetchAssignedThirdPartyDevicesForThisProcessor();
                }

                return assignedThirdPartyDevices;
            }
        }

        private AssociationList<PhantomKeypad, Processor> AssignedPhantomKeypads
        {
            get
            {
                if (assignedPhantomKeypads == null)
                {
                    // Same pattern as the third-party list: the first access creates the list and
                    // loads the keypads assigned in the database.
                    FetchAssignedPhantomKeypadsForThisProcessor();
                }

                return assignedPhantomKeypads;
            }
        }

        #endregion

        #region IPAddress

        /// <summary>
        /// Gets the address of the object.
        /// </summary>
        public System.Net.IPAddress IPAddress
        {
            get
            {
                return processorIPAddress;
            }
            set
            {
                // Goes straight to SetPropertyInternal, as the RS232 and ECP setters do, so
                // pre-validation and the IPAddress case run on every assignment.
                SetPropertyInternal("IPAddress", value);
            }
        }

        #endregion        

        #region UniqueLocalIPv6NodeAddress

        /// <summary>
        /// Gets the unique local IPv6 node address.
        /// </summary>
        /// <value>The unique local IP V6 node address.</value>
        public string UniqueLocalIPv6NodeAddress
        {
            get
            {
                // Builds the address lazily from the MAC address. When the MAC is null or empty,
                // the cache is cleared and null is returned, even if an address had been derived
                // earlier.
                if (string.IsNullOrEmpty(uniqueLocalIPv6NodeAddress) && !string.IsNullOrEmpty(macAddress))
                {
                    GenerateUniqueLocalIPv6NodeAddress();
                }
                else if (string.IsNullOrEmpty(macAddress))
                {
                    uniqueLocalIPv6NodeAddress = null;
                }
                return uniqueLocalIPv6NodeAddress;
            }
        }
        #endregion

        #region Associated ProcessorSystem

        /// <summary>
        /// Gets the Processor System to which this Processor is assigned.
        /// </summary>
        /// <value>
        /// The Processor System to which this Processor is assigned.
        /// </value>
        public ProcessorSystem ProcessorSystemAssignedTo
        {
            get
            {
                // Reads through the lazy reference, so the first access may load the processor
                // system from the database.
                return LazyLoadedProcessorSystemAssignedTo;
            }
        }

        #endregion
        
        #region LastIssuedComponentNumber
        
        private UInt16 LastIssuedComponentNumber
        {
            get
            {
                return lastIssuedComponentNumber;
            }
        }
        #endregion

        #region RuntimeDomainObject

        /// <summary>
        /// Gets the run time domain object
        /// </summary>
        /// <value>The run time domain object.</value> 
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // Created on the first read and then reused; LoadAllProcessorsFromDB reads this
                // property only to force the creation.
                if (runtimeProcessor == null)
                {
                    runtimeProcessor = new ProcessorRuntimeDomainObject(this);
                }

                return runtimeProcessor;
            }
        }
        #endregion

        #region DHCPEnabled

        /// <summary>
        /// Gets or sets a value indicating whether [DHCP enabled].
        /// </summary>
        /// <value><c>true</c> if [DHCP enabled]; otherwise, <c>false</c>.</value>
        public bool DHCPEnabled
        {
            get
            {
                return dhcpEnabled;
            }
            set
            {
                // SetPropertyInternal calls SetProcessorIPAddress on every DHCPEnabled write,
                // changed or not, so writing false can also generate a new static address.
                SetProperty("DHCPEnabled", value);
            }
        }

        #endregion

        #region MacAddress

        /// <summary>
        /// Gets or sets the mac address.
        /// </summary>
        /// <value>The mac address of the processor.</value>
        public string MacAddress
        {
            get { return macAddress; }
            // Changing the MAC clears the cached IPv6 node address inside SetPropertyInternal.
            set { SetProperty("MacAddress", value); }
        }

        #endregion

        #region IsUsingV2Certificate

        /// <summary>
        /// Gets or sets a value indicating whether [IsUsingV2Certificate].
        /// </summary>
        /// <value><c>true</c> if [IsUsingV2Certificate]; otherwise, <c>false</c>.</value>
        public bool IsUsingV2Certificate
        {
            get
            {
                return isUsingV2Certificate;
            }
            set
            {
                // Chooses which of the processor system's keys and certificates
                // SubSystemPrivateKey and SubSystemCertificate return.
                SetProperty("IsUsingV2Certificate", value);
            }
        }

        #endregion

        #region RS232ConnectionType 

        /// <summary>
        ///  Gets the Rs232ConnectionType for a Processor
        /// </summary>
        public RS232ConnectionType RS232ConnectionType
        {
            get
            {
                return rs232ConnectionType;
            }

            set
            {

                // Setting a connection type also overwrites BaudRate, KeypadEcpAddress and
                // RisEcpAddress from the matching RS232ConnectionInfo row, so those three follow
                // the type.
                SetPropertyInternal("RS232ConnectionType", value);
            }

        }

        #endregion

        #region Baudrate 

        /// <summary>
        ///  Gets the BaudRate for a Processor
        /// </summary>
        public UInt32 BaudRate
        {
            get
            {
                return baudRate;
            }

            set
            {
                // A direct set changes only the baud rate; the next RS232ConnectionType assignment
                // replaces it with the row value.
                SetPropertyInternal("BaudRate", value);
            }

        }

        #endregion

        #region KeypadEcpAddress

        /// <summary>
        ///  Gets the KeypadEcpAddress for a Processor
        /// </summary>
        public byte KeypadEcpAddress
        {
            get
            {
                return keypadEcpAddress;
            }
            set
            {
                // Both ECP addresses feed RS232Parameters and are checked by
                // ValidateKeypadEcpAndRisEcpAddress.
                SetPropertyInternal("KeypadEcpAddress", value);
            }
        }
        
        #endregion

        #region RisEcpAddress

        /// <summary>
        ///  Gets the RisEcpAddress for a Processor
        /// </summary>
        public byte RisEcpAddress
        {
            get
            {
                return risEcpAddress;
            }
            set
            {
                SetPropertyInternal("RisEcpAddress", value);
            }

        }
        #endregion

        #region DefaultGateway

        /// <summary>
        /// Gets the default gateway.
        /// </summary>
        /// <value>The default gateway.</value>
        public IPAddress DefaultGateway
        {
            get
            {
                // IPAddress does not overload ==, so this test is by reference: only the untouched
                // initial IPAddress.None instance counts as not set. In that case the system's
                // gateway is copied into the field and kept, without marking the object dirty. A
                // gateway that was loaded or assigned is never replaced, and without a system the
                // marker instance is returned.
                if ((defaultGateway == defaultIPAddress) && (ProcessorSystemAssignedTo != null))
                {
                    defaultGateway = ProcessorSystemAssignedTo.DefaultGateway;
                }
                return defaultGateway;
            }
            set
            {
                // In SetPropertyInternal a null gateway is ignored, so the value cannot be cleared
                // through this setter.
                SetProperty("DefaultGateway", value);
            }
        }
        #endregion

        #region SubnetMask

        /// <summary>
        /// Gets the subnet mask.
        /// </summary>
        /// <value>The subnet mask.</value>
        public IPAddress SubnetMask
        {
            get
            {
                // Same reference-based fallback to the processor system as DefaultGateway. Unlike
                // the gateway, a null mask assignment is stored.
                if ((subnetMask == defaultIPAddress) && (ProcessorSystemAssignedTo != null))
                {
                    subnetMask = ProcessorSystemAssignedTo.SubnetMask;
                }
                return subnetMask;
            }
            set
            {
                SetProperty("SubnetMask", value);
            }
        }
        #endregion

        #region is First Processor

        /// <summary>
        /// Gets a value indicating whether this instance is first processor.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is first processor; otherwise, <c>false</c>.
        /// </value>
        public bool IsFirstProcessor
        {
            get
            {
                bool firstProc = false;
                if (ProcessorSystemAssignedTo != null)
                {
                    // False when no system is assigned; otherwise the processor is compared by
                    // reference with the system's GetFirstProcessor result.
                    firstProc = ProcessorSystemAssignedTo.GetFirstProcessor() == this;
                }
                return firstProc;
            }
        }
        #endregion

        #region Public BACNet Properties

        /// <summary>
        /// Returns the BACNetProperties of the corresponding processor
        /// </summary>
        public BACNetProperties BACNetProperties
        {
            get
            {
                // Reading this property triggers the single lazy fetch of the BACnet properties
                // child.
                return this.BACNetPropertiesSingleChild.Value;
            }
        }

        #endregion
        private BACNetPropertiesSingleChild bacNetPropertiesSingleChild;

        #region IsProcessorTypeCompatible

        /// <summary>
        /// Determines whether [is processor type compatible] [the specified physical processor device family and product].
        /// </summary>
        /// <param name="physicalProcessorDeviceFamily">The physical processor device family.</param>
        /// <param name="physicalProcessorDeviceProduct">The physical processor device product.</param>
        /// <param name="physicalDeviceHarwareRevision">The physical device harware revision.</param>
        /// <returns>
        /// 	<c>true</c> if [is processor type compatible] [the specified physical processor device family]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsProcessorTypeCompatible(DeviceFamily physicalProcessorDeviceFamily,
                                              DeviceProduct physicalProcessorDeviceProduct,
                                              uint physicalDeviceHarwareRevision)
        {
            // A design processor of family Derivator with product Control matches any physical
            // processor, whatever its family, product or revision.
            if (DeviceFamilyType == DeviceFamily.Derivator && DeviceProductType == DeviceProduct.Control)
            {
                return true;
            }
            // The family matches when the design family is Any or equals the physical family; if
            // it does not match, the method returns false without checking the product.
            bool isCompatible = DeviceFamilyType == DeviceFamily.Any ||
                                DeviceFamilyType == physicalProcessorDeviceFamily;
            if (isCompatible)
            {
                // A physical Virtual product is accepted once the family matches, without any
                // hardware revision check.
                if (physicalProcessorDeviceProduct == DeviceProduct.Virtual)
                {
                    isCompatible = true;
                }
                else
                {
                    // Otherwise both the product and the hardware revision that
                    // ModelInfoObjectBase lists for this device class must match. Example: same
                    // family and product, class revision 2 and physical revision 3 give false.
                    var harwareRevOfDeviceClass = ModelInfoObjectBase.GetDeviceHardwareRevision((uint)DeviceClassType);
                    isCompatible = (DeviceProductType == physicalProcessorDeviceProduct)
                                   && (harwareRevOfDeviceClass == physicalDeviceHarwareRevision);
                }
            }
            return isCompatible;
        }

        /// <summary>
        /// Determines whether [is processor type compatible] [the specified loaded object type].
        /// </summary>
        /// <param name="processorFirmwareInfo">The loaded object type.</param>
        /// <returns>
        /// 	<c>true</c> if [is processor type compatible] [the specified loaded object type]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsProcessorTypeCompatible(ProcessorFirmwareInfo processorFirmwareInfo)
        {
            bool isCompatible = true;
            // Firmware info that is null or older than FirmwareVersion.ProcessorSystem counts as
            // compatible, because only newer info is checked against the hardware details.
            if (processorFirmwareInfo != null && processorFirmwareInfo.Version >= FirmwareVersion.ProcessorSystem)
            {
                isCompatible = IsProcessorTypeCompatible(processorFirmwareInfo.DeviceHardwareInformation.DeviceFamilyType,
                                                              processorFirmwareInfo.DeviceHardwareInformation.DeviceProductType,
                                                              (uint)processorFirmwareInfo.DeviceHardwareInformation.DeviceHardwareRevision);
            }
            return isCompatible;
        }

        #endregion

        #region LinkNumber

        /// <summary>
        /// Returns link number of the child LinkNode of Capacitive VingKiosk programming link.
        /// </summary>
        public UInt32 LinkNumber
        {
            get
            {
                // Zero when VingCard programming is not supported. Otherwise it is the list index
                // of the first VingcardProgramming link node, which IsVingCardProgrammingSupported
                // guarantees exists. WriteProperties stores it as a byte.
                uint linkNumber = 0;
                if (IsVingCardProgrammingSupported)
                {
                    linkNumber = (uint)(ChildLinkNodes.IndexOf(ChildLinkNodes.FirstOrDefault(linkNode => linkNode.LinkType == LinkType.VingcardProgramming)));
                }
                return linkNumber;
            }
        }

        #endregion

        #region ConnectionTypes

        /// <summary>
        /// Gets the connection types that this connectable supports
        /// </summary>
        /// <value>The connection types supported by this connectable.</value>
        public override IEnumerable<ConnectionType> ConnectionTypes
        {
            get
            {
                // PowerOverEthernet is the only connection type offered, and only when the
                // enclosure type supports it; otherwise the list is empty.
                List<ConnectionType> connectionTypes = new List<ConnectionType>();
                if (this.EnclosureType.IsPowerOverEthernetSupported())
                {
                    connectionTypes.Add(ConnectionType.PowerOverEthernet);
                }
                return connectionTypes.Distinct();
            }
        }
        #endregion

        #region CanConnectOnCanvas
        /// <summary>
        /// A Boolean value indicating whether the Design connectable can be connected to another connectable.
        /// </summary>
        public override bool CanConnectOnCanvas
        {
            get
            {
                // Beyond what the base allows, a PoE-capable processor can be connected on the
                // canvas while no PoE port is assigned to it.
                return base.CanConnectOnCanvas || (this.EnclosureType.IsPowerOverEthernetSupported() && this.PoEPortAssignedTo == null);
            }
        }
        #endregion
        #region NumberOfComponents

        /// <summary>
        /// Gets the number of components in this device. This is equal to the number of buttons on the device.
        /// </summary>
        public override uint NumberOfComponents
        {
            get
            {
                // Components are counted as the child buttons; WriteProperties stores the count as
                // a ushort in NumberOfComponents.
                return (uint)ChildButtons.Count;
            }
        }
        #endregion

        #region Gets the value that tells whether the device supports Vingcard programming
        /// <summary>
        /// Returns whether the device supports Vingcard programming
        /// </summary>
        public bool IsVingCardProgrammingSupported
        {
            get
            {
                // Needs both a VingcardProgramming link node and at least one button;
                // SupportVingCardProgramming adds or removes the buttons that decide the second
                // part.
                return ChildLinkNodes.Where(l => l.LinkType == LinkType.VingcardProgramming).Any() && ChildButtons.Count > 0;
            }
        }
        #endregion

        public override bool IsConnectedOnEthernetConnection
        {
            // Ethernet connectivity is whatever the parent enclosure reports; the cast requires
            // BelridorParent to be an Enclosure.
            get { return ((Enclosure)this.BelridorParent).IsConnectedOnEthernetConnection; }
        }

        #region RemaningPowerSupply
        /// <summary>
        /// Remaning power wattage
        /// </summary>
        public override double RemainingPowerSupply
        {
            get
            {
                // Adds up the remaining wattage of link nodes that have a link, whose link type
                // supports power assignment and whose link is neither IsFirstLinkOfQP2 nor a shade
                // power link. A node with no associated output adds 0. Example: outputs with 10.5
                // W and 4 W left plus one node without an output give 14.5.
                return ChildLinkNodes.Where(linkNode => linkNode.LinkAssignedTo != null
                                                        && linkNode.LinkType.SupportsPowerAssignment() &&
                                                        (!linkNode.LinkAssignedTo.IsFirstLinkOfQP2 &&
                                                         !linkNode.LinkAssignedTo.IsShadePowerLink)).Sum(
                                                             linkNode =>
                                                             linkNode.AssociatedPowerSupplyOutput != null
                                                                 ? linkNode.AssociatedPowerSupplyOutput.
                                                                       RemainingPowerSupply
                                                                 : 0);
            }
        }
        #endregion

        #region Private Database Methods

        private static Processor FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids queued for deletion return null, so a deleted processor is not recreated from
            // its still-present database row.
            if (DeleteManager.IsContained(ObjectType.Processor, id))
            {
                return null;
            }
            // A cached instance wins: repeated fetches of one id return the same object, and the
            // reader row is not parsed again.
            Processor processor = Cache.GetCache().Get(ObjectType.Processor, id) as Processor;
            if (processor == null)
            {
                processor = new Processor();
                // Without a reader, DBFetch runs sel_Processor for this id; with a reader, the
                // current row is parsed directly.
                if (reader == null)
                {
                    processor.DBFetch(id);
                }
                else
                {
                    processor.InitializeFromDatabase(reader);
                }
            }
            // Both fresh and cached processors pass through ValidateAndReturn from the base class
            // before they are returned.
            return ValidateAndReturn(processor);
        }

        internal static Processor CreateProcessor(string name, ModelInfo modelInfo, uint position, Enclosure belridorParent)
        {
            // The only way to create a new processor. It runs the public-parameter constructor,
            // which applies the DHCP default, the GCU count and the BACnet id.
            return new Processor(name, modelInfo, position, belridorParent);
        }

        internal static Processor CreateNewProcessorIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads ProcessorID first so the cache and the delete manager can be checked before
            // the rest of the row is parsed.
            return FetchInternal(GetProcessorIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetches a <see cref="Processor"/> object with the give Id from the database.
        /// </summary>
        /// <param name="id">The Id of the <see cref="Processor"/> object to be fetched.</param>
        /// <returns>The <see cref="Processor"/> object with the given Id, else null.</returns>
        public static Processor FetchProcessor(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Gets the processor id from reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>The processor Id loaded from given reader.</returns>
        public static uint GetProcessorIdFromReader(IBelridorDataReader reader)
        {
            // The column is read as a nullable value and cast straight to uint, so every row must
            // carry a ProcessorID.
            return (uint)reader.GetUInt32("ProcessorID");
        }

        /// <summary>
        /// Loads this object with <c>sel_Processor</c> stored procedure.
        /// The database read is asynchronous.
        /// </summary>
        /// <param name="id">The Id of this object in the database.</param>
        protected override void DBFetch(uint id)
        {
            using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_Processor"))
            {
                dataProvider.Add("@InpProcessorID", id);
                IBelridorDataReader reader = dataProvider.ExecuteReader();
                // Only the first row is used. If none comes back, the object keeps the values set
                // by its private constructor, and FetchInternal still returns it.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        internal override ZoneControlUIList ChildZoneControlUIs
        {
            get
            {
                // Each child collection is created and fetched from the database on its first
                // access and reused afterwards; link nodes, switch-leg controllers and sensor
                // connections follow the same pattern.
                if (childZoneControlUIs == null)
                {
                    childZoneControlUIs = new ZoneControlUIList(this, "ChildZoneControlUIs");
                    childZoneControlUIs.Fetch();
                }
                return childZoneControlUIs;
            }
        }

        internal override LinkNodeList ChildLinkNodes
        {
            get
            {
                // LoadChildInternal pushes link nodes into this list, so the first load also
                // fetches the list's stored contents.
                if (childLinkNodes == null)
                {
                    childLinkNodes = new LinkNodeList(this, "ChildLinkNodes");
                    childLinkNodes.Fetch();
                }
                return childLinkNodes;
            }
        }

        internal override SwitchLegControllerList ChildSwitchLegControllers
        {
            get
            {
                if (childSwitchLegControllers == null)
                {
                    childSwitchLegControllers = new SwitchLegControllerList(this, "ChildSwitchLegControllers");
                    childSwitchLegControllers.Fetch();
                }
                return childSwitchLegControllers;
            }
        }

        internal override SensorConnectionList ChildSensorConnections
        {
            get
            {
                if (childSensorConnections == null)
                {
                    childSensorConnections = new SensorConnectionList(this, "ChildSensorConnections");
                    childSensorConnections.Fetch();
                }
                return childSensorConnections;
            }
        }

        /// <summary>
        /// Initializes this object from the <see cref="IBelridorDataReader"/> object.
        /// </summary>
        /// <param name="reader">The <see cref="IBelridorDataReader"/> which is used to initialize this object.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are assigned directly, so loading raises no
            // change notifications; the suppression is lifted just before the second MarkOld.
            SuppressEvent = true;

            id = GetProcessorIdFromReader(reader);

            // The where-used id is read here and applied by SetWhereUsed once the template ids are
            // in place.
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");

            templateID = (uint)reader.GetUInt32("TemplateID");

            templateUsedID = (uint)reader.GetUInt32("TemplateUsedID");

            templateReferenceID = (uint)reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = (uint)reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereUsedId);

            name = reader.GetNotNullString("Name");

            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");

            sortOrder = reader.GetNotNullInt32("SortOrder");

            // ModelInfoID is nullable; without it the model info keeps its default.
            if (reader.GetUInt32("ModelInfoID") != null)
            {
                modelInfo = ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            }

            modelIsLocked = reader.GetBool("ModelIsLocked");

            programmingId = reader.GetNotNullUInt32("ProgrammingID");

            rfDeviceSlot = reader.GetByte("RFDeviceSlot");

            // The serial number is stored as text and converted, so a non-numeric value makes
            // Convert.ToUInt32 throw and the load stops.
            serialNumber = Convert.ToUInt32(reader.GetNotNullString("SerialNumber"));

            serialNumberState = (SerialNumberState)reader.GetByte("SerialNumberState");

            position = reader.GetNotNullUInt32("Position");
            isSceneSaveEnabled = reader.GetBool("IsSceneSaveEnabled");

            // The parent is wrapped lazily with FetchParent as its loader, and FetchParent applies
            // the BACnet flag read further down when it runs.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(
                                                        reader.GetUInt32("ParentEnclosureID"),
                                                        FetchParent));
            
            // The column name differs from the property name; the value is the zero-based address.
            addressOfProcessorInSystemZeroBased = reader.GetNotNullUInt32("AddressOfProcessorInSystem");
            lastIssuedComponentNumber = reader.GetNotNullUInt16("LastIssuedComponentNumber");
            orderOnCommunicationLink = reader.GetNotNullInt32(OrderOnCommunicationLinkProperty);
            macAddress = reader.GetString("MacAddress");
            isUsingV2Certificate = reader.GetBool("IsUsingV2Certificate");
            // An empty IPAddress column leaves processorIPAddress null, and IPAddress.Parse throws
            // on text that is not an address.
            string ipAddress = reader.GetNotNullString("IPAddress");
            if (!string.IsNullOrEmpty(ipAddress))
            {
                processorIPAddress = System.Net.IPAddress.Parse(ipAddress);
            }
            dhcpEnabled = reader.GetBool("DHCPEnabled");
            // Kept in a field rather than applied now, because the value object it belongs to is
            // chosen through the parent enclosure, which is not loaded yet.
            isBackNetEnabledWhenInitializingFromDB = reader.GetBool("IsBACnetEnabled");
            rs232ConnectionType = (RS232ConnectionType)reader.GetByte("RS232ConnectionType");
            baudRate = reader.GetNotNullUInt32("BaudRate");
            keypadEcpAddress = reader.GetByte("KeypadEcpAddress");
            risEcpAddress = reader.GetByte("RisEcpAddress");
            // The gateway and mask are nullable reads. An empty or null column keeps the shared
            // IPAddress.None instance, so the getters fall back to the processor system's values.
            ipAddress = reader.GetString("DefaultGateway");
            if (!string.IsNullOrEmpty(ipAddress))
            {
                defaultGateway = System.Net.IPAddress.Parse(ipAddress);
            }
            ipAddress = reader.GetString("SubnetMask");
            if (!string.IsNullOrEmpty(ipAddress))
            {
                subnetMask = System.Net.IPAddress.Parse(ipAddress);
            }

            // Certificates are rebuilt only when binary data is present; otherwise the fields stay
            // null.
            byte[] loobKeyBinaryData = reader.GetBinary(LoobKeyProperty);
            if (loobKeyBinaryData != null)
            {
                loobKey = X509CertificateBuilder.CreateNewX509Certificate(loobKeyBinaryData);
            }

            byte[] processorCertificateBinaryData = reader.GetBinary(ProcessorCertificateProperty);
            if (processorCertificateBinaryData != null)
            {
                processorCertificate = X509CertificateBuilder.CreateNewX509Certificate(processorCertificateBinaryData);
            }

            MarkOld();

            // Added to the cache before the lazy references are set up, so any fetch of this id
            // from here on returns this instance.
            Cache.GetCache().Add(this);

            if (reader.GetUInt32("ProcessorSystemAssignedToID") != null)
            {
                // The system reference is created only when the row names a system; otherwise the
                // processor stays unassigned.
                processorSystemAssignedTo = new ReferenceLazyLoad<uint, ObjectType, ProcessorSystem>(reader.GetNotNullUInt32("ProcessorSystemAssignedToID"), 
                                                                                                     ProcessorSystem.Fetch);
            }
            // The PoE port is looked up by this processor's own Id through
            // PoEPort.FetchPoEPortOfPoEPortConnectable, not by a column of this row.
            poEPortAssignedTo = new ReferenceLazyLoad<uint, ObjectType, PoEPort>(this.Id, PoEPort.FetchPoEPortOfPoEPortConnectable);
            SuppressEvent = false;

            // Marked old again after events are turned back on, so the object leaves the load in
            // the unchanged, persisted state.
            MarkOld();
            xid = reader.GetString(XIDManagerConstants.XIDProperty);

            // Rows without an XID get one generated on load.
            if (xid == null)
            {
                generateXID(true);
            }

            // The area association list is built eagerly; its stored areas are fetched through the
            // callback passed in CreateAssociatedAreaList.
            CreateAssociatedAreaList();

            InitializeCloudSyncableObjectDetailsFromDatabase();
        }

        protected override void DeleteDescendants()
        {
            base.DeleteDescendants();
            // Clears the BACnet properties child after the base children are removed; reading the
            // property loads it first if needed.
            this.BACNetPropertiesSingleChild.Clear();
        }

        protected override void CreateDescendants(ModelInfo modelInfo, bool isModelInfoChanged, ModelInfo sourceModelInfo)
        {
            base.CreateDescendants(modelInfo, isModelInfoChanged, sourceModelInfo);
            // A BACnet properties child is created only for the Quantum, standalone and MyRoom
            // product types, and only when none exists, so model changes keep existing settings.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && this.BACNetPropertiesSingleChild.Value == null)
            {
                this.BACNetPropertiesSingleChild.SetNew();
            }
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            Processor targetProc = (Processor)target;
            base.CopySingleChildPropertyInternal(targetProc);
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                // For the same product types the BACnet properties are copied onto the target
                // processor after the base copy.
                this.BACNetProperties.CopySingleChildProperty(targetProc.BACNetProperties);
            }
        }

        /// <summary>
        /// Applies the engraving suggestion.
        /// </summary>
        /// <param name="modelEngravingSuggestionInfo">The model engraving suggestion info.</param>
        public override void ApplyEngravingSuggestion(ModelEngravingSuggestionInfo modelEngravingSuggestionInfo)
        {
            // Engraving suggestions reach only the buttons of the first button group; a processor
            // without button groups is left alone.
            if (this.ObservableButtonGroups.Any())
            {
                foreach (var button in ObservableButtonGroups.First().ObservableAssignedButtons)
                {
                    button.ApplyEngravingSuggestion(modelEngravingSuggestionInfo);
                }
            }
        }

        /// <summary>
        /// Central setter. PreValidate runs before any field changes and can throw, which leaves
        /// the old value in place. Each case returns the previous value, compares before writing so
        /// an unchanged value raises no event, and passes unknown names to the base.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object returnValue = null;
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                // Example: setting 4 when the one-based address is 2 assigns 3 through the
                // zero-based property. That runs validation and the ProcessorToSystemMap update
                // for the zero-based name, and then the one-based change is raised.
                case AddressOfProcessorInSystemOneBasedPropertyName:
                    returnValue = AddressOfProcessorInSystemOneBased;
                    if (AddressOfProcessorInSystemOneBased != Convert.ToUInt32(propertyValue))
                    {
                        AddressOfProcessorInSystemZeroBased = Convert.ToUInt32(propertyValue) - 1;                        
                        RaisePropertyChangeAndMarkDirty(AddressOfProcessorInSystemOneBasedPropertyName);
                    }
                    break;
                case "AddressOfProcessorInSystemZeroBased":
                    returnValue = addressOfProcessorInSystemZeroBased;
                    if (addressOfProcessorInSystemZeroBased != Convert.ToUInt32(propertyValue))
                    {
                        addressOfProcessorInSystemZeroBased = Convert.ToUInt32(propertyValue);
                        // The map receives the value under the database column name
                        // AddressOfProcessorInSystem; IPAddress and ProcessorCertificate are
                        // mirrored into it the same way.
                        ProcessorToSystemMap.Instance.SetProcessorValue(this, "AddressOfProcessorInSystem", addressOfProcessorInSystemZeroBased);
                        RaisePropertyChangeAndMarkDirty("AddressOfProcessorInSystemZeroBased");
                    }
                    break;

                case "IPAddress":
                    returnValue = IPAddress;
                    // object.Equals accepts null on either side and compares addresses by value,
                    // so assigning an equal address in a new instance changes nothing.
                    if (!object.Equals(processorIPAddress, (System.Net.IPAddress)propertyValue))
                    {
                        processorIPAddress = (System.Net.IPAddress)propertyValue;
                        ProcessorToSystemMap.Instance.SetProcessorValue(this, "IPAddress", processorIPAddress);
                        RaisePropertyChangeAndMarkDirty("IPAddress");
                    }
                    break;

                case "DHCPEnabled":
                    returnValue = dhcpEnabled;
                    if (dhcpEnabled != (bool)propertyValue)
                    {
                        dhcpEnabled = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty("DHCPEnabled");
                    }
                    // Runs on every DHCPEnabled write, whether the value changed or not, so a
                    // static address may be generated right after DHCP is turned off.
                    SetProcessorIPAddress();

                    break;

                case "MacAddress":
                    returnValue = macAddress;
                    if (macAddress != (string)propertyValue)
                    {
                        macAddress = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty("MacAddress");
                        // Clearing the cache makes UniqueLocalIPv6NodeAddress derive a fresh
                        // address from the new MAC on its next read.
                        uniqueLocalIPv6NodeAddress = null;
                    }

                    break;
                case "IsUsingV2Certificate":
                    returnValue = isUsingV2Certificate;
                    if (isUsingV2Certificate != (bool)propertyValue)
                    {
                        isUsingV2Certificate = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty("IsUsingV2Certificate");
                    }

                    break;

                case "DefaultGateway":
                    returnValue = DefaultGateway;
                    // A null gateway is ignored. The previous value is read through the getter,
                    // which may first copy the processor system's gateway into the field.
                    if (propertyValue != null && !object.Equals(defaultGateway, (System.Net.IPAddress)propertyValue))
                    {
                        defaultGateway = (System.Net.IPAddress)propertyValue;
                        RaisePropertyChangeAndMarkDirty("DefaultGateway");
                    }
                    break;

                case "SubnetMask":
                    returnValue = SubnetMask;
                    if (!object.Equals(subnetMask, (System.Net.IPAddress)propertyValue))
                    {
                        subnetMask = (System.Net.IPAddress)propertyValue;
                        RaisePropertyChangeAndMarkDirty("SubnetMask");
                    }
                    break;

                case "SerialNumber":
                    bool existingIPIsInvalid = false;
                    // Detects a nonzero serial number applied while DHCP is off and no IP address
                    // is set yet. If the base update leaves an address in place, it is replaced by
                    // a generated static one; serial 0 never triggers this.
                    if ((UInt32)propertyValue != 0 && DHCPEnabled == false && IPAddress == null)
                    {
                        existingIPIsInvalid = true;
                    }
                    returnValue = base.SetPropertyInternal(propertyName, propertyValue);

                    if (existingIPIsInvalid == true && IPAddress != null)
                    {
                        // Uses the address left by the base update as the sample, so only its
                        // first three octets survive.
                        IPAddress = GenerateStaticIPAddress(IPAddress);
                    }
                    /* If the user changes the serial number during IP-L discovery when there
                     * is port conflict, discovery continues to use previous serial anr results
                     * in unauthenticated error instead of port already in use error which clears
                     * user entered status bar message", GULNX-3338
                    */
                    ProcIPLConnectionValidator.Instance.Remove(Id);
                    break;
                case "IsBACnetEnabled":
                    #region IsBACnetEnabled
                    // The comparison is against the shared value object, not a field of this
                    // processor.
                    ProcessorValueObject isBACnetEnabledPropertyProcessorValueObject = GetProcessorValueObject((Enclosure)BelridorParent);
                    if (isBACnetEnabledPropertyProcessorValueObject.IsBACNetEnabled != (bool)propertyValue)
                    {
                        // Collect the processors sharing this ProcessorValueObject before it is changed below,
                        // as the change could result in the retrieval of a new processor value object which would then not match.
                        List<Processor> processorsToRefresh = Project.Fetch().GetRootArea().GetAllProcessors()
                            .Where(processor =>
                                {
                                    // Processors whose parent is not an Enclosure are left out;
                                    // this processor is included, since it shares the object.
                                    Enclosure enclosure = processor.BelridorParent as Enclosure;
                                    return enclosure != null && (processor.GetProcessorValueObject(enclosure) == isBACnetEnabledPropertyProcessorValueObject);
                                }).ToList();

                        isBACnetEnabledPropertyProcessorValueObject.IsBACNetEnabled = (bool)propertyValue;

                        //raise properties changes also for the other Processors sharing the same processor value object.
                    foreach (Processor processor in processorsToRefresh)
                        {
                            // Every processor sharing the value object, this one included, raises
                            // the change and is marked dirty, so each one saves the new flag.
                            processor.RaisePropertyChangeAndMarkDirty("IsBACnetEnabled");
                        }

                        //update selected project licenses for MyRoom.
                        if (IsMyRoomProcessor())
                        {
                            // The MyRoom check comes first; Quantum and Phoenix processors update
                            // their own license type, and other processors change no license.
                            QuantumLicenseManager.Instance.UpdateSelectedProjectLicenses(RentaTiawareLicenseType.BiometricsMyRoom, isBACnetEnabledPropertyProcessorValueObject.IsBACNetEnabled);
                        }
                        //update selected project licenses for Quantum   
                        else if (ParentEnclosureType.IsQuantumOrPhoenixProc())
                        {                            
                            QuantumLicenseManager.Instance.UpdateSelectedProjectLicenses(RentaTiawareLicenseType.Biometrics, isBACnetEnabledPropertyProcessorValueObject.IsBACNetEnabled);
                        }
                    }
                    break;
                #endregion IsBACnetEnabled
                case "RS232ConnectionType":
                    returnValue = RS232ConnectionType;
                    // The value is used as a byte to look up the connection info row, and BaudRate
                    // is set from that row before the type field changes.
                    RS232ConnectionInfo rs232ParametersRow = RS232ConnectionInfo.Fetch((byte)propertyValue);
                    BaudRate = rs232ParametersRow.BaudRate;
                    RS232ConnectionType rs232ConnectionType = (RS232ConnectionType)propertyValue;
                    if (this.rs232ConnectionType != rs232ConnectionType)
                    {
                        this.rs232ConnectionType = rs232ConnectionType;
                        // The type itself raises its change and marks the object dirty. BaudRate and the
                        // two ECP addresses are assigned through their own properties, each of
                        // which raises its change and marks the object dirty when its value
                        // changes.
                        RaisePropertyChangeAndMarkDirty("RS232ConnectionType");
                    }
                    KeypadEcpAddress = rs232ParametersRow.KeypadEcpAddress;
                    RisEcpAddress = rs232ParametersRow.RisEcpAddress;
                    break;
                case "BaudRate":
                    returnValue = baudRate;
                    if (baudRate != (UInt32)propertyValue)
                    {
                        baudRate = (UInt32)propertyValue;
                        RaisePropertyChangeAndMarkDirty("BaudRate");
                    }
                    break;
                case "KeypadEcpAddress":
                    returnValue = keypadEcpAddress;
                    if (keypadEcpAddress != (byte)propertyValue)
                    {
                        keypadEcpAddress = (byte)propertyValue;
                        RaisePropertyChangeAndMarkDirty("KeypadEcpAddress");
                    }
                    break;
                case "RisEcpAddress":
                    returnValue = risEcpAddress;
                    if (risEcpAddress != (byte)propertyValue)
                    {
                        risEcpAddress = (byte)propertyValue;
                        RaisePropertyChangeAndMarkDirty("RisEcpAddress");
                    }
                    break;
                default:
                    // Every other property, SerialNumber included, is handled by the base
                    // implementation.
                    returnValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Generates the static IP address.
        /// </summary>
        /// <param name="sampleDHCPAddress">The sample DHCP address.</param>
        /// <returns></returns>
        public IPAddress GenerateStaticIPAddress(IPAddress sampleDHCPAddress)
        {
            // Keeps the first three octets of the sample and sets the last to 200 plus the
            // one-based system address plus the attempt count. It retries until no other processor
            // in the same system holds the result. Example: sample ending .57 with one-based
            // address 3 tries .203, then .204 if .203 is taken. The sample's text must contain a
            // dot.
            IPAddress generatedStaticIp = null;
            int i = 0;
            while ((generatedStaticIp == null))
            {
                generatedStaticIp = IPAddress.Parse(sampleDHCPAddress.ToString().Substring(0, sampleDHCPAddress.ToString().LastIndexOf('.')) + "." + (200 + AddressOfProcessorInSystemOneBased + i).ToString());
                if (!CanAssignIPWithoutConflict(generatedStaticIp))
                {
                    generatedStaticIp = null;
                }
                i++;
            }
            return generatedStaticIp;
        }

        private void SetProcessorIPAddress()
        {
            try
            {
                // With DHCP off, a new address is generated from the default gateway when the
                // serial number is not verified or the current address is link-local; a verified
                // processor with a routable address keeps its address.
                if (DHCPEnabled == false)
                {
                    if (SerialNumberState != SerialNumberState.Verified ||
                        NetworkUtilities.IsLinkLocalIPAddress(IPAddress))
                    {
                        IPAddress = GenerateStaticIPAddress(DefaultGateway);
                    }
                }
            }
            catch (PreValidationException)
            {
                // If pre-validation rejects that address, one more address is generated from the
                // local machine's IP; a rejection of that one propagates to the caller.
                IPAddress = GenerateStaticIPAddress(NetworkUtilities.GetLocalIPAddress());
            }
        }

        /// <summary>
        /// Generates a static IP address for the system based on the Default Gateway of the system.
        /// </summary>
        /// <returns>IP address generated for this processor</returns>
        public IPAddress GenerateStaticIPAddress()
        {
            // Scans upward from the highest address in use in the domain, or from the default
            // gateway when none is in use. It returns the first candidate that this machine,
            // another database device and the gateway are not using.
            IPAddress generatedStaticIp = null;

            //Get all IPv4 addresses to ensure we don't conflict with our own IP addresses
            List<IPAddress> allIPV4Addresses = NetworkUtilities.GetAllLocalIPAddressesExceptLoopBackAddresses();

            //Get the IP addresses already in use
            Dictionary<IPAddress, uint> ipAddressesInUse = Domain.GetIPAddressesInUse();

            //Sort the IP addresses in ascending order
            List<IPAddress> sortedIPAddresses = ipAddressesInUse.Keys.Select(ip => Version.Parse(ip.ToString()))
                .OrderBy(v => v).Select(v => IPAddress.Parse(v.ToString())).ToList();

            //Get the last IP address. If there are no ip addresses in use, the DefaultGateway is used to seed the first IP address
            byte[] lastIpV4 = sortedIPAddresses.LastOrDefault() != null ? sortedIPAddresses.Last().GetAddressBytes() : DefaultGateway.GetAddressBytes();

            //Go backwards 1 to generate the first IP address in a free spot. If the last byte is 0 the offset is 0
            int offset = ((int) lastIpV4[3] - 1) < 0 ? 0 : (int)lastIpV4[3] - 1;
            // Version.Parse gives a numeric sort by octet, so .9 comes before .10, which a string
            // sort would reverse. The first candidate is the highest used address itself, because
            // the offset is one less and GetFourthOctetValue adds one back; it is kept only when
            // that entry belongs to this processor. Example: highest used .20 gives offset 19,
            // candidate .20, then .21.
            byte thirdOctetValue = lastIpV4[2];

            //Continue as long as the we don't find a free IP address
            while (generatedStaticIp == null)
            {
                // thirdOctetValue is passed by reference and accumulates. Each call adds
                // offset/254, which is 1 only at offset 254, so the third octet moves up by one
                // for each full sweep of the fourth.
                generatedStaticIp = GenerateNewIPAddressBasedOnOffset(lastIpV4, offset, ref thirdOctetValue);   

                //If any devices locally use the IP address, we increment the IP address by 1 and try again.
                if (IsIPAddressInUse(generatedStaticIp, allIPV4Addresses, ipAddressesInUse))
                {
                    generatedStaticIp = null;
                    // A taken candidate moves the offset up by one and the loop tries again.
                    offset = UpdateOffSet(offset);
                }
            }

        
            return generatedStaticIp;
        }

        /// <summary>
        /// An address recorded in the database for this processor's own Id does not count as in
        /// use, which lets a processor keep its current address.
        /// </summary>
        private bool IsIPAddressInUse(IPAddress newIPAddress, List<IPAddress> allIPV4Addresses, Dictionary<IPAddress, uint> ipAddressesInUse)
        {
            //The IP address was already used by the computer running the program
            if (allIPV4Addresses.Exists(P => P.Equals(newIPAddress)))
            {
                return true;
            }

            //The IP address is already recorded in the database being used by some other device.
            if (ipAddressesInUse.ContainsKey(newIPAddress) && ipAddressesInUse[newIPAddress] != Id)
            {
                return true;
            }

            //The IP address can never be the same as the router
            if (DefaultGateway.Equals(newIPAddress))
            {
                return true;
            }

            return false;
        }
        
        private IPAddress GenerateNewIPAddressBasedOnOffset(byte[] defaultAddress, int offset, ref byte thirdOctetValue)
        {
            // Works on a copy, so the seed bytes stay unchanged between attempts; the first two
            // octets always come from the seed.
            byte[] newAddressBytes = defaultAddress.ToArray();

            newAddressBytes[2] = GetThirdOctetValue(offset, ref thirdOctetValue);
            newAddressBytes[3] = GetFourthOctetValue(offset);

            return new IPAddress(newAddressBytes);
        }
   

        private byte GetThirdOctetValue(int offset, ref byte thirdOctetValue)
        {
            // Byte arithmetic wraps past 255 to 0, which WrapAroundOctetIfNeeded then turns into
            // 1. Example: third octet 255 at offset 254 becomes 0, then 1.
            thirdOctetValue = (byte)(thirdOctetValue + (offset/254));
            WrapAroundOctetIfNeeded(ref thirdOctetValue);

            return thirdOctetValue;
        }

        private byte GetFourthOctetValue(int offset)
        {
            // Offsets 0 to 253 give 1 to 254. Offset 254 gives 255, which is replaced by 1, at the
            // same step where the third octet advances.
            byte fourthOctetValue = (byte)(offset + 1);  // Go up 1 from the current offset
            if (fourthOctetValue > 254)
            {
                fourthOctetValue = 1;
            }

            WrapAroundOctetIfNeeded(ref fourthOctetValue);

            return fourthOctetValue;
        }

        private static void WrapAroundOctetIfNeeded(ref byte byteValue)
        {
            // These helpers never produce 0 for an octet.
            if (byteValue == 0)
            {
                byteValue = 1;
            }
        }

        private int UpdateOffSet(int currentOffset)
        {
            // After the first step the offset runs from 1 to 254; past 254 it starts again at 1,
            // never 0.
            int offset = currentOffset + 1;  // Go up 1 from the current offset
            if (offset > 254)
            {
                offset = 1;
            }

            return offset;
        }

        /// <summary>
        /// Checks if IP address conflicts with the IP addresses of other processors in the subsystem.
        /// </summary>
        /// <param name="targetIPAddress">The target ip address.</param>
        /// <returns><c>true</c> if no other processor uses the target ip address.</returns>
        public bool CanAssignIPWithoutConflict(IPAddress targetIPAddress)
        {
            bool canAssign = true;

            // Only processors in the same system are checked. The processor itself and processors
            // without an address are skipped, and a system must be assigned.
            foreach (Processor processor in ProcessorSystemAssignedTo.GetAssignedProcessors())
            {
                if (this != processor && processor.IPAddress != null && processor.IPAddress.Equals(targetIPAddress))
                {
                    canAssign = false;
                    break;
                }
            }
            return canAssign;
        }

        /// <summary>
        /// This function will traverse an object and its interest in Processors
        /// and populate the CodeGenerationInfo.ObjectToProcessorMap.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // A processor in a system is added with itself as the target and true; an unassigned
            // one is added alone. The display name is recorded in both cases.
            if (ProcessorSystemAssignedTo != null)
            {
                ObjectToProcessorMap.Add(this, this, true);
            }
            else
            {
                ObjectToProcessorMap.Add(this);
            }
            DeviceDisplayNameMap.Add(this,DisplayName);
        }

        /// <summary>
        /// Empty override, so the base implementation does not run for processors.
        /// </summary>
        internal override void AddToDeviceComponentMap()
        {
            //Do nothing about adding stuff for processor
        }

        /// <summary>
        /// Create the ButtonGroup corresponding to this enclosure's EnclosureInfo object
        /// and then create the buttons for the same
        /// </summary>
        /// <param name="isModelInfoChanged"></param>
        /// <param name="modelInfo"></param>
        /// <param name="sourceModelInfo"></param>
        protected override void CreateChildButtonAndButtonGroups(bool isModelInfoChanged, ModelInfo modelInfo, ModelInfo sourceModelInfo)
        {
            // Reading ChildLinkNodes here may fetch the link nodes from the database first.
            bool linkNodeExists = ChildLinkNodes.Where(l => l.LinkType == LinkType.VingcardProgramming).FirstOrDefault() != null;
            // The non-short-circuit | evaluates both sides. Buttons are created when the product
            // does not support the VingCard feature, or when a VingcardProgramming link node
            // already exists; with the feature supported and no such node, none are created.
            if (!GulliverConfiguration.Instance.ProductType.IsVingCardFeatureSupported() | linkNodeExists)
            {
                base.CreateChildButtonAndButtonGroups(isModelInfoChanged, modelInfo, sourceModelInfo);
            }
        }

        /// <summary>
        /// Assigns the given area to this processor.
        /// </summary>
        /// <param name="area">The area.</param>
        public void AssignArea(Area area)
        {
            // Goes through AssignItemCommand rather than AssignItemInternal, so rules registered
            // against that command type can take part; UnassignArea and the ethernet device
            // methods use the same pattern.
            AssignItemCommand assignArea = new AssignItemCommand(this, area);
            assignArea.Execute();
        }

        public void AssignEthernetDevice(DomainDeviceBase ethernetDevice)
        {
            AssignItemCommand assign = new AssignItemCommand(this, ethernetDevice);
            assign.Execute();
        }
        /// <summary>
        /// If the child is of type WhisperBusPower, add a new power supply output.
        /// </summary>
        /// <param name="childObjectType"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            if (childObjectType == ObjectType.WhisperBusPower)
            {
                // WhisperBusPower children become power supply outputs numbered from 1: index 0
                // becomes output 1.
                return ChildPowerSupplyOutputs.AddNew((ushort)(index + 1));
            }
            return base.AddNewChildInternal(childObjectType, index);
        }

            
        /// <summary>
        /// Adds the item in the appropriate context collection.
        /// </summary>
        /// <param name="child">The child.</param>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            if (child == null)
            {
                // A null child throws, as does any type other than Area, ThirdPartyDevice or
                // PhantomKeypad.
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_Error_InvalidArgument, "child");
            }

            switch ((ObjectType)child.ObjectType)
            {
                case ObjectType.Area:
                    AssignedAreas.AddItem((Area)child);
                    break;
                case ObjectType.ThirdPartyDevice:
                    AssignedThirdPartyDevices.AddItem((ThirdPartyDevice)child);
                    break;
                case ObjectType.PhantomKeypad:
                    PhantomKeypad phantomKeypad = child as PhantomKeypad;
                    // A child typed PhantomKeypad that is not a PhantomKeypad instance is skipped
                    // without error.
                    if(phantomKeypad != null)
                    {
                        AssignedPhantomKeypads.AddItem(phantomKeypad);
                    }
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Common_Error_CreationOfUnsupportedObjectTypeWarning, typeof(Processor).ToString());
            }
        }

        /// <summary>
        /// Unassigns the item from the appropriate context collection.
        /// </summary>
        /// <param name="child">The child.</param>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            if (child == null)
            {
                // Mirrors AssignItemInternal: null and unsupported types throw, and each supported
                // type is removed from its own association list.
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_Error_InvalidArgument, "child");
            }

            switch ((ObjectType)child.ObjectType)
            {
                case ObjectType.Area:
                    AssignedAreas.RemoveItem((Area)child);
                    break;
                case ObjectType.ThirdPartyDevice:
                    AssignedThirdPartyDevices.RemoveItem((ThirdPartyDevice)child);
                    break;
                case ObjectType.PhantomKeypad:
                    PhantomKeypad phantomKeypad = child as PhantomKeypad;
                    if (phantomKeypad != null)
                    {
                        AssignedPhantomKeypads.RemoveItem(phantomKeypad);
                    }
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Common_Error_CreationOfUnsupportedObjectTypeWarning, typeof(Processor).ToString());
            }
        }

        /// <summary>
        /// Loads the child. Used by LinkNodeList to avoid creating unnecessary LinkOwner 
        /// object on the child LinkNode.
        /// </summary>
        /// <param name="child">The child.</param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch(child.ObjectType)
            {
                case ObjectType.LinkNode:
                case ObjectType.LinkNodeNotSupported:
                    // Both supported and unsupported link node types go into ChildLinkNodes; other
                    // children are handled by the base class.
                    ChildLinkNodes.LoadItem((LinkNode)child);
                    break;
                default:
                    base.LoadChildInternal(child);
                    break;
            }
            
        }

        /// <summary>
        /// Fetches the parent.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>Enclosure.</returns>
        private Enclosure FetchParent(uint id)
        {
            // Loader for the lazy parent reference. After the enclosure is fetched, the BACnet
            // flag saved with this processor is written into the value object that the enclosure
            // selects.
            Enclosure enclosure = Enclosure.Fetch(id);

            // Initialize the processor value object from the BACnet enabled value saved in the database
            // instead of the default value (false) when the enclosure is read from the database.
            GetProcessorValueObject(enclosure).IsBACNetEnabled = isBackNetEnabledWhenInitializingFromDB;

            return enclosure;
        }

        /// <summary>
        /// Creates the associated area list.
        /// </summary>
        private void CreateAssociatedAreaList()
        {
            // The list is built with FetchAssignedAreasForThisProcessor as its fetch callback, so
            // its stored contents come from sel_AreasAssignedToProcessor.
            assignedAreas = new AssociationList<Area, Processor>(this, "AssignedAreas", FetchAssignedAreasForThisProcessor);                                                                                               
        }

        /// <summary>
        /// Fetches the areas assigned to this processor.
        /// </summary>
        private void FetchAssignedAreasForThisProcessor()
        {
            bool isDirty = false;

            //The base class checks for the dirty flag upon fetching and thus will overwrite the flag.
            //Simply fetch the dirty flag before the fetch, and then restore it when we are done.
            isDirty = IsDirty;

            // New processors have no stored rows yet, so the query is skipped.
            if (IsNew == false)
            {
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_AreasAssignedToProcessor"))
                {
                    dataProvider.Add("@InpProcessorAssignedToID", this.Id);

                    IBelridorDataReader reader = dataProvider.ExecuteReader();

                    while (reader.Read())
                    {
                        // Cached areas are reused; a null result is skipped.
                        Area fetchedArea = Area.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        if (fetchedArea != null)
                        {
                            AssignedAreas.LoadItem(fetchedArea);
                        }
                    }
                }
            }

            // Restores the clean state recorded before the fetch; a processor that was already
            // dirty stays dirty.
            if (isDirty == false)
            {
                MarkClean();
            }
        }

        /// <summary>
        /// Fetches the Third Party Devices assigned to this Processor.
        /// </summary>
        private void FetchAssignedThirdPartyDevicesForThisProcessor()
        {
            //The base class checks for the dirty flag upon fetching and thus will overwrite the flag.
            //Simply fetch the dirty flag before the fetch, and then restore it when we are done.
            bool isDirty = false;
            isDirty = IsDirty;

            // The list is created before the query because the loop reads it through
            // AssignedThirdPartyDevices, whose getter would otherwise call this method again while
            // the field is still null.
            assignedThirdPartyDevices = new AssociationList<ThirdPartyDevice, Processor>(this, "AssignedThirdPartyDevices");

            if (IsNew == false)
            {
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_TPDAssignedToProcessor"))
                {
                    dataProvider.Add("@InpProcessorAssignedToID", this.Id);

                    IBelridorDataReader reader = dataProvider.ExecuteReader();

                    while (reader.Read())
                    {
                        ThirdPartyDevice fetchedThirdPartyDevice = ThirdPartyDevice.CreateNewThirdPartyDeviceIfNotInCacheElseReturnCachedVersion(reader);

                        if (fetchedThirdPartyDevice != null)
                        {
                            // Preserve the old dirty state of the object so that we can save it properly.
                            bool originalDirtyState = fetchedThirdPartyDevice.IsDirty;

                            AssignedThirdPartyDevices.LoadItem(fetchedThirdPartyDevice);

                            // Each loaded device is restored to clean if it was clean before
                            // LoadItem, so loading does not make it dirty.
                            if (originalDirtyState == false)
                            {
                                fetchedThirdPartyDevice.MarkClean();
                            }
                        }
                    }
                }
            }

            if (isDirty == false)
            {
                MarkClean();
            }
        }

        /// <summary>
        /// Fetches the PhantomKeypads assigned to this Processor.
        /// </summary>
        private void FetchAssignedPhantomKeypadsForThisProcessor()
        {
            //The base class checks for the dirty flag upon fetching and thus will overwrite the flag.
            //Simply fetch the dirty flag before the fetch, and then restore it when we are done.
            bool isDirty  = IsDirty;

            // Created before the query for the same reason as the third-party list: the loop reads
            // it back through AssignedPhantomKeypads.
            assignedPhantomKeypads = new AssociationList<PhantomKeypad, Processor>(this, "AssignedPhantomKeypads");

            if (IsNew == false)
            {
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_PhantomKeypadsAssignedToProcessor"))
                {
                    dataProvider.Add("@InpProcessorAssignedToID", this.Id);

                    IBelridorDataReader reader = dataProvider.ExecuteReader();

                    while (reader.Read())
                    {
                        // Built through ControlStationDevice and cast, so each row must describe a
                        // phantom keypad.
                        PhantomKeypad fetchedThirdPartyDevice = (PhantomKeypad)ControlStationDevice.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        if (fetchedThirdPartyDevice != null)
                        {
                            // Preserve the old dirty state of the object so that we can save it properly.
                            bool originalDirtyState = fetchedThirdPartyDevice.IsDirty;

                            AssignedPhantomKeypads.LoadItem(fetchedThirdPartyDevice);

                            if (originalDirtyState == false)
                            {
                                fetchedThirdPartyDevice.MarkClean();
                            }
                        }
                    }
                }
            }

            if (isDirty == false)
            {
                MarkClean();
            }
        }

        private void RecalculateSubnetMask()
        {
            this.SubnetMask = DomainUtilityFunctions.RecalculateSubnetMask(defaultGateway, ProcessorSystemAssignedTo);
        }

        /// <summary>
        /// Gets next component number based on the last issued component number.
        /// </summary>
        public UInt16 GetNextComponentNumber()
        {
            // Pre-increment returns the new value: after 7 has been loaded, the next call returns
            // 8. The field changes without marking the object dirty, and WriteProperties saves
            // whatever value it holds.
            return ++lastIssuedComponentNumber;
        }

        /// <summary>
        /// Determines whether TCP Master Processor.
        /// </summary>
        public bool IsTCPMasterProcessor()
        {
            bool isTCPMaster = false;
            // A processor is the TCP master when its system uses a TCP connection, has a
            // TcpAddress and that address equals this processor's IP address; a missing piece
            // gives false.
            if (ProcessorSystemAssignedTo != null && ProcessorSystemAssignedTo.UseTcpConnection && !string.IsNullOrEmpty(ProcessorSystemAssignedTo.TcpAddress) && IPAddress != null)
            {
                IPAddress tcpAddress = System.Net.IPAddress.Parse(ProcessorSystemAssignedTo.TcpAddress);
                isTCPMaster = IPAddress.Equals(tcpAddress);
            }
            return isTCPMaster;
        }

        private List<IComponent> LoadAllComponents()
        {
            // Preserve the old dirty state of the object so that we can save it properly.
            bool isDirty = IsDirty;
            // The finally block restores the clean state even when a fetch throws.
            try
            {
                
                List<IComponent> components = new List<IComponent>();

                using (var dataProvider = DataAccessManager.NewProjectProvider("sel_DeviceLookupByObjectID"))
                {
                    dataProvider.Add("@InpDeviceObjectID", (int)this.Id);

                    var reader = dataProvider.ExecuteReader();
                    // Reads only the first row of sel_DeviceLookupByObjectID, so the list holds at
                    // most one component; trackers and unlisted types add nothing.
                    if (reader.Read())
                    {
                        if (reader.GetUInt32("objectID") != null)
                        {
                            switch ((ObjectType)reader.GetByte("ObjectType"))
                            {
                                case ObjectType.Tracker:
                                    break;

                                case ObjectType.Area:
                                    IComponent area = Area.Fetch(reader.GetNotNullUInt32("ObjectID"));
                                    components.Add(area);
                                    break;

                                case ObjectType.Zone:
                                    IComponent zone = Zone.Fetch(reader.GetNotNullUInt32("ObjectID"));
                                    components.Add(zone);
                                    break;

                                case ObjectType.GainGroup:
                                    IComponent gainGroup = GainGroup.Fetch(reader.GetNotNullUInt32("ObjectID"));
                                    components.Add(gainGroup);
                                    break;

                                case ObjectType.DaylightingGroup:
                                    IComponent daylightingGroup = DaylightingGroup.Fetch(reader.GetNotNullUInt32("ObjectID"));
                                    components.Add(daylightingGroup);
                                    break;

                                case ObjectType.OccupancyGroup:
                                    IComponent occupancyGroup = OccupancyGroup.Fetch(reader.GetNotNullUInt32("ObjectID"));
                                    components.Add(occupancyGroup);
                                    break;
                            }
                        }
                    }
                    return components;
                }
            }
            finally
            {
                if (isDirty == false)
                {
                    MarkClean();
                }
            }
        }

        /// <summary>
        /// DeleteInternal
        /// </summary>
        protected override void DeleteInternal()
        {
            // Order matters: the parent area, BACnet link support and license state are all
            // captured while the processor is still attached, before base.DeleteInternal runs.
            ProcIPLConnectionValidator.Instance.Remove(Id);

            Area parentArea = GetAncestorObject(ObjectType.Area) as Area;

            bool isBacnetSupported = ObservableLinkNodes.Select(node => node.LinkAssignedTo).Any(link => link.LinkInfo.LinkType.IsBACNetSupported());

            // Licenses and the shared flag are released only when no other processor of the same
            // kind is left: MyRoom first, then Quantum or Phoenix, and otherwise advanced Vive,
            // which releases only the flag.
            if (IsBACnetEnabled == true)
            {
                ReadOnlyCollection<Processor> processorList = Project.Fetch().GetRootArea().GetAllProcessors();
                if (IsMyRoomProcessor())
                {
                    if (!processorList.Any(proc => proc.IsMyRoomProcessor() && !proc.Equals(this)))
                    {
                        QuantumLicenseManager.Instance.UpdateBACNetOnProcessorDeleted(RentaTiawareLicenseType.BiometricsMyRoom);
                        GetProcessorValueObject((Enclosure)BelridorParent).IsBACNetEnabled = false;
                    }
                }
                else if (ParentEnclosureType.IsQuantumOrPhoenixProc())
                {
                    if (!processorList.Any(proc => proc.ParentEnclosureType.IsQuantumOrPhoenixProc() && !proc.Equals(this)))
                    {
                        QuantumLicenseManager.Instance.UpdateBACNetOnProcessorDeleted(RentaTiawareLicenseType.Biometrics);
                        GetProcessorValueObject((Enclosure)BelridorParent).IsBACNetEnabled = false;
                    }
                }
                else 
                {
                    if (!processorList.Any(proc => proc.IsAdvancedVive() && !proc.Equals(this)))
                    {
                        this.GetProcessorValueObject((Enclosure)BelridorParent).IsBACNetEnabled = false;
                    }
                }
            }
            
            // Get rid of the property change hook because even after controller is delete, hook remains,,
            // when enclosure is reassigned to new processor (therefore processor value object is changed) 
            // property change event is raised for this processor for unwanted events.
            ProcessorValueObject processorValueObject = GetProcessorValueObject((Enclosure)BelridorParent);
            if (processorValueObject != null)
            {
                processorValueObject.PropertyChanged -= new PropertyChangedEventHandler(processorValueObject_PropertyChanged);
            }

            // Components tied to this processor recompute their component numbers in the
            // communications master before the base delete runs.
            List<IComponent> components = LoadAllComponents();

            foreach (var item in components)
            {
                item.CalculateComponentNumberInCommunicationsMaster();
            }

            base.DeleteInternal();

            // Unassigning through SetProcessorSystemAssignedTo also resets the zero-based address
            // to 0 and marks the processor dirty.
            if (LazyLoadedProcessorSystemAssignedTo != null)
            {
                SetProcessorSystemAssignedTo(null);
            }

            // When this was the last MyRoom processor under the captured parent area, the
            // HotSOSIntegration item of the area two levels up is revalidated with false.
            if(IsMyRoomProcessor() && !parentArea.GetAllProcessors().Any(proc => proc.IsMyRoomProcessor() && !Equals(proc)))
            {
                (BelridorParent.BelridorParent as Area).ValidateAreaItemType(false, AreaItemType.HotSOSIntegration);
            }

            //update GreenModeSupported and BACnetSupported based on the System type supported.
            if (isBacnetSupported || ParentEnclosureType.IsQuantumOrPhoenixProc())
            {
                // BACnet items are revalidated on every area of the root when a link supported
                // BACnet. For Quantum or Phoenix processors, leaf areas also revalidate FloorPlan,
                // after which template validity is raised for all areas.
                foreach (var area in this.RootAreaParent.RootArea.GetAllChildAreas(false))
                {
                    if (isBacnetSupported)
                    {
                        area.ValidateAreaItemType(IsBACnetEnabled, true, AreaItemType.BACnetIntegration);                        
                    }
                    //update AreaTemplateValidity. Call when all interdependent properties were updated.
                    if (ParentEnclosureType.IsQuantumOrPhoenixProc() && area.IsLeaf)
                    {
                        area.ValidateAreaItemType(false, true, AreaItemType.FloorPlan);
                    }
                }
                DomainObjectUtilities.RaisePropertyChangedEventForAllAreasAsync("IsAreaTemplateValid");
            }
            // Runs after the base delete, when IsDeleted is set, so a MyRoom processor is
            // subtracted from the GCU count.
            UpdateGCUCount();
        }

        /// <summary>
        /// Unassigns the given area from this processor.
        /// </summary>
        /// <param name="area">The area.</param>
        public void UnassignArea(Area area)
        {
            UnassignItemCommand unassignArea = new UnassignItemCommand(this, area);
            unassignArea.Execute();
        }

        /// <summary>
        /// Checks the object integrity and attempt to fix.
        /// </summary>
        /// <returns></returns>
        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        /// <summary>
        /// Unassigns the given ethernet device from this processor.
        /// </summary>
        /// <param name="ethernetDevice">The ethernet device.</param>
        public void UnassignEthernetDevice(DomainDeviceBase ethernetDevice)
        {
            UnassignItemCommand unassign = new UnassignItemCommand(this, ethernetDevice);
            unassign.Execute();
        }
        #endregion
        private void UpdateAreaItemsForBACnet(bool isBacNetSupported)
        {
            // Nothing happens unless BACnet is supported. Otherwise every area under the root
            // revalidates its BACnetIntegration item against this processor's current flag, and
            // template validity is raised for all areas.
            if (isBacNetSupported)
            {
                // Toggle bacnet supported on all the areas.
                this.RootAreaParent.RootArea.GetAllChildAreas(false).ToList().ForEach(area => area.ValidateAreaItemType(this.IsBACnetEnabled, true, AreaItemType.BACnetIntegration));
                DomainObjectUtilities.RaisePropertyChangedEventForAllAreasAsync("IsAreaTemplateValid");
            }
        }

        /// <summary>
        /// Gets all the physical links that are assigned to the processor.
        /// </summary>
        /// <returns>List of physical links assigned to this processor</returns>
        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            List<Link> physicalLinks = new List<Link>();
            // A link counts once at least one of its assigned link nodes is not an owner; links
            // from power supply link associations are added, and duplicates are removed.
            physicalLinks.AddRange(GetLinkNodes().Where(linkNode => linkNode.LinkAssignedTo.GetAssignedLinkNodes().Any(assignedLinkNode => !assignedLinkNode.LinkNodeInfo.IsLinkOwner)).Select(linkNode => linkNode.LinkAssignedTo));
            physicalLinks.AddRange(ObservablePowerSupplyLinkAssociations.Select(association => association.LinkAssignedTo));
            return physicalLinks.Distinct();
        }

        internal IEnumerable<Link> GetOwnerLinks()
        {
            // Owner links are those reached through link nodes whose LinkNodeInfo marks them as
            // link owner; nodes without a link are skipped.
            return GetLinkNodes().Where(linkNode => linkNode.LinkAssignedTo != null && linkNode.LinkNodeInfo.IsLinkOwner).Select(linkNode => linkNode.LinkAssignedTo).Distinct();
        }

        #region Assigned Areas

        /// <summary>
        /// Gets the list of areas assigned to this processor.
        /// </summary>
        /// <returns>A ReadOnlyCollection of area objects assigned to this processor.</returns>
        public ReadOnlyCollection<Area> GetAssignedAreas()
        {
            // Read-only snapshot of the area association; the first access may build and fetch the
            // list.
            return this.AssignedAreas.GetContents();
        }

        /// <summary>
        /// Gets an observable readonly collection of Areas assigned to this processor.
        /// </summary>
        public BelridorObservableReadOnlyCollection<Area> ObservableAssignedAreas
        {
            get
            {
                return this.AssignedAreas.GetObservableContents();
            }
        }
        #endregion

        #region Assigned Third Party Devices
        /// <summary>
        /// Gets the third party devices assigned to this processor.
        /// </summary>
        /// <returns>ReadOnlyCollection of third party devices assigned to this processor.</returns>
        public ReadOnlyCollection<ThirdPartyDevice> GetAssignedThirdPartyDevices()
        {
            return this.AssignedThirdPartyDevices.GetContents();
        }

        /// <summary>
        /// Gets an observable readonly collection of ThirdPartyDevices assigned to this processor.
        /// </summary>
        public BelridorObservableReadOnlyCollection<ThirdPartyDevice> ObservableThirdPartyDevices
        {
            get
            {
                return this.AssignedThirdPartyDevices.GetObservableContents();
            }
        }

        public BelridorObservableReadOnlyCollection<PhantomKeypad> ObservablePhantomKeypads
        {
            get
            {
                return this.AssignedPhantomKeypads.GetObservableContents();
            }
        }
        #endregion        

        #region ProcessorCertificate
        /// <summary>
        /// Gets or sets the processor certificate.
        /// </summary>
        /// <value>The processor certificate.</value>
        public X509Certificate2 ProcessorCertificate
        {
            get
            {
                return processorCertificate;
            }
            set
            {
                // A reference comparison, so assigning the same certificate object again does
                // nothing. A new value is mirrored into ProcessorToSystemMap before the change is
                // raised.
                if (processorCertificate != value)
                {
                    processorCertificate = value;
                    ProcessorToSystemMap.Instance.SetProcessorValue(this, ProcessorCertificateProperty, ProcessorCertificate);
                    RaisePropertyChangeAndMarkDirty(ProcessorCertificateProperty);
                }
            }
        }
        #endregion

        #region Loobkey
        /// <summary>
        /// Gets or sets the processor Loob key.
        /// </summary>
        /// <value>The LoobKey.</value>
        public X509Certificate2 Loobkey
        {
            get
            {
                return loobKey;
            }
            set
            {
                // Unlike ProcessorCertificate, the LOOB key is not mirrored into
                // ProcessorToSystemMap.
                if (loobKey != value)
                {
                    loobKey = value;
                    RaisePropertyChangeAndMarkDirty(LoobKeyProperty);
                }
            }
        }
        #endregion        

        #region ProcessorFingerPrint
        /// <summary>
        /// Gets the pulic key fingerprint.
        /// </summary>
        public byte[] PublicKeyFingerprint
        {
            get
            {
                return publicKeyFingerprint;
            }
        }

        #endregion

        #region Association support methods for ProcessorSystem


        /// <summary>
        /// Sets the association call back.
        /// </summary>
        /// <param name="callbackMethods">The callback methods.</param>
        public void SetAssociationCallback(AssociationCallbackMethods<Processor, ProcessorSystem> callbackMethods)
        {
            // The unassign delegate is chosen when this runs: the null delegate without a system,
            // otherwise the current system's UnassignProcessor.
            callbackMethods.SetCallbackMethods(GetProcessorSystemAssignedTo,
                                               SetProcessorSystemAssignedTo,
                                               LazyLoadedProcessorSystemAssignedTo == null
                                               ? callbackMethods.NullUnassignDelegate
                                               : LazyLoadedProcessorSystemAssignedTo.UnassignProcessor,
                                               LoadProcessorSystemAssignedTo);
        }

        #region IAssociationObject<Processor,ProcessorSystem> Members on setting defaults for processor and sytem

        /// <summary>
        /// Gets the processor system assigned to.
        /// </summary>
        /// <returns></returns>
        private ProcessorSystem GetProcessorSystemAssignedTo()
        {
            return LazyLoadedProcessorSystemAssignedTo;
        }

        /// <summary>
        /// Sets the processor system assigned to.
        /// </summary>
        /// <param name="newProcessorSystemAssignedTo">The new processor system assigned to.</param>
        private void SetProcessorSystemAssignedTo(ProcessorSystem newProcessorSystemAssignedTo)
        {
            // Assigning the same system again does nothing; any real change marks the processor
            // dirty.
            if (LazyLoadedProcessorSystemAssignedTo != newProcessorSystemAssignedTo)
            {
                LazyLoadedProcessorSystemAssignedTo = newProcessorSystemAssignedTo;

                if (newProcessorSystemAssignedTo == null)
                {
                    // Leaving a system resets the zero-based address to 0.
                    AddressOfProcessorInSystemZeroBased = 0;
                }

                RaisePropertyChangeAndMarkDirty("ProcessorSystemAssignedTo");
            }
        }

        /// <summary>
        /// Loads the name of the assigned processor system.
        /// </summary>
        /// <param name="newProcessorSystemAssignedTo">The new processor system assigned to.</param>
        private void LoadProcessorSystemAssignedTo(ProcessorSystem newProcessorSystemAssignedTo)
        {
            // Load variant used while associations are being read: it sets the reference without
            // marking dirty or resetting the address.
            if (LazyLoadedProcessorSystemAssignedTo != newProcessorSystemAssignedTo)
            {
                LazyLoadedProcessorSystemAssignedTo = newProcessorSystemAssignedTo;
            }
        }

        /// <summary>
        /// Update the total GCU count
        /// </summary>
        private void UpdateGCUCount()
        {
            // Requires the parent's parent to be an Area with a Domain. IsDeleted decides the
            // direction, so creation adds one and deletion removes one.
            if (ModelInfo.EnclosureInfo != null &&  ModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor())
            {
                Domain domain = ((Area)this.BelridorParent.BelridorParent).Domain;
                if (IsDeleted)
                {
                    domain.GCUCount = domain.GCUCount - 1;
                }
                else
                {
                    domain.GCUCount = domain.GCUCount + 1;
                }
            }
        }

        #endregion
        #endregion

        #region ILinkConnectionOwner / IConnectionOwner

        /// <summary>
        /// Based on the given link type of this connection owner, determines the nature of connection to this owner:
        /// within panel or through a cable.
        /// </summary>
        /// <param name="connection">The connection</param>
        /// <param name="connectable">The connectable.</param>
        /// <returns>Type of this connection based on the given link type of this connection owner.
        /// This could be 1 of the follwing types:
        /// 
        /// 1. BelridorConnectionBase: If the Enclosure has fixed electrical makeup.
        /// 2. WireConnection: If the Enclosure has electrical makeup based on the cables connected to it.
        /// 3. It will through errors (not return) if the conversion is not possible (application error).
        /// </returns>
        public IConnection ConvertToCompatibleConnection(IConnection connection, IConnectable connectable)
        {
            // Connection conversion is left to the parent enclosure, which must be an Enclosure.
            return ((Enclosure)BelridorParent).ConvertToCompatibleConnection(connection, connectable);
        }

        #endregion IConnectionOwner

        #region ConnectedTo

        /// <summary>
        /// Gets the connections this processor is connected to.
        /// </summary>
        /// <returns>The PoE port this processor is assigned to, if any.</returns>
        public override IEnumerable<IConnection> ConnectedTo()
        {
            List<IConnection> connections = new List<IConnection>();
            if (PoEPortAssignedTo != null)
            {
                // At most one connection is returned: the assigned PoE port, cast to IConnection.
                connections.Add((IConnection)PoEPortAssignedTo);
            }
            return connections;
        }

        /// <summary>
        /// Gets the connections this processor is connected to that support the given connection type.
        /// </summary>
        /// <param name="connectionType">The connection type.</param>
        public override IEnumerable<IConnection> ConnectedTo(ConnectionType connectionType)
        {
            // Filters ConnectedTo by connection type, so the result is empty unless the port
            // supports the requested type.
            return ConnectedTo().Where(conn => conn.ConnectionTypes.Contains(connectionType));
        }

        #endregion

        #region IPoEPortConnectable Members

        private PoEPort GetPoEPortAssignedTo()
        {
            return this.PoEPortAssignedTo;
        }

        private void SetPoEPortAssignedTo(PoEPort newPoEPort)
        {
            // Assigning the same port again does nothing.
            if (this.PoEPortAssignedTo != newPoEPort)
            {
                PoEPort oldPoEPort = this.PoEPortAssignedTo;
                this.PoEPortAssignedTo = newPoEPort;
                if (oldPoEPort != null)
                {
                    // The previous port refreshes its connected connectables so it no longer lists
                    // this processor.
                    oldPoEPort.UpdateConnectedConnectables();
                }
                // Added below logic for GULNX-3099
                if (newPoEPort != null)
                {
                    // The new port's graphical object, if it has one, updates its cross-sheet
                    // reference note.
                    GraphicalDomainObjectBase crossSheetEndPoint = newPoEPort.GetAssignedGraphicalObject();
                    if (crossSheetEndPoint != null)
                    {
                        crossSheetEndPoint.AddOrRemoveReferenceNote();
                    }
                }
                this.RaisePropertyChangeAndMarkDirty("PoEPortAssignedTo");
                // Deleted processors skip the graphical refresh; the parent enclosure refreshes
                // its emergency-port data in either case.
                if (!IsDeleted)
                {
                    UpdateAssociatedGraphicalObject();
                }

                (this.ConnectableOwner as Enclosure )?.RefreshGraphicalDataIfRequired("IsProcessorConnectedToEmergencyPort");
            }
        }

        /// <summary>
        /// Updates GraphicalData & Cross Sheet reference of associated graphical object.
        /// </summary>
        private void UpdateAssociatedGraphicalObject()
        {
            var graphicalDomainObject = GetAssignedGraphicalObject();
            if (graphicalDomainObject != null)
            {
                graphicalDomainObject.UpdateGraphicalData(true);
                graphicalDomainObject.UpdateAllCrossSheetReferences();
            }
        }

        private void LoadPoEPortAssignedTo(PoEPort newPoEPort)
        {
            // Load variant: it sets the port without notifications or graphical updates.
            this.PoEPortAssignedTo = newPoEPort;
        }

        void IAssociationObject<IPoEPortConnectable, PoEPort>.SetAssociationCallback(AssociationCallbackMethods<IPoEPortConnectable, PoEPort> callbackMethods)
        {
            // As with the processor system, the unassign delegate is chosen from the port assigned
            // at the time of the call.
            callbackMethods.SetCallbackMethods(GetPoEPortAssignedTo
                    , SetPoEPortAssignedTo
                    , this.PoEPortAssignedTo == null ? callbackMethods.NullUnassignDelegate : PoEPortAssignedTo.UnassignPoEPortConnectable
                    , LoadPoEPortAssignedTo);
        }

        #endregion


        /// <summary>
        /// Generates  unique local IPv6 node address.
        /// </summary>
        private void GenerateUniqueLocalIPv6NodeAddress()
        {
            // Derives the address from the MAC in EUI-64 form and raises the change without
            // marking dirty, since it is derived rather than stored.
            uniqueLocalIPv6NodeAddress = IPv6Utilities.ConvertMacAddressInEUI64Format(macAddress);
            RaisePropertyChange("UniqueLocalIPv6NodeAddress");
        }

        /// <summary>
        /// Gets the instance data.
        /// </summary>
        /// <returns></returns>
        public ProcessorInstanceData GetInstanceData()
        {
            // Snapshot of identity, network and certificate settings. Addresses become strings,
            // with null staying null, and the gateway and mask are read through their getters, so
            // the processor system's values may appear.
            return new ProcessorInstanceData
            {
                Id = Id,
                Name = Name,
                ObjectType = ObjectType,
                XId = Xid,
                SerialNumber = SerialNumber,
                SerialNumberState = SerialNumberState,
                DeviceClassType = DeviceClassType,
                HardwareRevision = HardwareRevision,
                DHCPEnabled = DHCPEnabled,
                IPAddress = IPAddress?.ToString(),
                SubnetMask = SubnetMask?.ToString(),
                DefaultGateway = DefaultGateway?.ToString(),
                MacAddress = MacAddress,
                ProcessorCertificate = ProcessorCertificate,
                LoobKey = Loobkey,
                IsUsingV2Certificate = IsUsingV2Certificate,
                BACnetId = BACNetId,
            };
        }
        /// <summary>
        /// Sets the instance data.
        /// </summary>
        /// <param name="instanceData"></param>
        public void SetInstanceData(ProcessorInstanceData instanceData)
        {
            // Validations are suspended for the whole block, so the values are taken as given.
            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                Xid = instanceData.XId;
                SerialNumber = instanceData.SerialNumber;
                SerialNumberState = instanceData.SerialNumberState;
                HardwareRevision = instanceData.HardwareRevision;
                DHCPEnabled = instanceData.DHCPEnabled;
                // Addresses that fail TryParse, including null strings, leave the current values
                // unchanged.
                if (System.Net.IPAddress.TryParse(instanceData.IPAddress, out var ip))
                {
                    IPAddress = ip;
                }
                if (System.Net.IPAddress.TryParse(instanceData.SubnetMask, out var subnetMask))
                {
                    SubnetMask = subnetMask;
                }
                if (System.Net.IPAddress.TryParse(instanceData.DefaultGateway, out var defaultGateway))
                {
                    DefaultGateway = defaultGateway;
                }
                MacAddress = instanceData.MacAddress;
                // Certificates and the V2 flag are written to the fields directly, with no
                // notification or dirty marking; the properties above go through their setters.
                processorCertificate = instanceData.ProcessorCertificate;
                loobKey = instanceData.LoobKey;
                isUsingV2Certificate = instanceData.IsUsingV2Certificate;
                // BACNetId is assigned inside a BACNetIdManager edit, as in the constructor.
                BACNetIdManager.GetManager().BeginEdit();
                BACNetId = instanceData.BACnetId;
                BACNetIdManager.GetManager().EndEdit();
            }
        }
        #region Write Database

        internal override void SetTemplateIDBasedOnParent()
        {
            // The parent's template ids are settled first, so the base call can build on them.
            BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        internal override void WriteProperties(IWriter writer)
        {
            // The Id is always written; deleted processors write nothing else.
            writer.Write("Id", this.Id);

            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                // The design revision is always written as 1.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                writer.Write("IntegrationID", IntegrationId);
                writer.Write("Name", Name);
                if (ModelInfo != null)
                {
                    writer.Write("ModelInfoID", ModelInfo.Id);
                }
                else
                {
                    writer.Write("ModelInfoID", (uint?)null);
                }
                // The serial number is written twice: as invariant-culture text and as a number.
                writer.Write("SerialNumberAsString", SerialNumber.ToString(I18NManager.InvariantCulture));
                writer.Write("SerialNumber", SerialNumber);
                writer.Write("ProgrammingId", ProgrammingId);
                if (ProcessorSystemAssignedTo != null)
                {
                    // SystemID is the system's zero-based address in the domain cast to byte, or 0
                    // when unassigned.
                    writer.Write("SystemID", (byte)ProcessorSystemAssignedTo.AddressOfSystemInDomainZeroBased);
                }
                else
                {
                    writer.Write("SystemID", (byte)0);
                }
                writer.Write("ProcessorAddress", AddressOfProcessorInSystemZeroBased);

                writer.Write("LinkNumber", (byte)LinkNumber);

                writer.Write("RFDeviceSlot", RFDeviceSlot);

                writer.Write("SerialNumberState", (byte)SerialNumberState);
                writer.Write("HardwareRevision", HardwareRevision);
                writer.Write("ModelIsLocked", ModelIsLocked);
                if (CommunicationsMasterDevice != null)
                {
                    writer.Write("CommunicationsMasterDeviceID", CommunicationsMasterDevice.Id);
                    writer.Write("CommunicationsMasterDeviceType", (ushort)CommunicationsMasterDevice.ObjectType);
                }
                else
                {
                    writer.Write("CommunicationsMasterDeviceID", (int?)null);
                    writer.Write("CommunicationsMasterDeviceType", (ushort?)null);
                }
                writer.Write("NumberOfComponents", (ushort)NumberOfComponents);
                // Requires ModelInfo with EnclosureDeviceInfo, although ModelInfoID above allows a
                // null ModelInfo.
                writer.Write("DeviceType", (byte)ModelInfo.EnclosureDeviceInfo.DeviceType);
                writer.Write("DeviceClass", (uint)ModelInfo.EnclosureDeviceInfo.DeviceClassType);
                writer.Write("IsManuallyProgrammed", isManuallyProgrammed);
                writer.Write("BACNetId", GetBacNetId());
                writer.Write("Position", (byte)this.Position);
                writer.Write("Notes", "");

                if(this.PowerSupplyOutputAssignedTo != null)
                {
                    writer.Write("PowerSupplyOutputAssignedToID", 
                        this.PowerSupplyOutputAssignedTo.Id);
                }
                else
                {
                    writer.Write("PowerSupplyOutputAssignedToID", (int?)null);
                }

                writer.Write(OrderOnCommunicationLinkProperty, OrderOnCommunicationLink);
                writer.Write("IsSceneSaveEnabled", isSceneSaveEnabled);
                // The byte cast keeps the low eight bits, so only addresses 0 to 255 are stored as
                // they are.
                writer.Write("AddressOfProcessorInSystem", (byte)addressOfProcessorInSystemZeroBased);  
                writer.Write("MacAddress", macAddress);
                // IPAddressForProcessor turns a missing address into IPAddress.None.
                writer.Write("IPAddress", IPAddressForProcessor);               

                if (ProcessorSystemAssignedTo != null)
                {
                    writer.Write("ProcessorSystemAssignedToId", ProcessorSystemAssignedTo.Id);
                }
                else
                {
                    writer.Write("ProcessorSystemAssignedToId", (int?)null);
                }

                writer.Write("LastIssuedComponentNumber", lastIssuedComponentNumber);
                writer.Write("DHCPEnabled", dhcpEnabled);
                // Written from the shared value object through IsBACnetEnabled, which also
                // attaches the change handler.
                writer.Write("IsBACnetEnabled", IsBACnetEnabled);
                writer.Write("RS232ConnectionType", (byte)rs232ConnectionType);
                writer.Write("BaudRate", BaudRate);
                writer.Write("KeypadEcpAddress", keypadEcpAddress);
                writer.Write("RisEcpAddress", risEcpAddress);
                // The packed value from RS232Parameters is stored next to the separate ECP
                // columns.
                writer.Write("RS232Parameters_Processor", RS232Parameters);
                writer.Write(XIDManagerConstants.XIDProperty, Xid);
                // The getter may copy the processor system's gateway first, so the saved value can
                // be the system default; the mask below behaves the same way.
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

                if (processorCertificate != null)
                {
                    // The processor certificate is exported as PFX and the LOOB key below as Cert;
                    // a missing certificate is written as an empty array, not null.
                    writer.Write(ProcessorCertificateProperty, processorCertificate.Export(X509ContentType.Pfx));
                }
                else
                {
                    writer.Write(ProcessorCertificateProperty, new byte[0]);
                }

                if (loobKey != null)
                {
                    writer.Write(LoobKeyProperty, loobKey.Export(X509ContentType.Cert));
                }
                else
                {
                    writer.Write(LoobKeyProperty, new byte[0]);
                }
                writer.Write("IsUsingV2Certificate", IsUsingV2Certificate);
                // Cloud-sync details are written last, after all processor columns.
                WriteCloudSyncableObjectDetailsToDatabase();
            }
        }

        #endregion

        #region static Methods
        /// <summary>
        /// Loads all processors from DB.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public static void LoadAllProcessorsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                // A null reader throws before anything is read.
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_Error_InvalidArgument, "reader");
            }

            // Reads every result set, not just the first, and each row goes through the cache
            // check.
            do
            {
                while (reader.Read())
                {
                    Processor fetchedProcessor = CreateNewProcessorIfNotInCacheElseReturnCachedVersion(reader);
                    if (fetchedProcessor != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        // Reading the property creates the runtime object when the cache asks for
                        // runtime objects to be loaded.
                        object dummy = fetchedProcessor.RuntimeDomainObject;
                    }
                }

            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Fetches the processor specified by the give Id.
        /// </summary>
        /// <param name="id">The ID of the processor to be fetched.</param>
        public static Processor Fetch(uint id)
        {
            // Same path as FetchProcessor: delete-manager check, cache, then a database read.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Loads the item.
        /// </summary>
        /// <param name="itemToAssign">The item to assign.</param>
        internal override void LoadItemInternal(DomainObjectBase itemToAssign)
        {
            switch (itemToAssign.ObjectType)
            {
                case ObjectType.Area:
                    // Used while associations are read from storage: items are loaded into the
                    // lists directly, and unsupported types throw.
                    AssignedAreas.LoadItem((Area)itemToAssign);
                    break;
                case ObjectType.ThirdPartyDevice:
                    AssignedThirdPartyDevices.LoadItem((ThirdPartyDevice)itemToAssign);
                    break;
                case ObjectType.PhantomKeypad:
                    PhantomKeypad phantomKeypad = itemToAssign as PhantomKeypad;
                    if(phantomKeypad != null)
                    {
                        AssignedPhantomKeypads.LoadItem(phantomKeypad);
                    }
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.Common_Error_CreationOfUnsupportedObjectTypeWarning, typeof(Processor).ToString());
            }
        }
        #endregion
        /// <summary>
        /// Supports the processor programming.
        /// </summary>
        /// <param name="supportVingcard">if set to <c>true</c> [support vingcard].</param>
        internal void SupportVingCardProgramming(bool supportVingcard)
        {
            if(supportVingcard && IsVingCardProgrammingSupported == false)
            {
                CreateChildButtonAndButtonGroups(false, modelInfo, null);
            }
            else
            {
                DeleteChildButtonAndButtonGroups(false, null);
            }
            // HasIntegrationId follows the requested flag and is set inside an
            // IntegrationIdManager edit; the supported flag is raised and the processor marked
            // dirty afterwards.
            IntegrationIdManager.GetManager().BeginEdit();
            HasIntegrationId = supportVingcard;
            IntegrationIdManager.GetManager().EndEdit();
            RaisePropertyChangeAndMarkDirty("IsVingCardProgrammingSupported");
        }

        /// <summary>
        /// Creates the connection to legacy main processor and establishes a LEAP connection
        /// </summary>
        /// <param name="iPAddress"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public ProcessorLeapClient CreateLeapConnection(IPAddress iPAddress, CancellationToken cancellationToken = default(CancellationToken))
        {
            Log.LogInformation("Creating LEAP connection with processor ({IpAddress}:{Port})", iPAddress, GulliverConfiguration.Instance.LEAPConnectionPort);
            
            // Connects to the LEAP port from configuration, presents the system certificate picked
            // by IsUsingV2Certificate and checks the server with VerifyLeapConnection.
            return new ProcessorLeapClient(iPAddress, GulliverConfiguration.Instance.LEAPConnectionPort, SubSystemCertificate, VerifyLeapConnection ,cancellationToken);
        }

        private bool VerifyLeapConnection(TlsClient sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            bool verified = false;
            Log.LogInformation("Verifying processor ({IpAddress})'s certificate for LEAP connection", sender.RemoteIpAddress);
            Log.LogInformation("SSL Policy Errors:{SslPolicyErrors}", sslPolicyErrors.ToString());

            // Without a received certificate the result stays false.
            if (certificate != null)
            {
                Log.LogInformation("Certificate received from Processor: {IpAddress} in LEAP handshaking: {Certificate}", sender.RemoteIpAddress, certificate.ToString(true));
                // Accepts only an X509Certificate2 whose thumbprint equals the stored
                // ProcessorCertificate's; with no stored certificate, no connection is accepted.
                if (ProcessorCertificate != null && certificate is X509Certificate2 && (certificate as X509Certificate2).Thumbprint == ProcessorCertificate.Thumbprint)
                {
                    verified = true;
                    Log.LogInformation("Leap Connection verified successfully for processor: {IpAddress}", sender.RemoteIpAddress);
                }
                else
                {
                    Log.LogInformation("LEAP connection couldn't be verified for processor: {IpAddress}", sender.RemoteIpAddress);
                }
            }
            return verified;
        }

        /// <summary>
        /// Get mainProcessor that is adjacent to the current processor assigend to same SubSystem
        /// </summary>
        /// <returns></returns>
        public Processor GetAdjacentProcessor()
        {

            Processor adjacentProcessor = null;
            // Returns null when there is no system or the system has only this processor.
            if (ProcessorSystemAssignedTo != null && ProcessorSystemAssignedTo.GetAssignedProcessors().Count > 1)
            {
                List<Processor> processorsInOrder = ProcessorSystem.GetOrderedProcessorCollection(ProcessorSystemAssignedTo.GetAssignedProcessors());
                int currentProcessorIndex = processorsInOrder.IndexOf(this);
                // Gives the next processor in the system's ordered collection. Example: order A,
                // B, C gives C for B, and null for C.
                if (processorsInOrder.Count > currentProcessorIndex + 1)
                {
                    adjacentProcessor = processorsInOrder[currentProcessorIndex + 1];
                }
            }
            return adjacentProcessor;
        }

        /// <summary>
        /// Whether the enclosure type of this processor is a MyRoom processor
        /// </summary>
        /// <returns>true if the enclosure type is a MyRoom processor</returns>
        public bool IsMyRoomProcessor()
        {
            // False when the model has no EnclosureInfo.
            return (ModelInfo.EnclosureInfo != null) && ModelInfo.EnclosureInfo.EnclosureType.IsMyRoomProcessor();
        }

        /// <summary>
        /// Whether processor is processor type is MyRoom amd DeviceClass is Janus ProcessorMyRoomXC
        /// </summary>
        /// <returns>true if ProcessorType  is MyRoom and DeviceClass is Janus ProcessorMyRoomXC</returns>
        public bool IsMyRoomCCXProcessor()
        {
            // Checks that EnclosureInfo exists but reads the class from EnclosureDeviceInfo.
            return (ModelInfo.EnclosureInfo != null) && ModelInfo.EnclosureDeviceInfo.DeviceClassType.IsJanusProcessorMyRoomXC();
  
        }

        public bool IsMyRoomGCU()
        {
            // Decided by the parent enclosure's model, so it is false when the parent is not an
            // Enclosure.
            var enclosure = this.BelridorParent as Enclosure;
            return enclosure != null && enclosure.ModelInfo.IsMyRoomGCU();
        }

        public bool IsMyRoomHydraProcessor()
        {
            return (ModelInfo.EnclosureInfo != null) && ModelInfo.EnclosureDeviceInfo.DeviceClassType.IsMyRoomHydraProcessor();
        }

        /// <summary>
        /// Whether processor is processor type is Athena
        /// </summary>
        /// <returns>true if ProcessorType  is Athena</returns>
        public bool IsAthenaProcessor()
        {
            return (ModelInfo.EnclosureInfo != null) && ModelInfo.EnclosureDeviceInfo.DeviceClassType.IsAthenaProcessor();
        }
        
        /// <summary>
        /// Method returns true if processor type is Quantum, Athena, MyRoom, MyRoom CCX or an advanced Vive
        /// otherwise return false
        /// </summary>
        /// <returns></returns>
        public bool SupportsBACnetIntegration()
        {
            // BACnet applies to Quantum and Athena parent enclosures, MyRoom and MyRoom CCX
            // processors, and advanced Vive; the constructor and the BACnet setup depend on it.
            return this.ParentEnclosureType.IsQuantumProcessor() ||
                   this.ParentEnclosureType.IsAthenaProcessor() ||
                   IsMyRoomProcessor() ||
                   IsAdvancedVive() ||
                   IsMyRoomCCXProcessor();
        }

        /// <summary>
        /// Check if a proccessor is advanced Vive by checking its enclosure device type
        /// </summary>
        /// <returns>is an Advanced Vive</returns>
        public bool IsAdvancedVive()
        {
            // Advanced Vive is identified only by the Guardian enclosure device type.
            return this.EnclosureDeviceType == EnclosureDeviceType.Guardian;
        }



        /// <summary>
        /// Edits the ip address.
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        public void EditIPAddress(IPAddress ipAddress)
        {
            // Validations are suspended, so an address that breaks a rule can still be stored; the
            // IPAddress case still updates ProcessorToSystemMap and marks dirty.
            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                IPAddress = ipAddress;
            }
        }

        /// <summary>
        /// Rollback address of processor in system one based.
        /// </summary>
        /// <param name="oldAddress">The old address.</param>
        public void RollbackAddressOfProcessor(uint oldAddress)
        {
            // Restores a one-based address with validations suspended, so a value the rules would
            // reject can be put back.
            using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
            {
                this.AddressOfProcessorInSystemOneBased = oldAddress;
            }
        }

        /// <summary>
        /// Gets the processor value object.
        /// </summary>
        /// <param name="enclosure">The enclosure.</param>
        /// <returns></returns>
        private ProcessorValueObject GetProcessorValueObject(Enclosure enclosure)
        {
            // MyRoom processors use the value object for their own ModelInfo and ignore the
            // enclosure argument; all others use the one for the enclosure's ModelInfo. Processors
            // resolving to the same object share one BACnet flag.
            return this.IsMyRoomProcessor() ? ProcessorValueObjectProvider.GetInstance.GetProcessorValueObject(this.ModelInfo) : ProcessorValueObjectProvider.GetInstance.GetProcessorValueObject(enclosure.ModelInfo);
        }


    }
}
