/*
 * Represents one catalogue product model as a partial class over ModelInfoObjectBase.
 * Object-relational mapping fills it through the private parameterless constructor. It also
 * declares constants for model-number finish placeholders, list-price sentinels and a few fixed
 * model ids. Related records sit in ReferenceLazyLoad fields, and the matching properties return
 * their Value, so a record is loaded when it is first read rather than when the object is built.
 * The yes/no properties get their answers from the boxed modelAppearance enum, from
 * ControlStationDeviceInfo, or from lookups on ProductInfo.Instance and
 * GulliverConfiguration.Instance. Obsolete status and the static resource type name are worked out
 * once and cached; the other answers are recomputed on every read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using I18N = Belridor.Gulliver.Infrastructure.I18N;
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public partial class ModelInfo : ModelInfoObjectBase 
    {
        #region Constants 
        /// <summary>
        /// Single-letter finish prefix that is joined to ColorReplacementText below to form a
        /// placeholder for matte finishes.
        /// </summary>
        public const string PicoMatteFinishPrefix = "T";
        /// <summary>
        /// Gloss counterpart of the matte prefix, joined the same way.
        /// </summary>
        public const string PicoGlossFinishPrefix = "G";
        /// <summary>
        /// Two-character colour placeholder shared by the finish placeholders that follow.
        /// </summary>
        public const string ColorReplacementText = "XX";
        /// <summary>
        /// Joined at compile time: "T" + "XX" gives "TXX". Because the result is still a const, it
        /// can be used in switch cases and attribute arguments.
        /// </summary>
        public const string PicoReplacementTextForMatteFinish =PicoMatteFinishPrefix+ ColorReplacementText;
        /// <summary>
        /// Joined the same way: "G" + "XX" gives "GXX".
        /// </summary>
        public const string PicoReplacementTextForGlossFinish = PicoGlossFinishPrefix+ ColorReplacementText;
        /// <summary>
        /// Three-character placeholder. It contains ColorReplacementText as a substring, so "XX"
        /// also matches inside "XXX".
        /// </summary>
        public const string ThreeLetterXColorPlaceholder = "XXX";
        /// <summary>
        /// Two-letter finish texts for gloss, matte and satin. These are separate constants, not
        /// built from the prefixes above.
        /// </summary>
        public const string ViveReceptacleTextForGlossColorFinish = "CA";
        public const string ViveReceptacleTextForMatteColorFinish = "NT";
        public const string ViveReceptacleTextForSatinColorFinish = "SC";

        /// <summary>
        /// Negative list-price sentinel. It is kept distinct from the -2.0 sentinel below so that
        /// the two cases can be told apart by exact comparison.
        /// </summary>
        public const double ContactBelridorListPrice = -1.0;
        public const double ItemNotAvailableContactBelridorListPrice = -2.0;
        /// <summary>
        /// Fixed model ids that are compared against Id. They are uint to match the key type used
        /// by the lazy-load fields.
        /// </summary>
        public const uint Thermostat230VModelInfoId = 4429;
        public const uint PremiumViveHubModelInfoId = 4152;
		/// <summary>
		/// Exact string that IsCustomDevice compares belridorModelNumberBase against.
		/// </summary>
		public const string CustomDeviceModelNumberBase = "Custom Device";
        #endregion Constants

        #region Invariant
        //representations of all the data stored on the ModelInfo query
        //now protected by methods of the DataObject base class.

        private static string resourceTypeName = null;
        /// <summary>
        /// Localisation key, with a separate list of keys passed alongside it as parameters.
        /// </summary>
        private I18N.I18NStringKey descriptionStringKey;
        private List<I18N.I18NStringKey> descriptionParamStringKeyList;
        /// <summary>
        /// The remaining invariant fields are set by the mapping and are not reassigned by any code
        /// shown here.
        /// </summary>
        private string toolboxNameWithModelNumber;
        private bool isModelInactive;
        private bool isModelVirtual;
        private string belridorModelNumberBase;
        private I18N.I18NStringKey belridorModelNumberBaseStringKey;
        private uint maximumPower;
        private PriceGroupType priceGroupType;
        private I18N.I18NStringKey toolboxNameStringKey;
        private List<I18N.I18NStringKey> toolboxNameParamStringKeyList;
        private SystemTypes systemTypes;
        private VoltageTypes voltageTypes;
        private List<VoltageTypes> voltageTypeList;
        private uint voltageTypeListID;
        private uint productGroupMemberListCount;
        /// <summary>
        /// Nullable, so a missing value stays null instead of reading as zero.
        /// </summary>
        private UInt32? modelinfoListType;
        private TemplateType templateType;
        /// <summary>
        /// Nullable range; null means no value was mapped, which is different from a range of 0.
        /// </summary>
        private float? rFRange;
        /// <summary>
        /// Localisation key for the default name, kept apart from the toolbox name keys.
        /// </summary>
        private I18NStringKey defaultNameStringKey;
        //Lazy Loads
        private ReferenceLazyLoad<uint, ModelInfoObjectType, SeetouchAppearanceTypeInfo> seetouchAppearanceTypeInfo;
        /// <summary>
        /// Each ReferenceLazyLoad field is keyed by a uint id and tagged with ModelInfoObjectType.
        /// The appearance getters below read its Value only on first use, so models that have no
        /// such appearance never load one.
        /// </summary>
        private ReferenceLazyLoad<uint, ModelInfoObjectType, OblaniaAppearanceTypeInfo> oblaniaAppearanceTypeInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, MaestroAppearanceTypeInfo> maestroAppearanceTypeInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, PluginDimmerAppearanceTypeInfo> pluginDimmerAppearanceTypeInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, InLineDeviceAppearanceTypeInfo> inLineDeviceAppearanceTypeInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, EuroSeetouchAppearanceTypeInfo> euroSeetouchAppearanceTypeInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, TabletopAppearanceTypeInfo> tabletopAppearnceTypeInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, QSGAppearanceTypeInfo> qsgAppearanceTypeInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, PicoAppearanceTypeInfo> picoAppearanceTypeInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, KeypadToTouchScreenKeypadAppearanceTypeInfo> keypadToTouchScreenKeypadAppearanceTypeInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, ArchitraveAppearanceTypeInfo> architraveAppearanceTypeInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, LargeButtonArchitraveAppearanceTypeInfo> largeButtonArchitraveAppearanceTypeInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, QSKeySwitchAppearanceTypeInfo> qskeySwitchAppearanceTypeInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, QSSliderAppearanceTypeInfo> qsSliderAppearanceTypeInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, PalladiomAppearanceTypeInfo> palladiomAppearanceInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, PalladiomInternationalAppearanceTypeInfo> palladiomInternatioalAppearanceInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, AlisseKeypadAppearanceTypeInfo> alisseKeypadAppearanceInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, DarterKeypadAppearanceTypeInfo> darterKeypadAppearanceInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, ViertiKeypadAppearanceTypeInfo> viertiKeypadAppearanceTypeInfo;
        /// <summary>
        /// Backs the AvienaKeypadAppearanceTypeInfo property despite the field's own name.
        /// </summary>
        private ReferenceLazyLoad<uint, ModelInfoObjectType, AvienaKeypadAppearanceTypeInfo> greatHornedOwlKeypadAppearanceTypeInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, PackageInfo> packageInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, RemoteSwitchLegControllerInfo> remoteSwitchLegControllerInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, LoadInterfaceInfo> loadInterfaceInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, AccessoryInfo> accessoryInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, BallastInfo> ballastInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, ControlStationDeviceInfo> controlStationDeviceInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, EnclosureDeviceInfo> enclosureDeviceInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, EnclosureInfo> enclosureInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, KeypadControllerInfo> keypadControllerInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, LedControllerInfo> ledControllerInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, NonSystemContactClosureOutputInfo> nonSystemContactClosureOutputInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, OneWayTransmitterInfo> oneWayTransmitterInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, PowerSupplyInfo> powerSupplyInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, ProcessorInfo> processorInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, RFMapInfo> rfMapInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, SceneControllerInfo> sceneControllerInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, SensorConnectionInfo> sensorConnectionInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, WirelessTransmitterInfo> wirelessTransmitterInfo;
        /// <summary>
        /// Refers to another ModelInfo. Because it is lazy, building this object does not also
        /// build the group model.
        /// </summary>
        private ReferenceLazyLoad<uint, ModelInfoObjectType, ModelInfo> productGroupModelInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, CyanMagentaYellowKeyColorTableInfo> cyanMagentaYellowKeyColorTableInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, CeilingDeviceInfo> ceilingDeviceInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, HvacScheduleEventComponentInfo> hvacScheduleEventComponentInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, TouchscreenDeviceInfo> touchScreenDeviceInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, PlugTypeInfo> plugTypeInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, IRKeypadInfo> irKeypadInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, RFControllerInfo> rfControllerInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, SpeakerInfo> speakerInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, DisplayComponentInfo> displayComponentInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, ALDSensorInfo> aldSensorInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, QSSliderFilterInfo> qsSliderFilterInfo;
        /// <summary>
        /// Read-only id collection, so callers cannot add or remove entries.
        /// </summary>
        private ReadOnlyCollection<uint> associatedLineItems;
        /// <summary>
        /// List variant of the lazy load: one key maps to several PowerLookupInfo records.
        /// </summary>
        private ReferenceLazyLoadList<uint, ModelInfoObjectType, PowerLookupInfo> powerLookupInfos;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, SensorGroupInfo> sensorGroupInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, FanConfigurationInfo> fanConfigurationInfo;
        #endregion Invariant

        #region MutableList
        //list representations of data stored in the mutable lists
        private List<ModelInfo> productGroupMembersList;
        /// <summary>
        /// These lists hold the mapped contents of the mutable lists. Nothing here allocates them,
        /// so they depend on the mapping to be filled.
        /// </summary>
        private List<ButtonGroupInfo> buttonGroupInfoList;
        private List<ButtonInfo> buttonInfoList;
        private List<ContainedModelInfo> containedModelInfoList;
        private List<ContainedModelLinkInfo> containedModelLinkInfoList;
        private List<FamilyCategoryInfo> familyCategoryInfoList;
        private List<IntegrationPortControllerInfo> integrationPortControllerInfoList;
        private List<IntegrationPortInfo> integrationPortInfoList;
        private List<ColorInfo> colorInfoList;
        /// <summary>
        /// Kept apart from colorInfoList so that the product group's colours and this model's own
        /// colours do not mix.
        /// </summary>
        private List<ColorInfo> productGroupColorInfoList;
        private List<LedInfo> ledInfoList;
        private List<LinkNodeInfo> linkNodeInfoList;
        private List<ShortFormPropertyAddressMapInfo> shortFormPropertyAddressMapInfoList;
        private List<SwitchLegControllerInfo> switchLegControllerInfoList;
        private List<EmitterControllerInfo> emitterControllerInfoList;
        private List<TelnetPortInfo> telnetPortInfoList;
        private List<WirelessTransmitterInfo> wirelessTransmitterInfosListenedToList;
        private List<ZoneControlUIInfo> zoneControlUIInfoList;
        private List<DeviceSensorAssociationInfo> deviceSensorAssociationInfoList;
        private List<TouchscreenButtonGroupInfo> touchscreenButtonGroupInfoList;
        private List<TouchscreenButtonInfo> touchscreenButtonInfoList;
        private List<TouchscreenLedInfo> touchscreenLedInfoList;
        private List<TouchscreenFunctionGroupInfo> touchscreenFunctionGroupInfoList;
        private List<TouchscreenKeypadInfo> touchscreenKeypadInfoList;
        #endregion MutableList

        /// <summary>
        /// Further lazy references declared outside the regions. They follow the same key and type
        /// scheme as those above.
        /// </summary>
        private ReferenceLazyLoad<uint, ModelInfoObjectType, FanCoilUnitControllerInfo> fanCoilUnitControllerInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, ReceptacleInfo> receptacleInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, ShadePowerSupplyInfo> shadePowerSupplyInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, DeviceExtendedPropertiesInfo> deviceExtendedPropertiesInfo; 

        /// <summary>
        /// Default constructor used by O-R mapping
        /// </summary>
        private ModelInfo()
            : base(ModelInfoObjectType.ModelInfo)
        {
        }

        /// <summary>
        /// Image names keyed by ImageType; the resource they are looked up in is chosen by
        /// ResourceTypeName.
        /// </summary>
        private Dictionary<ImageType, string> imageNames;

        /// <summary>
        /// List prices keyed by currency, so each currency has at most one price.
        /// </summary>
        private Dictionary<CurrencyType, double> listPrices;
        /// <summary>
        /// Nullable flags: null separates "not yet set" from a real false.
        /// </summary>
        private bool? hasIRButton;
        private bool? hasPhysicalButton;
        private bool? hasPhantomButton;
        private string modelAppearanceEnumerationName;
        private string modelAppearanceEnumerationValue;
        /// <summary>
        /// Typed as Enum, so it holds a boxed value of whichever appearance enum applies to this
        /// model. The checks below test its runtime type with "is" before casting or comparing, and
        /// a value of any other enum type makes them return false.
        /// </summary>
        private Enum modelAppearance;
        private bool? isConfigurableProduct;
        private ConfigurableProductFamily? configurableProductFamily;
        private List<SensorInfo> sensorInfoList;
        private List<DeviceLoadInfo> deviceLoadInfoList;
        private List<CoverageInfo> sensorCoverageInfos;
        /// <summary>
        /// Cache for IsObsolete. null means the lookup has not run yet.
        /// </summary>
        private bool? isObsolete;
        /// <summary>
        /// Two read-only collections: one for the available optional models and one for all of
        /// them.
        /// </summary>
        private ReadOnlyCollection<AvailableOptionalModelInfo> availableOptionalModelInfoList;
        private ReadOnlyCollection<AvailableOptionalModelInfo> allAvailableOptionalModelInfoList;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, LedFixtureInfo> ledFixtureInfo;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, TemperatureUnitInfo> temperatureUnitInfo;
        private const int defaultFamilyCategoryId = 472;
        private List<CertificateInfo> unavailableCertificateInfos;
        /// <summary>
        /// Interface-typed list of power-supply models, held separately from the per-transformer
        /// dictionary further down.
        /// </summary>
        private IList<ModelInfo> sensorSpecificPowerSupplies;
        private ToolboxPlatformTypes? toolboxPlatformTypes;
        /// <summary>
        /// Lazy list of engraving suggestions, loaded on first use like the other lazy references.
        /// </summary>
        private ReferenceLazyLoadList<uint, ModelInfoObjectType, ModelEngravingSuggestionInfo> modelEngravingSuggestionInfos;
        private ReferenceLazyLoad<uint, ModelInfoObjectType, PoESwitchInfo> poESwitchInfo;

        /// <summary>
        /// Only the first family category is examined, so FamilyCategoryInfoList must hold at least
        /// one entry; an empty list throws on index 0. The two international HWI families give
        /// PlasticRound, and every other family gives Unknown.
        /// </summary>
        public AvailableOptionalModelType DefaultAvailableOptionalModelType
        {
            get
            {
                AvailableOptionalModelType defaultAvailableOptionalModelType = AvailableOptionalModelType.Unknown;
                if (FamilyCategoryInfoList[0].FamilyType == FamilyType.SeeTouchInternationalHWI
                    || FamilyCategoryInfoList[0].FamilyType == FamilyType.EuropeanHWI)
                {
                    defaultAvailableOptionalModelType = AvailableOptionalModelType.PlasticRound;
                }
                return defaultAvailableOptionalModelType;
            }
        }
        /// <summary>
        /// Plain string equality, which is ordinal and case-sensitive. A base of "custom device" or
        /// null therefore gives false.
        /// </summary>
        public bool IsCustomDevice
        {
            get { return belridorModelNumberBase == CustomDeviceModelNumberBase; }
        }
        /// <summary>
        /// False unless modelAppearance is a PicoKits value, which makes the cast below safe. For
        /// example, FourB_ToggleButton_Engraved gives true, while any PicoKits member not in the
        /// five cases falls through the switch and stays false.
        /// </summary>
        public bool Is4ButtonEngravable
        {
            get
            {
                bool is4ButtonEngravable = false;
                if (modelAppearance is ModelAppearanceType.PicoKits)
                {
                    switch ((ModelAppearanceType.PicoKits)modelAppearance)
                    {
                        case ModelAppearanceType.PicoKits.FourB_Scene_RaiseLower_Engraved:
                        case ModelAppearanceType.PicoKits.FourB_Scene_Presets_Text_Engraved:
                        case ModelAppearanceType.PicoKits.FourB_DualScene_Text_Engraved:
                        case ModelAppearanceType.PicoKits.FourB_ToggleButton_Engraved:
                        case ModelAppearanceType.PicoKits.FourB_DualGroup_LightAndShade_Engraved:
                            is4ButtonEngravable = true;
                            break;
                    }
                }
                return is4ButtonEngravable;
            }
        }
        /// <summary>
        /// Uses an inclusive range over the underlying enum values. Every PNLKits member declared
        /// between PB4_60_347V_Unit_PowerShifter and PB6_347_800_Unit_PowerShifter counts, so
        /// reordering or inserting members in that enum changes the result.
        /// </summary>
        public bool IsPanelWithTerminalBlock
        {
            get
            {
                bool isPanelWithTerminalBlock = false;
                if (modelAppearance is ModelAppearanceType.PNLKits)
                {
                    ModelAppearanceType.PNLKits pNLKitModelAppearance = (ModelAppearanceType.PNLKits)modelAppearance;
                    if (pNLKitModelAppearance >= ModelAppearanceType.PNLKits.PB4_60_347V_Unit_PowerShifter
                        && pNLKitModelAppearance <= ModelAppearanceType.PNLKits.PB6_347_800_Unit_PowerShifter)
                    {
                        isPanelWithTerminalBlock = true;
                    }
                }
                return isPanelWithTerminalBlock;
            }
        }
        /// <summary>
        /// Equals on the boxed enum is true only when both the enum type and the value match. The
        /// "is" test short-circuits so that any non-PicoKits appearance gives false.
        /// </summary>
        public bool IsAudioPICO
        {
            get
            {
                return modelAppearance is ModelAppearanceType.PicoKits &&
                    (modelAppearance.Equals(ModelAppearanceType.PicoKits.ThreeBRL_Audio_Icons) ||
                        modelAppearance.Equals(ModelAppearanceType.PicoKits.ThreeBRL_Audio_Icons_International));
            }
        }

        /// <summary>
        /// A null ControlStationDeviceInfo gives false instead of throwing; otherwise only the
        /// FanPico device type gives true.
        /// </summary>
        public bool IsFanPico
        {
            get
            {
                bool isFanPico = false;
                if (ControlStationDeviceInfo != null)
                {
                    if (ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.FanPico)
                    {
                        isFanPico = true;
                    }
                }
                return isFanPico;
            }
        }
        /// <summary>
        /// Casts the device class from GetDeviceClass to int and compares it to one fixed value. No
        /// other device class counts as a repeater.
        /// </summary>
        public bool IsWirelessRepeater
        {
            get { return ((int)this.GetDeviceClass() == 84148481); }
        }
        
        /// <summary>
        /// True only for the two night-light Pico kits, a two-button and a three-button raise/lower
        /// version. Any other appearance type gives false.
        /// </summary>
        public bool IsNightLightPico
        {
            get
            {
                return modelAppearance is ModelAppearanceType.PicoKits && (modelAppearance.Equals(ModelAppearanceType.PicoKits.TwoB_Finale_NightLight_Icons) || 
                modelAppearance.Equals(ModelAppearanceType.PicoKits.ThreeBRL_Finale_NightLight_Icons));
            }
        }
        /// <summary>
        /// Calls PicoFilterInfo.Fetch on every read, with no caching. A null result gives false;
        /// otherwise the answer is true only when NumberOfButtons is exactly 4 (4 gives true, 3 or
        /// 5 gives false).
        /// </summary>
        public bool Is4ButtonPico
        {
            get
            {
                bool is4ButtonPico = false;
                PicoFilterInfo picoFilterInfo = PicoFilterInfo.Fetch(this.Id);
                if (picoFilterInfo != null)
                {
                    is4ButtonPico = (picoFilterInfo.NumberOfButtons == 4);
                }
                return is4ButtonPico;
            }
        }
        //Gets whether the control station device is a quantum palladiom keypad
       public bool IsQuantumPalladiomKeypad
        {
            // Always false when IsQuantumResiOrRadioRa3 holds for the configured product type,
            // whatever the device. Otherwise it needs a non-null ControlStationDeviceInfo whose
            // type is PalladiomKeypad.
            get
            {
                bool isQuantumPalladiomKeypad = false;
                if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    if (this.ControlStationDeviceInfo != null)
                    {
                        if (this.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PalladiomKeypad)
                        {
                            isQuantumPalladiomKeypad = true;
                        }
                    }

                }
                return isQuantumPalladiomKeypad;
            }
        }

        //Gets whether the device is a third party thermostat controller
        public bool IsThirdPartyThermostat
        {
            // Uses the same gating as IsQuantumPalladiomKeypad. Under IsQuantumResiOrRadioRa3 it
            // is always false; otherwise only the ThirdPartyThermostat device type gives true.
            get
            {
                bool isThirdPartyThermostat = false;
                if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    if (this.ControlStationDeviceInfo != null)
                    {
                        if (this.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.ThirdPartyThermostat)
                        {
                            isThirdPartyThermostat = true;
                        }
                    }

                }
                return isThirdPartyThermostat;
            }
        }
        /// <summary>
        /// Hands the whole answer to the IsStandardEngravingPalladiomKeypad() method of the same
        /// name, called on this instance.
        /// </summary>
        public bool IsStandardEngravingPalladiomKeypad
        {
            get
            {

                return this.IsStandardEngravingPalladiomKeypad();
            }
        }
        /// <summary>
        /// Checks the type X result first and calls the type A check only if X is false.
        /// </summary>
        public bool IsCcxOrCcaDevice
        {
            get { return this.IsClearConnectTypeXDevice() || this.IsClearConnectTypeADevice(); }
        }
        
        /// <summary>
        /// Static and computed once. The first read of any instance fixes the name from
        /// IsProjectSupportFloorPlan, and later changes to that setting do not affect it for the
        /// rest of the process.
        /// </summary>
        private static string ResourceTypeName
        {

            get
            {
                if (resourceTypeName == null)
                {
                    if (GulliverConfiguration.Instance.IsProjectSupportFloorPlan)
                    {
                        resourceTypeName = "FloorplanModelInfoImages";
                    }
                    else
                    {
                        resourceTypeName = "ModelInfoImages";
                    }
                }
                return resourceTypeName;
            }
        }

        /// <summary>
        /// Returns True if ModelInfo is Obselete
        /// </summary>
        public bool IsObsolete
        {
            // The first read fetches the obsolete id collection for the product and caches
            // membership of Id in isObsolete. Later reads return the cached value without asking
            // ProductInfo again.
            get
            {
                if (isObsolete == null)
                {
                    isObsolete = ProductInfo.Instance.GetObsoleteModelInfoIdsForProduct().Contains(Id);
                }
                return (bool)isObsolete;
            }
        }

        /// <summary>
        /// Invalid means the model has no flag, so it counts as enabled. Any other flag type defers
        /// to that flag's own IsFeatureFlagEnabled. For example, an ungated model gives true, while
        /// a gated model whose flag is off gives false.
        /// </summary>
        public bool IsFeatureFlagEnabled
        {
            get
            {
                var flagType = ProductInfo.Instance.GetModelInfoFeatureFlagType(this.Id);
                return flagType == FeatureFlagType.NotDefined || flagType.IsFeatureFlagEnabled();
            }
        }

        /// <summary>
        /// Runs the same lookup as IsFeatureFlagEnabled on every read, with no caching. Invalid is
        /// the value that property treats as ungated.
        /// </summary>
        public FeatureFlagType GetFeatureFlagType
        {
            get
            {
                return ProductInfo.Instance.GetModelInfoFeatureFlagType(this.Id);
            }
        }

        /// <summary>
        /// This is the pattern for every appearance getter: a null lazy-load field returns null
        /// instead of throwing, and otherwise Value loads the record on first access.
        /// </summary>
        public AlisseKeypadAppearanceTypeInfo AlisseKeypadAppearanceTypeInfo
        {
            get
            {
                if (alisseKeypadAppearanceInfo == null)
                {
                    return null;
                }
                else
                {
                    return alisseKeypadAppearanceInfo.Value;
                }
            }
        }

        /// <summary>
        /// Same null-guarded lazy read as AlisseKeypadAppearanceTypeInfo.
        /// </summary>
        public DarterKeypadAppearanceTypeInfo DarterKeypadAppearanceTypeInfo
        {
            get
            {
                if (darterKeypadAppearanceInfo == null)
                {
                    return null;
                }
                else
                {
                    return darterKeypadAppearanceInfo.Value;
                }
            }
        }

        /// <summary>
        /// Same null-guarded lazy read; null when the model has no such appearance.
        /// </summary>
        public ViertiKeypadAppearanceTypeInfo ViertiKeypadAppearanceTypeInfo
        {
            get
            {
                if (viertiKeypadAppearanceTypeInfo == null)
                {
                    return null;
                }
                else
                {
                    return viertiKeypadAppearanceTypeInfo.Value;
                }
            }
        }

        /// <summary>
        /// Uses the null-conditional operator, so it behaves like the if/else getters: null when
        /// the field is unset, otherwise Value.
        /// </summary>
        public AvienaKeypadAppearanceTypeInfo AvienaKeypadAppearanceTypeInfo
        {
            get
            {
                return greatHornedOwlKeypadAppearanceTypeInfo?.Value;
            }
        }

        /// <summary>
        /// Null-guarded lazy read of the Seetouch appearance.
        /// </summary>
        public SeetouchAppearanceTypeInfo SeetouchAppearanceTypeInfo
        {
            get
            {
                if (seetouchAppearanceTypeInfo == null)
                {
                    return null;
                }
                else
                {
                    return seetouchAppearanceTypeInfo.Value;
                }
            }
        }
        /// <summary>
        /// Null-guarded lazy read of the Oblania appearance.
        /// </summary>
        public OblaniaAppearanceTypeInfo OblaniaAppearanceTypeInfo
        {
            get
            {
                if (oblaniaAppearanceTypeInfo == null)
                {
                    return null;
                }
                else
                {
                    return oblaniaAppearanceTypeInfo.Value;
                }
            }
        }
        /// <summary>
        /// Null-guarded lazy read of the Maestro appearance.
        /// </summary>
        public MaestroAppearanceTypeInfo MaestroAppearanceTypeInfo
        {
            get
            {
                if (maestroAppearanceTypeInfo == null)
                {
                    return null;
                }
                else
                {
                    return maestroAppearanceTypeInfo.Value;
                }
            }
        }

        /// <summary>
        /// Null-guarded lazy read of the plug-in dimmer appearance.
        /// </summary>
        public PluginDimmerAppearanceTypeInfo PluginDimmerAppearanceTypeInfo
        {
            get
            {
                if (pluginDimmerAppearanceTypeInfo == null)
                {
                    return null;
                }
                else
                {
                    return pluginDimmerAppearanceTypeInfo.Value;
                }
            }
        }
        /// <summary>
        /// Null-guarded lazy read of the in-line device appearance.
        /// </summary>
        public InLineDeviceAppearanceTypeInfo InLineDeviceAppearanceTypeInfo
        {
            get
            {
                if (inLineDeviceAppearanceTypeInfo == null)
                {
                    return null;
                }
                else
                {
                    return inLineDeviceAppearanceTypeInfo.Value;
                }
            }
        }
        /// <summary>
        /// Null-guarded lazy read of the European Seetouch appearance.
        /// </summary>
        public EuroSeetouchAppearanceTypeInfo EuroSeetouchAppearanceTypeInfo
        {
            get
            {
                if (euroSeetouchAppearanceTypeInfo == null)
                {
                    return null;
                }
                else
                {
                    return euroSeetouchAppearanceTypeInfo.Value;
                }
            }
        }
        /// <summary>
        /// The property keeps the field's spelling. It is a null-guarded lazy read like the others.
        /// </summary>
        public TabletopAppearanceTypeInfo TabletopAppearnceTypeInfo
        {
            get
            {
                if (tabletopAppearnceTypeInfo == null)
                {
                    return null;
                }
                else
                {
                    return tabletopAppearnceTypeInfo.Value;
                }
            }
        }
        /// <summary>
        /// Null-guarded lazy read of the QSG appearance.
        /// </summary>
        public QSGAppearanceTypeInfo QSGAppearanceTypeInfo
        {
            get
            {
                if (qsgAppearanceTypeInfo == null)
                {
                    return null;
                }
                else
                {
                    return qsgAppearanceTypeInfo.Value;
                }
            }
        }
        /// <summary>
        /// Null-guarded lazy read of the Pico appearance.
        /// </summary>
        public PicoAppearanceTypeInfo PicoAppearanceTypeInfo
        {
            get
            {
                if (picoAppearanceTypeInfo == null)
                {
                    return null;
                }
                else
                {
                    return picoAppearanceTypeInfo.Value;
                }
            }
        }
        /// <summary>
        /// Null-guarded lazy read of the keypad-to-touchscreen appearance.
        /// </summary>
        public KeypadToTouchScreenKeypadAppearanceTypeInfo KeypadToTouchScreenKeypadAppearanceTypeInfo
        {
            get
            {
                if (keypadToTouchScreenKeypadAppearanceTypeInfo == null)
                {
                    return null;
                }
                else
                {
                    return keypadToTouchScreenKeypadAppearanceTypeInfo.Value;
                }
            }
        }
        /// <summary>
        /// Null-guarded lazy read of the architrave appearance.
        /// </summary>
        public ArchitraveAppearanceTypeInfo ArchitraveAppearanceTypeInfo
        {
            get
            {
                if (architraveAppearanceTypeInfo == null)
                {
                    return null;
                }
                else
                {
                    return architraveAppearanceTypeInfo.Value;
                }
            }
        }
        /// <summary>
        /// Null-guarded lazy read of the large-button architrave appearance.
        /// </summary>
        public LargeButtonArchitraveAppearanceTypeInfo LargeButtonArchitraveAppearanceTypeInfo
        {
            get
            {
                if (largeButtonArchitraveAppearanceTypeInfo == null)
                {
                    return null;
                }
                else
                {
                    return largeButtonArchitraveAppearanceTypeInfo.Value;
                }
            }
        }

        /// <summary>
        /// Null-guarded lazy read of the QS key switch appearance.
        /// </summary>
        public QSKeySwitchAppearanceTypeInfo QSKeySwitchAppearanceTypeInfo
        {
            get
            {
                if (qskeySwitchAppearanceTypeInfo == null)
                {
                    return null;
                }
                else
                {
                    return qskeySwitchAppearanceTypeInfo.Value;
                }
            }
        }

        /// <summary>
        /// Null-guarded lazy read of the QS slider appearance.
        /// </summary>
        public QSSliderAppearanceTypeInfo QSSliderAppearanceTypeInfo
        {
            get
            {
                if (qsSliderAppearanceTypeInfo == null)
                {
                    return null;
                }
                else
                {
                    return qsSliderAppearanceTypeInfo.Value;
                }
            }
        }

        /// <summary>
        /// Null-guarded lazy read of the Palladiom appearance.
        /// </summary>
        public PalladiomAppearanceTypeInfo PalladiomAppearanceTypeInfo
        {
            get
            {
                if (palladiomAppearanceInfo == null)
                {
                    return null;
                }
                else
                {
                    return palladiomAppearanceInfo.Value;
                }
            }
        }
        /// <summary>
        /// Reads the field with its own spelling; same null-guarded pattern.
        /// </summary>
        public PalladiomInternationalAppearanceTypeInfo PalladiomInternationalAppearanceTypeInfo
        {
            get
            {
                if (palladiomInternatioalAppearanceInfo == null)
                {
                    return null;
                }
                else
                {
                    return palladiomInternatioalAppearanceInfo.Value;
                }
            }
        }
        /// <summary>
        /// These getters read Value with no null test, so the lazy-load field must have been
        /// assigned by the mapping; an unassigned field throws NullReferenceException.
        /// </summary>
        public LoadInterfaceInfo LoadInterfaceInfo
        {
            get { return loadInterfaceInfo.Value; }
        }
        public RemoteSwitchLegControllerInfo RemoteSwitchLegControllerInfo
        {
            get { return remoteSwitchLegControllerInfo.Value; }
        }
        public PackageInfo PackageInfo
        {
            get { return packageInfo.Value; }
        }
        /// <summary>
        /// Same direct Value read as the getters above, so the same precondition applies.
        /// </summary>
        public PlugTypeInfo PlugTypeInfo
        {
            get
            {
                return plugTypeInfo.Value;
            }
        }
        /// <summary>
        /// Private setter, so only code inside this class can change the packaging requirement.
        /// </summary>
        public PackagingRequirementType PackagingRequirementType { get; private set; }

        /// <summary>
        /// Allocated with each instance, so readers never get a null dictionary. Entries are keyed
        /// by TransformerType, one model list per type.
        /// </summary>
        Dictionary<TransformerType, List<ModelInfo>> deviceSpecificPluginPowerSupplies = new Dictionary<TransformerType, List<ModelInfo>>();
        /// <summary>
        /// Loads the group's ModelInfo on first read. Like LoadInterfaceInfo, it needs the lazy
        /// field to be set.
        /// </summary>
        public ModelInfo ProductGroupModelInfo
        {
            get { return productGroupModelInfo.Value; }
        }
        /// <summary>
        /// Direct Value read of the colour table, with the same precondition that the field is set.
        /// </summary>
        public CyanMagentaYellowKeyColorTableInfo CyanMagentaYellowKeyColorTableInfo
        {
            get { return cyanMagentaYellowKeyColorTableInfo.Value; }
        }
    }
}
