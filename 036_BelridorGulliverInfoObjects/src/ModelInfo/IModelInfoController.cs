/*
 * Declares the catalog access contracts and the enumerations they hand out; none of it has
 * behaviour of its own. IModelInfoController is the main entry point. Most of its catalog tables
 * appear twice, once as a property and once as a Get method. Its lookups take numeric ids, ballast
 * infos, load types, link types or shade types, and its Instance property reaches a second
 * interface that holds accessory, shade, color and currency collections. Resolver interfaces
 * return the resource manager with its image cache, and the two maps that link channel types and
 * toolbox platform types in opposite directions. Attributes on enum members supply text ids, sort
 * order, channel types and processor link types.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System.Resources;
using System;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure;
using System.Collections.Concurrent;
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Each IDictionary keyed by uint maps one id to a list of catalog entries. Several tables come
    /// as a property and a Get method of the same type, such as ButtonInfos and GetButtonInfos or
    /// VoltageInfos and GetVoltageInfos. A change to one member of such a pair should keep both
    /// returning the same data.
    /// </summary>
    public interface IModelInfoController
    {
        #region Properties
        IDictionary<uint, IList<ButtonInfo>> ButtonInfos { get; }
        IDictionary<uint, IList<ButtonPositionInfo>> ButtonPositionInfos { get; }
        /// <summary>
        /// CertificationInfos and CountryInfos map an id to a list of plain uint ids rather than to
        /// info objects, so a caller needs a further lookup to get anything beyond the number.
        /// </summary>
        IDictionary<uint, IList<uint>> CertificationInfos { get; }
        IDictionary<uint, IList<ColorInfo>> ColorInfos { get; }
        IModelInfoControllerInstance Instance { get; }
        /// <summary>
        /// DimCurveDefinitionInfos is one of the few tables typed as ReadOnlyCollection, so its
        /// callers get indexed, read-only access.
        /// </summary>
        ReadOnlyCollection<DimCurveDefinitionInfo> DimCurveDefinitionInfos { get; }
        IList<OblaniaCableInfo> OblaniaCableInfos { get; }
        IList<PoEPortInfo> PoEPortInfos { get; }
        IDictionary<uint, IList<FixtureColorCombination>> LedClassicFixtureColorCombinationMap { get; }
        IList<LinkColorInfo> LinkColorInfos { get; }
        IDictionary<uint, IList<LinkNodeInfo>> LinkNodeInfos { get; }
        /// <summary>
        /// These two maps share their key but differ in shape. LinkNodeInfoToLinkTypeIDs gives a
        /// list of link type ids for each link node info id, while LinkNodeInfoToComponentNumber
        /// gives exactly one int for each key.
        /// </summary>
        IDictionary<uint, IList<uint>> LinkNodeInfoToLinkTypeIDs { get; }
        IDictionary<uint, int> LinkNodeInfoToComponentNumber { get; }
        /// <summary>
        /// Unlike the interface-typed tables, this member exposes a concrete List, so callers can
        /// use List-only methods such as Find or Sort on it.
        /// </summary>
        List<EnclosureTypePanelTypeDefaultBaudRateMap> EnclosureTypePanelTypeDefaultBaudRateMappings { get; }
        IDictionary<uint, IList<LinkType>> LinkTypeLists { get; }
        /// <summary>
        /// The cache is keyed by a uint together with a ModelInfoObjectType, and its values share
        /// the ModelInfoObjectBase type. Entries must be cast to their concrete type after lookup.
        /// </summary>
        ThreadSafeInfoObjectCache<uint, ModelInfoObjectType, ModelInfoObjectBase> ModelInfoObjectCache { get; }
        IList<SingleToDualColumnKeypadMap> SingleToDualColumnKeypadMaps { get; }
        IDictionary<uint, IList<VoltageTypes>> VoltageInfos { get; }
        IDictionary<uint, IList<uint>> CountryInfos { get; }
        IList<ZoneColorInfo> ZoneColorInfos { get; }
        IDictionary<uint, IList<ZoneControlUIInfo>> ZoneControlUIInfos { get; }
        /// <summary>
        /// ShadeTypeInfos is exposed only as IEnumerable, with no count or indexer, so callers that
        /// need either must copy it into a collection first.
        /// </summary>
        IEnumerable<ShadeTypeInfo> ShadeTypeInfos { get; }
        #endregion

        #region Methods
        /// <summary>
        /// During Wizard End/Design relocation, the Virtual ModelID cache needs to be cleared to ensure that AreaController reloads 
        /// the correct information.
        /// </summary>
        void ClearCache();

        /// <summary>
        /// Getting the model infos users can chose for the given UnitFamilyCategory.
        /// </summary>
        /// <returns>Models</returns>
        IList<uint> GetAllModelInfosFromFamilyCategoryInfo(uint familyCategoryInfoId);

        /// <summary>
        /// Get all Unit Item Configurations
        /// </summary>
        IList<UnitItemConfigurationInfo> GetAllUnitItemConfigurations();

        /// <summary>
        /// Get 0-10 Volt Ballast Mfg & Model Mappings
        /// </summary>
        ReadOnlyCollection<ModelInterfaceInfoPair> GetBallastModelInterfaceInfos();

        /// <summary>
        /// Get 0-10 Volt Ballast Mfg & Model Mappings
        /// </summary>
        ReadOnlyCollection<ModelInterfaceInfoPair> GetBallastModelInterfaceInfos(LoadType loadType);

        /// <summary>
        /// Gets the button infos.
        /// </summary>
        IDictionary<uint, IList<ButtonInfo>> GetButtonInfos();

        /// <summary>
        /// Gets the button position infos.
        /// </summary>
        IDictionary<uint, IList<ButtonPositionInfo>> GetButtonPositionInfos();

        /// <summary>
        /// Returns the certification infos.
        /// </summary>
        /// <returns><see cref="IDictionary{TKey,TValue}"/></returns>
        IDictionary<uint, IList<uint>> GetCertificationInfos();
        /// <summary>
        /// Based on the model, return the channel filtered model info
        /// (with dynamic dimmer channel properties, if necessary).
        /// </summary>
        /// <param name="id">The original model</param>
        /// <returns>Model info</returns>
        ModelInfo GetChannelFilteredModelInfo(uint id);
        /// <summary>
        /// Gets the color infos.
        /// </summary>
        IDictionary<uint, IList<ColorInfo>> GetColorInfos();
        /// <summary>
        /// Gets the MaxChildLimit of the ContainerDevice.
        /// Returns null if the passed <paramref name="modelInfo" /> is not a ContainerDevice or does not have the MaxChildLimit.
        /// </summary>
        /// <param name="modelInfo">The model information.</param>
        uint? GetContainerDeviceMaxChildLimit(ModelInfo modelInfo);
        /// <summary>
        /// Gets a description of an enum value, using the enum's I18N type info, or the enum's debug string if not defined.
        /// </summary>    
        string GetEnumValueDescription(Enum enumValue);
        /// <summary>
        /// Gets the model infos id for each family category info.
        /// Key is the familyCategoryInfoId and value is collection of modelInfo.
        /// </summary>
        IDictionary<uint, IList<uint>> GetFamilyCategoryAllModelInfos();
        /// <summary>
        /// Returns the link info object for the specified link type.
        /// </summary>
        LinkInfo GetLinkInfo(LinkType linkType);
        /// <summary>
        /// Get the LinkInfoOverrideData of the current model info if the link type of the LinkInfo has been overridden
        /// </summary>
        LinkInfoOverrideData GetLinkInfoOverrideData(uint modelInfoId, LinkType linkType);
        /// <summary>
        /// Gets the link node.
        /// </summary>
        IDictionary<uint, IList<LinkNodeInfo>> GetLinkNode();
        /// <summary>
        /// Gets the link node infoid to link node row pair.
        /// </summary>
        IDictionary<uint, IList<uint>> GetLinkNodeInfoToLinkTypeIDs();
        /// <summary>
        /// Gets information about an object stored in a Reference Lazy Load cache.
        /// </summary>
        /// <param name="catalogModelNumber">Catalog Model Number</param>
        /// <returns>String (text) of Long Description or empty string (invariant culture language-neutral)</returns>
        string GetLongDesciptionForCatalogModelNumber(string catalogModelNumber);
        /// <summary>
        /// Gets the model id.
        /// </summary>
        /// <param name="ballastInfo">The ballast info.</param>
        /// <returns>A corresponding model id or null</returns>
        uint? GetModelId(BallastInfo ballastInfo);
        /// <summary>
        /// Gets the model id.
        /// </summary>
        /// <param name="ballastInfoId">The ballast info id.</param>
        /// <returns>A corresponding model id or null</returns>
        uint? GetModelId(uint ballastInfoId);
        /// <summary>
        /// Return a ModelInfo object that can be used to identify the hardware in the system.
        /// This object may or may not be in the defined ProductLines.
        /// </summary>
        ModelInfo GetModelInfo(uint id);
        /// <summary>
        /// Returns the ReadOnlyCollection of model info ids for the given model list type.
        /// The default value for ModelInfoListType is PartialQualityRelease_All.
        /// </summary>
        /// <param name="modelInfoListTypes">One or more ModelInfoListTypes</param>
        ReadOnlyCollection<uint> GetModelInfoList(ModelInfoListType modelInfoListTypes);
        /// <summary>
        /// Gets ReadOnlyCollection of model list with only the specified ModelInfoListType and NONE of the others
        /// e.g. do not return a CertifiedSystemModel if a ModelInfoListType of DesignDevice is the only type declared
        /// The default value for ModelInfoListType is PartialQualityRelease_All
        /// </summary>
        /// <param name="modelInfoListType">Only one ModelInfoListType</param>
        ReadOnlyCollection<uint> GetOneModelInfoList(ModelInfoListType modelInfoListType);
        /// <summary>
        /// Returns the power lookup function.
        /// </summary>
        /// <param name="ballastInfo">The ballast info.</param>
        int? GetPowerLookupFunction(BallastInfo ballastInfo);
        /// <summary>
        /// Returns the power lookup function.
        /// </summary>
        /// <param name="loadType">The LoadType Info</param>
        int? GetPowerLookupFunction(LoadType loadType);
        /// <summary>
        /// Returns the power lookup function.
        /// </summary>
        /// <param name="ballastInfoId">The ballast info id.</param>
        int? GetPowerLookupFunction(uint ballastInfoId);

        /// <summary>
        /// Looks up a model by the pair of ShadeType and ShadeCommunicationType rather than by
        /// numeric id. Unlike the surrounding Get methods, it returns a single ModelInfo and has no
        /// documentation comment.
        /// </summary>
        ModelInfo GetShadeModelInfo(ShadeType shadeType, ShadeCommunicationType shadeCommunicationType);

        /// <summary>
        /// Returns the voltage infos.
        /// The key to the dictionary is the model info id and the data is the the list of VoltageType.
        /// </summary>
        /// <returns><see cref="IDictionary{TKey,TValue}"/></returns>
        IDictionary<uint, IList<VoltageTypes>> GetVoltageInfos();

        /// <summary>
        /// Is ModelInfo Accessorry compatible with the Container Device and Parent Device
        /// </summary>
        /// <param name="containerModelInfo">Container ModelInfo</param>
        /// <param name="deviceModelInfo">Parent Device ModelInfo</param>
        /// <param name="accessoryModelInfo">ModelInfo of the Accessory being queried</param>
        /// <returns>bool, whether the accessory is compatible or not</returns>       
        bool IsAccessoryModelInfoCompatibleWithParentContainerAndDevice(ModelInfo containerModelInfo, ModelInfo deviceModelInfo, ModelInfo accessoryModelInfo);

        /// <summary>
        ///  Is Parent ModelInfos compatible with the child device ModelInfos
        /// </summary>
        /// <param name="parentModelInfo">Parent ModelInfo</param>
        /// <param name="childDeviceModelInfos">Child Device ModelInfos</param>
        /// <returns>bool, whether parent ModelInfo is compatible with child device ModelInfos</returns>
        bool IsChidDevicesModelInfoCompatibleWithParentContainer(ModelInfo parentModelInfo, IList<ModelInfo> childDeviceModelInfos);
        #endregion
    }

    /// <summary>
    /// Reached through IModelInfoController.Instance, it holds the accessory, shade and color
    /// collections that the controller does not expose directly.
    /// </summary>
    public interface IModelInfoControllerInstance
    {
        #region Properties
        /// <summary>
        /// AllAccessoryInfos covers every accessory regardless of device type. GetAllAccessoryInfos
        /// below narrows the result by a ControlStationDeviceType instead.
        /// </summary>
        ReadOnlyCollection<AccessoryInfo> AllAccessoryInfos { get; }
        ReadOnlyCollection<ShadeInfo> AllShadeInfos { get; }
        ReadOnlyCollection<AreaTemplateColorInfo> AreaTemplateColorInfos { get; }
        /// <summary>
        /// CurrencyCodes is a mutable Dictionary keyed and valued by string, while the other
        /// collections here are ReadOnlyCollection.
        /// </summary>
        Dictionary<string, string> CurrencyCodes { get; }
        ReadOnlyCollection<CustomControlColorInfo> CustomControlColorInfos { get; }
        ReadOnlyCollection<RiserColorInfo> RiserColorInfos { get; }
        #endregion

       #region Methods
        /// <summary>
        /// Returns IEnumerable rather than ReadOnlyCollection, so a caller that needs a count or
        /// repeated passes should copy the result into a list first.
        /// </summary>
        IEnumerable<AccessoryInfo> GetAllAccessoryInfos(ControlStationDeviceType deviceType);
       #endregion
    }

/// <summary>
/// Holds a ResourceManager and a shared image cache, all with public setters, so whoever resolves
/// the instance can replace any of the three.
/// </summary>
public interface IModelInfoResourceManager
{
        #region Properties
        /// <summary>
        /// Dictionary does not synchronize access by itself. Code that reads or fills ImageCache
        /// from several threads has to coordinate, and ImageCacheLock is the shared object exposed
        /// next to it for that.
        /// </summary>
        Dictionary<string, Image> ImageCache { get; set; }
        object ImageCacheLock { get; set; }
        ResourceManager ResourceManager { get; set; }
        #endregion
    }

    /// <summary>
    /// Returns the IModelInfoResourceManager, so consumers depend on this resolver instead of
    /// constructing the resource manager themselves.
    /// </summary>
    public interface IModelInfoResourceManagerResolver
    {
        IModelInfoResourceManager ResolveModelInfoResourceManager();
    }

    /// <summary>
    /// Maps in the direction from ChannelTypes to ToolboxPlatformTypes.
    /// IToolboxPlatformTypeChannelTypeMap holds the reverse direction.
    /// </summary>
    public interface ISupportedToolboxTypes
    {
        #region Properties
        /// <summary>
        /// Being a Dictionary, each ChannelTypes key maps to only one ToolboxPlatformTypes value,
        /// though several keys may share that value.
        /// </summary>
        Dictionary<ChannelTypes, ToolboxPlatformTypes> SupportedToolboxTypes { get; }
        #endregion
    }

    public interface ISupportedToolboxTypesResolver
    {
        ISupportedToolboxTypes ResolveSupportedToolboxTypes();
    }

    /// <summary>
    /// Reverse of ISupportedToolboxTypes, keyed by ToolboxPlatformTypes. It is held in a
    /// ConcurrentDictionary, which allows concurrent reads and writes without an outside lock.
    /// </summary>
    public interface IToolboxPlatformTypeChannelTypeMap
    {
        #region Properties
        ConcurrentDictionary<ToolboxPlatformTypes, ChannelTypes> SupportedChannelTypes { get; }
        #endregion
    }

    /// <summary>
    /// Returns the IToolboxPlatformTypeChannelTypeMap in the same way the other resolvers return
    /// their objects.
    /// </summary>
    public interface IToolboxPlatformTypeChannelTypeMapResolver
    {
        IToolboxPlatformTypeChannelTypeMap ResolveToolboxPlatformTypeChannelTypeMap();
    }

    /// <summary>
    /// Only Toolbox, Viewer and CanvasDrawing carry a text id. Every other member, including the
    /// default Unknown, has no localized display text attached.
    /// </summary>
    [Serializable]
    public enum ImageType
    {
        Unknown,

        [I18NInformationAttribute(213)]
        Toolbox,

        [I18NInformationAttribute(214)]
        Viewer,

        [I18NInformationAttribute(24145)]
        CanvasDrawing,

        CanvasToolbox,

        LayoutReportLegend,

        CanvasEmergency,

        CanvasInsideTheEnclosure,

        // The members that the catalogue (036) names.
        Graphic = 8,
        Material = 9,
        Overlay = 10,
        // members named by 007, written here; numbers not in the first commit
        TemplateCatalog = 11,
        Image = 14,
        Device = 15,
        // members named by 007, written here; numbers not in the first commit
        Mounting = 16,
        // named by 018's realistic controls; numbers not in the first commit
        FrontImage = 17,
        // named by 033, written here; numbers not in the first commit
        BodyImage = 18,
        CatalogSensor = 19,
        FaceplateSection = 20,
        OddFaceplateSquare = 21,
        ThumbnailImage = 22,
        ThumbnailMedium = 23,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        CutSheetDrawing = 25,
        Folded = 26,
        Front = 27,
        IconImage = 28,
        // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
        Schematic = 29
    }

    /// <summary>
    /// No member carries an attribute. Values follow declaration order from None as 0 to PWM as 9,
    /// and None is the value that default(InterfaceType) produces.
    /// </summary>
    [Serializable]
    public enum InterfaceType
    {
        None,
        FixtureMount,
        JunctionBox,
        TVM,
        TVI,
        PHPM,
        TelneriaLBX,
        HiLume,
        BCI,
        PWM,
        // members named by 007, written here; numbers not in the first commit
        ModularControllerInterface,
        SC0_12V1_PowerSupply,
        CommercialFluorescent,
        BelridorProgrammingPackage,
        BallastCTptStd100,
        TwistLockPowerPanel,
        SALOSLV_TP,
        KLV,
        TwoWireR,
        RPM,
        // members named by 009, written here; numbers not in the first commit
        iPMPMIECC = 20,
        // members named by 047, written here; numbers not in the first commit
        Standard = 21,
        // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
        QS = 22
    }

    /// <summary>
    /// None reuses text id 192, the same id that LSIOptionType.None carries.
    /// </summary>
    [Serializable]
    public enum InternationalBackBoxType
    {
        [I18NInformationAttribute(192)]
        None,

        [I18NInformationAttribute(18557)]
        PlasticRound,

        [I18NInformationAttribute(18558)]
        MetalSquare,
        // members named by 007, written here; numbers not in the first commit
        NoBackbox,
        InternationalBackbox
    }

    /// <summary>
    /// Unknown is value 0, so an unset KeyRemovalPositionType reads as Unknown, and it still has
    /// its own text id.
    /// </summary>
    [Serializable]
    public enum KeyRemovalPositionType
    {
        [I18NInformationAttribute(10516)]
        Unknown,

        [I18NInformationAttribute(211)]
        Center,

        [I18NInformationAttribute(20753)]
        Any
    }

    /// <summary>
    /// Each member is a distinct bit, so values combine with bitwise OR. For example, Physical | IR
    /// is 1 + 4 = 5, and a test for IR should mask with (value &amp; IR) != 0 rather than compare
    /// for equality.
    /// </summary>
    [Flags]
    [Serializable]
    public enum LogicalButtonTypes
    {
        /// <summary>
        /// None carries no text id. It is the empty combination that results when no bit is set.
        /// </summary>
        None = 0,

        [I18NInformationAttribute(227)]
        Physical = 1 << 0,

        [I18NInformationAttribute(228)]
        NotProgrammable = 1 << 1,

        [I18NInformationAttribute(229)]
        IR = 1 << 2,

        [I18NInformationAttribute(8754)]
        Phantom = 1 << 3,
        // members named by 007, written here; numbers not in the first commit
        Buttons = 16,
        NoType = 64,
        Logical_IRButtonKeypad = 128,
        Tap = 256,
        EndUser = 512,
        // named by 021's control-station display; numbers not in the first commit
        DIMMER = 1024,
        Led = 4096,
        Visible = 8192,
        // named by 033, written here; numbers not in the first commit
        ButtonKit = 16384,
        Column = 32768,
        Shade = 65536,
        // members named by 047, written here; numbers not in the first commit
        IRCommandFromInfraredReceiverOrSensor = 0x20000,
        KEYPAD = 0x40000,
        KeypadButtons = 0x80000,
        Switch = 0x100000
    }

    /// <summary>
    /// The members are single bits (1, 2 and 4) and can be combined. Their SortingAttribute values
    /// run from -1 to 2 in declaration order, with None given -1.
    /// </summary>
    [Flags]
    [Serializable]
    public enum LSIOptionType
    {
        [I18NInformationAttribute(192)]
        [SortingAttribute(-1)]
        None = 0,

        [I18NInformationAttribute(29749)]
        [SortingAttribute(0)]
        EM = 1,

        [I18NInformationAttribute(29750)]
        [SortingAttribute(1)]
        FC1 = 2,

        [I18NInformationAttribute(29751)]
        [SortingAttribute(2)]
        FC15D = 4,
        // members named by 007, written here; numbers not in the first commit
        LSIEmergency = 8,
        Ignited = 16,
        SR1Emergency = 32
    }

    /// <summary>
    /// Values are declaration positions from Unknown as 0 to _4000K as 14. Inserting a member
    /// anywhere but the end would shift the numeric value of every member after it.
    /// </summary>
    [Serializable]
    public enum LampType
    {
        [I18NInformationAttribute(9532)]
        Unknown,

        [I18NInformationAttribute(9533)]
        CompactFluorescentTripleTube,

        [I18NInformationAttribute(9534)]
        CompactFluorescentQuadTube,

        [I18NInformationAttribute(9535)]
        T5TwinTube,

        [I18NInformationAttribute(9536)]
        T5Linear,

        [I18NInformationAttribute(20703)]
        T5HighOutputLinear,

        [I18NInformationAttribute(9538)]
        T8,

        [I18NInformationAttribute(9539)]
        Led,

        [I18NInformationAttribute(21068)]
        T5HE,
            
        [I18NInformationAttribute(21070)]
        T8ReducedWattage,

        [I18NInformationAttribute(21265)]
        BiaxCFL,

        [I18NInformationAttribute(21266)]
        T8UBend,

        [I18NInformationAttribute(21359)]
        CFL,

        /// <summary>
        /// These names begin with an underscore because a C# identifier cannot begin with a digit.
        /// </summary>
        [I18NInformationAttribute(17920)]
        _3500K,

        [I18NInformationAttribute(28854)]
        _4000K,
        // members named by 007, written here; numbers not in the first commit
        Halogen,
        NoLamp_OLV,
        None,
        Undefined
    }

    /// <summary>
    /// None is declared last and has value 4. default(LastButtonPressRaiseLowerType) therefore
    /// yields Control_Station, not None, so an unset field reads as Control_Station.
    /// </summary>
    [Serializable]
    public enum LastButtonPressRaiseLowerType
    {
        Control_Station,
        Control_Station_Device,
        Button_Group,
        Button_Group_Default_Proc,
        None,
        // members named by 007, written here; numbers not in the first commit
        Spare,
        RaiseLowerButton
    }

    /// <summary>
    /// Numbering starts at 1, running from Family as 1 to ShellFinish as 12. Value 0, which is the
    /// default for any field of this type, matches no named member.
    /// </summary>
    [Serializable]
    public enum LedClassicFixtureDimensionType
    {
        Family = 1,
        FixtureType,
        LightOrientation,
        Length,
        NumberOfLamps,
        LampTypes,
        Voltage,
        Suspension,
        ControlOption,
        Region,
        ChassisFinish,
        ShellFinish
    }

    /// <summary>
    /// None is value 0, so an unset LedColor reads as None.
    /// </summary>
    [Serializable]
    public enum LedColor
    {
        [I18NInformationAttribute(215)]
        None,

        [I18NInformationAttribute(216)]
        Amber,

        [I18NInformationAttribute(217)]
        Green,

        [I18NInformationAttribute(218)]
        Blue,

        // The members that the catalogue (036) names.
        Red = 4
    }

    /// <summary>
    /// Like the classic fixture dimensions, numbering starts at 1, running from Family as 1 to
    /// TrimStyle as 18. A default of 0 matches no member.
    /// </summary>
    [Serializable]
    public enum LedFixtureDimensionType
    {
        Family = 1,
        Series,
        Flange,
        Size,
        Aperture,
        Housing,
        ColorTemp,
        Beam,
        ControlMethod,
        HangingOptions,
        CeilingThickness,
        Color,
        Lens,
        Options,
        TrimOptions,
        LampWattage,
        Voltage,
        TrimStyle,
        // members named by 047, written here; numbers not in the first commit
        Wattage = 19
    }

    /// <summary>
    /// Values are partly explicit. Standard to RandomTransmit take 0 to 3, values 4 and 5 are
    /// unassigned, WakeOnRadio is 6, and Unknown is 255, which still fits in a single byte.
    /// </summary>
    [Serializable]
    public enum LinkNodeType
    {
        [I18NInformationAttribute(9732)]
        Standard,

        [I18NInformationAttribute(219)]
        LinlorneRen,

        [I18NInformationAttribute(8717)]
        TransmitOnly,

        /// <summary>
        /// RandomTransmit and the two members after it carry no text id, unlike the first three.
        /// </summary>
        RandomTransmit,

        WakeOnRadio = 6,

        Unknown = 255
    }

    /// <summary>
    /// Each member may carry a ProcessorLinkTypeAttribute, one or two I18NInformationAttribute
    /// entries, and sometimes a ChannelAttribute. The link-to-processor mapping is many-to-one. For
    /// example, QS, myRoomPlusQS, HomeworksQS, MDUQS and GCUQS all name ProcessorLinkType.QS, so a
    /// ProcessorLinkType cannot be turned back into a single LinkType.
    /// </summary>
    [Serializable]
    public enum LinkType
    {
        /// <summary>
        /// Unknown is value 0 and carries neither a processor link nor a text id.
        /// </summary>
        Unknown,

        /// <summary>
        /// The second text attribute is scoped to TextFlavor.Hcr2RefurbishGulliver, giving that
        /// flavor its own text id while the untagged attribute holds the default. Stanza,
        /// HwqsPowerPanel and MyRoomPowerPanel use the same pairing.
        /// </summary>
        [ProcessorLinkTypeAttribute(ProcessorLinkType.PowerPanel)]
        [I18NInformationAttribute(8817)]
        [I18NInformationAttribute(TextFlavor.Hcr2RefurbishGulliver, 1551)]
        PowerPanel,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.Omx)]
        [I18NInformationAttribute(8717)]
        Omx,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.Harrier)]
        [I18NInformationAttribute(221)]
        Harrier,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.Rpm)]
        [I18NInformationAttribute(222)]
        Rpm,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.DigitalBallast)]
        [I18NInformationAttribute(223)]
        DigitalBallast,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.Dbi)]
        [I18NInformationAttribute(10631)]
        Dbi,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.QS)]
        [I18NInformationAttribute(1552)]
        QS,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.Stanza)]
        [I18NInformationAttribute(19113)]
        [I18NInformationAttribute(TextFlavor.Hcr2RefurbishGulliver, 2936)]
        Stanza,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.RadioRA2)]
        [I18NInformationAttribute(3320)]
        RadioRA2,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.Dali)]
        [I18NInformationAttribute(6443)]
        Dali,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.HomeWorksQuantum)]
        [I18NInformationAttribute(33255)]
        HomeWorksQuantum,

        /// <summary>
        /// The ChannelAttribute argument ORs three ChannelTypes values into one, so StandAloneQS is
        /// tied to all three channel types at once.
        /// </summary>
        [I18NInformationAttribute(13263)]
        [ProcessorLinkTypeAttribute(ProcessorLinkType.StandAloneQS)]
        [ChannelAttribute(ChannelTypes.Smr3small | ChannelTypes.Smr3Medium | ChannelTypes.Smr3Large)]
        StandAloneQS,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.HwqsPowerPanel)]
        [I18NInformationAttribute(10630)]
        [I18NInformationAttribute(TextFlavor.Hcr2RefurbishGulliver, 14407)]
        HwqsPowerPanel,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.MI)]
        [I18NInformationAttribute(14408)]
        MI,

        /// <summary>
        /// ESNWirelessSetUp carries the same text id as MI, so the two show the same display text
        /// while mapping to different processor links.
        /// </summary>
        [ProcessorLinkTypeAttribute(ProcessorLinkType.ESNWirelessSetUp)]
        [I18NInformationAttribute(14408)]
        ESNWirelessSetUp,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.H48)]
        [I18NInformationAttribute(22354)]
        H48,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.WiredDimmer)]
        [I18NInformationAttribute(20325)]
        WiredDimmer,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.VingCard)]
        [I18NInformationAttribute(20644)]
        VingCard,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.SPI)]
        [I18NInformationAttribute(21462)]
        SPI,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.QEDShade)]
        [I18NInformationAttribute(22269)]
        QEDShade,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.HWI)]
        [I18NInformationAttribute(22257)]
        HWI,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.GRX)]
        [I18NInformationAttribute(22804)]
        GRX,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.MODBUS)]
        [I18NInformationAttribute(13138)]
        MODBUS,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.DMXInput)]
        [I18NInformationAttribute(24911)]
        DMXInput,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.DMXOutput)]
        [I18NInformationAttribute(30206)]
        DMXOutput,

        /// <summary>
        /// Like StandAloneQS, PRGQS ties itself to a combination of three ChannelTypes values
        /// through one ChannelAttribute.
        /// </summary>
        [ProcessorLinkTypeAttribute(ProcessorLinkType.PRGQS)]
        [I18NInformationAttribute(26444)]
        [ChannelAttribute(ChannelTypes.PRG | ChannelTypes.PRGConnectionMode | ChannelTypes.ContactClosureInterface)]
        PRGQS,

        /// <summary>
        /// myRoomPlusQS maps to ProcessorLinkType.QS like QS itself, but it has its own text id,
        /// unlike HomeworksQS, MDUQS and GCUQS, which reuse QS's id.
        /// </summary>
        [I18NInformationAttribute(31844)]
        [ProcessorLinkTypeAttribute(ProcessorLinkType.QS)]
        myRoomPlusQS,

        [I18NInformationAttribute(1552)]
        [ProcessorLinkTypeAttribute(ProcessorLinkType.QS)]
        HomeworksQS,

        /// <summary>
        /// Thermostat shares ProcessorLinkType.MODBUS with the MODBUS member but has a different
        /// text id.
        /// </summary>
        [ProcessorLinkTypeAttribute(ProcessorLinkType.MODBUS)]
        [I18NInformationAttribute(24219)]
        Thermostat,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.EnergiTriPakRF)]
        [I18NInformationAttribute(16301)]
        EnergiTriPakRF,

        /// <summary>
        /// MyRoomPowerPanel repeats every attribute of PowerPanel, so the two differ only in their
        /// enum value.
        /// </summary>
        [ProcessorLinkTypeAttribute(ProcessorLinkType.PowerPanel)]
        [I18NInformationAttribute(8817)]
        [I18NInformationAttribute(TextFlavor.Hcr2RefurbishGulliver, 1551)]
        MyRoomPowerPanel,

        /// <summary>
        /// MyRoomRF, MDURF and GCURF all map to ProcessorLinkType.HomeWorksQuantum. MyRoomRF and
        /// GCURF reuse EnergiTriPakRF's text id, while MDURF reuses that of the HomeWorksQuantum
        /// member.
        /// </summary>
        [ProcessorLinkTypeAttribute(ProcessorLinkType.HomeWorksQuantum)]
        [I18NInformationAttribute(16301)]
        MyRoomRF,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.QS)]
        [I18NInformationAttribute(1552)]
        MDUQS,
        
        [ProcessorLinkTypeAttribute(ProcessorLinkType.HomeWorksQuantum)]
        [I18NInformationAttribute(33255)]
        MDURF,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.QS)]
        [I18NInformationAttribute(1552)]
        GCUQS,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.HomeWorksQuantum)]
        [I18NInformationAttribute(16301)]
        GCURF,

        /// <summary>
        /// DaliSimplyWhite maps to ProcessorLinkType.Dali like the Dali member, but it has its own
        /// text id.
        /// </summary>
        [ProcessorLinkTypeAttribute(ProcessorLinkType.Dali)]
        [I18NInformationAttribute(30880)]
        DaliSimplyWhite,
        /// <summary>
        /// This member and the one after it carry a text id but no ProcessorLinkTypeAttribute, so
        /// no processor link can be read from their attributes.
        /// </summary>
        [I18NInformationAttribute(32078)]
        LimelightRF,

        [I18NInformationAttribute(31684)]
        OblaniaNet,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.Pegasus)]
        [I18NInformationAttribute(32652)]
        Pegasus,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.GreenPhy)]
        [I18NInformationAttribute(32925)]
        GreenPhy,

        [ProcessorLinkTypeAttribute(ProcessorLinkType.DALICCTOnly)]
        [I18NInformationAttribute(34311)]
        DALICCTOnly,

        /// <summary>
        /// HomeWorksDigitalLink maps to ProcessorLinkType.DALICCTOnly, the same processor link as
        /// the DALICCTOnly member, but it has a different text id.
        /// </summary>
        [ProcessorLinkTypeAttribute(ProcessorLinkType.DALICCTOnly)]
        [I18NInformationAttribute(34523)]
        HomeWorksDigitalLink,

        /// <summary>
        /// The last member carries a processor link but no text id. It is followed by a trailing
        /// comma, which C# allows, so a new member can be appended after it without changing any
        /// existing value.
        /// </summary>
        [ProcessorLinkTypeAttribute(ProcessorLinkType.X96Link)]
        X96Link,

        // The members that the catalogue (036) names.
        ETPRadio = 45,
        Limelight = 46,
        MoreSimple = 47,
        // members named by 007, written here; numbers not in the first commit
        SpeedSyncLink = 48,
        LumiverLowVoltageLink = 49,
        Ethernet = 50,
        Prime_Link = 51,
        DMX = 52,
        ControlLinkArea = 53,
        QSWirelessLink = 55,
        QS_Zone_Link = 56,
        ThreeDQSWLink = 57,
        Vive = 58,
        RF_COLLECTION_LINK = 59,
        I_Link_Plus = 60,
        DigitalLighting = 61,
        QSLink = 62,
        MyRoomPrimeLink = 63,
        HiddenLink = 64,
        Qwikport = 65,
        AreaLink = 66,
        Clipsal = 67,
        RadioRARaPC = 68,
        SmartLamp = 69,
        X96SmartLamp = 70,
        StandaloneLink = 71,
        LinkQuantum = 72,
        LinkVinganCradlepoint = 73,
        LinkRA2SelectVingCard = 74,
        QuantumLink = 75,
        QSWired_Standalone = 76,
        PrimeCbusQSStandaloneLink = 77,
        Wireless = 78,
        QuietSwitch2CommunicationsLink = 80,
        None = 81,
        QSStandAloneLink = 82,
        LightingSyncComPort = 83,
        WorkGroupSync = 84,
        BOSSEnabled = 85,
        GrafikTLink = 86,
        HVAC = 87,
        PowerSupplyOnLink = 88,
        ViveLink = 89,
        MyRoomLink = 90,
        RFLink = 91,
        HomeWorksAthenaProcessorLink = 92,
        LumaSysWholeHome = 93,
        RadioRAWholeHome = 94,
        QSArea = 95,
        CentraLite = 96,
        QSDimmingLink = 97,
        Ballast = 98,
        Master = 99,
        H48Q96CILink = 100,
        Q16SecondaryLink = 101,
        MyRoomPrime = 103,
        MyRoomPrimeQS = 104,
        HomeWorksNwkRF = 105,
        MyRoomPlus = 106,
        Quantum = 107,
        EA1LinkToControlStation = 108,
        EA2MainLinkToControlStation = 109,
        MyRoom = 111,
        PowerSupplyLink = 112,
        LTRF = 113,
        DIGITAL_LINK_ETHERNET = 114,
        Gateway = 115,
        PinPoint = 116,
        NWK_QSM_DCE_PRMNTBOND_LINK = 117,
        MasterRepeater = 118,
        Link485 = 119,
        QSXLink = 120,
        RS232 = 121,
        TenV = 122,
        QsxUartLink = 123,
        Queuing = 124,
        C_BUS = 125,
        MARK_TEN = 126,
        NWK = 127,
        RadioRA2SensorsLink = 129,
        CommandBus = 130,
        RFDevice = 131,
        RFRepeaterSystem = 132,
        Esnells = 133,
        MyRoomOccSensorGroupPrimePlusLink = 134,
        QstoWiredSensorConnProtocol = 135,
        WallstationLink = 136,
        GraphicalDivide = 137,
        EcoSystem = 138,
        PRGQSLV = 139,
        SeeTouchKeypad = 140,
        Bridged1Wholehouse = 141,
        Bridged1Wholehouse_Oblania_DSI = 142,
        Bridged1Wholehouse_HelvarNetWL = 143,
        Bridged1Wholehouse_HelvarNetWP = 144,
        SensorLink = 145,
        GRAFIKT = 146,
        Dali2 = 148,
        ClearConnectRF = 149,
        Network = 150,
        DbiBallast = 151,
        OmniBusPartition = 152,
        RFRepeaterLink = 154,
        MyAccendoLink = 155,
        CLIPSAL_RF_Link = 156,
        PowerLine = 157,
        Harmony = 158,
        ControlLink = 159,
        VingCardWiredLinkA = 160,
        Power = 161,
        CircuitSelectorRACLinkType = 162,
        EcoSystemLinkType = 163,
        BreakerBusLink = 164,
        MAParallelDeviceLinkType = 165,
        ESN_ECO = 166,
        ATIOBusLinkType = 167,
        DMXLinkType = 168,
        QSDINAB = 169,
        WattstopperDry = 170,
        ESNeu = 171,
        ECOSYStemNwg = 172,
        SmartLink = 173,
        ClearConnect = 174,
        LumaCrestGateway = 175,
        LightingScenarioApplyAction = 176,
        RLLLink = 177,
        CasetaWireless = 178,
        Link = 179,
        Emitter_Link = 180,
        Din_Rail_Link = 181,
        Proc81 = 182,
        ClwLink = 183,
        Xx10BusInterface = 185,
        QuantumOutput = 186,
        GivenRFLinkCcaNoWallIR = 187,
        TrafficDali = 188,
        MyroomPhoenixWiredProcessorLink = 189,
        SmartBridgeLink = 190,
        IntelligentBallastLink = 191,
        RadioRa2Vcrx = 192,
        RadioRa3 = 193,
        BaseStation = 194,
        EthernetLink = 195,
        Rs232Link = 196,
        SelvLbusLink = 197,
        StandardLink = 198,
        QuantumConnection = 199,
        Convert485 = 200,
        QSLite485 = 201,
        DigitalBus = 202,
        VivePRO = 203,
        GreenLink = 204,
        NonSwitchedCCI = 205,
        EcoSystemLoop = 206,
        HVAC_CONTROLLER = 207,
        ExternalLink = 208,
        QSLinkPlus = 209,
        ClearConnectRFSharedChannel = 210,
        HWQSRF = 211,
        HWQSRFSharedChannel = 212,
        MyRoomRFSharedChannel = 213,
        GCUPowerLink = 214,
        H48PowerPanel = 215,
        PalladiomHVACControllerAssignLink = 216,
        DeviceLink = 217,
        NWKDraw = 218,
        UnSwitched = 219,
        TLink2Way = 220,
        HWQForVive = 221,
        NWKLink = 222,
        MyRoomNetwork = 223,
        LVDeviceNetwork = 224,
        VingcardProgramming = 225,
        ECOSYSTEMSERIALLINK = 226,
        Ethernet_Sivoia_QS_Link = 227,
        MyRoom_Sivoia_QS_Link = 228,
        TSeries = 231,
        LocalProgrammingLink = 232,
        MyRoomProgrammingJack = 233,
        EthernetProgrammingJack = 234,
        DmxLink = 235,
        SacnLink = 236,
        LQSDualContactorModule = 237,
        PrimeBusPrime = 238,
        ControlBus = 239,
        BelridorAppMonitor = 240,
        BelridorAppMonitorDIN = 241,
        DAL = 242,
        VIRTUAL_LIGHTING_LINK = 243,
        LINKTYPE_DMX = 244,
        Dynet3Link = 245,
        HomeworksLink = 246,
        Phantom = 247,
        Zigbee = 248,
        Hive = 249,
        EnergenieRadioLink = 250,
        DynetF22Wireless = 251,
        MyRoomPlusDynetLink = 252,
        SFiWiCRWireless = 253,
        ClearConnectRfUsbBase = 254,
        EnergenieUsbStick = 255,
        ClearConnectTypeX = 256,
        GeneralDigitalAssignable = 257,
        PutonClassNetwork = 258,
        Illum8Loadlink = 259,
        SeeTouchUS = 260,
        SeeTouchQS = 261,
        SixLink = 262,
        RadioPowrSavrLink = 263,
        EcosystemLink = 264,
        SeeTouchNeo = 265,
        RawLink = 266,
        AWNEmergencyFixture = 267,
        DampingDoubleBUS = 268,
        LinkConnection = 269,
        GreenMode = 270,
        // named by 058, written here; numbers not in the first commit
        CCO = 271,
        CommunicationAndPowerLink = 272,
        DINRailPanel = 273,
        EthernetIPLink = 274,
        GatewayShadeControl = 275,
        HighSpeed = 276,
        HighSpeed247 = 277,
        Homeworks = 278,
        IPLink = 279,
        Incandescent_C = 280,
        IntegrationEthernetLink = 281,
        InterfaceDevicesProgrammingLink = 282,
        InternalPortToRepeaterLink = 283,
        LegacyHomeworksBus = 284,
        LinkEthernetQSLink = 285,
        PanelBusLink = 286,
        PanelBusQSLink = 287,
        PowerOverLink = 288,
        PowerOverLink_CurvedWire = 289,
        QSWiredLink = 290,
        RA3RackMount = 291,
        RepeaterLink = 292,
        SafetyLink = 293,
        ShadeLink = 294,
        UCV = 295,
        VRExtender = 296,
        VRLink = 297,
        WiredProcessor = 298,
        // named by 020 (the floor plan)
        ApplyClearConnectXConfiguration = 299,
        ApplySideboardConfiguration = 300,
        ApplyTransferConfiguration = 301,
        CCA = 302,
        ClearConnectQuantum = 303,
        ClearConnectQuantum24Vdc = 304,
        Monet = 305,
        QsStandalone = 306,
        QuantumDLink = 307,
        RA2Select = 308,
        // named by 058, written here; numbers not in the first commit
        LVLinkSLV = 299,
        OneLine = 300,
        System = 301,
        // named by 033, written here; numbers not in the first commit
        BelridorELINetwork = 309,
        BelridorOpenProtocolEthernet = 310,
        ColorChase = 311,
        ContactClosureControlStationEthernet = 312,
        DBILink = 314,
        EnclosureContactClosureInput = 316,
        EnclosureEthernet = 317,
        EnclosurePoEPhysicalLink = 318,
        EnclosureProcessor = 319,
        EnclosureShadeLogicEthernet = 320,
        FiveZoneSgRLink = 321,
        GrafikEye = 322,
        H48Q96 = 323,
        H48ShadeLink = 324,
        HYBRIDHIGHRFLINK = 325,
        HYBRIDLIGHTINGRFLINK = 326,
        HomeworksProcessorEthernet = 327,
        Hws = 328,
        Hy07102MPM = 329,
        ModbusSerialRTU = 331,
        MultiplexSerial = 332,
        OutputControlLink = 333,
        PLUGGED = 334,
        ProcessorDiagnosticsLink = 335,
        QS0To10VLink = 336,
        QSDMX512WithPflPassthroughLink = 337,
        QSE = 338,
        QSIOLink = 339,
        QSLightRaPLink = 340,
        QSLink120VLvCattyLink = 341,
        QSLink120VSwitchingLink = 342,
        QSLink24VLvCattyLink = 343,
        QSLink24VSignalLink = 344,
        QSLink24VSwitchingLink = 345,
        QSLvSigFadeDimmingLink = 346,
        QSLvSigFluorescentLink = 347,
        QSNet = 348,
        QSWiredSensorLink = 349,
        QUANTUMLAMP = 350,
        QsDaliLink = 351,
        Qsps = 352,
        QsslLink = 353,
        QuantumEnclosedDriverWiredLink = 354,
        QuantumHighBayLink = 355,
        QuantumHz = 356,
        QuantumInterface = 357,
        QuantumTenZone = 358,
        QuiklookSerial = 359,
        RadioStarTouchLedController = 360,
        Repeater = 361,
        SpcPair = 362,
        StandaloneLinkForDevices = 363,
        SwitchKeypad = 364,
        TimeClockLinkOutput = 365,
        WIRELESSLIGHTORIR = 366,
        WallBoxPowerModule = 367,
        WiredLink = 369,
        WirelessPhaseSimulatorWireWirelessSetupChannel = 370,
        eBUS = 371,
        // named by 030's SystemDataExportService; number not in the first commit
        V3XLinkUnicast = 372,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        BallastLink = 373,
        CCX = 374,
        Circuit = 375,
        DMX512_Generic = 376,
        DigitalThermostatNetwork = 377,
        EcoLoad = 379,
        Guestroom = 380,
        LimelightLink = 381,
        OblaniaLink = 382,
        PdX = 383,
        Roomview = 384,
        StandaloneAnalogThermostatNetwork = 385,
        TwoWireHybrid = 386,
        WirelessCircuit = 387,
        WirelessRoomview = 388,
        // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
        BACNET_IPLink = 389,
        // members named by 047, written here; numbers not in the first commit
        A0 = 391,
        A3 = 392,
        AllLinks = 393,
        Analog = 394,
        AreaPrime = 395,
        AthenaCCALink = 396,
        AthenaQSLink = 397,
        BACNet = 398,
        BACnetIP = 399,
        BACnetMSTP = 400,
        Ballast_Lightwave = 401,
        Ballast_Lightwave_HighCapacity = 402,
        Ballastconfiguredwithdigitaladdressable = 403,
        BelridorAdvantageV3Link = 404,
        BelridorBridgeLink = 405,
        BelridorEdgePlatform = 406,
        BelridorMain = 407,
        CCALink = 408,
        CCA_ETHERNET_TYPE = 409,
        CCA_SERIAL_TYPE = 410,
        CCI = 411,
        CCX_CCI_TYPE = 412,
        CCxLink = 413,
        CcxLink = 414,
        ClearConnectPortChannelLink = 415,
        ClearConnectTypeXLink = 416,
        CommLink = 417,
        CommunicationForCommissioningOnly = 418,
        CommunicationForCommissioningOnlyForLightLinking = 419,
        CommunicationMasterOnlyForRemoteUpdate = 420,
        CommunicationUnspecified = 421,
        ContactClosure = 422,
        DBI_IP_TYPE = 424,
        DBI_SERIAL_TYPE = 425,
        DMXTrackViewPortSerial = 426,
        DMX_DYNET2_TYPE = 427,
        DMX_DYNET_TYPE = 428,
        DbiScrollOrder = 430,
        DeviceBusLink = 431,
        DigitalBusStandardInterface = 432,
        DigitalLoad = 433,
        DigitalRFTemp = 434,
        ECO = 435,
        ECosystemClassRateLimited = 436,
        ENERGILINK_RF_TYPE = 437,
        ETPRFNodeController = 438,
        EcosystemPanel = 439,
        Ecosystem_HighCapacity = 440,
        Emergency = 441,
        EnclosureSlot12 = 442,
        ExternalPort = 443,
        FullRangeLuminaireSystem = 444,
        GRAFIK_EYE_X_TYPE = 445,
        GSRFDriverColorTunable = 446,
        GatewayLink = 447,
        GrafikEyeQSLink = 448,
        GreenPlus = 449,
        GreenPlusClassRateLimited = 450,
        H48Link = 451,
        H48_IP_TYPE = 452,
        HARRIER_TYPE = 453,
        HW48BeepPuck = 454,
        HW48OutputControl = 455,
        HW48Settings = 456,
        HWIDriver = 457,
        HWQS = 459,
        HWQSRFHigh = 460,
        HWQSRFMed = 461,
        HoldingSysRF = 462,
        HomeWorksLinkBetweenLPMs = 463,
        IGResidentialLighting = 464,
        LL_Stand_Alone_5V_MAA = 465,
        LL_Stand_Alone_Cat_5_6 = 466,
        LL_Stand_Alone_GRAFIK_Eye = 467,
        LimelightConnection = 468,
        LinkForPegasusEthernetWaypoint = 469,
        LinkNode = 470,
        LinkPanel = 471,
        MAHA = 472,
        MASTER_INTENSITY_TYPE = 473,
        MAXSPLAdaptiveLink = 474,
        MAXSPLAdaptiveNodesLink = 475,
        MAXSPLBasicLink = 476,
        MAXSPLCustomLink = 477,
        MODBUS_IP_TYPE = 478,
        MountingBridgeLink = 480,
        MultiProcCommLink = 481,
        MultiProcCommLinkNode = 482,
        MyRoomOblaniaLink = 483,
        MyRoomPlusQSIPLink = 484,
        MyRoomRFAndHardWiredQSPlus = 486,
        NA = 487,
        NetworkRf = 488,
        NoLink = 489,
        NwkController = 490,
        Nwk_DMX = 491,
        OKIPI = 492,
        OMX_ETHERNET_TYPE = 493,
        OutdoorSmart = 495,
        PANELTRONIC_TYPE = 496,
        PP_IP_TYPE = 497,
        PP_SERIAL_TYPE = 498,
        PalladiomSystemRF = 499,
        PalladiomSystemRFWall = 500,
        PegasusLink = 501,
        PegasusOrCCA = 502,
        PhantomPPD = 503,
        Physical = 504,
        PowCommLink = 505,
        PowPakFCWired = 506,
        PowPakSingle = 507,
        PowerCell = 508,
        PowerPanelLongHaul = 509,
        PrimeNWC = 510,
        ProcessorLink = 511,
        PseudoLink = 512,
        QED_H48Q96_LINK = 513,
        QED_SHADE_TYPE = 514,
        QSClassRateLimited = 515,
        QSE_IP_TYPE = 516,
        QSE_SERIAL_TYPE = 517,
        QSIPLink = 518,
        QSPlusIPLink = 519,
        QSPlusLink = 520,
        QSWired = 521,
        QSWireless = 522,
        QS_IP_TYPE = 523,
        QS_ROUTER_IP = 524,
        QS_SERIAL_TYPE = 525,
        QS_TYPE = 526,
        QsLinkLongHaul = 527,
        QsNetworkV2_5_mW = 528,
        QsVirtualLink = 529,
        QsWl = 530,
        QuantumAdvantageLink = 531,
        QuantumAnyStation = 532,
        QuantumLongHaul = 535,
        QuantumProcessorLink = 536,
        QuantumRFLPhaseProcessorLink = 537,
        QuantumStandalone = 538,
        QuantumSwitch = 539,
        Quantum_ZoneBox = 540,
        RPM_TYPE = 542,
        RadioFrequency = 543,
        RadioPowr65 = 544,
        RadioRa3CCALink = 545,
        RadioRa3QSLink = 546,
        RinconPlusLink = 547,
        RinconPrimeLink = 548,
        SPACE_INTERFACE_TYPE = 549,
        STANZA_TYPE = 550,
        SerialLegacy = 551,
        SerialRA2 = 552,
        SetupKit = 553,
        SingleInBox = 554,
        Sivoia = 555,
        SmartBridgeWireLink = 556,
        SoundLink = 557,
        SpecificPanelLightLevel = 558,
        SystemStationClassRateLimited = 560,
        ThirdLink = 561,
        Unassigned = 562,
        VINGCARD_TYPE = 563,
        VingCardClassRateLimited = 564,
        Vivir = 565,
        WallStation = 567,
        WhisperLink = 568,
        Wired = 569,
        WirelessKeypadLink = 570,
        WirelessPegasus = 571,
        Zoned = 572,
        myRoomPlusIP = 578,
        panelPowerSupplyWireless = 581,
        quantumRTISystem = 582,
        serialBus = 584,
        wave_adaptive = 585,
        wave_adaptiveV2 = 586,
        wave_rf = 587,
        // named by 047's design screens, written here; numbers not in the first commit
        QSQuadLinkSystem = 589
    }
}
