/*
 * Represents a third-party controller that sits in an enclosure. It holds the controller's network
 * and serial connection settings, reads them from and writes them to the project database, and
 * keeps its links to a processor, an integration command set, command arguments, zones, doors and
 * sensors. Objects come from FetchInternal, which checks the delete manager and then the object
 * cache before it reads a row; InitializeFromDatabase adds each new object to the cache. Edits go
 * through SetProperty into SetPropertyInternal, which pre-validates, stores the value and marks
 * the object dirty; changing the communication mode also adds or removes link nodes. Several child
 * lists and references load on first access, so plain getters can run database queries.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Net;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using System.Linq;
using Microsoft.Extensions.Logging;
using ThirdPartyHvacDevices = Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The two IAssociationObject implementations let the association framework get, set, unassign
    /// and load this device's command set and its processor, through the delegates registered in
    /// the two SetAssociationCallback overloads near the end of the class.
    /// </summary>
    [BelridorLogging]
    public class ThirdPartyDevice : EnclosureDevice, IAssignableObject, IAssociationObject<ThirdPartyDevice, IntegrationCommandSet>
        , IAssociationObject<ThirdPartyDevice, Processor>, IAreaBasedAssignableObject
    {
        /// <summary>
        /// Returns 10102 for one manufacturer type and 8068 for every other type, including Generic
        /// and the enum default. It is read when HVAC properties are first added, when the
        /// manufacturer changes, and at transfer time whenever PortNumber is still 0.
        /// </summary>
        private ushort DefaultPortNumber {
            get { return ManufacturerType == ThirdPartyHvacDevices.ThirdPartyHVACControllerManufacturerType.ProliphixLP ? (ushort)10102 : (ushort)8068; }
        }

        /// <summary>
        /// In this class the value changes only through SetManufacturerType. The setter raises a
        /// change only on a real change and does not mark the object dirty. Neither
        /// InitializeFromDatabase nor WriteProperties touches the field, so a reloaded device keeps
        /// the enum default until SetManufacturerType runs again.
        /// </summary>
        public Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.ThirdPartyHVACControllerManufacturerType ManufacturerType
        {
            get { return manufacturerType; }
            private set
            {
                if (manufacturerType != value)
                {
                    manufacturerType = value;
                    OnPropertyChanged("ManufacturerType");
                }
            }
        }

        /// <summary>
        /// Walks up from the link node that this device occupies on its communications master to
        /// the nearest ControlStationDevice ancestor. Returns null when the device has no such link
        /// node, for example when it has no master.
        /// </summary>
        public ControlStationDevice AssociatedPalladiomThermostat
        {
            get
            {
                ControlStationDevice thermostat = null;
                if (LinkNodeOnCommunicationsMasterDevice != null)
                {
                    thermostat = (ControlStationDevice)LinkNodeOnCommunicationsMasterDevice.GetAncestorObject(ObjectType.ControlStationDevice);
                }
                return thermostat;
            }
        }

        /// <summary>
        /// Always 0 here; WriteProperties sends it as the BACNetId column.
        /// </summary>
        public uint BACNetIdToTransfer
        {
            get { return 0; }
        }

        /// <summary>
        /// These capability flags and masks read from ThirdPartyHVACProperties. They fall back to
        /// false or to the zero enum value when the device has no HVAC properties, which is the
        /// case for devices whose model is not a third-party HVAC type.
        /// </summary>
        public bool DoesSupportHalfDegreeCelsius => ThirdPartyHVACProperties != null && ThirdPartyHVACProperties.DoesSupportHalfDegreeCelsius;

        public bool DoesSupportDrift => ThirdPartyHVACProperties != null && ThirdPartyHVACProperties.DoesSupportDrift;

        public Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes ValidHVACOperatingModes => (ThirdPartyHVACProperties != null) ? ThirdPartyHVACProperties.ValidHVACOperatingModes : 0;

        public Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds ValidFanSpeeds => (ThirdPartyHVACProperties != null) ? ThirdPartyHVACProperties.ValidFanSpeeds : 0;

        #region Public Properties
        /// <summary>
        /// The getters below read the backing fields directly. The setters go through SetProperty,
        /// so each write reaches SetPropertyInternal, where the business-rule pre-validation runs
        /// and the object is marked dirty.
        /// </summary>
        public string ThirdPartyLogin
        {
            get { return thirdPartyLogin; }
            set { this.SetProperty("ThirdPartyLogin", value); }
        }
        public uint InterMessageDelay
        {
            get { return interMessageDelay; }
            set { this.SetProperty("InterMessageDelay", value); }
        }
        public IPAddress IPAddress
        {
            get { return this.ipAddress; }
            set { this.SetProperty("IPAddress", value); }
        }
        public ushort PortNumber
        {
            get { return this.portNumber; }
            set { this.SetProperty("PortNumber", value); }
        }
        public string ThirdPartyPassword
        {
            get { return thirdPartyPassword; }
            set { this.SetProperty("ThirdPartyPassword", value); }
        }

        /// <summary>
        /// Read-only here. The link is set and cleared through the association callbacks registered
        /// in SetAssociationCallback.
        /// </summary>
        public IntegrationCommandSet RefCommandSet
        {
            get { return this.LazyLoadedAssociatedIntegrationCommandSet; }
        }

        /// <summary>
        /// The getter returns null until a lazy reference exists. The setter writes into the
        /// existing reference when there is one, and only wraps the value in a new
        /// ReferenceLazyLoad when there is none yet, as for a device that was never loaded from the
        /// database.
        /// </summary>
        private IntegrationCommandSet LazyLoadedAssociatedIntegrationCommandSet
        {
            get { return refCommandSet != null ? refCommandSet.Value : null; }
            set
            {
                if (refCommandSet != null)
                {
                    refCommandSet.Value = value;
                }
                else
                {
                    refCommandSet = new ReferenceLazyLoad<uint, ObjectType, IntegrationCommandSet>(value);
                }
            }
        }

        /// <summary>
        /// Returns the zero enum value when the device has no HVAC properties.
        /// </summary>
        public Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.SetpointTypes SetPointType
        {
            get { return (ThirdPartyHVACProperties != null) ? ThirdPartyHVACProperties.SetpointType : 0; }
        }

        /// <summary>
        /// Needs ThirdPartyHVACProperties to be set, because ThirdPartyHVACManufacturerSettings
        /// looks up the manufacturer by its Name.
        /// </summary>
        public bool IsObsoleteManufacturer { get { return ThirdPartyHVACManufacturerSettings.IsObsolete; } }
        public System.Version Version
        {
            get { return version; }
            set { this.SetProperty("Version", value); }
        }
        /// <summary>
        /// The setter uses COMMUNICATIONMODENAME, the same string that InitializeFromDatabase reads
        /// as a column and WriteProperties writes as a key.
        /// </summary>
        public Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.CommunicationMode CommunicationMode
        {
            get { return communicationMode; }
            set { this.SetProperty(COMMUNICATIONMODENAME, value); }
        }
        internal uint VersionString
        {
            get { return (uint)(((this.Version.Major) << 24) + ((this.Version.Minor) << 16) + ((this.Version.Build) << 8) + (this.Version.Revision)); }
        }

        public bool IsResidentialHVAC => ModelInfo.IsResidentialHVACController();

        /// <summary>
        /// Reading this can trigger the database fetch of the assigned command arguments the first
        /// time.
        /// </summary>
        public BelridorObservableReadOnlyCollection<IntegrationCommandArgument> ObservableIntegrationCommandArguments
        {
            get { return AssignedIntegrationCommandArguments.GetObservableContents(); }
        }
        #region SwitchLegControllers

        /// <summary>
        /// The first read creates the list, fetches its items and subscribes the renumbering
        /// handler. The handler is therefore attached exactly once per object, and
        /// DeleteDescendants detaches it.
        /// </summary>
        internal override SwitchLegControllerList ChildSwitchLegControllers
        {
            get
            {
                if (childSwitchLegControllers == null)
                {
                    childSwitchLegControllers = new SwitchLegControllerList(this, "ChildSwitchLegControllers");
                    childSwitchLegControllers.Fetch();
                    ObservableSwitchLegControllers.CollectionChanged += ObservableSwitchLegControllers_CollectionChanged;
                }
                return childSwitchLegControllers;
            }
        }
        /// <summary>
        /// Handles only Remove actions; additions, replacements and resets leave the output numbers
        /// alone. Every controller at or after the removed index moves down one number, so the
        /// outputs stay gap-free. For example, with outputs 1, 2 and 3, removing the one at index 1
        /// leaves 1 and 3 at indexes 0 and 1; the loop starts at index 1 and turns 3 into 2.
        /// </summary>
        private void ObservableSwitchLegControllers_CollectionChanged(
             object sender,
             System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                for (int i = e.OldStartingIndex; i < childSwitchLegControllers.Count; i++)
                    childSwitchLegControllers[i].OutputNumber--;
            }
        }
        #endregion

        #region ThirdPartyHVACProperties Single Child
        /// <summary>
        /// Created and fetched under the key "ThirdPartyHVACProperties" on first access, so every
        /// read of ThirdPartyHVACProperties goes through this holder.
        /// </summary>
        private ThirdPartyHVACPropertiesSingleChild ThirdPartyHVACPropertiesSingleChild
        {
            get
            {
                if (this.thirdPartyHVACPropertiesSingleChild == null)
                {
                    thirdPartyHVACPropertiesSingleChild = new ThirdPartyHVACPropertiesSingleChild(this, "ThirdPartyHVACProperties");
                    thirdPartyHVACPropertiesSingleChild.Fetch();
                }
                return thirdPartyHVACPropertiesSingleChild;
            }
        }

        /// <summary>
        /// The private setter acts only when the value really changes. It stores the new properties
        /// in the holder, then brings the sensor associations in line with the manufacturer type
        /// and the residential flag, and only then raises the change and marks the device dirty.
        /// </summary>
        public ThirdPartyHVACProperties ThirdPartyHVACProperties
        {
            get { return ThirdPartyHVACPropertiesSingleChild.Value; }
            private set
            {
                if (this.ThirdPartyHVACPropertiesSingleChild.Value != value)
                {
                    this.ThirdPartyHVACPropertiesSingleChild.Set(value);
                    AdjustDeviceSensorAssociation();
                    this.RaisePropertyChangeAndMarkDirty("ThirdPartyHVACProperties");
                }
            }
        }

        #endregion

        /// <summary>
        /// Needs ThirdPartyHVACProperties to be set, for the same lookup as IsObsoleteManufacturer.
        /// </summary>
        public int UIdMaxLength => ThirdPartyHVACManufacturerSettings.MaxUIdLength;
        /// <summary>
        /// Prefers the device type of the HVAC model when HVAC properties exist, and otherwise
        /// takes the type from the enclosure device info of the model. Either value is truncated to
        /// a byte for the DeviceType column.
        /// </summary>
        public byte DeviceType
        {
            get
            {
                byte deviceType = 0x00;
                if (this.ThirdPartyHVACProperties != null)
                {
                    deviceType = (byte)ThirdPartyHVACProperties.ThirdPartyHVACModelProperties.DeviceInfo.DeviceType;
                }
                else
                {
                    deviceType = (byte)ModelInfo.EnclosureDeviceInfo.DeviceType;
                }
                return deviceType;
            }
        }

        #endregion

        /// <summary>
        /// Returns the settings whose key equals ThirdPartyHVACProperties.Name. When no key
        /// matches, FirstOrDefault yields a default pair and the result is that pair's Value.
        /// </summary>
        public ThirdPartyHVACManufacturerSettings ThirdPartyHVACManufacturerSettings
        {
            get
            {
                return ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings.Where(manufacturer => manufacturer.Key == ThirdPartyHVACProperties.Name)
                                                                                               .FirstOrDefault().Value;
            }
        }

        #region IntegrationCommandArguments
        /// <summary>
        /// Filled once by FetchAssignedCommandArgumentsForThisDevice. That method sets the field
        /// before it loads any items, so loading through LoadItemInternal does not re-enter the
        /// fetch.
        /// </summary>
        private AssociationList<IntegrationCommandArgument, ThirdPartyDevice> AssignedIntegrationCommandArguments
        {
            get
            {
                if (this.assignedIntegrationCommandArguments == null)
                {
                    this.FetchAssignedCommandArgumentsForThisDevice();
                }
                return this.assignedIntegrationCommandArguments;
            }
        }
        #endregion

        /// <summary>
        /// Read-only here. The processor is changed only through the association callbacks. For
        /// devices that are not serial it decides the system ID, the processor address and the
        /// compile target.
        /// </summary>
        public Processor ProcessorAssignedTo
        {
            get { return LazyLoadedProcessorAssignedTo; }
        }

        /// <summary>
        /// Works the same way as LazyLoadedAssociatedIntegrationCommandSet: it writes into the
        /// existing lazy reference, or creates one only when none exists.
        /// </summary>
        private Processor LazyLoadedProcessorAssignedTo
        {
            get { return this.processorAssignedTo != null ? this.processorAssignedTo.Value : null; }
            set
            {
                if (this.processorAssignedTo != null)
                {
                    this.processorAssignedTo.Value = value;
                }
                else
                {
                    this.processorAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Processor>(value);
                }
            }
        }

        /// <summary>
        /// Starts as BaudRate.Baud_Unknown. New HVAC devices take the manufacturer's baud rate in
        /// AddThirdPartyHVACDeviceProperties.
        /// </summary>
        public BaudRate BaudRate
        {
            get { return baudRate; }
            set { this.SetProperty("BaudRate", value); }
        }

        public Parity Parity
        {
            get { return parity; }
            set { this.SetProperty("Parity", value); }
        }

        /// <summary>
        /// Checked by ValidateIntegrationDeviceConnectionTypeRule, which is registered in the
        /// static constructor.
        /// </summary>
        public IntegrationDeviceConnectionType IntegrationDeviceConnectionType
        {
            get { return integrationDeviceConnectionType; }
            set { this.SetProperty("IntegrationDeviceConnectionType", value); }
        }

        #region Static Constructor
        /// <summary>
        /// Registers business rules once per type, before the first instance is used. Property
        /// rules fire during the PreValidate call in SetPropertyInternal; command rules fire for
        /// the named command and target types.
        /// </summary>
        static ThirdPartyDevice()
        {
            ValidateIPAddressRule.Create(typeof(ThirdPartyDevice),
                                                  "IPAddress",
                                                  I18NConstants.IPAddressNotValid);

            // The uniqueness rule is registered on both IPAddress and PortNumber, so editing
            // either half of the address-and-port pair re-checks it.
            IPAddressAndPortNumberShouldBeUnique.Create(typeof(ThirdPartyDevice),
                                                        "IPAddress",
                                                        I18NConstants.NotUniqueIPAddressAndPortNumber);

            IPAddressAndPortNumberShouldBeUnique.Create(typeof(ThirdPartyDevice),
                                                        "PortNumber",
                                                        I18NConstants.NotUniqueIPAddressAndPortNumber);

            // With MaxAllowedUserNamePasswordLength at 25 the pattern becomes ^.{0,25}$. An empty
            // login passes, and a 26-character login fails.
            StringValidationRules.Create(typeof(ThirdPartyDevice),
                                         "ThirdPartyLogin",
                                         I18NConstants.TamperedIntegrationNameOrPasswordLengthExceed,
                                         @"^.{0," + ThirdPartyDevice.MaxAllowedUserNamePasswordLength + "}$");

            // ^[^\\]*$ rejects any value that contains a backslash. The password gets the same two
            // patterns below, with the same message constants.
            StringValidationRules.Create(typeof(ThirdPartyDevice),
                                         "ThirdPartyLogin",
                                         I18NConstants.TamperedIntegrationBackslashInLoginName,
                                         @"^[^\\]*$");

            StringValidationRules.Create(typeof(ThirdPartyDevice),
                                         "ThirdPartyPassword",
                                         I18NConstants.TamperedIntegrationNameOrPasswordLengthExceed,
                                         @"^.{0," + ThirdPartyDevice.MaxAllowedUserNamePasswordLength + "}$");
            StringValidationRules.Create(typeof(ThirdPartyDevice),
                                         "ThirdPartyPassword",
                                         I18NConstants.TamperedIntegrationBackslashInLoginName,
                                         @"^[^\\]*$");

            // Hooks into assignments of this device to a Processor and limits the Ethernet devices
            // on one link; the limit lives in the rule.
            MaxNumberOfEthernetDevicesCanBeAssignedOnEthernetLink.Create(typeof(AssignItemCommand),
                                                                                typeof(Processor),
                                                                                I18NConstants.EthernetLinkSupportsMaximum64Device);

            // These rules run when a command set is assigned and when a device is deleted, and
            // report through the GPD message constants.
            VerifyActionWillDisableGPD.Create(typeof(AssignItemCommand), typeof(IntegrationCommandSet), I18NConstants.GPDNotSupported);
            VerifyActionWillDisableGPD.Create(typeof(DeleteCommand), typeof(ThirdPartyDevice), I18NConstants.GPDNotSupportedOnDelete);
            ValidateIntegrationDeviceConnectionTypeRule.Create(typeof(ThirdPartyDevice), "IntegrationDeviceConnectionType", I18NConstants.IntegrationDeviceConnectionTypeNotSupported);
        }

        #endregion

        #region Private Members

        /// <summary>
        /// A value of 0 means "use DefaultPortNumber" when the value is sent to the processor; see
        /// GetPortNumberForProcessor.
        /// </summary>
        private ushort portNumber;
        private string thirdPartyLogin = String.Empty;
        private System.Net.IPAddress ipAddress;
        private string thirdPartyPassword = String.Empty;
        private ReferenceLazyLoad<uint, ObjectType, IntegrationCommandSet> refCommandSet;
        private System.Version version = new System.Version("0.0.0.0");
        private const uint defaultInterMessageDelay = 2048u;
        private uint interMessageDelay = defaultInterMessageDelay;
        /// <summary>
        /// Used to build the login and password length patterns in the static constructor.
        /// </summary>
        internal const UInt16 MaxAllowedUserNamePasswordLength = 25;
        /// <summary>
        /// The model-name constants are compared with string.Equals, which is ordinal and
        /// case-sensitive, against ThirdPartyHVACProperties.ModelNumber.
        /// </summary>
        private const string WebserverHubModel = "Webserver Hub";
        internal const string AidooProLeapModel = "Aidoo Pro (LEAP)";
        private const string CoolMasterLeapModel = "CoolMaster LP";
        private ThirdPartyHVACPropertiesSingleChild thirdPartyHVACPropertiesSingleChild = null;

        private ReferenceLazyLoad<uint, ObjectType, Processor> processorAssignedTo;

        private AssociationList<IntegrationCommandArgument, ThirdPartyDevice> assignedIntegrationCommandArguments;

        private BaudRate baudRate = BaudRate.Baud_Unknown;
        protected const string COMMUNICATIONMODENAME = "CommunicationMode";
        private ThirdPartyHvacDevices.CommunicationMode communicationMode;
        private Parity parity;
        private ThirdPartyHvacDevices.ThirdPartyHVACControllerManufacturerType manufacturerType;
        private IntegrationDeviceConnectionType integrationDeviceConnectionType;
        /// <summary>
        /// The available-option child that holds the chosen fan-coil controller. AddAvailableOption
        /// or the first read of SelectedFanCoilUnitController sets it.
        /// </summary>
        private AvailableOption selectedFanCoilUnitController;
        /// <summary>
        /// When set, SetAssociationCallback registers this delegate as the setter in place of
        /// SetAssociatedIntegrationCommandSet, so the argument deletion done there is skipped.
        /// </summary>
        internal AssociationBase<ThirdPartyDevice, IntegrationCommandSet>.SetAssignedObjectMethod SetAssociatedIntegrationCommandSetCallBack;

        #endregion

        #region Constructors
        // this is used for (de)serialization only
        private ThirdPartyDevice()
            : base()
        {
            // FetchInternal calls this constructor and then fills the object through DBFetch or
            // InitializeFromDatabase; only ObjectType is set here.
            this.ObjectType = ObjectType.ThirdPartyDevice;
        }

        /// <summary>
        /// The steps run in order: integration ID, then HVAC properties, then version and phantom
        /// zone, then fan-coil option. Adding the HVAC properties sets CommunicationMode through
        /// its setter, so a serial model already has its link nodes before the phantom zone is
        /// created.
        /// </summary>
        private ThirdPartyDevice(
                string name,
            Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo,
                Enclosure belridorParent)
            : base(ObjectType.ThirdPartyDevice, name, modelInfo, belridorParent)
        {
            // An integration ID is given only when the product type supports third-party devices
            // and the device is integrable.
            if (GulliverConfiguration.Instance.ProductType.IsThirdPartyDeviceSupported() && IsIntegrableDevice)
            {
                SetIntegrationId();
            }
            if (modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == InfoObjects.ModelInfo.EnclosureDeviceType.ThirdPartyHVACDevice) AddThirdPartyHVACDeviceProperties();

            if (modelInfo.EnclosureDeviceInfo != null &&
               modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == InfoObjects.ModelInfo.EnclosureDeviceType.ThirdPartyHVACDevice &&
               GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                Version = new System.Version("1.0.0.0");
                if (modelInfo.IsTwoThirtyVoltsThermostat)
                {
                    AssignPhantomHVACZoneOnDevice();
                }
            }
            // Runs for every model. AddAvailableOption itself decides whether a fan-coil option is
            // added.
            AddAvailableOption(modelInfo);
        }

        #endregion Constructors

        private static ILogger<ThirdPartyDevice> Log
        {
            get { return BelridorLogging<ThirdPartyDevice>.Log; }
        }

        /// <summary>
        /// The only way for other code to build a new device; it forwards to the private
        /// constructor.
        /// </summary>
        internal static ThirdPartyDevice CreateThirdPartyDevice(string name, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, Enclosure belridorParent)
        {
            var thirdPartyDevice = new ThirdPartyDevice(name, modelInfo, belridorParent);
            return thirdPartyDevice;
        }

        #region DBFetch

        /// <summary>
        /// Reads only the ID from the current row. When the device is already cached, the cached
        /// instance is returned and the rest of the row is ignored.
        /// </summary>
        internal static ThirdPartyDevice CreateNewThirdPartyDeviceIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(ThirdPartyDevice.GetThirdPartyDeviceIdFromReader(reader), reader);
        }

        public static ThirdPartyDevice FetchThirdPartyDevice(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Returns null for IDs that the delete manager holds, even when the object is still
        /// cached. Otherwise it returns the cached instance, or builds a new one from the given
        /// reader row, or from its own query when the reader is null. When DBFetch finds no row,
        /// the object keeps only its ObjectType, is not cached, and the result depends on
        /// ValidateAndReturn.
        /// </summary>
        private static ThirdPartyDevice FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.ThirdPartyDevice, id))
            {
                return null;
            }
            var dObj = Cache.GetCache().Get(ObjectType.ThirdPartyDevice, id) as ThirdPartyDevice;
            if (dObj == null)
            {
                dObj = new ThirdPartyDevice();
                if (reader == null)
                {
                    dObj.DBFetch(id);
                }
                else
                {
                    dObj.InitializeFromDatabase(reader);
                }
            }

            return DomainObjectBase.ValidateAndReturn<ThirdPartyDevice>(dObj);
        }

        /// <summary>
        /// GetUInt32 returns a nullable value, so .Value throws InvalidOperationException when the
        /// column is null.
        /// </summary>
        public static uint GetThirdPartyDeviceIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("ThirdPartyDeviceID").Value;
        }

        /// <summary>
        /// Runs the sel_ThirdPartyDevice procedure for one ID and reads only the first row; no row
        /// leaves the object untouched.
        /// </summary>
        protected override void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ThirdPartyDevice"))
            {
                dbProvider.Add("@InpThirdPartyDeviceID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }
        /// <summary>
        /// Walks every row of every result set, so one reader can carry several batches. Each row
        /// becomes a cached device, or is skipped as a duplicate when the ID is already cached.
        /// </summary>
        public static void LoadAllThirdPartyDevicesFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NConstants.NullArgument, "reader");
            }
            do
            {
                while (reader.Read())
                {
                    CreateNewThirdPartyDeviceIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Suppressing events while the fields are written directly keeps the load from raising
            // change notifications. Writing the fields directly also skips the business rules that
            // SetProperty would run.
            this.SuppressEvent = true;
            this.id = ThirdPartyDevice.GetThirdPartyDeviceIdFromReader(reader);
            var whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // ModelInfo is looked up only when the column is not null; otherwise the field keeps
            // its current value, which is null on a fresh object.
            if (reader.GetUInt32("ModelInfoID").HasValue)
            {
                this.modelInfo = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
            }

            this.modelIsLocked = reader.GetBool("ModelIsLocked");
            this.programmingId = reader.GetNotNullUInt32("ProgrammingID");
            this.rfDeviceSlot = reader.GetByte("RFDeviceSlot");
            // The serial number is stored as text. Convert.ToUInt32 throws FormatException on
            // non-numeric text and OverflowException on values above uint.MaxValue.
            this.serialNumber = Convert.ToUInt32(reader.GetNotNullString("SerialNumber"));
            this.serialNumberState = (SerialNumberState)reader.GetByte("SerialNumberState");

            this.hardwareRevision = reader.GetByte("HardwareRevision");

            // The parent enclosure is not loaded here. The lazy reference keeps its ID and calls
            // Enclosure.Fetch when it is first needed.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentEnclosureID"), Enclosure.Fetch));
            this.isManuallyProgrammed = reader.GetBool("IsManuallyProgrammed");
            this.notes = reader.GetString("Notes");
            // PortNumber and InterMessageDelay use .Value, so a null in either column throws.
            this.portNumber = reader.GetUInt16("PortNumber").Value;
            this.thirdPartyLogin = reader.GetString("ThirdPartyLogin");
            // An empty string leaves ipAddress null. IPAddress.Parse throws FormatException on
            // text that is not an address.
            string ipAddr = reader.GetNotNullString("IPAddress");
            if (!string.IsNullOrEmpty(ipAddr))
                this.ipAddress = System.Net.IPAddress.Parse(ipAddr);
            this.thirdPartyPassword = reader.GetString("ThirdPartyPassword");
            // The Version constructor throws on null or malformed text, so this column must hold a
            // version string such as 1.0.0.0.
            this.version = new System.Version(reader.GetString("Version"));
            this.interMessageDelay = reader.GetUInt32("InterMessageDelay").Value;
            this.communicationMode = (Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices.CommunicationMode)reader.GetByte(COMMUNICATIONMODENAME);
            this.orderOnCommunicationLink = reader.GetNotNullInt32("OrderOnCommunicationLink");
            this.baudRate = BaudRate.FromID(reader.GetByte("BaudRate"));
            this.parity = (Parity)reader.GetByte("Parity");
            this.integrationDeviceConnectionType = (IntegrationDeviceConnectionType)reader.GetByte("IntegrationDeviceConnectionType");
            this.MarkOld();
            // Caching the object before the processor and command-set lookups below means that any
            // fetch of this ID during them finds this instance instead of reading the row again.
            Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().Add(this);

            // Only the processor ID and its loader are kept; Processor.FetchProcessor runs when
            // the processor is first read.
            if (reader.GetUInt32("ProcessorAssignedToID").HasValue)
            {
                this.processorAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Processor>(reader.GetUInt32("ProcessorAssignedToID")
                                                                                                         , Processor.FetchProcessor);
            }

            // MarkOld runs again once every field is set. Events are switched back on before the
            // command-set step, so anything raised there is delivered.
            this.MarkOld();
            this.SuppressEvent = false;

            // This method never writes refCommandSet. It asks a live, not-deleted command set to
            // load its assigned devices; LoadAssociatedIntegrationCommandSet is the load callback
            // this class registers for that association.
            var refCmdSetId = reader.GetUInt32("RefCommandSetId");

            if (refCmdSetId != null)
            {
                var cmdSet = IntegrationCommandSet.Fetch((uint)refCmdSetId);
                if (cmdSet != null && !cmdSet.IsDeleted)
                {
                    cmdSet.GetAssignedThirdPartyDevices();
                }
            }
            // Cloud-sync details are read last, after the object is cached and its associations
            // are set up.
            InitializeCloudSyncableObjectDetailsFromDatabase();
        }

        #endregion DBFetch

        #region Property Setter
        /// <summary>
        /// Runs PreValidate for every property name, including those handed on to the base class.
        /// Each case stores the value, raises the change and marks the object dirty only when the
        /// value really changes. It always returns the value that was there before the call.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // perform pre-validation
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            switch (propertyName)
            {
                // Convert.ToUInt16 accepts any convertible value. It throws OverflowException
                // above 65535 or below 0, and FormatException on non-numeric text.
                case "PortNumber":
                    {
                        object oldValue = portNumber;
                        if (portNumber != Convert.ToUInt16(propertyValue))
                        {
                            portNumber = Convert.ToUInt16(propertyValue);
                            this.RaisePropertyChangeAndMarkDirty("PortNumber");
                        }

                        return oldValue;
                    }

                case "IPAddress":
                    {
                        object oldValue = ipAddress;
                        if (ipAddress != (System.Net.IPAddress)propertyValue)
                        {
                            ipAddress = (System.Net.IPAddress)propertyValue;
                            this.RaisePropertyChangeAndMarkDirty("IPAddress");
                        }
                        return oldValue;
                    }

                case "ThirdPartyLogin":
                    {
                        object oldValue = thirdPartyLogin;
                        string newValue = (string)propertyValue;
                        if (thirdPartyLogin != newValue)
                        {
                            thirdPartyLogin = newValue;
                            this.RaisePropertyChangeAndMarkDirty("ThirdPartyLogin");
                        }
                        return oldValue;
                    }

                case "ThirdPartyPassword":
                    {
                        object oldValue = thirdPartyPassword;
                        string newValue = (string)propertyValue;
                        if (thirdPartyPassword != newValue)
                        {
                            thirdPartyPassword = newValue;
                            this.RaisePropertyChangeAndMarkDirty("ThirdPartyPassword");
                        }
                        return oldValue;
                    }

                case "Version":
                    {
                        object oldValue = version;
                        System.Version newValue = (System.Version)propertyValue;
                        if (!version.Equals(newValue))
                        {
                            version = newValue;
                            this.RaisePropertyChangeAndMarkDirty("Version");
                        }
                        return oldValue;
                    }

                case "InterMessageDelay":
                    {
                        // Convert.ToUInt32 accepts numbers or numeric text; a negative value
                        // throws OverflowException.
                        object oldValue = InterMessageDelay;
                        uint newValue = Convert.ToUInt32(propertyValue);
                        if (interMessageDelay != newValue)
                        {
                            interMessageDelay = newValue;
                            this.RaisePropertyChangeAndMarkDirty("InterMessageDelay");
                        }
                        return oldValue;
                    }
                // A null value is ignored. The thermostat check runs before the field changes, so
                // the code can tell whether this change moved the device off the thermostat. Link
                // nodes then follow the new mode, and switching to Serial clears the stored
                // address directly, without raising an IPAddress change.
                case "CommunicationMode":
                    {
                        object oldValue = CommunicationMode;
                        if (propertyValue != null)
                        {
                            ThirdPartyHvacDevices.CommunicationMode newValue = (ThirdPartyHvacDevices.CommunicationMode)propertyValue;
                            if (communicationMode != newValue)
                            {
                                var isAssignedOnPalladiomThermostat = IsAssignedOnPalladiomThermostat();
                                communicationMode = newValue;
                                CreateORDeleteLinkNodeBasedONCommunicationMode(communicationMode);
                                if (communicationMode == ThirdPartyHvacDevices.CommunicationMode.Serial)
                                    this.ipAddress = null;

                                // When the device was on the thermostat before and is not after
                                // the change, its switch-leg controllers go back to the plain type
                                // and the zone configuration resets to Unknown.
                                if (isAssignedOnPalladiomThermostat && !IsAssignedOnPalladiomThermostat())
                                {
                                    ChangeObjectTypeOfSwitchLegControllers(ObjectType.SwitchLegController);
                                    ThirdPartyHVACProperties.ZoneConfigurationType = ThirdPartyHvacDevices.ZoneConfigurationTypes.Unknown;
                                }
                                this.RaisePropertyChangeAndMarkDirty(COMMUNICATIONMODENAME);
                                // Needs ThirdPartyHVACProperties to be set; the notification lets
                                // bindings on IsAidooProLeapModel refresh.
                                ThirdPartyHVACProperties.RaisePropertyChange(nameof(ThirdPartyHVACProperties.IsAidooProLeapModel));
                            }
                        }
                        return oldValue;
                    }

                case "BaudRate":
                    {
                        object oldValue = BaudRate;
                        // BaudRate, Parity and IntegrationDeviceConnectionType ignore null values
                        // and return the previous value unchanged.
                        if ((propertyValue != null) && (baudRate != (BaudRate)propertyValue))
                        {
                            baudRate = (BaudRate)propertyValue;
                            this.RaisePropertyChangeAndMarkDirty("BaudRate");
                        }
                        return oldValue;
                    }
                case "Parity":
                    {
                        object oldValue = this.Parity;
                        if ((propertyValue != null) && parity != (Parity)propertyValue)
                        {
                            parity = (Parity)propertyValue;
                            this.RaisePropertyChangeAndMarkDirty("Parity");
                        }
                        return oldValue;
                    }
                case "IntegrationDeviceConnectionType":
                    {
                        object oldValue = this.IntegrationDeviceConnectionType;
                        if ((propertyValue != null) && (this.integrationDeviceConnectionType != (IntegrationDeviceConnectionType)propertyValue))
                        {
                            this.integrationDeviceConnectionType = (IntegrationDeviceConnectionType)propertyValue;
                            this.RaisePropertyChangeAndMarkDirty("IntegrationDeviceConnectionType");
                        }
                        return oldValue;
                    }
                default:
                    // Property names not handled above go to the base class with the same value;
                    // pre-validation for them has already run at the top of this method.
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }

        #endregion Property Setter

        /// <summary>
        /// For Ethernet devices the assigned processor wins; otherwise the controlling processor is
        /// used. When a system is found and the device has no split-zone thermostat, or that
        /// thermostat can transfer, the device is mapped to every processor in the system with the
        /// chosen processor's ID. For example, with an assigned processor 7 in a system of
        /// processors 7 and 9, the call is Add(this, [7, 9], 7). Otherwise only the device ID is
        /// recorded.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            var controllingProcessor = ControllingProcessor;
            ProcessorSystem processorSystemToCompile = null;
            uint compilerCacheSystemProcessorId = 0;
            if (ProcessorAssignedTo != null)
            {
                processorSystemToCompile = ProcessorAssignedTo.ProcessorSystemAssignedTo;
                compilerCacheSystemProcessorId = ProcessorAssignedTo.Id;
            }
            else if (controllingProcessor != null)
            {
                processorSystemToCompile = controllingProcessor.ProcessorSystemAssignedTo;
                compilerCacheSystemProcessorId = controllingProcessor.Id;
            }
            if (processorSystemToCompile != null
                && (AssociatedPalladiomThermostat == null || !AssociatedPalladiomThermostat.IsConfiguredForSplitZone || ControlStationDevice.CanTransferToProcessor(AssociatedPalladiomThermostat)))
            {
                var processorList = processorSystemToCompile.ObservableAssignedProcessors.Select(p => p.Id).ToList();
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, processorList, compilerCacheSystemProcessorId);
            }
            else
            {
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
            }
        }

        /// <summary>
        /// The parent updates its template IDs first, so that the base call can derive this
        /// device's IDs from them.
        /// </summary>
        internal override void SetTemplateIDBasedOnParent()
        {
            BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        /// <summary>
        /// A deleted device writes only its Id. For other devices, BelridorParent must be set,
        /// because its Id and ObjectType are written without a null check.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Template IDs are refreshed just before they are written, so the saved values
                // match the current parent.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                // DesignRevision is always written as 1.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("IntegrationID", this.IntegrationId);
                writer.Write("Name", this.Name);
                writer.Write("ModelInfoID", this.ModelInfo != null ? (uint?)this.ModelInfo.Id : null);
                // The serial number is written twice: as text in invariant culture, and as a
                // number.
                writer.Write("SerialNumberAsString", this.SerialNumber.ToString(Belridor.Gulliver.Infrastructure.I18N.I18NManager.InvariantCulture));
                writer.Write("SerialNumber", this.SerialNumber);
                writer.Write("ProgrammingId", this.ProgrammingId);
                writer.Write("SystemID", (byte)this.GetSystemID());
                writer.Write("ProcessorAddress", this.GetProcessorAddress());
                writer.Write("LinkNumber", (byte)this.GetLinkNodeNumber());
                writer.Write("RFDeviceSlot", this.RFDeviceSlot);
                writer.Write("SerialNumberState", (byte)this.SerialNumberState);

                writer.Write("HardwareRevision", this.HardwareRevision);

                writer.Write("ModelIsLocked", this.ModelIsLocked);
                // The master device's ID and type are written together, or both are written as
                // typed nulls when there is no master.
                if (this.CommunicationsMasterDevice != null)
                {
                    writer.Write("CommunicationsMasterDeviceID", this.CommunicationsMasterDevice.Id);
                    writer.Write("CommunicationsMasterDeviceType", (ushort)this.CommunicationsMasterDevice.ObjectType);
                }
                else
                {
                    writer.Write("CommunicationsMasterDeviceID", (int?)null);
                    writer.Write("CommunicationsMasterDeviceType", (ushort?)null);
                }
                writer.Write("NumberOfComponents", (ushort)this.NumberOfComponents);
                writer.Write("DeviceType", DeviceType);
                writer.Write("DeviceClass", GetDeviceClassForProcessor());
                writer.Write("IsManuallyProgrammed", this.IsManuallyProgrammed);
                writer.Write("BACNetId", this.BACNetIdToTransfer);
                writer.Write("Notes", this.Notes);
                // An unset address is written as IPAddress.None, not as null.
                writer.Write("IPAddress", GetIPAddress());
                writer.Write("PortNumber", this.PortNumber);
                // The stored port and the effective port are written separately; a stored 0
                // becomes the manufacturer default only in PortNumberForProcessor.
                writer.Write("PortNumberForProcessor", GetPortNumberForProcessor());
                uint? refCommandSetId = null;

                if (this.RefCommandSet != null)
                {
                    refCommandSetId = this.RefCommandSet.Id;
                }
                writer.Write("RefCommandSetId", refCommandSetId);
                writer.Write("InterMessageDelay", this.InterMessageDelay);
                if (ProcessorAssignedTo != null)
                {
                    writer.Write("ProcessorAssignedToID", ProcessorAssignedTo.Id);
                }
                else
                {
                    writer.Write("ProcessorAssignedToID", (uint?)null);
                }
                writer.Write("ThirdPartyLogin", this.ThirdPartyLogin);
                writer.Write("ThirdPartyPassword", this.ThirdPartyPassword);
                // The version is written both as text and in the packed form from VersionString.
                writer.Write("Version", this.Version.ToString());
                writer.Write("VersionString", this.VersionString);
                writer.Write(COMMUNICATIONMODENAME, (byte)this.CommunicationMode);
                writer.Write("OrderOnCommunicationLink", this.OrderOnCommunicationLink);
                // The baud rate is stored by its ID; InitializeFromDatabase turns it back into an
                // object with BaudRate.FromID.
                writer.Write("BaudRate", (byte)this.BaudRate.ID);
                writer.Write("Parity", (byte)this.Parity);
                writer.Write("IntegrationDeviceConnectionType", (byte)this.IntegrationDeviceConnectionType);
                WriteCloudSyncableObjectDetailsToDatabase();
            }
        }

        internal IPAddress GetIPAddress()
        {
            return this.IPAddress != null ? this.IPAddress : IPAddress.None;
        }

        /// <summary>
        /// Serial devices take the zero-based address of their controlling processor; all others
        /// take that of the processor they are assigned to. When no processor is found, the result
        /// stays 0.
        /// </summary>
        internal uint GetProcessorAddress()
        {
            uint processorAddress = 0;
            if (CommunicationMode == ThirdPartyHvacDevices.CommunicationMode.Serial)
            {
                if (ControllingProcessor != null)
                {
                    processorAddress = this.ControllingProcessor.AddressOfProcessorInSystemZeroBased;
                }
            }
            else
            {
                if (ProcessorAssignedTo != null)
                {
                    processorAddress = ProcessorAssignedTo.AddressOfProcessorInSystemZeroBased;
                }
            }

            return processorAddress;
        }

        /// <summary>
        /// Chooses the processor by communication mode in the same way as GetProcessorAddress, then
        /// returns the zero-based address of that processor's system in the domain, or 0 when there
        /// is no processor or no system.
        /// </summary>
        internal uint GetSystemID()
        {
            uint systemID = 0;
            if (CommunicationMode == ThirdPartyHvacDevices.CommunicationMode.Serial)
            {
                if (ControllingProcessor != null && ControllingProcessor.ProcessorSystemAssignedTo != null)
                {
                    systemID = ControllingProcessor.ProcessorSystemAssignedTo.AddressOfSystemInDomainZeroBased;
                }
            }
            else
            {
                if (ProcessorAssignedTo != null)
                {
                     if (ProcessorAssignedTo.ProcessorSystemAssignedTo != null)
                     {
                         systemID = ProcessorAssignedTo.ProcessorSystemAssignedTo.AddressOfSystemInDomainZeroBased;
                     }
                }
                
            }
            return systemID;
        }

        /// <summary>
        /// Replaces an unset port with the manufacturer default. For example, PortNumber 0 gives
        /// 8068, or 10102 for the one manufacturer that DefaultPortNumber singles out; PortNumber
        /// 502 stays 502.
        /// </summary>
        internal int GetPortNumberForProcessor()
        {
            int portNumberForProcessor = default(int);
            if (this.PortNumber != default(ushort))
            {
                portNumberForProcessor = this.PortNumber;
            }
            else
            {
                portNumberForProcessor = this.DefaultPortNumber;
            }
            return portNumberForProcessor;
        }

        /// <summary>
        /// Only serial devices report a link. The one-based LinkNodeInfoNumber is turned into a
        /// zero-based number, so link 1 is written as 0. Other modes, and serial devices without a
        /// controlling link node, give 0.
        /// </summary>
        internal uint GetLinkNodeNumber()
        {
            uint linkNodeNumber = 0;
            if (CommunicationMode == ThirdPartyHvacDevices.CommunicationMode.Serial)
            {
                if (this.LinkNodeOnControllingProcessor != null)
                {
                    linkNodeNumber = (this.LinkNodeOnControllingProcessor.LinkNodeInfo.LinkNodeInfoNumber) - 1;
                }
            }
            return linkNodeNumber;
        }

        #region DeleteDescendant

        /// <summary>
        /// Command arguments are deleted first, while the command-set association is still intact.
        /// Reading ChildSwitchLegControllers loads the list if needed, and loading subscribes the
        /// handler, so the unsubscribe always has a subscription to remove. The phantom zone is
        /// then deleted, the base class deletes its descendants, the HVAC properties are cleared
        /// and any linked door is deleted.
        /// </summary>
        protected override void DeleteDescendants()
        {
            DeleteAssociatedIntegrationCommandArguments();
            if (this.ChildSwitchLegControllers != null)
            {
                ObservableSwitchLegControllers.CollectionChanged -= ObservableSwitchLegControllers_CollectionChanged;
            }
            DeleteAssociatedPhantomHVACZone();
            base.DeleteDescendants();
            if (ThirdPartyHVACPropertiesSingleChild != null)
            {
                ThirdPartyHVACPropertiesSingleChild.Clear();
            }
            var door = GetAssignedDoor();
            if (door != null)
            {
                door.Delete();
            }
        }

        #endregion DeleteDescendant

        /// <summary>
        /// The transfer name is the base display name of the domain device, without any change.
        /// </summary>
        internal override string PrepareDeviceNameForTransfer()
        {
            return base.GetDomainDeviceDisplayName();
        }

        public ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues()
        {
            // Chooses the default command group for this device's control type and builds the list
            // for it.
            AssignmentCommandGroup assignmentCommandGroup = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultControlToCommandGroupType(ControlType);

            return GetListOfDisplayParameterValues(assignmentCommandGroup);
        }

        /// <summary>
        /// Only the ControlThirdParty group produces entries, one for each OUT or BOTH
        /// command in RefCommandSet; every other group gives an empty list. RefCommandSet must be
        /// set for that group.
        /// </summary>
        public ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(
                    AssignmentCommandGroup assignmentCommandGroup)
        {
            List<ParameterValueDisplayObject> listOfDisplayParaValues = new List<ParameterValueDisplayObject>();
            if (assignmentCommandGroup == AssignmentCommandGroup.ControlThirdParty)
            {
                foreach (IntegrationCommand cmd in RefCommandSet.GetChildIntegrationCommands())
                {
                    if ((cmd.CommandDirection == Direction.OUT) || (cmd.CommandDirection == Direction.BOTH))
                    {
                        var displayParameterValue = new ParameterValueDisplayObject(cmd.Name,
                                                                                    (int)cmd.Id,
                                                                                    AssignmentCommandType.ThirdPartyDeviceCommand);
                        listOfDisplayParaValues.Add(displayParameterValue);
                    }
                }
            }

            return listOfDisplayParaValues.AsReadOnly();
        }

        #region Copy/Clone Related
        /// <summary>
        /// Runs only when this device was cloned in the current clipboard operation. Every assigned
        /// argument must have a clone in the clipboard cache, because the indexer is used without a
        /// check.
        /// </summary>
        internal override void CloneAssociations()
        {
            base.CloneAssociations();
            var objCache = ClipboardContext.Instance.Cache;
            if (objCache.ContainsKey(this))
            {
                ThirdPartyDevice clonedThirdPartyDevice = (ThirdPartyDevice)objCache[this];

                // Cloning the commandArguments associated to this device
                for (int i = 0; i < GetAssignedIntegrationCommandArguments().Count; i++)
                {
                    IntegrationCommandArgument clonedIntegrationCommandArgument = (IntegrationCommandArgument)objCache[GetAssignedIntegrationCommandArguments()[i]];
                    if (!(clonedThirdPartyDevice.GetAssignedIntegrationCommandArguments()).Contains(clonedIntegrationCommandArgument))
                    {
                        clonedThirdPartyDevice.AssignIntegrationCommandArgument(clonedIntegrationCommandArgument);
                    }
                    else
                    {
                        return;
                    }
                }

                // Each source argument then clones its own associations.
                for (int i = 0; i < GetAssignedIntegrationCommandArguments().Count; i++)
                {
                    GetAssignedIntegrationCommandArguments()[i].CloneAssociations();
                }
            }
        }

        /// <summary>
        /// Points the command set at the clone as well, then copies settings through the public
        /// setters, so the clone's rules and dirty flags take part. Baud rate and parity are
        /// written to the fields directly.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            base.CopySingleChildPropertyInternal(target);
            ThirdPartyDevice clonedObject = (ThirdPartyDevice)target;
            if (this.RefCommandSet != null && (this.RefCommandSet != clonedObject.RefCommandSet))
            {
                this.RefCommandSet.AssignThirdPartyDevice(clonedObject);
            }

            clonedObject.PortNumber = this.PortNumber;
            clonedObject.ThirdPartyLogin = this.ThirdPartyLogin;
            clonedObject.ThirdPartyPassword = this.ThirdPartyPassword;
            // Builds a new Version from the four parts, so the clone gets its own Version object.
            clonedObject.Version = new System.Version(this.Version.Major, this.Version.Minor, this.Version.Build, this.Version.Revision);
            clonedObject.InterMessageDelay = this.InterMessageDelay;
            // Setting CommunicationMode through its setter also builds or removes the clone's link
            // nodes.
            clonedObject.CommunicationMode = this.CommunicationMode;
            clonedObject.baudRate = this.BaudRate;
            clonedObject.parity = this.Parity;
            // The HVAC properties holder is cloned for the clone only when this device has
            // properties.
            if (this.ThirdPartyHVACProperties != null)
                clonedObject.thirdPartyHVACPropertiesSingleChild = ThirdPartyHVACPropertiesSingleChild.CloneInternal(clonedObject);
        }

        /// <summary>
        /// Starts from the base comparison. Only when that matches are the command set, connection
        /// settings, login, password, delay, version and communication mode compared; any
        /// difference gives false.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            ThirdPartyDevice cloneObject = (ThirdPartyDevice)cloneDomainObject;            
            bool isEqual = base.IsCloneOfInternal(cloneDomainObject);
            if (isEqual)
            {
                if (cloneObject.RefCommandSet != this.RefCommandSet
                    || !object.Equals(cloneObject.IPAddress, this.IPAddress)
                    || cloneObject.PortNumber != this.PortNumber
                    || cloneObject.ThirdPartyLogin != this.ThirdPartyLogin
                    || cloneObject.ThirdPartyPassword != this.ThirdPartyPassword
                    || cloneObject.InterMessageDelay != this.InterMessageDelay
                    || !cloneObject.Version.Equals(this.Version)
                    || cloneObject.CommunicationMode != this.CommunicationMode)
                {
                    isEqual = false;
                }
            }
            return isEqual;
        }

        #endregion Copy/Clone Related

        /// <summary>
        /// Used while loading children: HVAC properties go into the single-child holder, sensor
        /// connections into their list without being assigned again, and everything else to the
        /// base class.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.ThirdPartyHVACProperties:
                    ThirdPartyHVACPropertiesSingleChild.Set((ThirdPartyHVACProperties)child);
                    break;

                case ObjectType.SensorConnection:
                    ChildSensorConnections.LoadItem((SensorConnection)child);
                    break;

                default:
                    base.LoadChildInternal(child);
                    break;
            }
        }

        /// <summary>
        /// Chooses a manufacturer entry and model number for a new HVAC device. Fan-coil and
        /// residential models look up the entry whose supported models include the model's base
        /// number, ignoring case. White-label models take the Airzone-type entry. Any other model
        /// takes the first entry, or the entry for the fan-coil type matched by
        /// IsPalladiomFanCoilUnitController, together with that entry's first supported model.
        /// </summary>
        internal void AddThirdPartyHVACDeviceProperties()
        {
            var manufacturerData = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings.First();
            string modelNumber = string.Empty;
            if (ModelInfo.IsFanCoilUnitController() || IsResidentialHVAC)
            {
                modelNumber = ModelInfo.BelridorModelNumberBase;
                manufacturerData = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings.Where(manufacturer => manufacturer.Value.SupportedModels.Any(model => model.ModelNumber.Equals(modelNumber,
                                                                                                                                                                                                                     StringComparison.InvariantCultureIgnoreCase)))
                                                                                                            .FirstOrDefault();
            }
            else if (ModelInfo.IsAirzoneWhiteLabelController())
            {
                modelNumber = ModelInfo.BelridorModelNumberBase;
                manufacturerData = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings.First(manufacturer => manufacturer.Value.ManufacturerType == ThirdPartyHvacDevices.ThirdPartyHVACControllerManufacturerType.Airzone);
            }
            else
            {
                if (ModelInfo.IsPalladiomFanCoilUnitController())
                {
                    manufacturerData = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings.First(manufacturer => manufacturer.Value.ManufacturerType == ThirdPartyHvacDevices.ThirdPartyHVACControllerManufacturerType.Palladiom);
                }
                modelNumber = manufacturerData.Value.SupportedModels.First().ModelNumber;
            }

            // Setting the properties also adjusts the sensor associations.
            ThirdPartyHVACProperties = ThirdPartyHVACProperties.Create(manufacturerData.Key,
                                                                       modelNumber,
                                                                       this);
            // Two-thirty-volts thermostat models must list Serial among their supported modes,
            // because First throws otherwise. Other models take the first listed mode. The value
            // goes through the CommunicationMode setter, so link nodes are created for serial
            // devices.
            if (ModelInfo.IsTwoThirtyVoltsThermostat)
            {
                CommunicationMode = manufacturerData.Value.SupportedModels.First(model => model.ModelNumber == modelNumber)
                                                                          .DeviceInfo.SupportedCommunicationModes.First(mode => mode == InfoObjects.ModelInfo.ThirdPartyHvacDevices.CommunicationMode.Serial);
            }
            else
            {
                CommunicationMode = manufacturerData.Value.SupportedModels.First(model => model.ModelNumber == modelNumber)
                                                                          .DeviceInfo.SupportedCommunicationModes[0];
            }
            // Baud rate, parity and port are written to the fields directly, without change
            // events. DefaultPortNumber reads ManufacturerType, which this method does not change.
            baudRate = manufacturerData.Value.BaudRate;
            parity = manufacturerData.Value.Parity;
            this.portNumber = DefaultPortNumber;
        }
        #region IntegrationCommandArguments
        /// <summary>
        /// Saves the device's event and dirty state, builds the association list, and loads saved
        /// arguments with events suppressed. Each argument that was clean before loading is marked
        /// clean again, and the device is marked clean again when it was not dirty before, so a
        /// lazy fetch never leaves changes to save.
        /// </summary>
        private void FetchAssignedCommandArgumentsForThisDevice()
        {
            bool isDirty = false;
            var orgSuppressEvent = SuppressEvent;
            SuppressEvent = true;
            isDirty = IsDirty;
            this.assignedIntegrationCommandArguments = new AssociationList<IntegrationCommandArgument, ThirdPartyDevice>(this, "AssignedIntegrationCommandArguments");

            if (!this.IsNew) // This is just for caching purpose. If its a new device then anyway there won't be any commandArguments in the database
            {
                using (var dbProvider = DataAccessManager.NewProjectProvider("sel_IntgrtionCmdArgsInDevice"))
                {
                    dbProvider.Add("@ThirdPartyDeviceID", this.Id);
                    var reader = dbProvider.ExecuteReader();

                    while (reader.Read())
                    {
                        IntegrationCommandArgument integrationCmdArg = IntegrationCommandArgument.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        bool wasDirty = integrationCmdArg.IsDirty;
                        LoadItemInternal(integrationCmdArg);
                        if (!wasDirty)
                        {
                            integrationCmdArg.MarkClean();
                        }

                        integrationCmdArg.MarkOld();
                    }
                }
            }
            if (!isDirty)
            {
                MarkClean();
            }
            SuppressEvent = orgSuppressEvent;
        }

        /// <summary>
        /// Runs the unassignment through UnassignItemCommand, which then calls
        /// UnassignItemInternal.
        /// </summary>
        public void UnassignIntegrationCommandArgument(ProjectDomainObjectBase integrationCommandArgument)
        {
            UnassignItemCommand cmd = new UnassignItemCommand(this, integrationCommandArgument);
            cmd.Execute();
        }

        /// <summary>
        /// Accepts only ProgrammingModel arguments whose grandparent is this device's command set;
        /// any other argument throws BelridorException. The assignment runs through
        /// AssignItemCommand and ends in AssignItemInternal.
        /// </summary>
        public void AssignIntegrationCommandArgument(IntegrationCommandArgument integrationCommandArgument)
        {
            if (integrationCommandArgument.IntegrationCommandArgumentType == IntegrationCommandArgumentType.ProgrammingModel
               && ((IntegrationCommandSet)integrationCommandArgument.BelridorParent.BelridorParent) == this.RefCommandSet)
            {
                AssignItemCommand cmd = new AssignItemCommand(this, integrationCommandArgument);
                cmd.Execute();
            }
            else
            {
                throw new BelridorException("This is Invalid Association");
            }
        }

        /// <summary>
        /// Command arguments go to the lazy association list; every other child type is handled by
        /// the base class.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.IntegrationCommandArgument)
            {
                AssignedIntegrationCommandArguments.AddItem((IntegrationCommandArgument)child);
            }
            else
            {
                base.AssignItemInternal(child);
            }
        }

        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.IntegrationCommandArgument)
            {
                AssignedIntegrationCommandArguments.RemoveItem((IntegrationCommandArgument)child);
            }
            else
            {
                base.UnassignItemInternal(child);
            }
        }

        /// <summary>
        /// Same routing as AssignItemInternal, but LoadItem records an existing link without
        /// treating it as a change.
        /// </summary>
        internal override void LoadItemInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.IntegrationCommandArgument)
            {
                AssignedIntegrationCommandArguments.LoadItem((IntegrationCommandArgument)child);
            }
            else
            {
                base.LoadItemInternal(child);
            }
        }
        #endregion

        /// <summary>
        /// Serial mode adds one link node for each LinkNodeInfo, but only when there are none yet.
        /// It then copies the phantom zone's unique ID into the first node's address and drops any
        /// Ethernet processor assignment. Every other mode deletes all link nodes.
        /// </summary>
        internal void CreateORDeleteLinkNodeBasedONCommunicationMode(ThirdPartyHvacDevices.CommunicationMode communicationMode)
        {
            if (communicationMode == ThirdPartyHvacDevices.CommunicationMode.Serial)
            {
                if (this.ChildLinkNodes.Count == 0)
                {
                    foreach (var linkNodeInfo in this.ModelInfo.LinkNodeInfoList)
                    {
                        this.ChildLinkNodes.AddNew(linkNodeInfo);
                    }
                    UpdateAddressOnLinkWithUID();
                    if (this.ProcessorAssignedTo != null)
                        ProcessorAssignedTo.UnassignEthernetDevice(this);
                }
            }
            else
            {
                if (this.ChildLinkNodes.Count != 0)
                    this.ChildLinkNodes.DeleteAll();
            }
        }

        /// <summary>
        /// The first manufacturer type checked and residential models need a sensor association;
        /// one is created only when none exists. For every other device all sensor associations are
        /// deleted.
        /// </summary>
        internal void AdjustDeviceSensorAssociation()
        {
            if ((ManufacturerType == ThirdPartyHvacDevices.ThirdPartyHVACControllerManufacturerType.Palladiom) || IsResidentialHVAC)
            {
                if (ChildDeviceSensorAssociations.Count == 0)
                {
                    CreateDeviceSensorAssociation(ModelInfo);
                }
            }
            else
            {
                ChildDeviceSensorAssociations.DeleteAll();
            }
        }

        /// <summary>
        /// Sets the first link node's address to the phantom zone's unique ID plus one; for
        /// example, unique ID "4" gives address 5. It runs only when the first switch-leg
        /// controller has a switch leg whose zone is a phantom HVAC zone with a unique ID, and
        /// uint.Parse throws when that ID is not numeric.
        /// </summary>
        internal void UpdateAddressOnLinkWithUID()
        {
            if (this.ChildSwitchLegControllers.Count > 0 && ChildSwitchLegControllers[0].AssignedSwitchLeg != null)
            {
                PhantomHVACZone phantomHVACZone = ChildSwitchLegControllers[0].AssignedSwitchLeg.AssociatedZone as PhantomHVACZone;
                if (phantomHVACZone != null && !string.IsNullOrEmpty(phantomHVACZone.UniqueID))
                {
                    this.ChildLinkNodes[0].AddressOnLink = uint.Parse(phantomHVACZone.UniqueID) + 1;
                }
            }
        }

        #region IntegrationCommandArguments - Cache
        public ReadOnlyCollection<IntegrationCommandArgument> GetAssignedIntegrationCommandArguments()
        {
            return AssignedIntegrationCommandArguments.GetContents();
        }

        /// <summary>
        /// Iterates over a copy, so the loop is unaffected if deleting an argument changes the live
        /// association list.
        /// </summary>
        private void DeleteAssociatedIntegrationCommandArguments()
        {
            List<IntegrationCommandArgument> integrationCmdArgsList = GetAssignedIntegrationCommandArguments().ToList();

            int count = integrationCmdArgsList.Count;
            for (int index = 0; index < count; ++index)
            {
                integrationCmdArgsList[index].Delete();
            }
        }

        /// <summary>
        /// Only for two-thirty-volts thermostat models: deletes the first assigned zone together
        /// with its zonables.
        /// </summary>
        private void DeleteAssociatedPhantomHVACZone()
        {
            if (ModelInfo.IsTwoThirtyVoltsThermostat && this.GetAssignedZones().Count > 0)
            {
                var zone = this.GetAssignedZones().First();
                zone.DeleteZoneAndAssociatedZonables();
            }
        }

        /// <summary>
        /// Swaps the set without deleting arguments, raising a change or marking the object dirty.
        /// </summary>
        internal void SetAssociatedIntegrationCommandSetWithoutDeletingArguments(IntegrationCommandSet commandSet)
        {
            if (LazyLoadedAssociatedIntegrationCommandSet != commandSet)
            {
                LazyLoadedAssociatedIntegrationCommandSet = commandSet;
            }
        }

        /// <summary>
        /// A real change deletes every assigned argument, because the arguments must come from the
        /// current command set, as AssignIntegrationCommandArgument requires. It then raises the
        /// change and marks the device dirty.
        /// </summary>
        private void SetAssociatedIntegrationCommandSet(IntegrationCommandSet commandSet)
        {
            if (LazyLoadedAssociatedIntegrationCommandSet != commandSet)
            {
                LazyLoadedAssociatedIntegrationCommandSet = commandSet;
                DeleteAssociatedIntegrationCommandArguments();
                RaisePropertyChangeAndMarkDirty("RefCommandSet");
            }
        }

        /// <summary>
        /// The load path only stores the reference, without events or dirty marking.
        /// </summary>
        private void LoadAssociatedIntegrationCommandSet(IntegrationCommandSet commandSet)
        {
            LazyLoadedAssociatedIntegrationCommandSet = commandSet;
        }

        private IntegrationCommandSet GetAssociatedIntegrtionCommandSet()
        {
            return LazyLoadedAssociatedIntegrationCommandSet;
        }

        /// <summary>
        /// The unassign delegate is bound when this method runs. If the command set changes
        /// afterwards, that delegate still calls the previous set's UnassignThirdPartyDevice until
        /// callbacks are registered again; with no set, the framework's null delegate is used.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<ThirdPartyDevice, IntegrationCommandSet> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedIntegrtionCommandSet,
                 SetAssociatedIntegrationCommandSetCallBack == null ? SetAssociatedIntegrationCommandSet : SetAssociatedIntegrationCommandSetCallBack,
                                               LazyLoadedAssociatedIntegrationCommandSet != null ? LazyLoadedAssociatedIntegrationCommandSet.UnassignThirdPartyDevice : callbackMethods.NullUnassignDelegate,
                                               LoadAssociatedIntegrationCommandSet);
        }

        #endregion IntegrationCommandArguments - Cache

        #region ProcessorAssignedTo - Cache
        private Processor GetAssociatedProcessor()
        {
            return LazyLoadedProcessorAssignedTo;
        }

        /// <summary>
        /// A real change raises ProcessorAssignedTo and marks the device dirty; the load callback
        /// below stores the processor silently.
        /// </summary>
        private void SetAssociatedProcessor(Processor newProcessor)
        {
            if (LazyLoadedProcessorAssignedTo != newProcessor)
            {
                LazyLoadedProcessorAssignedTo = newProcessor;
                RaisePropertyChangeAndMarkDirty("ProcessorAssignedTo");
            }
        }

        private void LoadAssociatedProcessor(Processor newProcessor)
        {
            if (LazyLoadedProcessorAssignedTo != newProcessor)
            {
                LazyLoadedProcessorAssignedTo = newProcessor;
            }
        }

        /// <summary>
        /// As with the command set, the unassign delegate is bound to the processor assigned at
        /// registration time, or to the null delegate when there is none.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<ThirdPartyDevice, Processor> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedProcessor,
                                                 SetAssociatedProcessor,
                                               LazyLoadedProcessorAssignedTo != null ? LazyLoadedProcessorAssignedTo.UnassignItemInternal : callbackMethods.NullUnassignDelegate,
                                               LoadAssociatedProcessor);
        }

        #endregion ProcessorAssignedTo - Cache

        #region AreaBasedAssignableObject

        /// <summary>
        /// Created on first use, so event subscriptions and area notifications all go to one helper
        /// instance.
        /// </summary>
        private AreaBasedAssignableObject AssignableObjectHelper
        {
            get
            {
                if (assignableObjectHelper == null)
                {
                    assignableObjectHelper = new AreaBasedAssignableObject(this);
                }
                return assignableObjectHelper;
            }
        }

        /// <summary>
        /// Returns only the nearest Area ancestor, or an empty list when the device has none.
        /// </summary>
        public ReadOnlyCollection<Area> GetAssociatedAreas()
        {
            List<Area> list = new List<Area>();
            Area area = (Area)this.GetAncestorObject(ObjectType.Area);
            if (area != null)
            {
                list = new List<Area>() { area };
            }
            return list.AsReadOnly();
        }
        /// <summary>
        /// The explicit interface events forward add and remove to the helper, which holds the
        /// subscriber lists.
        /// </summary>
        event AreaAssociated IAreaBasedAssignableObject.AreaAssociatedEvent
        {
            add
            {
                AssignableObjectHelper.AreaAssociatedEvent += value;
            }
            remove
            {
                AssignableObjectHelper.AreaAssociatedEvent -= value;
            }
        }
        event AreaUnassociated IAreaBasedAssignableObject.AreaUnAssociatedEvent
        {
            add
            {
                AssignableObjectHelper.AreaUnAssociatedEvent += value;
            }
            remove
            {
                AssignableObjectHelper.AreaUnAssociatedEvent -= value;
            }
        }
        public void OnAreaAssociated(Area area)
        {
            AssignableObjectHelper.OnAreaAssociated(area);
        }
        public void OnAreaUnAssociated(Area area)
        {
            AssignableObjectHelper.OnAreaUnAssociated(area);
        }
        #endregion

        private AreaBasedAssignableObject assignableObjectHelper;

        public void UnassignAndDeleteSensorFromPalladiomHVACController(SensorConnection sensorConnection)
        {
            ICommand cmd = new UnassignAndDeleteSensorFromSensorConnectionCommand(this, sensorConnection);
            cmd.Execute();
        }

        /// <summary>
        /// Both sensor operations run through commands; deleteSlabSensor is passed on to the add
        /// command unchanged.
        /// </summary>
        public void AddAndAssignCompatibleSensorToPalladiomHVACController(SensorConnection sensorConnection, bool deleteSlabSensor)
        {
            ICommand cmd = new AddAndAssignCompatibleSensorToSensorConnectionCommand(this, sensorConnection, deleteSlabSensor);
            cmd.Execute();
        }

        /// <summary>
        /// Adds a door in the ancestor Area only when no door is linked yet. Any exception,
        /// including one from having no Area ancestor, is logged with the device ID and not thrown
        /// on.
        /// </summary>
        internal void AddDoorObject()
        {
            try
            {
                if (GetAssignedDoor() == null)
                {
                    (GetAncestorObject(ObjectType.Area) as Area).AddNewDoor().SetAssociatedIntegrationDevice(this);
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "AddNewDoor for ThirdPartyDevice: {ThirdPartyDeviceId} failed", Id);
            }
        }

        internal void RemoveDoorObject()
        {
            var door = GetAssignedDoor();
            if (door != null)
            {
                door.Delete();
            }
        }

        /// <summary>
        /// Considers only the first switch-leg controller, and does nothing when its type already
        /// matches. The new controller is created first, the zone UI handlers are detached while
        /// the zone's first switch leg moves from the old controller to the new one, the old
        /// controller is deleted, and the graphics are rebuilt. The controller's zone must have at
        /// least one switch leg.
        /// </summary>
        internal void ChangeObjectTypeOfSwitchLegControllers(ObjectType newObjectType)
        {
            if (ChildSwitchLegControllers.Count > 0 && ChildSwitchLegControllers[0].ObjectType != newObjectType)
            {
                var switchLegController = ChildSwitchLegControllers[0];
                Zone zone = switchLegController.AssociatedZone;
                SwitchLegController newSwitchLegController;

                if (newObjectType == ObjectType.HVACSwitchLegController)
                {
                    newSwitchLegController = this.AddNewHVACSwitchLegController();
                }
                else
                {
                    newSwitchLegController = this.AddNewSwitchLegController();
                }

                zone.ObservableAssignedZoneControlUIs.ForEach(zcui => zcui.RemoveEventHandlers());
                switchLegController.UnassignSwitchLeg(zone.GetAssignedSwitchLegs().First());
                switchLegController.Delete();
                newSwitchLegController.AssignSwitchLeg(zone.GetAssignedSwitchLegs().First());
                zone.ObservableAssignedZoneControlUIs.ForEach(zcui => zcui.AddEventHandlers());
                DefaultAssignedGraphicalObject?.RecreateConnections();
            }
        }

        /// <summary>
        /// Only switch legs whose zone is a phantom HVAC zone have drift programming removed; the
        /// others are skipped.
        /// </summary>
        internal void RemoveDriftProgramming()
        {
            foreach (var switchLegController in ChildSwitchLegControllers.Where(controller => controller.AssignedSwitchLeg != null))
            {
                if (switchLegController.AssignedSwitchLeg.AssociatedZone is PhantomHVACZone phantomHVACZone)
                {
                    phantomHVACZone.RemoveDriftProgramming();
                }
            }
        }

        /// <summary>
        /// Assumes that the zone of every assigned switch leg is a PhantomHVACZone, because the
        /// result of the as cast is used without a null check.
        /// </summary>
        internal void AdjustSetpointsToIntegerValueInternal()
        {
            foreach (var switchLegController in ChildSwitchLegControllers.Where(controller => controller.AssignedSwitchLeg != null))
            {
                ((switchLegController.AssignedSwitchLeg.AssociatedZone) as PhantomHVACZone).AdjustSetpointsToIntegerValueInternal();
            }
        }

        /// <summary>
        /// The public entry wraps the change in a command; the command is expected to call the
        /// Internal method above.
        /// </summary>
        public void AdjustSetpointsToIntegerValue()
        {
            ICommand cmd = new AdjustSetpointsToIntegerValueCommand(this);
            cmd.Execute();
        }

        public void UnassignDoor(Door door)
        {
            UnassignItemCommand cmd = new UnassignItemCommand(this, door);
            cmd.Execute();
        }

        /// <summary>
        /// True when the model number equals one of the two LEAP model constants exactly, or when
        /// the owning device's model is a white-label controller. The argument must not be null.
        /// </summary>
        public static bool IsLeapSupportedModel(ThirdPartyHVACProperties ThirdPartyHVACProperties)
        {
            return AidooProLeapModel.Equals(ThirdPartyHVACProperties.ModelNumber)
                    || CoolMasterLeapModel.Equals(ThirdPartyHVACProperties.ModelNumber)
                    || (ThirdPartyHVACProperties.ThirdPartyDevice != null
                        && Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoExtensionMethods.IsAirzoneWhiteLabelController(ThirdPartyHVACProperties.ThirdPartyDevice.modelInfo));
        }

        /// <summary>
        /// Without a remote zone, it creates a uniquely named phantom zone in the ancestor Area, an
        /// HVAC switch leg for it and a controller that drives it; two-thirty-volts thermostats
        /// also get a single set point. With a remote zone, it adds only an HVAC switch-leg
        /// controller and no zone. Both paths need an Area ancestor.
        /// </summary>
        internal void AssignPhantomHVACZoneOnDevice(bool doesRemoteZoneExists = false)
        {
            if (doesRemoteZoneExists == false)
            {
                string uniqueName = HVACZone.GetUniqueNameForHVACZone((GetAncestorObject(ObjectType.Area) as Area).Name);
                Area area = (Area)GetAncestorObject(ObjectType.Area);
                PhantomHVACZone phantomHVACZone = area.AddNewPhantomHVACZone(uniqueName);
                SwitchLeg switchLeg = area.AddNewSwitchLegAndAssign(phantomHVACZone, LoadType.HVAC, true);
                switchLeg.ChildFixtureAssignments[0].AssignedFixture.UpdateHVACFixtureProperties(switchLeg);
                AssignPhantomHVACZone(phantomHVACZone);
                if (ModelInfo.IsTwoThirtyVoltsThermostat)
                {
                    switchLeg.ChildFixtureAssignments[0].AssignedFixture.AvailableMiscModes = MiscModes.SingleSetPoint;
                }
            }
            else
            {
                AddNewHVACSwitchLegController();
            }
        }

        /// <summary>
        /// Drives the zone's first switch leg with a plain controller on two-thirty-volts
        /// thermostat models and with an HVAC controller on all others.
        /// </summary>
        internal void AssignPhantomHVACZone(Zone phantomHVACZone)
        {
            var switchLeg = phantomHVACZone.GetAssignedSwitchLegs().First();
            if (modelInfo.IsTwoThirtyVoltsThermostat)
            {
                AddNewSwitchLegController().AssignSwitchLeg(switchLeg);
            }
            else
            {
                AddNewHVACSwitchLegController().AssignSwitchLeg(switchLeg);
            }
        }

        /// <summary>
        /// True only when the link node on the master device belongs to a processor.
        /// </summary>
        public bool IsAssignedOnProcessor => LinkNodeOnCommunicationsMasterDevice != null && (LinkNodeOnCommunicationsMasterDevice.BelridorParent as DomainDeviceBase).IsProcessor;

        #region FanCoilUnitControllers

        /// <summary>
        /// Keeps only fan-coil controller options, looks up their models by ID and sorts them by
        /// controller type. Each read builds a new list.
        /// </summary>
        public ReadOnlyCollection<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> AvailableFanCoilUnitControllers
        {
            get
            {
                return AvailableOptionalModelInfoListFiltered.Where(availableOptionalModelInfo => availableOptionalModelInfo.AvailableOptionalModelType == InfoObjects.ModelInfo.AvailableOptionalModelType.FanCoilUnitController)
                                                             .Select(availableOptionalModelInfo => ModelInfoController.GetController().GetModelInfo(availableOptionalModelInfo.AvailableOptionalModelInfoId))
                                                             .OrderBy(availableOptionalModelInfo => availableOptionalModelInfo.FanCoilUnitControllerInfo.FanCoilUnitControllerType)
                                                             .ToList()
                                                             .AsReadOnly();
            }
        }

        /// <summary>
        /// The getter returns null when no fan-coil options exist. On the first read it falls back
        /// to the first available option and copies that model number into the HVAC properties. The
        /// setter saves the chosen controller type as a user preference and needs
        /// selectedFanCoilUnitController to be set already, by the constructor or by the getter.
        /// </summary>
        public Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo SelectedFanCoilUnitController
        {
            get
            {
                if (AvailableFanCoilUnitControllers.Count == 0)
                {
                    return null;
                }

                if (selectedFanCoilUnitController == null)
                {
                    selectedFanCoilUnitController = ChildAvailableOptions[0];
                    UpdateHVACControllerModel(selectedFanCoilUnitController);
                }
                return selectedFanCoilUnitController.AvailableOptionalModelInfo;
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                                            PreferenceInfoType.DefaultFanCoilUnitController,
                                            InfoObjects.ReferenceInfo.PreferenceTypes.Int,
                                            value.FanCoilUnitControllerInfo.FanCoilUnitControllerType);
                selectedFanCoilUnitController.AvailableOptionalModelInfo = value;

                UpdateHVACControllerModel(selectedFanCoilUnitController);
            }
        }

        /// <summary>
        /// Loads all doors into the cache first when they are not loaded, then returns the first
        /// door that is not deleted and is linked to this device, or null.
        /// </summary>
        public Door GetAssignedDoor()
        {
            if (!Cache.GetCache().AreAllObjectsLoaded(ObjectType.Door))
            {
                CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.Door);
            }
            return CacheManager.GetAll(ObjectType.Door).Select(dr => dr as Door)
                                                   .Where(door => !door.IsDeleted)
                                                   .FirstOrDefault(dr => dr.AssociatedIntegrationDevice == this);
        }

        /// <summary>
        /// Does nothing when the option or its model is missing; otherwise the HVAC model number
        /// follows the option.
        /// </summary>
        private void UpdateHVACControllerModel(AvailableOption availableOption)
        {
            if (availableOption?.AvailableOptionalModelInfo != null)
            {
                UpdateManufacturerModel(availableOption.AvailableOptionalModelInfo);
            }
        }

        /// <summary>
        /// Only the model number changes; devices without HVAC properties are left alone.
        /// </summary>
        internal void UpdateManufacturerModel(InfoObjects.ModelInfo.ModelInfo fanCoilUnitController)
        {
            if (ThirdPartyHVACProperties != null)
            {
                ThirdPartyHVACProperties.ModelNumber = fanCoilUnitController.BelridorModelNumberBase;
            }
        }

        #endregion FanCoilUnitControllers

        /// <summary>
        /// First throws when no manufacturer has the given name, so only names from the generator's
        /// table are accepted.
        /// </summary>
        internal void SetManufacturerType(string manufacturerName)
        {
            Log.LogInformation("ThirdPartyDevice: {ThirdPartyDeviceId} Set Manufacture Type to {ManufacturerName}", Id, manufacturerName);
            ManufacturerType = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings.First(manufacturer => manufacturer.Key == manufacturerName)
                                                                                                      .Value.ManufacturerType;
        }

        /// <summary>
        /// When the new model needs no server settings, the address, login and password are cleared
        /// through their setters, so rules run and the object is marked dirty. The two dependent
        /// flags are notified in that case, or when hadServerSettingsEarlier is true. The port
        /// always returns to the manufacturer default.
        /// </summary>
        internal void ResetControllerSettingOnManufacturerChange(bool hadServerSettingsEarlier)
        {
            if (DoesNotRequireServerSettings)
            {
                IPAddress = null;
                ThirdPartyLogin = String.Empty;
                ThirdPartyPassword = String.Empty;
                OnPropertyChanged("IsGenericModel");
                OnPropertyChanged("DoesNotRequireServerSettings");
            }
            else if (hadServerSettingsEarlier)
            {
                OnPropertyChanged("IsGenericModel");
                OnPropertyChanged("DoesNotRequireServerSettings");
            }
            PortNumber = this.DefaultPortNumber;
        }

        /// <summary>
        /// Only serial devices of the BACnet or Modbus manufacturer types can go on a processor
        /// link.
        /// </summary>
        public bool CanBeAssignedToProcessorLink
        {
            get
            {
                return CommunicationMode == ThirdPartyHvacDevices.CommunicationMode.Serial &&
                    (ManufacturerType == ThirdPartyHvacDevices.ThirdPartyHVACControllerManufacturerType.BACnet
                    || ManufacturerType == ThirdPartyHvacDevices.ThirdPartyHVACControllerManufacturerType.ModBus);
            }
        }

        public bool IsGenericModel
        {
            get
            {
                return ManufacturerType == ThirdPartyHvacDevices.ThirdPartyHVACControllerManufacturerType.Generic;
            }
        }
        /// <summary>
        /// Needs ThirdPartyHVACProperties to be set, because the model number is read from it
        /// without a check.
        /// </summary>
        public bool DoesNotRequireServerSettings
        {
            get
            {
                return IsGenericModel
                    || WebserverHubModel.Equals(ThirdPartyHVACProperties.ModelNumber)
                    || IsLeapSupportedModel(ThirdPartyHVACProperties)
                    || ManufacturerType == ThirdPartyHvacDevices.ThirdPartyHVACControllerManufacturerType.Airzone;
            }
        }

        /// <summary>
        /// Runs only when a fan-coil preference was saved and the model passes
        /// IsPalladiomFanCoilUnitController. The saved controller type is matched first, with the
        /// first available controller as the fallback. When neither exists, no option is added and
        /// selectedFanCoilUnitController stays null.
        /// </summary>
        private void AddAvailableOption(InfoObjects.ModelInfo.ModelInfo modelInfo)
        {
            if (Singleton<PreferenceManager>.Instance.DoesPreferenceExist(PreferenceInfoType.DefaultFanCoilUnitController) &&
                modelInfo.IsPalladiomFanCoilUnitController())
            {
                var defaultFOUController = AvailableFanCoilUnitControllers.FirstOrDefault(fcu => fcu.FanCoilUnitControllerInfo.FanCoilUnitControllerType == (InfoObjects.ModelInfo.FanCoilUnitControllerType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.DefaultFanCoilUnitController, InfoObjects.ReferenceInfo.PreferenceTypes.Int));
                if (defaultFOUController == null)
                {
                    defaultFOUController = AvailableFanCoilUnitControllers.FirstOrDefault();
                }
                if (defaultFOUController != null)
                {
                    selectedFanCoilUnitController = AddNewAvailableOption(string.Empty, defaultFOUController);
                    UpdateHVACControllerModel(selectedFanCoilUnitController);
                }
            }
        }
    }
}
