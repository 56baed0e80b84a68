/*
 * Mirrors the live state of one enclosure device: response flags for the device and for what hangs
 * off it, a bit set of the components the device reports, firmware revision status, and lists of
 * ballasts and sensors found on site but absent from the project database. Values arrive through
 * Update, which routes each monitor value to its backing property. A component-state report is
 * compared bit by bit with a bit set built from DeviceLookup, and the differences fill the
 * not-in-database lists and set sensor connection status. The Refresh methods request fresh values
 * according to device type, and GetCompositeMonitorIdentifier builds monitor trees that combine
 * this device's flags with those of linked devices. Which properties exist, and which calls are
 * allowed, depends throughout on EnclosureDeviceType.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Runtime counterpart of an EnclosureDevice domain object. The constructor asserts that type,
    /// and almost every member reads EnclosureDeviceType from the model info to decide which
    /// monitorable properties exist and how the component bits are laid out.
    /// </summary>
    [BelridorLogging]
    public class EnclosureDeviceRuntimeDomainObject : DomainDeviceBaseRuntimeDomainObject, IHasCompositeMonitorableRuntimeProperty
    {
        #region Variables
        public const uint deviceComponentStateCommandTimeout = 60000;
        /// <summary>
        /// The multipliers pick one of three equal-width sensor ranges that follow the ballast
        /// range in the component bit set: 1 is occupancy, 2 is daylighting and 3 is IR.
        /// AddSensorNotInDatabase multiplies by them to strip the earlier ranges and also switches
        /// on them to choose the sensor label.
        /// </summary>
        private const ushort MultiplierForOccSensor = 1;
        private const ushort MultiplierForDaylightingSensor = 2;
        private const ushort MultiplierForIRSensor = 3;
        /// <summary>
        /// Used only for PCBOpenAddressableDS and PCBOpenAddressableRasta.
        /// SensorConnectionOffsetESNEco is the stride between the occupancy, daylighting and IR
        /// ranges. The component number below is the 1-based start of the occupancy range, which is
        /// bit 139 in the 0-based bit set.
        /// </summary>
        private const ushort SensorConnectionOffsetESNEco = 132;
        private const ushort FirstComponentNumberForBallastSensorConnectionESNEco = 140;
        /// <summary>
        /// Custom revision used in the firmware lookup for the two DeviceClass values tested in
        /// AvailableQSDeviceFirmwareInfo; every other non-PCB class uses 1.
        /// </summary>
        private const int CustomRevisionForDaliDevices = 2;

        /// <summary>
        /// Static, so one frequency choice applies to every instance in the process. When it is not
        /// None, legacy QSM devices look up firmware under the hardware revision that
        /// GetHardwareRev maps it to.
        /// </summary>
        static private RFFrequencyType selectedQSMFrequencyType = RFFrequencyType.None;

        /// <summary>
        /// Firmware info resolved for the hardware this device last reported. It stays null until
        /// UpdateFirmwareStatus has run, and IsLegacyQSM reads false while it is null.
        /// </summary>
        private DeviceFirmwareInfo availableDeviceFirmwareInfo;
        /// <summary>
        /// The four response properties are created for every device type. Which of them is ever
        /// polled depends on the type, as RefreshDeviceState and its sibling methods show.
        /// </summary>
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseRecievedForAllConnectedDevices;
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseReceivedForAllConnectedDevicesWithoutBallasts;
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseReceivedForAllConnectedBallasts;
        private MonitorableRuntimeProperty<DeviceResponseStateEnum> responseRecieved;
        /// <summary>
        /// Created only when HasComponentState is true and left null otherwise, so every path that
        /// touches it must be reached only for those types. For the 1-based types it holds the
        /// reported bits shifted up by one, so index n is component number n.
        /// </summary>
        private MonitorableRuntimeProperty<BitArray> processorDeviceComponentState;
        /// <summary>
        /// Created only when HasFirmwareStatus is true and null otherwise. UpdateFirmwareStatus
        /// writes it and the FirmwareRevStatus property reads it.
        /// </summary>
        private MonitorableRuntimeProperty<FirmwareRevStatus> firmwareRevStatus;

        /// <summary>
        /// Lazily built cache of the component numbers that the project database assigns to this
        /// device. Update clears it on every component-state report, so the next read rebuilds it
        /// from DeviceLookup.
        /// </summary>
        private BitArray databaseDeviceComponentState = null;

        /// <summary>
        /// These instance initializers can use the static stringManager declared further down,
        /// because static fields are initialized before any instance is constructed.
        /// </summary>
        private string ecoSystemBallastString = stringManager.GetString(I18NStringKey.SCREEN_Devices_NewEnclosureDeviceControlGroup_EcoSystemBallast);

        /// <summary>
        /// Sensor labels used when filling the not-in-database lists. AddSensorNotInDatabase
        /// chooses among these three by multiplier, and the DALI and ESN branches choose by sensor
        /// flag.
        /// </summary>
        private string occupancySensorString = stringManager.GetString(I18NStringKey.SCREEN_Devices_EnclosureDeviceSwitchLegOccVacancy);
        private string photoSensorString = stringManager.GetString(I18NStringKey.SCREEN_Devices_EnclosureDeviceSwitchLegDaylight);
        private string infraRedSensorString = stringManager.GetString(I18NStringKey.SCREEN_Devices_EnclosureDeviceSwitchLegInfraRed);
        private string rfDaylightSensorString = stringManager.GetString(I18NStringKey.SCREEN_Devices_RFDaylightSensor);
        private string rfOccupancySensorString = stringManager.GetString(I18NStringKey.SCREEN_Devices_RFOccupancySensor);
        private string rfVacancySensorString = stringManager.GetString(I18NStringKey.SCREEN_Devices_RFVacancySensor);

        private string picoSensorString = stringManager.GetString(I18NStringKey.SCREEN_Designer_DeviceList_PicoInfraredReceiver);

        /// <summary>
        /// Shared localized string readers: modelInfoStringManager supplies the sensor type names
        /// in GetSensorTypeString, and stringManager supplies everything else, including exception
        /// messages.
        /// </summary>
        private static IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        private static IBelridorI18NReaderInstance modelInfoStringManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Runtime objects of other enclosure devices whose SensorsNotInDatabase list this device
        /// filled, because a sensor this device reports belongs to a ballast they parent. Their
        /// lists are cleared at the start of this device's next comparison so that stale entries
        /// disappear.
        /// </summary>
        private List<EnclosureDeviceRuntimeDomainObject> ballastsUnderThisDeviceThatHaveSensorsNotInDatabase = new List<EnclosureDeviceRuntimeDomainObject>();

        /// <summary>
        /// These lists are handed out directly by BallastsNotInDatabase and SensorsNotInDatabase.
        /// They are cleared and refilled on every component-state report, so anyone holding a list
        /// sees its contents change.
        /// </summary>
        private List<DeviceNotInDatabase> ballastsNotInDatabase = new List<DeviceNotInDatabase>();
        private List<DeviceNotInDatabase> sensorsNotInDatabase = new List<DeviceNotInDatabase>();

        private static ILogger<EnclosureDeviceRuntimeDomainObject> Log
        {
            get
            {
                return BelridorLogging<EnclosureDeviceRuntimeDomainObject>.Log;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of EnclosureDeviceRuntimeDomainObject.
        /// </summary>
        /// <param name="domainObject"></param>
        internal EnclosureDeviceRuntimeDomainObject(IDomainObject domainObject)
            : base(domainObject)
        {
            // Fails fast on the wrong domain object type. The rest of the class casts DomainObject
            // to EnclosureDevice without checking.
            Trace.Assert((domainObject is EnclosureDevice), stringManager.GetExceptionString(I18NStringKey.EXCEPTION_ARGUMENT_IS_NOT_CORRECT_DOMAIN_OBJECT_TYPE, "EnclosureDevice"));

            this.responseRecievedForAllConnectedDevices = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseRecievedForAllConnectedDevices", RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices, this);
            this.responseReceivedForAllConnectedDevicesWithoutBallasts = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseReceivedForAllConnectedDevicesWithoutBallasts", RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevicesWithoutBallasts, this);
            this.responseReceivedForAllConnectedBallasts = new MonitorableRuntimeProperty<DeviceResponseStateEnum>(false, "ResponseReceivedForAllConnectedBallasts", RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedballasts, this);
            this.responseRecieved = new MonitorableRuntimeProperty<DeviceResponseStateEnum>("ResponseRecieved", RuntimePropertyNumberEnum.ResponseRecieved, this);
            // These type checks run once at construction. The fields therefore exist only for the
            // types that qualified at that moment.
            if (HasComponentState)
            {
                this.processorDeviceComponentState = new MonitorableRuntimeProperty<BitArray>(true, "DeviceComponentState", RuntimePropertyNumberEnum.DeviceComponentState, this);
                this.processorDeviceComponentState.Tolerance = null;
            }
            if (HasFirmwareStatus)
            {
                this.firmwareRevStatus = new MonitorableRuntimeProperty<FirmwareRevStatus>("FirmwareRevStatus", ConfigurationPropertyNumberEnum.FirmwareRevStatus, this);
                firmwareRevStatus.Tolerance = null;
            }

        }
        #endregion

        #region Properties

        /// <summary>
        /// Wraps the static field, so a value set through any reference changes legacy QSM firmware
        /// lookups for all devices. None turns the override off.
        /// </summary>
        public static RFFrequencyType SelectedQSMFrequency { get => selectedQSMFrequencyType; set => selectedQSMFrequencyType = value; }

        /// <summary>
        /// True only for a QSM lighting module whose known hardware revision lies outside 2 to 5.
        /// It is false for every other type and whenever no firmware info has been resolved yet.
        /// UpdateDeviceInfo can replace availableDeviceFirmwareInfo with the overridden revision,
        /// so later reads judge that overridden revision rather than the reported one.
        /// </summary>
        public bool IsLegacyQSM
        {
            get
            {
                byte hardwareRev = 0;
                if (availableDeviceFirmwareInfo != null)
                {
                    hardwareRev = availableDeviceFirmwareInfo.DeviceHardwareInformation.DeviceHardwareRevision;
                    if (IsDeviceQSM())
                    {
                        List<int> hardwareChecker = new List<int> { 2, 3, 4, 5 };
                        if (!hardwareChecker.Contains(hardwareRev))
                        {
                            return true;
                        }

                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the firmware images this device could be upgraded to, with the branch chosen by
        /// the configured product type. For products that are neither a BACnet expansion module nor
        /// covered by IsQuantumOrMyRoomProduct, it asks the firmware map for a QS list keyed by
        /// model family, product and class plus the database hardware revision. Otherwise
        /// NUIMasterStation, RA3SeetouchKeypad and QS-link devices get a list of zero or one
        /// entries. Every other case returns null, including an Unknown device class.
        /// </summary>
        public List<DeviceFirmwareInfo> AvailableQSDeviceFirmwareInfo
        {
            get
            {
                var device = DomainObject as EnclosureDevice;
                // The product type of the whole configuration, not of this device, picks the
                // branch.
                if (GulliverConfiguration.Instance.ProductType != ProductType.BacnetExpansionModule && !GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                {
                    var enclosureDeviceInfo = device.ModelInfo.EnclosureDeviceInfo;
                    // An Unknown device class skips the lookup and falls through to the final
                    // return null.
                    if (enclosureDeviceInfo.DeviceClassType != DeviceClass.Unknown)
                    {
                        DeviceInfo deviceInfo = null;

                        if (enclosureDeviceInfo.DeviceFamilyType == DeviceFamily.PCB)
                        {
                            // PCB devices with product Other and a database hardware revision at
                            // or above the PCB_OPENADR value are looked up with that value as
                            // their custom revision. All other PCB devices use Undefined.
                            if (enclosureDeviceInfo.DeviceProductType == DeviceProduct.Other && device.HardwareRevision >= (byte)Custom.PCB_OPENADR)
                            {
                                deviceInfo = new DeviceInfo(enclosureDeviceInfo.DeviceFamilyType, enclosureDeviceInfo.DeviceProductType, device.HardwareRevision, (byte)Custom.PCB_OPENADR);
                            }
                            else
                            {
                                deviceInfo = new DeviceInfo(enclosureDeviceInfo.DeviceFamilyType, enclosureDeviceInfo.DeviceProductType, device.HardwareRevision, (byte)Custom.Undefined);
                            }
                        }
                        else
                        {
                            // Non-PCB families default to custom revision 1. Only the two
                            // DeviceClass values tested here use CustomRevisionForDaliDevices,
                            // which is 2.
                            byte customRevision = 1;
                            if (enclosureDeviceInfo.DeviceClassType == DeviceClass.BELRIDOR_ESN_ECO_BWU_112 || enclosureDeviceInfo.DeviceClassType == DeviceClass.BELRIDOR_ESN_ECO_BWU_108)
                            {
                                customRevision = CustomRevisionForDaliDevices;
                            }

                            deviceInfo = new DeviceInfo(enclosureDeviceInfo.DeviceFamilyType, enclosureDeviceInfo.DeviceProductType, device.HardwareRevision, customRevision);
                        }

                        return Singleton<DeviceFirmwareInfoMap>.Instance.GetQSDeviceFirmwareInfo(deviceInfo);
                    }
                }
                else if (EnclosureDeviceType == EnclosureDeviceType.NUIMasterStation || EnclosureDeviceType == EnclosureDeviceType.RA3SeetouchKeypad || IsDeviceOnQSLink)
                {
                    List<DeviceFirmwareInfo> firmwareInfo = new List<DeviceFirmwareInfo>();
                    DeviceFirmwareInfo DeviceFirmwareInfo;

                    // A NUIMasterStation that has a firmware status takes its upgrade info from
                    // its first switch leg controller's runtime object, not from its own reported
                    // hardware. Indexing [0] requires at least one switch leg controller.
                    if (FirmwareRevStatus != null && EnclosureDeviceType == EnclosureDeviceType.NUIMasterStation)
                    {
                        SwitchLegController switchLeg = (device.GetSwitchLegControllers())[0];
                        DeviceFirmwareInfo switchLegDeviceFirmwareInfo = ((SwitchLegControllerRuntimeDomainObject)switchLeg.RuntimeDomainObject).AvailableDeviceFirmwareInfo;
                        if (switchLegDeviceFirmwareInfo != null)
                        {
                            firmwareInfo.Add(switchLegDeviceFirmwareInfo);
                        }

                        return firmwareInfo;
                    }

                    // Other devices start from the info resolved in UpdateFirmwareStatus. That
                    // info is null until a firmware status has been received, which yields an
                    // empty list.
                    DeviceFirmwareInfo = availableDeviceFirmwareInfo;

                    // For a legacy QSM with a selected frequency, the lookup is redone with the
                    // hardware revision mapped from that frequency, keeping the reported family,
                    // product and custom. Example: a QSM reporting hardware revision 1 is legacy
                    // because 1 is not in 2 to 5, so with Band1 selected the lookup uses the
                    // QSM.EU value instead.
                    if (IsLegacyQSM && SelectedQSMFrequency != RFFrequencyType.None && DeviceFirmwareInfo != null)
                    {
                        byte hardwareRev = GetHardwareRev(SelectedQSMFrequency);
                        Log.LogInformation("[LegacyQSM FirmwareInfo] Legacy QSM detected. Original HWRev={OriginalHWRev}, Frequency={Frequency}, Overriding to HWRev={OverriddenHWRev}",
                           DeviceFirmwareInfo.DeviceHardwareInformation.DeviceHardwareRevision,
                          (object)SelectedQSMFrequency,
                          hardwareRev);
                        DeviceInfo overriddenDeviceInfo = new DeviceInfo(
                            DeviceFirmwareInfo.DeviceHardwareInformation.DeviceFamilyType,
                            DeviceFirmwareInfo.DeviceHardwareInformation.DeviceProductType,
                            hardwareRev,
                            DeviceFirmwareInfo.DeviceHardwareInformation.DeviceTypeCustom);
                        DeviceFirmwareInfo = Singleton<DeviceFirmwareInfoMap>.Instance.GetDeviceFirmwareInfo(overriddenDeviceInfo);
                    }
                    if (DeviceFirmwareInfo != null)
                    {
                        firmwareInfo.Add(DeviceFirmwareInfo);
                    }
                    return firmwareInfo;
                }
                return null;
            }
        }

        /// <summary>
        /// Read from the model info on every access rather than cached; nearly every branch in the
        /// class switches on it.
        /// </summary>
        private EnclosureDeviceType EnclosureDeviceType
        {
            get
            {
                return ((EnclosureDevice)DomainObject).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
            }
        }

        /// <summary>
        /// True when the device has a link to a communications master and that link's type
        /// satisfies IsQSOrMyRoomPlusQSLink. HasFirmwareStatus uses it to enable firmware status
        /// for the device.
        /// </summary>
        private bool IsDeviceOnQSLink
        {
            get
            {
                return ((EnclosureDevice)DomainObject).LinkToCommunicationsMasterDevice != null &&
                                    ((EnclosureDevice)DomainObject).LinkToCommunicationsMasterDevice.LinkInfo.LinkType.IsQSOrMyRoomPlusQSLink();
            }
        }

        /// <summary>
        /// Types whose hardware reports a per-component bit set. The constructor creates
        /// processorDeviceComponentState only for these types. The component-state accessors and
        /// methods throw for other types instead of touching the null field.
        /// </summary>
        private bool HasComponentState
        {
            get
            {
                return (EnclosureDeviceType == EnclosureDeviceType.RA3SeetouchKeypad ||
                EnclosureDeviceType.IsDALIDevice() ||
                EnclosureDeviceType == EnclosureDeviceType.QSMLightingModule ||
                EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableDS ||
                EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableRasta ||
                EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableVoltageDetectClassical ||
                EnclosureDeviceType == EnclosureDeviceType.FadeControlModule ||
                EnclosureDeviceType == EnclosureDeviceType.PCBEcoSystemBallastbased ||
                EnclosureDeviceType == EnclosureDeviceType.PanelBallastbased ||
                EnclosureDeviceType == EnclosureDeviceType.ESNPanelBallast ||
                EnclosureDeviceType == EnclosureDeviceType.EnergiCableBallast ||
                EnclosureDeviceType == EnclosureDeviceType.QSMPLightingModule ||
                EnclosureDeviceType == EnclosureDeviceType.QSMDLightingModule ||
                EnclosureDeviceType == EnclosureDeviceType.QSMSDLightingModule ||
                EnclosureDeviceType.IsESNAdaptive() ||
                EnclosureDeviceType == EnclosureDeviceType.IntegrityF6);
            }
        }

        /// <summary>
        /// Returns true for ballast-controlling types and throws for every other type, so it never
        /// returns false. Callers must check the type first or handle the exception.
        /// </summary>
        public bool HasBallasts
        {
            get
            {
                if (EnclosureDeviceType.IsBallastControllingDevice())
                {
                    return true;
                }
                throw new BelridorInvalidArgumentException(I18NStringKey.EXCEPTION_HAS_BALLASTSPROPERTY_ISNT_AVAILABLEFORGIVENDEVICETYPE);
            }
        }

        /// <summary>
        /// Sum of the per-link maximum device counts over this device's ballast link nodes,
        /// recomputed on every read. It sizes the ballast range and each sensor range of the
        /// RA3SeetouchKeypad layout, and the per-link slices of the DALI layout. Example: two
        /// ballast links with a maximum of 64 each give 128.
        /// </summary>
        private ushort MaxNumberOfDevices
        {
            get
            {
                ReadOnlyCollection<LinkNode> linkNodes = (DomainObject as EnclosureDevice).GetLinkNodes();
                ushort maxNumberOfDevices = 0;
                for (int index = 0; index < linkNodes.Count; index++)
                {
                    if (linkNodes[index].LinkType.IsLinkTypeBallast())
                    {
                        maxNumberOfDevices = (ushort)(maxNumberOfDevices + (uint)ModelInfoController.GetController().GetLinkInfo(linkNodes[index].LinkType).MaximumNumberOfDevices);
                    }
                }
                return maxNumberOfDevices;
            }
        }

        /// <summary>
        /// On the first read after a reset, builds a bit set of ceil(NumberOfComponents / 8) * 8
        /// bits, with one bit set for each component number DeviceLookup holds for this device. A
        /// null lookup result leaves every bit clear. Example: 13 components give 2 bytes, so 16
        /// bits. Throws for types without component state.
        /// </summary>
        private BitArray DatabaseDeviceComponentState
        {
            get
            {
                if (HasComponentState)
                {
                    if (this.databaseDeviceComponentState == null)
                    {
                        int arraySize = (int)Math.Ceiling(((EnclosureDevice)DomainObject).ModelInfo.EnclosureDeviceInfo.NumberOfComponents / 8.0);
                        this.databaseDeviceComponentState = new BitArray(arraySize * 8, false);
                        // A duplicate component number sets the same bit again and has no further
                        // effect.
                        List<ushort> componentNumbers = DeviceLookup.GetAllComponentNumbers(base.ObjectId);
                        if (componentNumbers != null)
                        {
                            // For these types, component number n sets bit n - 1. The raw reported
                            // bit set is indexed the same way, which lets Update compare the two
                            // arrays directly.
                            if (EnclosureDeviceType.IsDALIDevice() ||
                                EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableDS ||
                                EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableRasta ||
                                EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableVoltageDetectClassical ||
                                EnclosureDeviceType == EnclosureDeviceType.FadeControlModule ||
                                EnclosureDeviceType == EnclosureDeviceType.PCBEcoSystemBallastbased ||
                                EnclosureDeviceType == EnclosureDeviceType.PanelBallastbased ||
                                EnclosureDeviceType == EnclosureDeviceType.ESNPanelBallast ||
                                EnclosureDeviceType == EnclosureDeviceType.EnergiCableBallast ||
                                EnclosureDeviceType == EnclosureDeviceType.QSMPLightingModule ||
                                EnclosureDeviceType.IsESNAdaptive() ||
                                EnclosureDeviceType == EnclosureDeviceType.IntegrityF6 ||
                                EnclosureDeviceType == EnclosureDeviceType.QSMLightingModule ||
                                EnclosureDeviceType == EnclosureDeviceType.QSMDLightingModule ||
                                EnclosureDeviceType == EnclosureDeviceType.QSMSDLightingModule)
                            {
                                // because we cannot set the ComponentNumber in erdb to 0
                                foreach (ushort componentNumber in componentNumbers)
                                {
                                    this.databaseDeviceComponentState.Set(componentNumber - 1, true);
                                }
                            }
                            else
                            {
                                // The remaining component-state types, such as RA3SeetouchKeypad,
                                // use their component numbers directly as bit indices.
                                foreach (ushort componentNumber in componentNumbers)
                                {
                                    this.databaseDeviceComponentState.Set(componentNumber, true);
                                }
                            }
                        }
                    }
                    return this.databaseDeviceComponentState;
                }
                throw new BelridorException(I18NStringKey.EXCEPTION_ISNT_SUPPORTED_PROPERTY_FOR_DEVICETYPE);
            }
        }

        /// <summary>
        /// Firmware status exists for RA3SeetouchKeypad and for any device on a QS link. The
        /// constructor creates firmwareRevStatus only in those cases, and FirmwareRevStatus and
        /// RefreshDeviceFirmwareStatus check this flag before touching the field.
        /// </summary>
        private bool HasFirmwareStatus
        {
            get
            {
                if (EnclosureDeviceType == EnclosureDeviceType.RA3SeetouchKeypad ||
                    IsDeviceOnQSLink)
                    return true;
                return false;

            }
        }
        #endregion

        #region Private and Protected Methods
        /// <summary>
        /// Covers only the three QSM lighting module types. QSMPLightingModule is not included, so
        /// it is never treated as a legacy QSM.
        /// </summary>
        private bool IsDeviceQSM()
        {
            return ((EnclosureDeviceType == EnclosureDeviceType.QSMLightingModule) || (EnclosureDeviceType == EnclosureDeviceType.QSMDLightingModule) || (EnclosureDeviceType == EnclosureDeviceType.QSMSDLightingModule));
        }

        /// <summary>
        /// Returns a copy one bit longer, with every bit moved up one index and bit 0 clear,
        /// turning a 0-based component index into a 1-based one. Example: bits 1,0,1 become
        /// 0,1,0,1. The input array is not changed.
        /// </summary>
        private BitArray ShiftOneBit(BitArray databaseDeviceComponentState)
        {
            BitArray tempBitArray = new BitArray((databaseDeviceComponentState.Length + 1), false);
            for (int i = 0; i < databaseDeviceComponentState.Length; i++)
            {
                tempBitArray[i + 1] = databaseDeviceComponentState[i];
            }
            return tempBitArray;
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// The monitorable response properties return the last value pushed through Update. The
        /// ForceGetPropertyValue calls in the Refresh methods ask for new values.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("ResponseRecievedForAllConnectedDevices", true, false, RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices)]
        public DeviceResponseStateEnum ResponseRecievedForAllConnectedDevices
        {
            get
            {
                return this.responseRecievedForAllConnectedDevices.PropertyValue;
            }
        }

        [MonitorableRuntimePropertyAttribute("ResponseReceivedForAllConnectedDevicesWithoutBallasts", true, false, RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevicesWithoutBallasts)]
        public DeviceResponseStateEnum ResponseReceivedForAllConnectedDevicesWithoutBallasts
        {
            get
            {
                return this.responseReceivedForAllConnectedDevicesWithoutBallasts.PropertyValue;
            }
        }

        [MonitorableRuntimePropertyAttribute("ResponseReceivedForAllConnectedBallasts", true, false, RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedballasts)]
        public DeviceResponseStateEnum ResponseReceivedForAllConnectedBallasts
        {
            get { return responseReceivedForAllConnectedBallasts.PropertyValue; }
        }

        /// <summary>
        /// Has no type check. The backing property exists only for HasComponentState types, so
        /// other types must not read this property.
        /// </summary>
        public BitArray ProcessorDeviceComponentState
        {
            get
            {
                return processorDeviceComponentState.PropertyValue;
            }
        }

        /// <summary>
        /// Throws for NUIMasterStation and NUIRemoteExtender. Those types are polled through
        /// ResponseRecievedForAllConnectedDevices instead, as RefreshDeviceState shows.
        /// </summary>
        [MonitorableRuntimePropertyAttribute("ResponseRecieved", true, true, RuntimePropertyNumberEnum.ResponseRecieved)]
        public DeviceResponseStateEnum ResponseRecieved
        {
            get
            {
                if (EnclosureDeviceType == EnclosureDeviceType.NUIMasterStation || EnclosureDeviceType == EnclosureDeviceType.NUIRemoteExtender)
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.EXCEPTION_RESPONSERECIEVED_PROPERTY_ISNT_AVAILABLE);
                }
                return this.responseRecieved.PropertyValue;
            }
        }

        /// <summary>
        /// Returns this device's own status when it has one. Otherwise a NUIMasterStation borrows
        /// the status of its first switch leg controller, and every other type gets null.
        /// </summary>
        public FirmwareRevStatus FirmwareRevStatus
        {
            get
            {
                if (HasFirmwareStatus)
                    return firmwareRevStatus.PropertyValue;
                else
                {
                    if (EnclosureDeviceType == EnclosureDeviceType.NUIMasterStation)
                    {
                        SwitchLegController switchLegController = ((EnclosureDevice)DomainObject).GetSwitchLegControllers()[0];
                        if (switchLegController != null)
                            return ((SwitchLegControllerRuntimeDomainObject)switchLegController.RuntimeDomainObject).FirmwareRevStatus;
                    }

                }
                return null;
            }
        }

        /// <summary>
        /// Available only for component-state types. It returns the live field that
        /// UpdateListofComponentsNotInDatabase refills, and only the RA3SeetouchKeypad branch of
        /// that method adds ballasts to it.
        /// </summary>
        public List<DeviceNotInDatabase> BallastsNotInDatabase
        {
            get
            {
                if (this.HasComponentState)
                {
                    return this.ballastsNotInDatabase;
                }
                throw new BelridorException(I18NStringKey.EXCEPTION_BALLASTSNOTINDATABASE_PROPERTY_ISNT_AVAILABLE);
            }
        }

        /// <summary>
        /// Also available for NUIMasterStation, which has no component state. Such a list can still
        /// be filled by another device's AddSensorNotInDatabase when that device reports a sensor
        /// on a ballast this device parents.
        /// </summary>
        public List<DeviceNotInDatabase> SensorsNotInDatabase
        {
            get
            {
                if (this.HasComponentState || EnclosureDeviceType == EnclosureDeviceType.NUIMasterStation)
                {
                    return this.sensorsNotInDatabase;
                }
                throw new BelridorException(I18NStringKey.EXCEPTION_SENSORSNOTINDATABASE_PROPERTY_ISNT_AVAILABLE);
            }
        }
        #endregion

        #region IRuntimeDomainObject Members
        /// <summary>
        /// Entry point for values pushed by the server. For configuration properties only
        /// FirmwareRevStatus is accepted, and any other number throws. Runtime properties are
        /// routed to their backing property, and numbers this class does not handle go to the base
        /// class.
        /// </summary>
        public override void Update(MonitorValue value)
        {
            // Both branches assume the identifier is a WildcardMonitorIdentifier;
            // IsRuntimeProperty false means the number is a configuration property number.
            if (!value.MonitorIdentifier.IsRuntimeProperty)
            {
                switch (((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                {
                    case (ushort)ConfigurationPropertyNumberEnum.FirmwareRevStatus:
                        // The firmware status payload is the raw byte layout that
                        // UpdateFirmwareStatus parses.
                        UpdateFirmwareStatus((byte[])value.ParameterValue);
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
            else
            {
                switch ((((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber))
                {
                    case (ushort)RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices:
                        this.responseRecievedForAllConnectedDevices.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        break;
                    case (ushort)RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevicesWithoutBallasts:
                        this.responseReceivedForAllConnectedDevicesWithoutBallasts.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        break;
                    case (ushort)RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedballasts:
                        this.responseReceivedForAllConnectedBallasts.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        break;
                    case (ushort)RuntimePropertyNumberEnum.ResponseRecieved:
                        this.responseRecieved.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        break;
                    // The composite response number feeds the same backing property as the plain
                    // response, so either monitor updates ResponseRecieved.
                    case (ushort)RuntimePropertyNumberEnum.CompositeResponseRecieved:
                        this.responseRecieved.UpdateValueByServer((DeviceResponseStateEnum)value.ParameterValue);
                        break;
                    case (ushort)RuntimePropertyNumberEnum.DeviceComponentState:
                        // Component-state reports from this one device class are ignored. The
                        // stored bit set, the cached database bits and the not-in-database lists
                        // stay as they were.
                        if (((EnclosureDevice)DomainObject).DeviceClassType == DeviceClass.BELRIDOR_ESN_ECO_BWU_112)
                        {
                            break;
                        }
                        byte[] bytes = (byte[])value.ParameterValue;
                        Array.Reverse(bytes); // Sending device component state bytes in reverse order, to obtain the desired sensing sequence by using bit array
                        // BitArray(byte[]) puts the lowest bit of byte 0 at index 0, so after the
                        // reversal the last byte received supplies bits 0 to 7. Array.Reverse
                        // works in place, so the array held in value is reordered too. Example: a
                        // payload of 0x01, 0x80 becomes 0x80, 0x01, which sets bits 7 and 8.
                        BitArray bitArray = new BitArray(bytes);
                        // This is a second independent array built from the same bytes, not a copy
                        // of bitArray. For the listed types it is replaced by the shifted copy;
                        // for all others it is stored unshifted.
                        BitArray tempBitArray = new BitArray(bytes);
                        if (EnclosureDeviceType.IsDALIDevice() ||
                            EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableDS ||
                            EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableRasta ||
                            EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableVoltageDetectClassical ||
                            EnclosureDeviceType == EnclosureDeviceType.FadeControlModule ||
                            EnclosureDeviceType == EnclosureDeviceType.PCBEcoSystemBallastbased ||
                            EnclosureDeviceType == EnclosureDeviceType.PanelBallastbased ||
                            EnclosureDeviceType.IsESNAdaptive() ||
                            EnclosureDeviceType == EnclosureDeviceType.IntegrityF6 ||
                            EnclosureDeviceType == EnclosureDeviceType.ESNPanelBallast ||
                            EnclosureDeviceType == EnclosureDeviceType.EnergiCableBallast ||
                            EnclosureDeviceType == EnclosureDeviceType.QSMPLightingModule ||
                            EnclosureDeviceType == EnclosureDeviceType.QSMLightingModule ||
                            EnclosureDeviceType == EnclosureDeviceType.QSMDLightingModule ||
                            EnclosureDeviceType == EnclosureDeviceType.QSMSDLightingModule)
                        {
                            // The stored property gets the 1-based layout. The unshifted bitArray
                            // is kept for the comparisons below because the cached database bits
                            // for these types are indexed by component number minus one as well.
                            tempBitArray = ShiftOneBit(bitArray);
                        }
                        this.processorDeviceComponentState.UpdateValueByServer(tempBitArray);
                        Log.LogInformation("EnclosureDeviceRuntimeDomainObject: Update() method and enclosure device is {EnclosureDeviceType}", EnclosureDeviceType);
                        // Reading DatabaseDeviceComponentState here builds the cache if it is
                        // empty, so this logs the database bits as they were last built.
                        Log.LogInformation("Device Component state before setting to null: {DatabaseDeviceComponentState}", DatabaseDeviceComponentState.ToBitString());
                        // Dropping the cache makes the two comparisons below rebuild it from
                        // DeviceLookup, so they pick up any database changes since the last
                        // report. The reset must come before those calls, not after them.
                        this.databaseDeviceComponentState = null;
                        // Both comparisons receive the raw bit set, the not-in-database pass first
                        // and the connection pass second. BitArray.Xor and And require equal
                        // lengths, so the report must carry ceil(NumberOfComponents / 8) bytes;
                        // otherwise they throw ArgumentException.
                        this.UpdateListofComponentsNotInDatabase(bitArray);
                        this.UpdateComponentsNotConnected(bitArray);
                        Log.LogInformation("After updated the DatabaseDeviceComponentState: {DatabaseDeviceComponentState}", DatabaseDeviceComponentState.ToBitString());
                        break;
                    default:
                        // Any other runtime property number is left to the base device class.
                        base.Update(value);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a property number back to the name of its backing property. Numbers not listed,
        /// including CompositeResponseRecieved, fall through to InvalidOperationException. The
        /// component-state and firmware cases dereference fields that exist only for types that
        /// have those properties.
        /// </summary>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            if (isRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)propertyNumber)
                {
                    case RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices:
                        return this.responseRecievedForAllConnectedDevices.PropertyName;
                    case RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevicesWithoutBallasts:
                        return this.responseReceivedForAllConnectedDevicesWithoutBallasts.PropertyName;
                    case RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedballasts:
                        return this.responseReceivedForAllConnectedBallasts.PropertyName;
                    case RuntimePropertyNumberEnum.ResponseRecieved:
                        return this.responseRecieved.PropertyName;
                    case RuntimePropertyNumberEnum.DeviceComponentState:
                        return this.processorDeviceComponentState.PropertyName;
                }
            }
            else
            {
                switch (propertyNumber)
                {
                    case (ushort)ConfigurationPropertyNumberEnum.FirmwareRevStatus:
                        return this.firmwareRevStatus.PropertyName;
                }
            }
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Re-resolves firmware info from the hardware info already held, so that a new
        /// SelectedQSMFrequency takes effect. Requires availableDeviceFirmwareInfo to be set, which
        /// UpdateFirmwareStatus does.
        /// </summary>
        public void UpdateDeviceInfo()
        {
            UpdateDeviceInfo(availableDeviceFirmwareInfo.DeviceHardwareInformation);
        }

        /// <summary>
        /// Resolves firmware info for the given hardware, first swapping in the frequency-mapped
        /// hardware revision when IsLegacyQSM holds and a frequency is selected. IsLegacyQSM reads
        /// the availableDeviceFirmwareInfo stored before this call, not deviceInfo, so the stored
        /// info decides whether the override applies.
        /// </summary>
        private void UpdateDeviceInfo(DeviceInfo deviceInfo)
        {
            if (IsLegacyQSM && SelectedQSMFrequency != RFFrequencyType.None)
            {
                byte hardwareRev = GetHardwareRev(SelectedQSMFrequency);

                Log.LogInformation("[LegacyQSM Update] Legacy QSM detected. Original HWRev={OriginalHWRev}, Frequency={Frequency}, Overriding to HWRev={OverriddenHWRev}",
                                   deviceInfo.DeviceHardwareRevision,
                                   SelectedQSMFrequency,
                                   hardwareRev);

                deviceInfo = new DeviceInfo(
                    deviceInfo.DeviceFamilyType,
                    deviceInfo.DeviceProductType,
                    hardwareRev,
                    deviceInfo.DeviceTypeCustom
                );
            }

            // The result replaces the field. A null result makes IsLegacyQSM read false until the
            // next update.
            availableDeviceFirmwareInfo = Singleton<DeviceFirmwareInfoMap>.Instance.GetDeviceFirmwareInfo(deviceInfo);

        }

        /// <summary>
        /// Maps the four RF bands to QSM hardware revision values. None, and any value not listed,
        /// give 0.
        /// </summary>
        public static byte GetHardwareRev(RFFrequencyType frequency)
        {
            byte hardwareRev = 0;
            switch (frequency)
            {
                case RFFrequencyType.Band1:
                    hardwareRev = (byte)QSM.EU;
                    break;
                case RFFrequencyType.Band2:
                    hardwareRev = (byte)QSM.UK;
                    break;
                case RFFrequencyType.Band3:
                    hardwareRev = (byte)QSM.Japan;
                    break;
                case RFFrequencyType.Band4:
                    hardwareRev = (byte)QSM.ANZ;
                    break;
            }
            return hardwareRev;
        }
        /// <summary>
        /// It is used to check whether enclosure device supports response received or not.
        /// </summary>
        /// <returns></returns>
        private bool IsDeviceForResponseReceivedCommand()
        {
            bool isResponseRecievedCommandSupported = false;
            // Types that answer for themselves alone. RefreshDeviceState and
            // RefreshDeviceStateWithoutBallasts poll only responseRecieved for these types.
            switch (EnclosureDeviceType)
            {
                case EnclosureDeviceType.AreaController:
                case EnclosureDeviceType.Tap:
                case EnclosureDeviceType.NUIPageStationPlate:
                case EnclosureDeviceType.NUIRemoteExtenderCat5:
                case EnclosureDeviceType.NUIRemoteExtenderPage:
                case EnclosureDeviceType.NUIRemoteExtenderPageCat5:
                case EnclosureDeviceType.RA3SeetouchKeypadCat5:
                case EnclosureDeviceType.RPSSeetouchKeypad:
                case EnclosureDeviceType.RPSSeetouchKeypadCat5:
                case EnclosureDeviceType.RPSSeetouchKeypadGlasbyC:
                case EnclosureDeviceType.NUIPageStationPlateCat5:
                case EnclosureDeviceType.QSMLightingModule:
                case EnclosureDeviceType.QSMPLightingModule:
                case EnclosureDeviceType.EnergiCableBallast:
                case EnclosureDeviceType.PCBEcoSystemBallastbased:
                case EnclosureDeviceType.PCBOpenAddressableVoltageDetectClassical:
                case EnclosureDeviceType.IntegrityAccess:
                case EnclosureDeviceType.IntegrityFalconKeypad:
                case EnclosureDeviceType.PCBWallSwitch:
                case EnclosureDeviceType.QSMDLightingModule:
                case EnclosureDeviceType.QSMSDLightingModule:
                case EnclosureDeviceType.PCBWallSwitchCat5:
                case EnclosureDeviceType.RANovakKeypad:
                case EnclosureDeviceType.RANovakKeypadCat5:
                case EnclosureDeviceType.IntegrityF6:
                case EnclosureDeviceType.Seeso:
                case EnclosureDeviceType.RAGlassKeypad:
                case EnclosureDeviceType.RAGlassKeypadCat5:
                case EnclosureDeviceType.IntegrityLicense:
                case EnclosureDeviceType.ESNPanelBallast:
                case EnclosureDeviceType.PanelBallastbased:
                case EnclosureDeviceType.PCBWallSwitchCat5NoFirmware:
                case EnclosureDeviceType.PCBWallSwitchNoFirmware:
                case EnclosureDeviceType.FadeControlModule:
                case EnclosureDeviceType.MiniWall:
                case EnclosureDeviceType.RA3HubWithButtonAssembly:
                    isResponseRecievedCommandSupported = true;
                    break;
            }

            return isResponseRecievedCommandSupported;
        }
        
        /// <summary>
        /// Polls according to type. Self-reporting types poll their own response, and the five
        /// aggregating types poll the all-connected-devices flag. Component-state gateways poll the
        /// component bits first, then their own response, then all connected devices. Types in none
        /// of these groups poll nothing here. Firmware status is polled last for every type that
        /// has it.
        /// </summary>
        public void RefreshDeviceState(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (IsDeviceForResponseReceivedCommand())
            {
                //response recieved for device
                this.responseRecieved.ForceGetPropertyValue(cancellationToken);
            }
            else
            {
                switch (EnclosureDeviceType)
                {
                    case EnclosureDeviceType.PCBEcoSystemBallastController:
                    case EnclosureDeviceType.NUIMasterStation:
                    case EnclosureDeviceType.NUIRemoteExtender:
                    case EnclosureDeviceType.QsWizardStation:
                    case EnclosureDeviceType.Illum8:

                        //response recieved for all connected devices
                        this.responseRecievedForAllConnectedDevices.ForceGetPropertyValue(cancellationToken);
                        break;

                    case EnclosureDeviceType.RA3SeetouchKeypad:
                    case EnclosureDeviceType.PCBOpenAddressableRF:
                    case EnclosureDeviceType.PCBOpenAddressableDS:
                    case EnclosureDeviceType.PCBOpenAddressableRasta:
                    case EnclosureDeviceType.SDDaliAstroEcoSystemBallast:
                    case EnclosureDeviceType.QsmDaliSdModule:
                        GetDeviceComponentState(cancellationToken);
                        this.responseRecieved.ForceGetPropertyValue(cancellationToken);
                        this.responseRecievedForAllConnectedDevices.ForceGetPropertyValue(cancellationToken);
                        break;
                }
            }
            
            // Runs whether or not a type matched above. The token is not checked here; it is
            // passed on to the property request.
            RefreshDeviceFirmwareStatus(cancellationToken);
        }
        
        /// <summary>
        /// Works like RefreshDeviceState, with three differences: aggregators poll the
        /// without-ballasts flag, NUIMasterStation and NUIRemoteExtender poll nothing but firmware,
        /// and gateways skip the all-connected-devices flag.
        /// </summary>
        public void RefreshDeviceStateWithoutBallasts(CancellationToken cancellationToken)
        {
            if (IsDeviceForResponseReceivedCommand())
            {
                //response recieved for device
                this.responseRecieved.ForceGetPropertyValue(cancellationToken);
            }
            else
            {
                switch (EnclosureDeviceType)
                {
                    case EnclosureDeviceType.PCBEcoSystemBallastController:
                    case EnclosureDeviceType.QsWizardStation:
                    case EnclosureDeviceType.Illum8:
                        //response recieved for all connected devices without ballasts recieved
                        this.responseReceivedForAllConnectedDevicesWithoutBallasts.ForceGetPropertyValue(cancellationToken);
                        break;
                    case EnclosureDeviceType.RA3SeetouchKeypad:
                    case EnclosureDeviceType.PCBOpenAddressableRF:
                    case EnclosureDeviceType.PCBOpenAddressableDS:
                    case EnclosureDeviceType.PCBOpenAddressableRasta:
                    case EnclosureDeviceType.SDDaliAstroEcoSystemBallast:
                    case EnclosureDeviceType.QsmDaliSdModule:
                        GetDeviceComponentState(cancellationToken);
                        this.responseRecieved.ForceGetPropertyValue(cancellationToken);
                        break;
                }
            }
            RefreshDeviceFirmwareStatus(cancellationToken);
        }
        
        /// <summary>
        /// Polls ballast responses. NUIMasterStation and NUIRemoteExtender ask only for the
        /// all-ballasts flag, while gateways first refresh their component bits and their own
        /// response. Cancellation is checked between the steps, so a cancelled refresh stops before
        /// its next request and also skips firmware.
        /// </summary>
        public void RefreshBallastState(CancellationToken cancellationToken)
        {
            switch (EnclosureDeviceType)
            {
                case EnclosureDeviceType.NUIMasterStation:
                case EnclosureDeviceType.NUIRemoteExtender:
                    //response recieved for all connected Ballasts
                    this.responseReceivedForAllConnectedBallasts.ForceGetPropertyValue(cancellationToken);
                    break;
                case EnclosureDeviceType.RA3SeetouchKeypad:
                case EnclosureDeviceType.PCBOpenAddressableRF:
                case EnclosureDeviceType.PCBOpenAddressableDS:
                case EnclosureDeviceType.PCBOpenAddressableRasta:
                case EnclosureDeviceType.SDDaliAstroEcoSystemBallast:
                case EnclosureDeviceType.QsmDaliSdModule:
                    GetDeviceComponentState(cancellationToken);

                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                    
                    this.responseRecieved.ForceGetPropertyValue(cancellationToken);

                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                    
                    //response recieved for all connected Ballasts
                    this.responseReceivedForAllConnectedBallasts.ForceGetPropertyValue(cancellationToken);
                    break;
            }

            if (cancellationToken.IsCancellationRequested == false)
            {
                RefreshDeviceFirmwareStatus(cancellationToken);
            }
        }
        
        /// <summary>
        /// Does nothing for types without firmware status, whose firmwareRevStatus field is null.
        /// </summary>
        public void RefreshDeviceFirmwareStatus(CancellationToken cancellationToken)
        {
            if (HasFirmwareStatus)
                firmwareRevStatus.ForceGetPropertyValue(cancellationToken);
        }
        #endregion

        /// <summary>
        /// Returns quietly when cancellation is already requested. Otherwise it asks the device for
        /// its component bits, which are processed when a DeviceComponentState value reaches
        /// Update. Throws for types without component state.
        /// </summary>
        public void GetDeviceComponentState(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (cancellationToken.IsCancellationRequested == true)
            {
                return;
            }

            if (HasComponentState)
            {
                this.processorDeviceComponentState.ForceGetPropertyValue(cancellationToken);
            }
            else
            {
                throw new BelridorException(I18NStringKey.EXCEPTION_GETDEVICECOMPONENTSTATE_METHOD_ISNT_SUPPORTED);
            }
        }

        /// <summary>
        /// Sets the stored bit set to null through the same server-update path. The cached database
        /// bits and the not-in-database lists are left unchanged.
        /// </summary>
        public void ResetDeviceComponentState()
        {
            if (HasComponentState)
            {
                this.processorDeviceComponentState.UpdateValueByServer(null);
            }
            else
            {
                throw new BelridorException(I18NStringKey.EXCEPTION_RESET_DEVICE_COMPONENT_STATE_METHOD_IS_NOT_SUPPORTED);
            }
        }

        #region IHasCompositeMonitorableRuntimeProperty Members
        /// <summary>
        /// Builds the monitor tree for a named property of this device, or returns null when the
        /// name or the type has no case. Connected-device flags combine as DeviceState (any responding
        /// device answers for the device), and the ballast flag as DeviceStateForConnectedBallasts.
        /// Device failure counts use DeviceFailure, and CompositeResponseRecieved is a DeviceState
        /// over one leaf for this device's own response. Children for linked devices come from
        /// AddChildCompositeMoniterForEnclosureDevice, which calls back into this method on their
        /// runtime objects.
        /// </summary>
        public CompositeMonitorIdentifier GetCompositeMonitorIdentifier(string propertyName)
        {
            CompositeMonitorIdentifier compositeMonitorIdentifier = null;
            LeafMonitorIdentifier leafMonitorIdentifier = null;
            EnclosureDevice device = ((EnclosureDevice)base.DomainObject);

            switch (propertyName)
            {
                case "ResponseRecievedForAllConnectedDevices":
                    switch (EnclosureDeviceType)
                    {
                        // All three type groups build the same DeviceState node. They differ only in how
                        // AddChildCompositeMoniterForEnclosureDevice finds the children for each
                        // type.
                        case EnclosureDeviceType.RA3SeetouchKeypad:
                        case EnclosureDeviceType.PCBOpenAddressableDS:
                        case EnclosureDeviceType.PCBOpenAddressableRasta:
                            compositeMonitorIdentifier = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices, true, MonitorValueCalculatorType.DeviceState);
                            this.AddChildCompositeMoniterForEnclosureDevice(compositeMonitorIdentifier, propertyName);
                            break;

                        case EnclosureDeviceType.PCBOpenAddressableRF:
                        case EnclosureDeviceType.SDDaliAstroEcoSystemBallast:
                        case EnclosureDeviceType.QsmDaliSdModule:
                            compositeMonitorIdentifier = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices, true, MonitorValueCalculatorType.DeviceState);
                            this.AddChildCompositeMoniterForEnclosureDevice(compositeMonitorIdentifier, propertyName);
                            break;

                        case EnclosureDeviceType.PCBEcoSystemBallastController:
                        case EnclosureDeviceType.NUIMasterStation:
                        case EnclosureDeviceType.NUIRemoteExtender:
                        case EnclosureDeviceType.QsWizardStation:
                        case EnclosureDeviceType.Illum8:
                            compositeMonitorIdentifier = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices, true, MonitorValueCalculatorType.DeviceState);
                            this.AddChildCompositeMoniterForEnclosureDevice(compositeMonitorIdentifier, propertyName);
                            break;
                    }
                    break;

                case "ResponseReceivedForAllConnectedDevicesWithoutBallasts":
                    switch (EnclosureDeviceType)
                    {
                        case EnclosureDeviceType.PCBEcoSystemBallastController:
                        case EnclosureDeviceType.QsWizardStation:
                        case EnclosureDeviceType.Illum8:
                            compositeMonitorIdentifier = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevicesWithoutBallasts, true, MonitorValueCalculatorType.DeviceState);
                            this.AddChildCompositeMoniterForEnclosureDevice(compositeMonitorIdentifier, propertyName);
                            break;
                    }

                    break;

                case "ResponseReceivedForAllConnectedBallasts":
                    switch (EnclosureDeviceType)
                    {
                        case EnclosureDeviceType.RA3SeetouchKeypad:
                        case EnclosureDeviceType.NUIMasterStation:
                        case EnclosureDeviceType.PCBOpenAddressableRF:
                        case EnclosureDeviceType.NUIRemoteExtender:
                        case EnclosureDeviceType.PCBOpenAddressableDS:
                        case EnclosureDeviceType.PCBOpenAddressableRasta:
                        case EnclosureDeviceType.SDDaliAstroEcoSystemBallast:
                        case EnclosureDeviceType.QsmDaliSdModule:
                            // Uses DeviceStateForConnectedBallasts where the connected-devices trees use DeviceState. For
                            // NUIMasterStation and NUIRemoteExtender, the children are switch-leg
                            // and emitter leaves plus the response of the communications master.
                            compositeMonitorIdentifier = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedballasts, true, MonitorValueCalculatorType.DeviceStateForConnectedBallasts);
                            this.AddChildCompositeMoniterForEnclosureDevice(compositeMonitorIdentifier, propertyName);
                            break;
                    }

                    break;

                case "NumberOfDeviceFailure":
                    switch (EnclosureDeviceType)
                    {
                        // Gateways count failures over a leaf for their own response. Through link
                        // walking, they also include the NumberOfDeviceFailure trees of the
                        // devices assigned to their links.
                        case EnclosureDeviceType.RA3SeetouchKeypad:
                        case EnclosureDeviceType.PCBOpenAddressableDS:
                        case EnclosureDeviceType.PCBOpenAddressableRasta:
                            compositeMonitorIdentifier = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.NumberOfDeviceFailure, true, MonitorValueCalculatorType.DeviceFailure);
                            leafMonitorIdentifier = new LeafMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecieved, true);
                            compositeMonitorIdentifier.AddChild(leafMonitorIdentifier);
                            this.AddChildCompositeMoniterForEnclosureDevice(compositeMonitorIdentifier, propertyName);
                            break;
                        case EnclosureDeviceType.PCBOpenAddressableRF:
                        case EnclosureDeviceType.SDDaliAstroEcoSystemBallast:
                        case EnclosureDeviceType.QsmDaliSdModule:
                            compositeMonitorIdentifier = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.NumberOfDeviceFailure, true, MonitorValueCalculatorType.DeviceFailure);
                            leafMonitorIdentifier = new LeafMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecieved, true);
                            compositeMonitorIdentifier.AddChild(leafMonitorIdentifier);
                            this.AddChildCompositeMoniterForEnclosureDevice(compositeMonitorIdentifier, propertyName);
                            break;
                        case EnclosureDeviceType.PCBEcoSystemBallastController:
                        case EnclosureDeviceType.NUIMasterStation:
                        case EnclosureDeviceType.NUIRemoteExtender:
                        case EnclosureDeviceType.QsWizardStation:
                        case EnclosureDeviceType.Illum8:
                            // Aggregators get no leaf of their own. Their single child is the
                            // whole connected-devices or-tree, and
                            // AddChildCompositeMoniterForEnclosureDevice is not called for this
                            // node.
                            compositeMonitorIdentifier = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.NumberOfDeviceFailure, true, MonitorValueCalculatorType.DeviceFailure);
                            compositeMonitorIdentifier.AddChild(GetCompositeMonitorIdentifier("ResponseRecievedForAllConnectedDevices"));
                            break;
                        case EnclosureDeviceType.AreaController:
                        case EnclosureDeviceType.Tap:
                        case EnclosureDeviceType.NUIPageStationPlate:
                        case EnclosureDeviceType.NUIRemoteExtenderCat5:
                        case EnclosureDeviceType.NUIRemoteExtenderPage:
                        case EnclosureDeviceType.NUIRemoteExtenderPageCat5:
                        case EnclosureDeviceType.RA3SeetouchKeypadCat5:
                        case EnclosureDeviceType.RPSSeetouchKeypad:
                        case EnclosureDeviceType.RPSSeetouchKeypadCat5:
                        case EnclosureDeviceType.RPSSeetouchKeypadGlasbyC:
                        case EnclosureDeviceType.NUIPageStationPlateCat5:
                        case EnclosureDeviceType.QSMLightingModule:
                        case EnclosureDeviceType.QSMPLightingModule:
                        case EnclosureDeviceType.EnergiCableBallast:
                        case EnclosureDeviceType.PCBEcoSystemBallastbased:
                        case EnclosureDeviceType.PCBOpenAddressableVoltageDetectClassical:
                        case EnclosureDeviceType.IntegrityAccess:
                        case EnclosureDeviceType.IntegrityFalconKeypad:
                        case EnclosureDeviceType.PCBWallSwitch:
                        case EnclosureDeviceType.QSMDLightingModule:
                        case EnclosureDeviceType.QSMSDLightingModule:
                        case EnclosureDeviceType.PCBWallSwitchCat5:
                        case EnclosureDeviceType.RANovakKeypad:
                        case EnclosureDeviceType.RANovakKeypadCat5:
                        case EnclosureDeviceType.IntegrityF6:
                        case EnclosureDeviceType.Seeso:
                        case EnclosureDeviceType.RAGlassKeypad:
                        case EnclosureDeviceType.RpsSeetouchKeypadVerone:
                        case EnclosureDeviceType.RAGlassKeypadCat5:
                        case EnclosureDeviceType.IntegrityLicense:
                        case EnclosureDeviceType.ESNPanelBallast:
                        case EnclosureDeviceType.PanelBallastbased:
                        case EnclosureDeviceType.PCBWallSwitchCat5NoFirmware:
                        case EnclosureDeviceType.PCBWallSwitchNoFirmware:
                        case EnclosureDeviceType.FadeControlModule:
                        case EnclosureDeviceType.QsTouchScreenVerone:
                        case EnclosureDeviceType.MiniWall:
                        case EnclosureDeviceType.RA3HubWithButtonAssembly:
                            // Single devices sum one leaf, their own response. These are the nodes
                            // that gateway failure trees pick up for their assigned devices.
                            compositeMonitorIdentifier = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.NumberOfDeviceFailure, true, MonitorValueCalculatorType.DeviceFailure);
                            leafMonitorIdentifier = new LeafMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecieved, true);
                            compositeMonitorIdentifier.AddChild(leafMonitorIdentifier);
                            break;
                        default:
                            // Any other type gets no tree and the method returns null; this log
                            // line is the only trace.
                            Log.LogInformation("MonitorIdentifier is coming null for enclosure device type {EnclosureDeviceType}", EnclosureDeviceType);
                            break;
                    }
                    break;

                case "ResponseRecieved":
                    switch (EnclosureDeviceType)
                    {
                        case EnclosureDeviceType.AreaController:
                        case EnclosureDeviceType.RA3SeetouchKeypad:
                        case EnclosureDeviceType.Tap:
                        case EnclosureDeviceType.NUIPageStationPlate:
                        case EnclosureDeviceType.NUIRemoteExtenderCat5:
                        case EnclosureDeviceType.NUIRemoteExtenderPage:
                        case EnclosureDeviceType.NUIRemoteExtenderPageCat5:
                        case EnclosureDeviceType.RA3SeetouchKeypadCat5:
                        case EnclosureDeviceType.RPSSeetouchKeypad:
                        case EnclosureDeviceType.RPSSeetouchKeypadCat5:
                        case EnclosureDeviceType.RPSSeetouchKeypadGlasbyC:
                        case EnclosureDeviceType.PCBOpenAddressableRF:
                        case EnclosureDeviceType.NUIPageStationPlateCat5:
                        case EnclosureDeviceType.QSMLightingModule:
                        case EnclosureDeviceType.PCBOpenAddressableDS:
                        case EnclosureDeviceType.QSMPLightingModule:
                        case EnclosureDeviceType.EnergiCableBallast:
                        case EnclosureDeviceType.PCBEcoSystemBallastbased:
                        case EnclosureDeviceType.PCBOpenAddressableVoltageDetectClassical:
                        case EnclosureDeviceType.IntegrityAccess:
                        case EnclosureDeviceType.IntegrityFalconKeypad:
                        case EnclosureDeviceType.PCBWallSwitch:
                        case EnclosureDeviceType.QSMDLightingModule:
                        case EnclosureDeviceType.QSMSDLightingModule:
                        case EnclosureDeviceType.PCBWallSwitchCat5:
                        case EnclosureDeviceType.RANovakKeypad:
                        case EnclosureDeviceType.RANovakKeypadCat5:
                        case EnclosureDeviceType.IntegrityF6:
                        case EnclosureDeviceType.Seeso:
                        case EnclosureDeviceType.PCBOpenAddressableRasta:
                        case EnclosureDeviceType.RAGlassKeypad:
                        case EnclosureDeviceType.RAGlassKeypadCat5:
                        case EnclosureDeviceType.QsWizardStation:
                        case EnclosureDeviceType.IntegrityLicense:
                        case EnclosureDeviceType.Illum8:
                        case EnclosureDeviceType.SDDaliAstroEcoSystemBallast:
                        case EnclosureDeviceType.ESNPanelBallast:
                        case EnclosureDeviceType.PanelBallastbased:
                        case EnclosureDeviceType.PCBWallSwitchCat5NoFirmware:
                        case EnclosureDeviceType.PCBWallSwitchNoFirmware:
                        case EnclosureDeviceType.FadeControlModule:
                        case EnclosureDeviceType.QsmDaliSdModule:
                        case EnclosureDeviceType.MiniWall:
                        case EnclosureDeviceType.RA3HubWithButtonAssembly:
                            // Uses the CompositeResponseRecieved number, which Update routes to
                            // the same backing property as ResponseRecieved.
                            compositeMonitorIdentifier = new CompositeMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.CompositeResponseRecieved, true, MonitorValueCalculatorType.DeviceState);
                            leafMonitorIdentifier = new LeafMonitorIdentifier(this.ObjectId, this.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecieved, true);
                            compositeMonitorIdentifier.AddChild((MonitorIdentifier)leafMonitorIdentifier);
                            break;
                    }
                    break;
            }
            return compositeMonitorIdentifier;
        }

        /// <summary>
        /// Adds children to cmi by walking this device's links. RA3SeetouchKeypad and the DS and
        /// Rasta types recurse into devices assigned to their GeneralDigitalAssignable links, while
        /// the RF and DALI gateway types recurse into non-DALI devices on their DALI links. NUI
        /// stations and the ballast controller add leaves for assigned switch legs and emitters
        /// plus their communications master. The wizard station and Illum8 add response leaves for
        /// devices on their own links. Other types add nothing.
        /// </summary>
        private void AddChildCompositeMoniterForEnclosureDevice(CompositeMonitorIdentifier cmi, string propertyName)
        {
            EnclosureDevice domainObject = (EnclosureDevice)this.DomainObject;
            switch (EnclosureDeviceType)
            {
                case EnclosureDeviceType.RA3SeetouchKeypad:
                case EnclosureDeviceType.PCBOpenAddressableDS:
                case EnclosureDeviceType.PCBOpenAddressableRasta:
                    foreach (LinkNode node in domainObject.GetLinkNodes())
                    {
                        if (node.LinkType == LinkType.GeneralDigitalAssignable)
                        {
                            foreach (LinkNode assignedNode in node.LinkAssignedTo.GetAssignedLinkNodes())
                            {
                                // Skips nodes owned by this device, so the recursion visits only
                                // other devices. Each assigned node must belong to an
                                // EnclosureDevice, because the result of the as-cast is used
                                // without a null check.
                                if ((DomainDeviceBase)assignedNode.BelridorParent != this.DomainObject)
                                {
                                    EnclosureDevice assignedDevice = assignedNode.BelridorParent as EnclosureDevice;
                                    cmi.AddChild(((EnclosureDeviceRuntimeDomainObject)assignedDevice.RuntimeDomainObject).GetCompositeMonitorIdentifier(propertyName));
                                }
                            }
                        }
                    }
                    break;
                case EnclosureDeviceType.PCBOpenAddressableRF:
                case EnclosureDeviceType.SDDaliAstroEcoSystemBallast:
                case EnclosureDeviceType.QsmDaliSdModule:
                    foreach (LinkNode node in domainObject.GetLinkNodes())
                    {
                        if (node.LinkType.IsDaliLink())
                        {
                            foreach (LinkNode assignedNode in node.LinkAssignedTo.GetAssignedLinkNodes())
                            {
                                // Recurses only into assigned devices whose type is not a DALI
                                // device. The parent must also be an EnclosureDevice for the
                                // as-cast to yield a usable object.
                                if (!((DomainDeviceBase)assignedNode.BelridorParent).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDALIDevice())
                                {
                                    EnclosureDevice assignedDevice = assignedNode.BelridorParent as EnclosureDevice;
                                    cmi.AddChild(((EnclosureDeviceRuntimeDomainObject)assignedDevice.RuntimeDomainObject).GetCompositeMonitorIdentifier(propertyName));
                                }
                            }
                        }
                    }
                    break;
                case EnclosureDeviceType.NUIMasterStation:
                case EnclosureDeviceType.NUIRemoteExtender:
                    // Switch-leg and emitter leaves are left out when IsQuantumResiOrRadioRa3
                    // holds for the configured product. The communications master leaf below is
                    // added either way.
                    if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                    {
                        foreach (SwitchLegController controller in domainObject.GetSwitchLegControllers())
                        {
                            if (controller.AssignedSwitchLeg != null)
                            {
                                LeafMonitorIdentifier monitorIdentifierForSwitchLeg;
                                monitorIdentifierForSwitchLeg = new LeafMonitorIdentifier(controller.Id, controller.ObjectType, (ushort)RuntimePropertyNumberEnum.AssignedSwitchLeg, true);
                                cmi.AddChild(monitorIdentifierForSwitchLeg);
                            }
                        }
                        IEnumerable<EmitterController> emitterControllers = domainObject.GetEmitterControllers();
                        for (int i = 0; i < emitterControllers.Count(); i++)
                        {
                            EmitterController controller = emitterControllers.ElementAt(i);
                            if (controller.AssignedEmitter != null)
                            {
                                LeafMonitorIdentifier monitorIdentifierForAssignedEmitter;
                                // Emitter leaves use the same AssignedSwitchLeg property number as
                                // switch legs, keyed by the emitter controller's id.
                                monitorIdentifierForAssignedEmitter = new LeafMonitorIdentifier(controller.Id, controller.ObjectType, (ushort)RuntimePropertyNumberEnum.AssignedSwitchLeg, true);
                                cmi.AddChild(monitorIdentifierForAssignedEmitter);
                            }
                        }
                    }
                    DomainDeviceBase communicationsMasterDevice = domainObject.CommunicationsMasterDevice;
                    if (communicationsMasterDevice != null)
                    {
                        LeafMonitorIdentifier monitorForCommunicationsMaster;
                        monitorForCommunicationsMaster = new LeafMonitorIdentifier(communicationsMasterDevice.Id, communicationsMasterDevice.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecieved, true);
                        cmi.AddChild((MonitorIdentifier)monitorForCommunicationsMaster);
                    }
                    break;

                case EnclosureDeviceType.PCBEcoSystemBallastController:
                    foreach (SwitchLegController controller in domainObject.GetSwitchLegControllers())
                    {
                        if (controller.AssignedSwitchLeg != null)
                        {
                            LeafMonitorIdentifier monitorIdentifierForSwitchLeg;
                            // This controller type watches StateMonitoredSwitchLeg instead of
                            // AssignedSwitchLeg, and it adds its leaves regardless of product
                            // type.
                            monitorIdentifierForSwitchLeg = new LeafMonitorIdentifier(controller.Id, controller.ObjectType, (ushort)RuntimePropertyNumberEnum.StateMonitoredSwitchLeg, true);
                            cmi.AddChild(monitorIdentifierForSwitchLeg);
                        }
                    }
                    IEnumerable<EmitterController> emitterControllers1 = domainObject.GetEmitterControllers();
                    for (int i = 0; i < emitterControllers1.Count(); i++)
                    {
                        EmitterController controller = emitterControllers1.ElementAt(i);
                        if (controller.AssignedEmitter != null)
                        {
                            LeafMonitorIdentifier monitorIdentifierForAssignedEmitter;
                            monitorIdentifierForAssignedEmitter = new LeafMonitorIdentifier(controller.Id, controller.ObjectType, (ushort)RuntimePropertyNumberEnum.StateMonitoredSwitchLeg, true);
                            cmi.AddChild(monitorIdentifierForAssignedEmitter);
                        }
                    }
                    DomainDeviceBase communicationsMasterDevice1 = domainObject.CommunicationsMasterDevice;
                    if (communicationsMasterDevice1 != null)
                    {
                        LeafMonitorIdentifier monitorForCommunicationsMaster;
                        monitorForCommunicationsMaster = new LeafMonitorIdentifier(communicationsMasterDevice1.Id, communicationsMasterDevice1.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecieved, true);
                        cmi.AddChild((MonitorIdentifier)monitorForCommunicationsMaster);
                    }
                    break;
                case EnclosureDeviceType.QsWizardStation:
                    // Collects the non-owner nodes assigned to the PutonClassNetwork links and
                    // adds a ResponseRecieved leaf for each node's parent. Every such parent must
                    // be a ControlStationDevice, since the cast result is used directly.
                    List<LinkNode> putonLinkNodesForgpu = domainObject.GetLinkNodes().Where(p => p.LinkType == LinkType.PutonClassNetwork).ToList();
                    foreach (LinkNode linkNode in putonLinkNodesForgpu)
                    {
                        List<LinkNode> otherLinkNodesInLinkAssignmentGroupForgpu = putonLinkNodesForgpu.SelectMany(p => p.LinkAssignedTo.ObservableAssignedLinkNodes).Where(p => !p.LinkNodeInfo.IsLinkOwner).ToList();
                        foreach (LinkNode anotherLinkNode in otherLinkNodesInLinkAssignmentGroupForgpu)
                        {
                            ControlStationDevice controlStation = anotherLinkNode.BelridorParent as ControlStationDevice;
                            LeafMonitorIdentifier switchleg = new LeafMonitorIdentifier(controlStation.Id, controlStation.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecieved, true);
                            cmi.AddChild(switchleg);
                        }
                    }
                    break;
                case EnclosureDeviceType.Illum8:
                    // Follows the same pattern on Illum8Loadlink links, with each parent cast to
                    // EnclosureDevice.
                    List<LinkNode> putonLinkNodes = domainObject.GetLinkNodes().Where(p => p.LinkType == LinkType.Illum8Loadlink).ToList();
                    foreach (LinkNode linkNode in putonLinkNodes)
                    {
                        List<LinkNode> otherLinkNodesInLinkAssignmentGroup = putonLinkNodes.SelectMany(p => p.LinkAssignedTo.ObservableAssignedLinkNodes).Where(p => !p.LinkNodeInfo.IsLinkOwner).ToList();
                        foreach (LinkNode anotherLinkNode in otherLinkNodesInLinkAssignmentGroup)
                        {
                            EnclosureDevice enclosureDevice = anotherLinkNode.BelridorParent as EnclosureDevice;
                            LeafMonitorIdentifier switchleg = new LeafMonitorIdentifier(enclosureDevice.Id, enclosureDevice.ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecieved, true);
                            cmi.AddChild(switchleg);
                        }
                    }
                    break;
                default:
                    return;
            }
        }
        
        /// <summary>
        /// Adds the response tree that matches this device's type to cmi, and always returns null,
        /// so callers use it only for that side effect. Self-reporting types add their
        /// ResponseRecieved composite, and aggregators add their connected-devices tree. Gateways
        /// add a leaf for their own response followed by their connected-devices tree.
        /// </summary>
        internal MonitorIdentifier AddResponseRecievedMonitorIdentifer(CompositeMonitorIdentifier cmi)
        {
            switch (EnclosureDeviceType)
            {
                case EnclosureDeviceType.AreaController:
                case EnclosureDeviceType.Tap:
                case EnclosureDeviceType.NUIPageStationPlate:
                case EnclosureDeviceType.NUIRemoteExtenderCat5:
                case EnclosureDeviceType.NUIRemoteExtenderPage:
                case EnclosureDeviceType.NUIRemoteExtenderPageCat5:
                case EnclosureDeviceType.RA3SeetouchKeypadCat5:
                case EnclosureDeviceType.RPSSeetouchKeypad:
                case EnclosureDeviceType.RPSSeetouchKeypadCat5:
                case EnclosureDeviceType.RPSSeetouchKeypadGlasbyC:
                case EnclosureDeviceType.NUIPageStationPlateCat5:
                case EnclosureDeviceType.QSMLightingModule:
                case EnclosureDeviceType.QSMPLightingModule:
                case EnclosureDeviceType.EnergiCableBallast:
                case EnclosureDeviceType.PCBEcoSystemBallastbased:
                case EnclosureDeviceType.PCBOpenAddressableVoltageDetectClassical:
                case EnclosureDeviceType.IntegrityAccess:
                case EnclosureDeviceType.IntegrityFalconKeypad:
                case EnclosureDeviceType.PCBWallSwitch:
                case EnclosureDeviceType.QSMDLightingModule:
                case EnclosureDeviceType.QSMSDLightingModule:
                case EnclosureDeviceType.PCBWallSwitchCat5:
                case EnclosureDeviceType.RANovakKeypad:
                case EnclosureDeviceType.RANovakKeypadCat5:
                case EnclosureDeviceType.IntegrityF6:
                case EnclosureDeviceType.Seeso:
                case EnclosureDeviceType.RAGlassKeypad:
                case EnclosureDeviceType.RAGlassKeypadCat5:
                case EnclosureDeviceType.IntegrityLicense:
                case EnclosureDeviceType.ESNPanelBallast:
                case EnclosureDeviceType.PanelBallastbased:
                case EnclosureDeviceType.PCBWallSwitchCat5NoFirmware:
                case EnclosureDeviceType.PCBWallSwitchNoFirmware:
                case EnclosureDeviceType.FadeControlModule:
                case EnclosureDeviceType.MiniWall:
                case EnclosureDeviceType.RA3HubWithButtonAssembly:
                    cmi.AddChild(GetCompositeMonitorIdentifier("ResponseRecieved"));
                    break;

                case EnclosureDeviceType.PCBEcoSystemBallastController:
                case EnclosureDeviceType.NUIMasterStation:
                case EnclosureDeviceType.NUIRemoteExtender:
                case EnclosureDeviceType.QsWizardStation:
                case EnclosureDeviceType.Illum8:
                    cmi.AddChild(GetCompositeMonitorIdentifier("ResponseRecievedForAllConnectedDevices"));
                    break;

                case EnclosureDeviceType.RA3SeetouchKeypad:
                case EnclosureDeviceType.PCBOpenAddressableRF:
                case EnclosureDeviceType.PCBOpenAddressableDS:
                case EnclosureDeviceType.PCBOpenAddressableRasta:
                case EnclosureDeviceType.SDDaliAstroEcoSystemBallast:
                case EnclosureDeviceType.QsmDaliSdModule:
                    cmi.AddChild(new LeafMonitorIdentifier(ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecieved, true));
                    cmi.AddChild(GetCompositeMonitorIdentifier("ResponseRecievedForAllConnectedDevices"));
                    break;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Ballast-free variant. Gateways and self-reporting types add only their ResponseRecieved
        /// composite, and the three non-NUI aggregators add the without-ballasts tree.
        /// NUIMasterStation and NUIRemoteExtender add nothing. Always returns null.
        /// </summary>
        internal MonitorIdentifier AddResponseRecievedMonitorIdentiferWithoutBallasts(CompositeMonitorIdentifier cmi)
        {
            switch (EnclosureDeviceType)
            {
                case EnclosureDeviceType.AreaController:
                case EnclosureDeviceType.RA3SeetouchKeypad:
                case EnclosureDeviceType.Tap:
                case EnclosureDeviceType.NUIPageStationPlate:
                case EnclosureDeviceType.NUIRemoteExtenderCat5:
                case EnclosureDeviceType.NUIRemoteExtenderPage:
                case EnclosureDeviceType.NUIRemoteExtenderPageCat5:
                case EnclosureDeviceType.RA3SeetouchKeypadCat5:
                case EnclosureDeviceType.RPSSeetouchKeypad:
                case EnclosureDeviceType.RPSSeetouchKeypadCat5:
                case EnclosureDeviceType.RPSSeetouchKeypadGlasbyC:
                case EnclosureDeviceType.PCBOpenAddressableRF:
                case EnclosureDeviceType.NUIPageStationPlateCat5:
                case EnclosureDeviceType.QSMLightingModule:
                case EnclosureDeviceType.PCBOpenAddressableDS:
                case EnclosureDeviceType.QSMPLightingModule:
                case EnclosureDeviceType.EnergiCableBallast:
                case EnclosureDeviceType.PCBEcoSystemBallastbased:
                case EnclosureDeviceType.PCBOpenAddressableVoltageDetectClassical:
                case EnclosureDeviceType.IntegrityAccess:
                case EnclosureDeviceType.IntegrityFalconKeypad:
                case EnclosureDeviceType.PCBWallSwitch:
                case EnclosureDeviceType.QSMDLightingModule:
                case EnclosureDeviceType.QSMSDLightingModule:
                case EnclosureDeviceType.PCBWallSwitchCat5:
                case EnclosureDeviceType.RANovakKeypad:
                case EnclosureDeviceType.RANovakKeypadCat5:
                case EnclosureDeviceType.IntegrityF6:
                case EnclosureDeviceType.Seeso:
                case EnclosureDeviceType.PCBOpenAddressableRasta:
                case EnclosureDeviceType.RAGlassKeypad:
                case EnclosureDeviceType.RAGlassKeypadCat5:
                case EnclosureDeviceType.IntegrityLicense:
                case EnclosureDeviceType.SDDaliAstroEcoSystemBallast:
                case EnclosureDeviceType.ESNPanelBallast:
                case EnclosureDeviceType.PanelBallastbased:
                case EnclosureDeviceType.PCBWallSwitchCat5NoFirmware:
                case EnclosureDeviceType.PCBWallSwitchNoFirmware:
                case EnclosureDeviceType.FadeControlModule:
                case EnclosureDeviceType.QsmDaliSdModule:
                case EnclosureDeviceType.MiniWall:
                case EnclosureDeviceType.RA3HubWithButtonAssembly:
                    cmi.AddChild(GetCompositeMonitorIdentifier("ResponseRecieved"));
                    break;

                case EnclosureDeviceType.PCBEcoSystemBallastController:
                case EnclosureDeviceType.QsWizardStation:
                case EnclosureDeviceType.Illum8:
                    cmi.AddChild(GetCompositeMonitorIdentifier("ResponseReceivedForAllConnectedDevicesWithoutBallasts"));
                    break;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Ballast variant. Only the NUI stations and the gateways contribute, and gateways add
        /// their own response leaf first. Every other type adds nothing. Always returns null.
        /// </summary>
        internal MonitorIdentifier AddResponseRecievedMonitorIdentiferForBallasts(CompositeMonitorIdentifier cmi)
        {
            switch (EnclosureDeviceType)
            {
                case EnclosureDeviceType.NUIMasterStation:
                case EnclosureDeviceType.NUIRemoteExtender:
                    cmi.AddChild(GetCompositeMonitorIdentifier("ResponseReceivedForAllConnectedBallasts"));
                    break;

                case EnclosureDeviceType.RA3SeetouchKeypad:
                case EnclosureDeviceType.PCBOpenAddressableRF:
                case EnclosureDeviceType.PCBOpenAddressableDS:
                case EnclosureDeviceType.PCBOpenAddressableRasta:
                case EnclosureDeviceType.SDDaliAstroEcoSystemBallast:
                case EnclosureDeviceType.QsmDaliSdModule:
                    cmi.AddChild(new LeafMonitorIdentifier(ObjectId, ObjectType, (ushort)RuntimePropertyNumberEnum.ResponseRecieved, true));
                    cmi.AddChild(GetCompositeMonitorIdentifier("ResponseReceivedForAllConnectedBallasts"));
                    break;

                default:
                    break;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Parses a firmware status payload and publishes the resulting FirmwareRevStatus. The
        /// payload holds, in order, the available major, minor and maintenance revisions as three
        /// 16-bit values, then the same three for the firmware running on the device. Four single
        /// bytes follow for family, product, hardware revision and custom, making 16 bytes in all.
        /// The byte order is whatever GulliverProtocolReader uses.
        /// </summary>
        private void UpdateFirmwareStatus(byte[] bytes)
        {
            DeviceInfo processorDeviceInfo = null;
            DeviceFirmwareInfo firmwareRevInfo = null;
            using (System.IO.MemoryStream memStream = new System.IO.MemoryStream(bytes))
            {
                GulliverProtocolReader reader = new GulliverProtocolReader(memStream);
                ushort availableMajorRev = reader.ReadUInt16();
                ushort availableMinorRev = reader.ReadUInt16();
                ushort availableMaintenanceRev = reader.ReadUInt16();
                DeviceFirmwareRev availableFirmwareRev = new DeviceFirmwareRev(null, availableMajorRev, availableMinorRev, availableMaintenanceRev);
                ushort processorMajorRev = reader.ReadUInt16();
                ushort processorMinorRev = reader.ReadUInt16();
                ushort processorMaintenanceRev = reader.ReadUInt16();
                DeviceFirmwareRev processorFirmwareRev = new DeviceFirmwareRev(null, processorMajorRev, processorMinorRev, processorMaintenanceRev);
                DeviceFamily deviceFamily = (DeviceFamily)reader.ReadByte();
                DeviceProduct deviceProduct = (DeviceProduct)reader.ReadByte();
                byte hardwareRev = reader.ReadByte();
                byte custom = reader.ReadByte();
                processorDeviceInfo = new DeviceInfo(deviceFamily, deviceProduct, hardwareRev, custom);
                firmwareRevInfo = new DeviceFirmwareInfo(availableFirmwareRev, processorFirmwareRev, processorDeviceInfo, false);
            }
            if (processorDeviceInfo != null)
            {
                // Storing the reported hardware's info first matters, because UpdateDeviceInfo
                // checks IsLegacyQSM, which reads this field. Only after that check can
                // UpdateDeviceInfo swap in the frequency-mapped revision and store the result.
                availableDeviceFirmwareInfo = Singleton<DeviceFirmwareInfoMap>.Instance.GetDeviceFirmwareInfo(processorDeviceInfo);
                UpdateDeviceInfo(processorDeviceInfo);
            }
            // Computed after UpdateDeviceInfo so that AvailableQSDeviceFirmwareInfo sees the
            // possibly overridden info. The status is logged and then pushed into
            // firmwareRevStatus.
            FirmwareRevStatus firmwareStatus = FirmwareRevStatus.GetFirmwareRevStatusForGivenDevice(processorDeviceInfo, firmwareRevInfo, AvailableQSDeviceFirmwareInfo);
            Log.LogInformation("Firmware Status of {EnclosureDeviceType}: DisplayAvailableFirmwareRev: {DisplayAvailableFirmwareRev}, DisplayProcessorFirmwareRev: {DisplayProcessorFirmwareRev}, IsFirmwareUpgradeAvailable: {IsFirmwareUpgradeAvailable}", EnclosureDeviceType, firmwareStatus.DisplayAvailableFirmwareRev, firmwareStatus.DisplayProcessorFirmwareRev, firmwareStatus.IsFirmwareUpgradeAvailable);
            firmwareRevStatus.UpdateValueByServer(firmwareStatus);
        }

        /// <summary>
        /// Finds components the device reports but the database does not hold, clears the previous
        /// results, and refills the ballast and sensor lists using the bit layout of this device
        /// type. For DALI-style types it also hands each link node its slice of the bits. It ends
        /// by raising a DevicesNotInDatabase change, and does nothing at all for types without
        /// component state.
        /// </summary>
        private void UpdateListofComponentsNotInDatabase(BitArray bitArray)
        {
            if (HasComponentState)
            {
                BitArray tempBitArray = new BitArray(DatabaseDeviceComponentState);
                // Xor keeps the bits where the database and the report differ, and And with the
                // report then keeps only those the device reports. A bit survives only when it is
                // present on site and missing from the database. Example: database 1100 and report
                // 1010 give Xor 0110, then 0010. Both operations modify tempBitArray in place,
                // which is why the database bits are copied first.
                BitArray devicesNotInDatabase = tempBitArray.Xor(bitArray).And(bitArray);

                // Entries that this device pushed into other devices' sensor lists on the last
                // pass are removed before new ones are added.
                foreach (EnclosureDeviceRuntimeDomainObject ballastThatSeesSensorsNotInDatabase in ballastsUnderThisDeviceThatHaveSensorsNotInDatabase)
                {
                    ballastThatSeesSensorsNotInDatabase.ClearSensorsNotInDatabase();
                }
                ballastsUnderThisDeviceThatHaveSensorsNotInDatabase.Clear();
                this.ballastsNotInDatabase.Clear();
                this.sensorsNotInDatabase.Clear();

                // componentNumber serves as the running bit index for the RA3SeetouchKeypad loops
                // and the slicing loop; numberInDisplay turns it into a 1-based label.
                ushort componentNumber = 0;
                ushort numberInDisplay = 1;
                // RA3SeetouchKeypad layout, with M = MaxNumberOfDevices: bits 0 to M-1 are
                // ballasts, M to 2M-1 occupancy sensors, 2M to 3M-1 daylighting sensors, and 3M to
                // 4M-1 IR sensors. The four loops share componentNumber, so each one continues
                // where the previous one stopped.
                if (EnclosureDeviceType == EnclosureDeviceType.RA3SeetouchKeypad)
                {
                    for (; componentNumber <= MaxNumberOfDevices - 1; componentNumber++)
                    {
                        if (devicesNotInDatabase[componentNumber])
                        {
                            // Ballasts are labelled by position, so bit 5 shows as #6 under this
                            // device's path.
                            this.ballastsNotInDatabase.Add(new DeviceNotInDatabase(((EnclosureDevice)DomainObject).DisplayPathWithAreaNumber + "\\#" + (componentNumber + numberInDisplay).ToString(), ((EnclosureDevice)DomainObject).DisplayPath + "\\#" + (componentNumber + numberInDisplay).ToString(), ecoSystemBallastString));
                        }
                    }
                    for (; componentNumber <= (MaxNumberOfDevices * 2) - 1; componentNumber++)
                    {
                        if (devicesNotInDatabase[componentNumber])
                        {
                            // Example with M = 64: occupancy bit 70 is passed with multiplier 1,
                            // and AddSensorNotInDatabase subtracts 64 to reach ballast index 6.
                            this.AddSensorNotInDatabase(componentNumber, MultiplierForOccSensor);
                        }
                    }
                    for (; componentNumber <= (MaxNumberOfDevices * 3) - 1; componentNumber++)
                    {
                        if (devicesNotInDatabase[componentNumber])
                        {
                            this.AddSensorNotInDatabase(componentNumber, MultiplierForDaylightingSensor);
                        }
                    }
                    for (; componentNumber <= (MaxNumberOfDevices * 4) - 1; componentNumber++)
                    {
                        if (devicesNotInDatabase[componentNumber])
                        {
                            this.AddSensorNotInDatabase(componentNumber, MultiplierForIRSensor);
                        }
                    }
                }
                else if (EnclosureDeviceType.IsDALIDevice() ||
                         EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableDS ||
                         EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableRasta)
                {
                    string enclosureFullName = ((EnclosureDevice)DomainObject).DisplayPath;
                    string enclosuresFullAreaDisplayName = ((EnclosureDevice)DomainObject).DisplayPathWithAreaNumber;
                    EnclosureDevice enclosureDevice = DomainObject as EnclosureDevice;

                    // Splits the first MaxNumberOfDevices bits into one equal slice per ballast
                    // link. With two links and M = 128, bits 0 to 63 form the first slice and bits
                    // 64 to 127 the second. With no ballast links, nothing is sliced.
                    List<BitArray> devName = new List<BitArray>();
                    ushort numOfBallastLinks = (ushort)(((EnclosureDevice)DomainObject).GetLinkNodes().Count(linkNode => linkNode.LinkType.IsLinkTypeBallast()));
                    for (int link = 0; link < numOfBallastLinks; link++)
                    {
                        BitArray lngName = new BitArray(MaxNumberOfDevices / numOfBallastLinks);
                        for (int X = 0; X < MaxNumberOfDevices / numOfBallastLinks; X++)
                        {
                            lngName[X] = devicesNotInDatabase[componentNumber];
                            ++componentNumber;
                        }
                        devName.Add(lngName);
                    }
                    int linkNodeIndex = 0;
                    // Slices are handed to link-owning nodes in enumeration order. The owner nodes
                    // must therefore line up one-to-one with the ballast-link slices, because each
                    // owner reads devName at its own position.
                    foreach (LinkNode linkNode in enclosureDevice.GetLinkNodes().Where(linkNode => linkNode.LinkNodeInfo.IsLinkOwner))
                    {
                        ((LinkNodeRuntimeDomainObject)linkNode.RuntimeDomainObject).Update(devName[linkNodeIndex]);
                        linkNodeIndex++;
                    }
                    if (enclosureDevice.ModelInfo.SensorConnectionInfo != null)
                    {
                        foreach (SensorConnectionDetailInfo sensorConnectionDetailInfo in enclosureDevice.ModelInfo.SensorConnectionInfo.SensorConnectionDetailInfoList)
                        {
                            ushort sensorConnectionComponentNumber = sensorConnectionDetailInfo.GetComponentNumber();
                            // Each model sensor connection is checked at its 1-based component
                            // number. The bounds test skips numbers beyond the end of the bit set.
                            if ((sensorConnectionComponentNumber - 1) < devicesNotInDatabase.Count && (devicesNotInDatabase[sensorConnectionComponentNumber - 1]))
                            {
                                string sensortype = null;
                                string suffixInDisplay = string.Empty;
                                // DS and Rasta number the display suffix by the ESN Eco rule; the
                                // other types here use the ESN rule.
                                if (EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableDS || EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableRasta)
                                {
                                    suffixInDisplay = "\\#" + Reports.RuntimeReports.RuntimeUtilities.GetSensorComponentNumberForESNEco(sensorConnectionDetailInfo).ToString();
                                }
                                else
                                {
                                    suffixInDisplay = "\\#" + Reports.RuntimeReports.RuntimeUtilities.GetSensorComponentNumberForESN(sensorConnectionDetailInfo).ToString();
                                }
                                // The three checks run in sequence, and a later match overwrites
                                // an earlier one, so daylighting wins over IR and IR wins over
                                // occupancy. A connection flagged for both occupancy and
                                // daylighting gets the daylight label. With none of the three
                                // flags, the label stays null but the entry is still added.
                                if ((sensorConnectionDetailInfo.SensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy)
                                {
                                    sensortype = occupancySensorString;

                                }
                                if ((sensorConnectionDetailInfo.SensorTypes & SensorTypes.InfraRedOccupancySensor) == SensorTypes.InfraRedOccupancySensor)
                                {
                                    sensortype = infraRedSensorString;

                                }
                                if ((sensorConnectionDetailInfo.SensorTypes & SensorTypes.DaylightingSensor) == SensorTypes.DaylightingSensor)
                                {
                                    sensortype = photoSensorString;

                                }

                                AddSensorNotInDatabase(new DeviceNotInDatabase(enclosuresFullAreaDisplayName + suffixInDisplay, enclosureFullName + suffixInDisplay, sensortype));
                            }
                        }
                    }
                    if (EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableDS || EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableRasta)
                    {
                        // DS and Rasta sensor ranges, walked with a 0-based componentNumber.
                        // Occupancy covers bits 139 to 266; after a gap of four, daylighting
                        // covers 271 to 398, and after another gap, IR covers 403 to 530. Each bit
                        // is passed on as a 1-based component number, so bit 139 arrives as 140,
                        // and AddSensorNotInDatabase turns that into ballast index 140 - 132 - 8 =
                        // 0.
                        ushort sensorOffset = 4;
                        componentNumber = FirstComponentNumberForBallastSensorConnectionESNEco - 1;
                        for (; componentNumber < SensorConnectionOffsetESNEco * 2 + sensorOffset - 1; componentNumber++)
                        {
                            if (devicesNotInDatabase[componentNumber])
                            {
                                this.AddSensorNotInDatabase((ushort)(componentNumber + 1), MultiplierForOccSensor);
                            }
                        }
                        componentNumber += sensorOffset;
                        for (; componentNumber < SensorConnectionOffsetESNEco * 3 + sensorOffset - 1; componentNumber++)
                        {
                            if (devicesNotInDatabase[componentNumber])
                            {
                                this.AddSensorNotInDatabase((ushort)(componentNumber + 1), MultiplierForDaylightingSensor);
                            }
                        }
                        componentNumber += sensorOffset;
                        for (; componentNumber < SensorConnectionOffsetESNEco * 4 + sensorOffset - 1; componentNumber++)
                        {
                            if (devicesNotInDatabase[componentNumber])
                            {
                                this.AddSensorNotInDatabase((ushort)(componentNumber + 1), MultiplierForIRSensor);
                            }
                        }
                    }
                }
                else if (EnclosureDeviceType == EnclosureDeviceType.QSMLightingModule ||
                         EnclosureDeviceType == EnclosureDeviceType.QSMDLightingModule ||
                         EnclosureDeviceType == EnclosureDeviceType.QSMSDLightingModule)
                {
                    // For QSM modules, the model's sensor connection decides which of its sensor
                    // types are flagged in the bits. Any match yields one entry whose label joins
                    // the matched type names with a slash. These types must have
                    // SensorConnectionInfo, because it is read without a null test.
                    string qsmFullEnclosureDisplayName = ((EnclosureDevice)DomainObject).DisplayPath;
                    string qsmEnclosuresFullAreaDisplayName = ((EnclosureDevice)DomainObject).DisplayPathWithAreaNumber;
                    foreach (Belridor.Gulliver.InfoObjects.ModelInfo.SensorConnectionDetailInfo sensorConnectionDetailInfo in (DomainObject as EnclosureDevice).ModelInfo.SensorConnectionInfo.SensorConnectionDetailInfoList)
                    {
                        // Returns the sensor types this model connection finds set in the bits;
                        // NoType means none are set.
                        SensorTypes sensorType = sensorConnectionDetailInfo.GetSensorTypes(devicesNotInDatabase);
                        string sensorTypeString = string.Empty;
                        if (sensorType != SensorTypes.NoType)
                        {
                            // The suffix is numbered by the QSM display rule, not by bit position.
                            string suffixInDisplay = "\\#" + Reports.RuntimeReports.RuntimeUtilities.GetSensorConnectionDiplayNumberForQSM(sensorConnectionDetailInfo).ToString();
                            sensorTypeString = this.GetSensorTypeString(sensorType);
                            AddSensorNotInDatabase(new DeviceNotInDatabase(qsmEnclosuresFullAreaDisplayName + suffixInDisplay,
                                                                            qsmFullEnclosureDisplayName + suffixInDisplay,
                                                                            sensorTypeString));
                        }
                    }
                }
                else if (EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableVoltageDetectClassical ||
                         EnclosureDeviceType == EnclosureDeviceType.PCBEcoSystemBallastbased ||
                         EnclosureDeviceType == EnclosureDeviceType.FadeControlModule ||
                         EnclosureDeviceType == EnclosureDeviceType.PanelBallastbased ||
                         EnclosureDeviceType == EnclosureDeviceType.ESNPanelBallast ||
                         EnclosureDeviceType == EnclosureDeviceType.QSMPLightingModule ||
                         EnclosureDeviceType == EnclosureDeviceType.EnergiCableBallast ||
                         EnclosureDeviceType.IsESNAdaptive())
                {
                    // The remaining ESN-style types check each model sensor connection at a
                    // component number that depends on the sensor type assigned in the project.
                    // When the connection is not in the project, the model's default component
                    // number is used. An entry is added only when one of the three sensor flags is
                    // set, and labels follow the same later-match-wins order as in the DALI
                    // branch.
                    string esnFullEnclosureDisplayName = ((EnclosureDevice)DomainObject).DisplayPath;
                    string esnEnclosuresFullAreaDisplayName = ((EnclosureDevice)DomainObject).DisplayPathWithAreaNumber;
                    EnclosureDevice esnEnclosureDevice = DomainObject as EnclosureDevice;
                    foreach (SensorConnectionDetailInfo sensorConnectionDetailInfo in esnEnclosureDevice.ModelInfo.SensorConnectionInfo.SensorConnectionDetailInfoList)
                    {
                        ushort componentNumberUpdated = UpdateComponentNumberBasedOnSensorType(esnEnclosureDevice, sensorConnectionDetailInfo);
                        if (devicesNotInDatabase[componentNumberUpdated - 1])
                        {
                            string sensortype = null;
                            string suffixInDisplay = "\\#" + Reports.RuntimeReports.RuntimeUtilities.GetSensorComponentNumberForESN(sensorConnectionDetailInfo).ToString();
                            bool hasSensor = false;
                            if ((sensorConnectionDetailInfo.SensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy)
                            {
                                sensortype = occupancySensorString;
                                hasSensor = true;

                            }
                            if ((sensorConnectionDetailInfo.SensorTypes & SensorTypes.InfraRedOccupancySensor) == SensorTypes.InfraRedOccupancySensor)
                            {
                                sensortype = infraRedSensorString;
                                hasSensor = true;

                            }
                            if ((sensorConnectionDetailInfo.SensorTypes & SensorTypes.DaylightingSensor) == SensorTypes.DaylightingSensor)
                            {
                                sensortype = photoSensorString;
                                hasSensor = true;

                            }


                            if (hasSensor)
                            {
                                AddSensorNotInDatabase(new DeviceNotInDatabase(esnEnclosuresFullAreaDisplayName + suffixInDisplay, esnFullEnclosureDisplayName + suffixInDisplay, sensortype));
                            }
                        }
                    }
                }
                // Raised even when the lists came out empty, so listeners also see cleared
                // results.
                base.OnRuntimePropertyChanged("DevicesNotInDatabase");
            }
        }

        /// <summary>
        /// Sensor type string takes the sensor type as enumeration and return the sensor type string
        /// </summary>
        /// <param name="sensorTypes"></param>
        /// <returns>sensor type string</returns>
        private string GetSensorTypeString(SensorTypes sensorTypes)
        {
            // Several flags are named one by one and joined with a slash. The first name always
            // leads, even if it is empty, while later empty names are dropped. For example, if
            // AsList returns OccupancySensor and then DaylightingSensor, the result is the
            // occupancy name, a slash and the shade-sensor name. A single flag maps to its
            // localized name, and an unlisted single flag gives an empty string.
            if (!sensorTypes.IsSingle())
            {
                //if there is more than one sensor type for sensor node
                var assignedSensors = sensorTypes.AsList();
                string sensorName = GetSensorTypeString(assignedSensors[0]);
                for (int i = 1; i < assignedSensors.Count; i++)
                {
                    string s = this.GetSensorTypeString(assignedSensors[i]);
                    if (!string.IsNullOrEmpty(s))
                    {
                        sensorName += string.Format("/{0}", s);
                    }
                }
                return sensorName;
            }
            switch (sensorTypes)
            {
                case SensorTypes.OccupancySensor:
                    return modelInfoStringManager.GetString(I18NStringKey.OccupancySensorType);
                case SensorTypes.GhostingSensor:
                    return modelInfoStringManager.GetString(I18NStringKey.SensorType_OccupancySensor_GhostingSensor);
                case SensorTypes.InfraRedOccupancySensor:
                    return modelInfoStringManager.GetString(I18NStringKey.PicoInfraredOccupancySensor);
                case SensorTypes.DaylightingSensor:
                    return modelInfoStringManager.GetString(I18NStringKey.ShadeSensorType);
                case SensorTypes.nOccupancySensor:
                    return modelInfoStringManager.GetString(I18NStringKey.SensorTypes_nOccupancySensor_no_OccupancySensor);
                case SensorTypes.nIRSensor:
                    return modelInfoStringManager.GetString(I18NStringKey.SensorTypes_nIRSensor_no_IR_Sensor);
                case SensorTypes.nPhotoSensor:
                    return modelInfoStringManager.GetString(I18NStringKey.SensorTypes_nPhotoSensor_no_PhotoSensor);
                case SensorTypes.PicoTransmitter:
                    return stringManager.GetString(I18NStringKey.SCREEN_Designer_DeviceList_PicoInfraredReceiver);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Finds database-known components that the report leaves clear (not connected) and those
        /// present on both sides (connected). It then sets the Status of the matching sensor
        /// connections according to this device type's layout. Types without a case here only raise
        /// the DevicesNotConnected change.
        /// </summary>
        private void UpdateComponentsNotConnected(BitArray bitArray)
        {
            BitArray tempBitArray = new BitArray(this.DatabaseDeviceComponentState);
            // Xor followed by And with the database bits keeps what the database has and the
            // report lacks; And of the two keeps what both have. Example: database 1100 and report
            // 1010 give not-connected 0100 and connected 1000. Each result is built on its own
            // copy because BitArray operations modify the array they are called on.
            BitArray devicesNotConnected = tempBitArray.Xor(bitArray).And(this.DatabaseDeviceComponentState);
            BitArray tempBitArray1 = new BitArray(this.DatabaseDeviceComponentState);
            BitArray devicesConnected = tempBitArray1.And(bitArray);

            switch (EnclosureDeviceType)
            {
                case EnclosureDeviceType.RA3SeetouchKeypad:
                    // Only the sensor ranges, bits M to 4M-1, are checked, and the ballast bits
                    // are skipped. For this type the bit index equals the component number, so it
                    // is passed unchanged.
                    for (ushort componentNumber = MaxNumberOfDevices; componentNumber <= (MaxNumberOfDevices * 4) - 1; componentNumber++)
                    {
                        if (devicesNotConnected[componentNumber] == true)
                        {
                            this.UpdateSensorConnectionStatus(componentNumber, SensorStatus.NotConnected);
                        }
                        else if (devicesConnected[componentNumber] == true)
                        {
                            this.UpdateSensorConnectionStatus(componentNumber, SensorStatus.Connected);
                        }
                    }
                    break;

                case EnclosureDeviceType.PCBOpenAddressableRF:
                case EnclosureDeviceType.QSMPLightingModule:
                case EnclosureDeviceType.EnergiCableBallast:
                case EnclosureDeviceType.PCBEcoSystemBallastbased:
                case EnclosureDeviceType.PCBOpenAddressableVoltageDetectClassical:
                case EnclosureDeviceType.Seeso:
                case EnclosureDeviceType.SDDaliAstroEcoSystemBallast:
                case EnclosureDeviceType.ESNPanelBallast:
                case EnclosureDeviceType.PanelBallastbased:
                case EnclosureDeviceType.FadeControlModule:
                case EnclosureDeviceType.QsmDaliSdModule:
                case EnclosureDeviceType.MiniWall:
                    EnclosureDevice domainObject1 = DomainObject as EnclosureDevice;
                    if (domainObject1.ModelInfo.SensorConnectionInfo != null)
                    {
                        // Each model sensor connection is checked at its type-dependent 1-based
                        // component number, and the status lookup uses that same number.
                        foreach (SensorConnectionDetailInfo sensorConnection in domainObject1.ModelInfo.SensorConnectionInfo.SensorConnectionDetailInfoList)
                        {
                            ushort sensorConnectionComponentNumber = 0;
                            sensorConnectionComponentNumber = UpdateComponentNumberBasedOnSensorType(domainObject1, sensorConnection);
                            if (devicesNotConnected[sensorConnectionComponentNumber - 1])
                            {
                                this.UpdateSensorConnectionStatus(sensorConnectionComponentNumber, SensorStatus.NotConnected);
                            }
                            else if (devicesConnected[sensorConnectionComponentNumber - 1])
                            {
                                this.UpdateSensorConnectionStatus(sensorConnectionComponentNumber, SensorStatus.Connected);
                            }
                        }
                    }
                    break;
                case EnclosureDeviceType.PCBOpenAddressableDS:
                case EnclosureDeviceType.PCBOpenAddressableRasta:
                    ushort sensorOffset = 4;
                    // Covers 0-based bits 135 to 531, passed on as component numbers 136 to 532.
                    // The start lies four bits below the occupancy range used in the
                    // not-in-database pass.
                    for (ushort componentNumber = (ushort)(FirstComponentNumberForBallastSensorConnectionESNEco - sensorOffset - 1); componentNumber <= SensorConnectionOffsetESNEco * 4 + sensorOffset - 1; componentNumber++)
                    {
                        if (devicesNotConnected[componentNumber] == true)
                        {
                            this.UpdateSensorConnectionStatus((ushort)(componentNumber + 1), SensorStatus.NotConnected);
                        }
                        else if (devicesConnected[componentNumber] == true)
                        {
                            this.UpdateSensorConnectionStatus((ushort)(componentNumber + 1), SensorStatus.Connected);
                        }
                    }
                    break;
                case EnclosureDeviceType.QSMLightingModule:
                case EnclosureDeviceType.QSMDLightingModule:
                case EnclosureDeviceType.QSMSDLightingModule:
                    // Checks the first 249 bits and passes component numbers 1 to 249.
                    for (ushort componentNumber = 0; componentNumber < 249; componentNumber++)
                    {
                        if (devicesNotConnected[componentNumber] == true)
                        {
                            this.UpdateSensorConnectionStatus((ushort)(componentNumber + 1), SensorStatus.NotConnected);
                        }
                        else if (devicesConnected[componentNumber] == true)
                        {
                            this.UpdateSensorConnectionStatus((ushort)(componentNumber + 1), SensorStatus.Connected);
                        }
                    }
                    break;
            }
            base.OnRuntimePropertyChanged("DevicesNotConnected");
        }

        /// <summary>
        /// Looks up the project sensor connection on this device that has the same connection
        /// number. If none exists, the model's default component number is used; otherwise the
        /// number for the sensor type assigned to that connection.
        /// </summary>
        private static ushort UpdateComponentNumberBasedOnSensorType(EnclosureDevice device, SensorConnectionDetailInfo info)
        {
            ushort sensorConnectionComponentNumber;
            SensorConnection sensorConnectionList = device.GetSensorConnections().FirstOrDefault(x => x.SensorConnectionDetailInfo.SensorConnectionNumber == info.SensorConnectionNumber);
            if (sensorConnectionList == null)
            {
                sensorConnectionComponentNumber = info.GetComponentNumber();
            }
            else
            {
                SensorTypes sensorTypes = sensorConnectionList.AssignedSensorType;
                sensorConnectionComponentNumber = info.GetComponentNumber(sensorTypes);
            }
            return sensorConnectionComponentNumber;
        }

        /// <summary>
        /// Finds the domain object that DeviceLookup holds for this device and component number. It
        /// sets the Status only when that object is a sensor connection with at least one assigned
        /// sensor, and skips unknown numbers and empty connections without error.
        /// </summary>
        private void UpdateSensorConnectionStatus(ushort componentNumber, SensorStatus sensorStatus)
        {
            SensorConnection sensorConnectionWithoutSensor = null;
            uint? temp = DeviceLookup.GetDomainObjectId(ObjectId, componentNumber);
            if (temp != null)
            {
                sensorConnectionWithoutSensor = SensorConnection.Fetch(temp.Value);
            }
            if (sensorConnectionWithoutSensor != null && sensorConnectionWithoutSensor.GetAssignedSensors().Count > 0)
            {
                ((SensorConnectionRuntimeDomainObject)sensorConnectionWithoutSensor.RuntimeDomainObject).Status = sensorStatus;
            }
        }

        /// <summary>
        /// Reports one sensor found on site. The sensor's component number is turned into the index
        /// of the ballast it hangs on by removing the ballast range and the earlier sensor ranges.
        /// If the database has no ballast at that index, the sensor is listed under this device;
        /// otherwise it is listed under the enclosure device that parents that ballast.
        /// </summary>
        private void AddSensorNotInDatabase(ushort sensorComponentNumber, ushort multiplier)
        {
            string sensortype = null;
            // A multiplier other than 1 to 3 leaves the label null.
            switch (multiplier)
            {
                case MultiplierForOccSensor:
                    sensortype = occupancySensorString;
                    break;
                case MultiplierForDaylightingSensor:
                    sensortype = photoSensorString;
                    break;
                case MultiplierForIRSensor:
                    sensortype = infraRedSensorString;
                    break;
            }

            // Layout constants by type: RA3SeetouchKeypad uses a range width of MaxNumberOfDevices
            // with no offset, and DS and Rasta use 132 with an offset of 8. Any other type gets a
            // width of 128 with no offset.
            ushort offset = 0;
            ushort ballastNotInDatabaseBasedOnHardwareConfiguration = 128;
            if (EnclosureDeviceType == EnclosureDeviceType.RA3SeetouchKeypad)
            {
                offset = 0;
                ballastNotInDatabaseBasedOnHardwareConfiguration = MaxNumberOfDevices;
            }
            else if (EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableDS || EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableRasta)
            {
                offset = 8;
                ballastNotInDatabaseBasedOnHardwareConfiguration = 132;
            }
            // Worked numbers: a DS device reporting component 272 with multiplier 2 gives 272 -
            // 132 * 2 - 8 = 0. An RA3SeetouchKeypad with M = 64 reporting bit 200 with multiplier
            // 3 gives 200 - 192 = 8.
            ushort componentNum = (ushort)(sensorComponentNumber - ballastNotInDatabaseBasedOnHardwareConfiguration * multiplier - offset);

            // The index is checked against the cached database bits, which are indexed to match:
            // by component number for RA3SeetouchKeypad, and by component number minus one for DS
            // and Rasta.
            if (DatabaseDeviceComponentState[componentNum] != true)
            {
                // The display number is the ballast index plus one.
                this.AddSensorNotInDatabase(new DeviceNotInDatabase(((EnclosureDevice)DomainObject).DisplayPathWithAreaNumber + "\\#" + (componentNum + 1).ToString(), ((EnclosureDevice)DomainObject).DisplayPath + "\\#" + (componentNum + 1).ToString(), sensortype));
            }
            else
            {
                // Converts the bit index back to the component number that DeviceLookup stores:
                // add 0 for RA3SeetouchKeypad and 1 for DS and Rasta, matching how
                // DatabaseDeviceComponentState set their bits.
                ushort offsetForOccOccSensor = 0;
                if (EnclosureDeviceType == EnclosureDeviceType.RA3SeetouchKeypad)
                {
                    offsetForOccOccSensor = 0;
                }
                else if (EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableDS || EnclosureDeviceType == EnclosureDeviceType.PCBOpenAddressableRasta)
                {
                    offsetForOccOccSensor = 1;
                }
                uint? ballastId = DeviceLookup.GetDomainObjectId(base.ObjectId, (ushort)(componentNum + offsetForOccOccSensor));
                if (ballastId != null)
                {
                    // The component is fetched as a switch leg controller, and nothing is added if
                    // the fetch or its parent comes back null. The parent device's list receives
                    // the entry, named by the parent's device name. The parent is remembered so
                    // that this device's next pass clears that list.
                    SwitchLegController ballastUnderThisDevice = SwitchLegController.Fetch(ballastId.Value);
                    if (ballastUnderThisDevice != null)
                    {
                        EnclosureDevice parent = ballastUnderThisDevice.BelridorParent as EnclosureDevice;
                        if (parent != null)
                        {

                            string sensorDisplayPath = Reports.RuntimeReports.RuntimeUtilities.GetDeviceName(parent, true);
                            DeviceNotInDatabase deviceNotInDatabase = new DeviceNotInDatabase(sensorDisplayPath, sensorDisplayPath, sensortype);

                            EnclosureDeviceRuntimeDomainObject parentForBallast = (EnclosureDeviceRuntimeDomainObject)parent.RuntimeDomainObject;
                            parentForBallast.AddSensorNotInDatabase(deviceNotInDatabase);
                            ballastsUnderThisDeviceThatHaveSensorsNotInDatabase.Add(parentForBallast);
                        }
                    }
                }
                else
                {
                    // A database bit with no DeviceLookup record means the cached bits and the
                    // lookup disagree, and that case is reported by throwing.
                    throw new BelridorException(I18NStringKey.EXCEPTION_DEVICELOOKUPCOMPONENTNUMBERRECORD_ISNT_AVIALBLE);
                }
            }
        }

        /// <summary>
        /// Called by the device that pushed entries here, at the start of its next comparison.
        /// </summary>
        internal void ClearSensorsNotInDatabase()
        {
            this.sensorsNotInDatabase.Clear();
        }

        /// <summary>
        /// Recreates the list if it is null, then appends without checking for duplicates. Other
        /// devices' runtime objects call this to list a sensor under this device.
        /// </summary>
        internal void AddSensorNotInDatabase(DeviceNotInDatabase item)
        {
            if (sensorsNotInDatabase == null)
            {
                sensorsNotInDatabase = new List<DeviceNotInDatabase>();
            }
            this.sensorsNotInDatabase.Add(item);
        }
    }
}
