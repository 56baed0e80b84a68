/*
 * Holds one catalog row describing a wall control device and answers design-time questions about
 * it. Instances are created only by Fetch or CreateNew. Both check the shared model-info cache
 * first, and only on a miss do they fill the scalar fields from one row in InitializeFromDatabase
 * and add the object to the cache. Collection properties (engraving positions, button kits, color
 * groups, unsupported RF channels) run a stored procedure on first read and keep the result in a
 * field, so later reads reuse it. Color groups per colorable part are kept in a dictionary keyed
 * by part type, and the type predicates compare ControlStationDeviceType or DeviceType.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

/// <summary>
/// Cached read-only model record. One instance per ControlStationDeviceInfoID is shared through the
/// model-info cache, so callers must not expect a fresh copy per fetch.
/// </summary>
public class ControlStationDeviceInfo : ModelInfoComponentObjectBase
{

    /// <summary>
    /// Private so that objects only come from Fetch or CreateNew, which register them in the cache.
    /// </summary>
    private ControlStationDeviceInfo() : base(ModelInfoObjectType.ControlStationDeviceInfo) { }

    #region Private fields
    private bool canBeManuallyProgrammed = false;
    private bool canFinsBeBroken = false;
    private DeviceBackboxStyles deviceBackboxStyles = 0;
    private DeviceStyles deviceStyles = 0;
    private DeviceType deviceType = 0;
    /// <summary>
    /// Null until EngravingPositionInfoList is first read; after that it holds the loaded rows,
    /// possibly none.
    /// </summary>
    private List<EngravingPositionInfo> engravingPositionInfoList;
    /// <summary>
    /// Filled early by InitializeFromDatabase for device types without multiple-kit support that
    /// have a kit; otherwise filled by the ButtonKitInfos getter on first read.
    /// </summary>
    private List<ButtonKitInfo> buttonKitInfos;
    private bool hasOffsetMountingHoles = false;
    private bool isGangable = false;
    private bool isStandAloneDevice;
    private uint numberOfComponents = 0;
    private uint numberOfGangs = 0;
    private uint powerDrawFromLink = 0;
    private ControlStationDeviceType controlStationDeviceType = 0;
    private DeviceClass deviceClassType = 0;
    private OpeningType openingType = 0;
    private FaceplateSystem faceplateSystem = 0;
    private uint deviceLookType = 0;
    private FaceplateSystemInfo faceplateSystemInfo;
    /// <summary>
    /// Stores null results as well, so a part type with no rows is queried only once.
    /// </summary>
    private readonly Dictionary<ColorablePartType, (ColorablePartTypeInfo ColorablePartTypeInfo, ReadOnlyCollection<ColorGroupInfo> ColorGroups)?> availableColorGroupsByPartTypeCache = new();
    /// <summary>
    /// Filled by AvailableColorGroups; AvailableColors and SupportedObsoleteColors are built from
    /// it.
    /// </summary>
    private List<ColorGroupInfo> availableColorGroups;
    private List<ColorInfo> availableColors;
    private List<ColorInfo> supportedObsoleteColors;
    /// <summary>
    /// Stays null when the row has no ButtonKitInfoID; HasButtonKit and ButtonKitInfo rely on that.
    /// </summary>
    private ReferenceLazyLoad<uint, ModelInfoObjectType, ButtonKitInfo> buttonKitInfo;
    /// <summary>
    /// Always assigned during initialization; the referenced record is fetched only when
    /// DeviceLimitsInfo is read.
    /// </summary>
    private ReferenceLazyLoad<uint, ModelInfoObjectType, DeviceLimitsInfo> deviceLimitsInfo;
    private ReferenceLazyLoad<uint, ModelInfoObjectType, ModelInfo> openingStyleCounterPartInfo;
    private ReferenceLazyLoad<uint, ModelInfoObjectType, ModelInfo> faceplateStyleCounterPartInfo;
    private RFFrequencyType rfFrequency;
    private SmartLoadBallast smartLoadBallast;
    private string openingCode;
    /// <summary>
    /// Starts empty and is overwritten from the OPENINGCODEFORGLASSFP column during initialization.
    /// </summary>
    private string openingCodeForGlassFaceplate = string.Empty;
    #endregion

    #region Public properties
    public bool IsStandAloneDevice => this.isStandAloneDevice;

    public bool CanBeManuallyProgrammed => this.canBeManuallyProgrammed;
    public bool CanFinsBeBroken => this.canFinsBeBroken;
    public ControlStationDeviceType ControlStationDeviceType => this.controlStationDeviceType;

    /// <summary>
    /// Whether the device type is a phantom keypad (the property form 007 reads in a pattern; the same test as the
    /// device type's IsPhantomKeypad).
    /// </summary>
    public bool IsPhantomKeypad => this.controlStationDeviceType.IsPhantomKeypad();
    public DeviceBackboxStyles DeviceBackboxStyles => this.deviceBackboxStyles;
    /// <summary>
    /// Reading Value resolves the lazy reference, which may hit the database the first time.
    /// </summary>
    public DeviceLimitsInfo DeviceLimitsInfo => this.deviceLimitsInfo.Value;
    public DeviceStyles DeviceStyles => this.deviceStyles;
    public DeviceType DeviceType => this.deviceType;
    public ReadOnlyCollection<EngravingPositionInfo> EngravingPositionInfoList
    {
        get
        {
            // The list is assigned before the query runs. An empty result therefore counts as
            // loaded, and a query that fails partway leaves whatever rows were added, which later
            // reads return without retrying.
            if (this.engravingPositionInfoList == null)
            {
                this.engravingPositionInfoList = new List<EngravingPositionInfo>();
                using IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_CsdEngrPosInfos", true);
                // Engraving positions are keyed by this record's own Id, not by the ModelInfo id.
                dbProvider.Add("@ControlStationDeviceID", this.Id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                while (reader.Read())
                {
                    this.engravingPositionInfoList.Add(EngravingPositionInfo.CreateNew(reader));
                }
            }

            // Returns a read-only wrapper so callers cannot alter the cached list.
            return this.engravingPositionInfoList.AsReadOnly();
        }
    }

	public bool HasOffsetMountingHoles => this.hasOffsetMountingHoles;

	public bool IsGangable => this.isGangable;
    /// <summary>
    /// Delegates to the IsPicoOrShade4Button extension, the same check used by
    /// IsPicoInternationalWallPlates and IsGuestRoomPico.
    /// </summary>
    public bool IsPico => this.ControlStationDeviceType.IsPicoOrShade4Button();

    public bool IsViertiKeypad => this.ControlStationDeviceType.IsViertiKeypad();

    public bool IsQSGrafikEye
    {
        get
        {
            // Either field can mark the device, so a record with DeviceType QSGrafikEye counts
            // even if its control station type differs.
            if (this.DeviceType == DeviceType.QSGrafikEye || this.ControlStationDeviceType == ControlStationDeviceType.GrafikEyeQS)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsMomentarySwitch
    {
        get
        {
            if (this.ControlStationDeviceType == ControlStationDeviceType.MomentarySwitch)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsPowerPackWithManualSwitch
    {
        get
        {
            if (this.ControlStationDeviceType == ControlStationDeviceType.PowerPackWithManualSwitch)
            {
                return true;
            }
            return false;
        }
    }
    public bool SupportsRemoteZones
    {
        get
        {
            // True for the QS GrafikEye family plus the two slider types; IsQSGrafikEyeDali and
            // IsQSGrafikEyeEco types are not included here.
            if (this.DeviceType == DeviceType.QSGrafikEye
                || this.ControlStationDeviceType == ControlStationDeviceType.GrafikEyeQS
                || this.ControlStationDeviceType == ControlStationDeviceType.QSSlider
                || this.ControlStationDeviceType == ControlStationDeviceType.GrafikTSlider)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsWallboxPowerModule
    {
        get
        {
            if (this.ControlStationDeviceType == ControlStationDeviceType.WallboxPowerModule)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsWPMDALI
    {
        get
        {
            if (this.ControlStationDeviceType == ControlStationDeviceType.WPMDALI)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsWPMEco
    {
        get
        {
            if (this.ControlStationDeviceType == ControlStationDeviceType.WPMEco)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsQSGrafikEyeDali
    {
        get
        {
            if (this.ControlStationDeviceType == ControlStationDeviceType.GrafikEyeDali)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsQSGrafikEyeEco
    {
        get
        {
            if (this.ControlStationDeviceType == ControlStationDeviceType.GrafikEyeEco)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsQSSlider
    {
        get
        {
            bool isQSSlider = false;
            if (this.ControlStationDeviceType == ControlStationDeviceType.QSSlider)
            {
                isQSSlider = true;
            }
            return isQSSlider;
        }
    }
    public bool IsGrafikTslider
    {
        get
        {
            bool isGrafikTslider = false;
            if (this.ControlStationDeviceType == ControlStationDeviceType.GrafikTSlider)
            {
                isGrafikTslider = true;
            }
            return isGrafikTslider;
        }
    }
    public uint NumberOfComponents => this.numberOfComponents;
    public uint NumberOfGangs => this.numberOfGangs;
    public uint PowerDrawFromLink => this.powerDrawFromLink;
    public DeviceClass DeviceClassType => this.deviceClassType;
    
    /// <summary>
    /// Casts the device class to uint for the base-class helper; both this and DeviceProductType
    /// are computed on each read, not stored.
    /// </summary>
    public DeviceFamily DeviceFamilyType => GetDeviceFamilyType((uint)this.DeviceClassType);
    
    public DeviceProduct DeviceProductType => GetDeviceProduct((uint)this.DeviceClassType);
    public string OpeningCode => this.openingCode;
    public string OpeningCodeForGlassFaceplates => this.openingCodeForGlassFaceplate;
    public OpeningType OpeningType => this.openingType;

    public FaceplateSystemInfo FaceplateSystemInfo => this.faceplateSystemInfo;

    /// <summary>
    /// True only when the row carried a ButtonKitInfoID.
    /// </summary>
    public bool HasButtonKit => this.buttonKitInfo != null;

    public bool IsPowerPack => this.ControlStationDeviceType == ControlStationDeviceType.PowerPack ||
                               this.ControlStationDeviceType == ControlStationDeviceType.PowerPackWithManualSwitch;

    public ReadOnlyCollection<ButtonKitInfo> ButtonKitInfos
    {
        get
        {
            // For single-kit types, InitializeFromDatabase may already have created this list, so
            // the query is skipped. For single-kit types with no kit, an empty list is created and
            // returned.
            if (this.buttonKitInfos == null)
            {
                this.buttonKitInfos = new List<ButtonKitInfo>();

                // Only types supporting multiple kits query the link table; each returned id is
                // resolved through ButtonKitInfo.Fetch.
                if (this.ControlStationDeviceType.IsMultipleButtonKitSupported())
                {
                    using IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_BUTTONKITINFOFORCSDINFO", true);
                    dbProvider.Add("@INPCONTROLSTATIONDEVICEINFOID", this.Id);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();

                    while (reader.Read())
                    {
                        this.buttonKitInfos.Add(ButtonKitInfo.Fetch(reader.GetNotNullUInt32("BUTTONKITINFOID")));
                    }
                }
            }
            return this.buttonKitInfos.AsReadOnly();
        }
    }

    /// <summary>
    /// Returns null instead of throwing when the row had no button kit.
    /// </summary>
    public ButtonKitInfo ButtonKitInfo => this.buttonKitInfo == null ? null : this.buttonKitInfo.Value;
    public bool HasOpeningStyleCounterPart => this.openingStyleCounterPartInfo != null;
    public bool HasFaceplateStyleCounterPart => this.faceplateStyleCounterPartInfo != null;
    /// <summary>
    /// Both counterpart accessors are null-safe; use the Has properties to tell "none" from a
    /// loaded record.
    /// </summary>
    public ModelInfo OpeningStyleCounterPartInfo => this.openingStyleCounterPartInfo == null ? null : this.openingStyleCounterPartInfo.Value;
    public ModelInfo FaceplateStyleCounterPartInfo => this.faceplateStyleCounterPartInfo == null ? null : this.faceplateStyleCounterPartInfo.Value;
    
    public ReadOnlyCollection<ColorInfo> AvailableColors
    {
        get
        {
            // Flattens AvailableColorGroups in group order without removing duplicates. For
            // example, groups A {White, Black} and B {Black} give White, Black, Black.
            if (this.availableColors == null)
            {
                this.availableColors = new List<ColorInfo>();
                foreach (ColorGroupInfo colorGroup in this.AvailableColorGroups)
                {
                    foreach (ColorInfo color in colorGroup.Colors)
                    {
                        this.availableColors.Add(color);
                    }
                }
            }
            return this.availableColors.AsReadOnly();
        }
    }
    public ReadOnlyCollection<ColorInfo> SupportedObsoleteColors
    {
        get
        {
            // Built the same way as AvailableColors but from each group's SupportedObsoleteColors,
            // and cached separately.
            if (this.supportedObsoleteColors == null)
            {
                this.supportedObsoleteColors = new List<ColorInfo>();
                foreach (ColorGroupInfo colorGroup in this.AvailableColorGroups)
                {
                    foreach (ColorInfo color in colorGroup.SupportedObsoleteColors)
                    {
                        this.supportedObsoleteColors.Add(color);
                    }
                }
            }
            return this.supportedObsoleteColors.AsReadOnly();
        }
    }

    public ReadOnlyCollection<ColorGroupInfo> AvailableColorGroups
    {
        get
        {
            // The list is assigned before either query, so a second read never re-queries, even
            // when both queries return nothing.
            if (this.availableColorGroups == null)
            {
                this.availableColorGroups = new List<ColorGroupInfo>();

                // Product-type-specific groups take priority. Device-wide groups are loaded only
                // when the product type yields none, so the two sets are never merged. For
                // example, 2 product rows means the fallback is skipped, and 0 rows means the
                // fallback fills the list.
                this.GetAvailableColorsForGivenProdType();

                if (!this.availableColorGroups.Any())
                {
                    this.GetAvailbleColorsForGivenCSD();
                }      
            }

            return this.availableColorGroups.AsReadOnly();
        }
    }

    public bool IsSingleGangDevice => this.NumberOfGangs == 1;
    /// <summary>
    /// Not cached: every read runs the query. When no row is found, the getter returns the value
    /// from the last successful read, or 0 if there never was one.
    /// </summary>
    public uint DeviceLookType
    {
        get
        {
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_DevLookTypeIdMdlInfoIdMap", true))
            {
                // The lookup is keyed by the owning ModelInfo id, not by this record's Id.
                dbProvider.Add("@ModelInfoID", this.ModelInfo.Id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                if (reader.Read())
                {
                    this.deviceLookType = reader.GetNotNullUInt32("DeviceLookTypeID");


                }
                return this.deviceLookType;
            }
        }
    }

    #endregion 
    #region Extra New properties : Mapping from Info Object

    public RFFrequencyType RFFrequency => this.rfFrequency;
    public SmartLoadBallast SmartLoadBallast => this.smartLoadBallast;

    /// <summary>
    /// Requires FaceplateSystemInfo to be non-null; a row without FaceplateSystemInfoID makes this
    /// getter throw.
    /// </summary>
    public FaceplateStyle FaceplateStyle => FaceplateStyle.GetFaceplateStyle(this.FaceplateSystemInfo.FaceplateSystem, this.OpeningType);
    IEnumerable<ChannelInfo> unSupportedRFChannels;

    public IEnumerable<ChannelInfo> UnSupportedRFChannels
    {
        get
        {
            // The loaded list is cached even when empty, because an empty list is not null.
            if (this.unSupportedRFChannels == null)
            {
                this.unSupportedRFChannels = LoadUnSupportedRFChannels();
            }

            return this.unSupportedRFChannels;
        }
    }
    #endregion
    #region Private Methods
    private void GetAvailableColorsForGivenProdType()
    {
        // The product type comes from global configuration, so the groups found depend on the
        // running product and are cached for the lifetime of this shared object.
        ProductType productType = GulliverConfiguration.Instance.ProductType;

        using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_COLORGROUPSFORCSDINFOFORGIVENPRODTYPE", true))
        {
            // The procedure takes the enum's int value.
            dbProvider.Add("@PRODUCTTYPEID", (int)productType);
            dbProvider.Add("@CONTROLSTATIONDEVICEINFOID", this.Id);
            IBelridorDataReader reader = dbProvider.ExecuteReader();

            while (reader.Read())
            {
                this.availableColorGroups.Add(ColorGroupInfo.Fetch(reader.GetNotNullUInt32("ColorGroupInfoID")));
            }
        }
    }

    /// <summary>
    /// Fallback query with no product filter; it appends to availableColorGroups, which
    /// AvailableColorGroups has already created.
    /// </summary>
    private void GetAvailbleColorsForGivenCSD()
    {
        using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_ColorGroupsForCSDInfo", true))
        {
            dbProvider.Add("@ControlStationDeviceInfoID", this.Id);
            IBelridorDataReader reader = dbProvider.ExecuteReader();

            while (reader.Read())
            {
                this.availableColorGroups.Add(ColorGroupInfo.Fetch(reader.GetNotNullUInt32("ColorGroupInfoID")));
            }
        }
    }

    /// <summary>
    /// Returns null when the device has no rows for the part type. Otherwise it returns the groups
    /// in row order together with the part-type info.
    /// </summary>
    private (ColorablePartTypeInfo ColorablePartTypeInfo, ReadOnlyCollection<ColorGroupInfo> ColorGroups)? FetchColorGroupsByPartType(ColorablePartType colorablePartType)
    {
        List<ColorGroupInfo> colorGroups = new List<ColorGroupInfo>();

        ColorablePartTypeInfo colorablePartTypeInfo = null;
        using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_COLORGROUPSFORCSDINFOFORGIVENCOLORABLEPARTTYPE", true))
        {
            dbProvider.Add("@ControlStationDeviceInfoID", this.Id);
            dbProvider.Add("@ColorablePartTypeID", (int)colorablePartType);
            IBelridorDataReader reader = dbProvider.ExecuteReader();

            while (reader.Read())
            {
                colorGroups.Add(ColorGroupInfo.Fetch(reader.GetNotNullUInt32("ColorGroupInfoID")));

                // The part-type info is read from the first row only; later rows are assumed to
                // carry the same ColorablePartTypeInfoID.
                if (colorablePartTypeInfo == null)
                {
                    colorablePartTypeInfo = ColorablePartTypeInfo.Fetch(reader.GetNotNullUInt32("ColorablePartTypeInfoID"));
                }
            }

            // if we have no colorablePartTypeInfo it means that the entity does not exist
            //and return null
            if (colorablePartTypeInfo == null)
            {
                return null;
            }
        }

        return (ColorablePartTypeInfo: colorablePartTypeInfo, ColorGroups: colorGroups.AsReadOnly());
    }

    /// <summary>
    /// Keyed by the ModelInfo id and read through the reference-info provider, unlike the other
    /// queries, which use the model-info provider.
    /// </summary>
    private IEnumerable<ChannelInfo> LoadUnSupportedRFChannels()
    {
        List<ChannelInfo> unSupportedRFChannels = new List<ChannelInfo>();

        using (IDBProvider databaseProvider = DataAccessManager.NewReferenceInfoProvider("SEL_MODELUNSUPPORTEDCHANNELINFOS", true))
        {
            databaseProvider.Add("@ModelInfoId", this.ModelInfo.Id);
            IBelridorDataReader reader = databaseProvider.ExecuteReader();

            while (reader.Read())
            {
                // Channel objects come from a shared cache, so the same ChannelInfo instance may
                // appear in other models' lists.
                ChannelInfo channelInfo = ChannelInfo.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                unSupportedRFChannels.Add(channelInfo);
            }
        }

        return unSupportedRFChannels;
    }

    private (ColorablePartTypeInfo ColorablePartTypeInfo, ReadOnlyCollection<ColorGroupInfo> ColorGroups)? GetColorGroupsByPartType(ColorablePartType colorablePartType)
    {
        // A hit returns the stored value even when it is null, meaning the part type is known to
        // have no colors.
        if (this.availableColorGroupsByPartTypeCache.TryGetValue(colorablePartType, out (ColorablePartTypeInfo ColorablePartTypeInfo, ReadOnlyCollection<ColorGroupInfo> ColorGroups)? result))
        {
            return result;
        }

        (ColorablePartTypeInfo ColorablePartTypeInfo, ReadOnlyCollection<ColorGroupInfo> ColorGroups)? colorGroupsTuple = this.FetchColorGroupsByPartType(colorablePartType);

        // Caches the fetch result, including null, so each part type costs at most one query.
        this.availableColorGroupsByPartTypeCache[colorablePartType] = colorGroupsTuple;

        return colorGroupsTuple;
    }

   
    #endregion

    /// <summary>
    /// Starts from the faceplate system's maximum and then narrows it for two special cases. For
    /// the QS Grafik 3-in-1 plus slot class, the result is the smaller of the slider limit and 8,
    /// so a slider limit of 10 gives 8 and a limit of 6 gives 6. Pico types on international plates
    /// get 2. Reading this requires a non-null FaceplateSystemInfo.
    /// </summary>
    public uint MaximumGangsize
    {
        get
        {
            // The backing field is overwritten on every read, so it never keeps a stale value
            // between calls.
            this.maximumPossibleGangSize = this.FaceplateSystemInfo.MaximumGangSize;

            // Compared as uint because the class constant is referenced through its fully
            // qualified enum.
            if ((uint)this.DeviceClassType == (uint)Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass.QSGrafik_3_in_1_Plus_1_Slot_DCL)
            {
                uint sliderGangSize = SliderDeviceInfo.Instance.GetMaxGangSize(this.ModelInfo);
                this.maximumPossibleGangSize = (uint)Math.Min(sliderGangSize, maximumPossibleGangSizeOfQSSlider);
            }

            // Pico models with international wall plates have a fixed maximum gang size.
            else if (this.IsPicoInternationalWallPlates)
            {
                this.maximumPossibleGangSize = maximumPossibleGangSizeOfPicoInternationalWallplates;
            }

            return this.maximumPossibleGangSize;
        }
    }
    /// <summary>
    /// Holds only the last computed value of MaximumGangsize; nothing else reads it.
    /// </summary>
    uint maximumPossibleGangSize;
    private const uint maximumPossibleGangSizeOfQSSlider = 8;
    private const uint maximumPossibleGangSizeOfPicoInternationalWallplates = 2;

    /// <summary>
    /// Returns true for the Pico models with International faceplates.
    /// </summary>
    public bool IsPicoInternationalWallPlates
    {
        get
        {
            // The null check comes first so the faceplate system is never read from a missing
            // record; three faceplate systems count as international.
            return (this.FaceplateSystemInfo != null) 
                && this.ControlStationDeviceType.IsPicoOrShade4Button() 
                && (this.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Euro 
                || this.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PICO868VA 
                || this.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.InternationalVAPICO);
        }
    }

    /// <summary>
    /// This method will check whether the current control station device is GRP Pico or not.
    /// </summary>
    public bool IsGuestRoomPico
    {
        get
        {
            // Uses the same null guard as IsPicoInternationalWallPlates, but only the
            // GuestRoomPico faceplate system qualifies.
            return (this.FaceplateSystemInfo != null)
            && this.ControlStationDeviceType.IsPicoOrShade4Button()
            && this.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.GuestRoomPico;
        }
    }
    /// <summary>
    /// Returns the first available group whose Colors contains the color, using the list's Contains
    /// equality; returns null when no group has it.
    /// </summary>
    public ColorGroupInfo GetColorGroupInfo(ColorInfo color)
    {
        foreach (ColorGroupInfo colorGroup in this.AvailableColorGroups)
        {
            if (colorGroup.Colors.Contains(color))
            {
                return (colorGroup);
            }
        }
        return null;
    }

    /// <summary>
    /// Group finish wins. The faceplate system's finish is used only when no available group holds
    /// the color, and that path needs FaceplateSystemInfo to be non-null.
    /// </summary>
    public ColorFinish GetColorFinishForFaceplateSystem(ColorInfo colorInfo)
    {
        ColorFinish finish;

        ColorGroupInfo colorGroupInfo = this.GetColorGroupInfo(colorInfo);
        if (colorGroupInfo != null)
        {
            finish = colorGroupInfo.Finish;
        }
        else
        {
            finish = this.FaceplateSystemInfo.GetColorFinish(colorInfo);
        }
        return finish;
    }

    /// <summary>
    /// Gangable when both devices share a faceplate system, or when one is an architectural
    /// receptacle and the other uses Tektonic. Both orders are checked, so the result is symmetric.
    /// It needs FaceplateSystemInfo on both objects and does not consult the IsGangable flag.
    /// </summary>
    public bool IsGangableWith(ControlStationDeviceInfo controlStationDeviceInfo)
    {
        bool isGangable = false;
        if (this.FaceplateSystemInfo.FaceplateSystem == controlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem
            || (this.ControlStationDeviceType == ControlStationDeviceType.ArchitecturalReceptacle && controlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Tektonic)
            || (this.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Tektonic && controlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.ArchitecturalReceptacle))
        {
            isGangable = true;
        }
        return isGangable;
    }

    /// <summary>
    /// Returns available colors for a given part in Control Station device.
    /// </summary>
    /// <param name="colorablePartType">Colorable part type</param>
    /// <returns>Color groups for a given part in Control station device, or null if the part has none.</returns>
    public ReadOnlyCollection<ColorGroupInfo> GetAvailableColorGroups(ColorablePartType colorablePartType)
    {
        (ColorablePartTypeInfo ColorablePartTypeInfo, ReadOnlyCollection<ColorGroupInfo> ColorGroups)? colorGroupsTuple = this.GetColorGroupsByPartType(colorablePartType);

        // A part type with no rows yields null rather than an empty collection.
        return colorGroupsTuple?.ColorGroups;
    }

    /// <summary>
    /// Returns a default color when none of the colors in swatch dialogue is selected for a given part.
    /// </summary>
    /// <param name="colorablePartType">Colorable part type</param>
    /// <returns>Default color for a part in Control Station device.</returns>
    public ColorInfo GetDefaultColorInfo(ColorablePartType colorablePartType)
    {
        (ColorablePartTypeInfo ColorablePartTypeInfo, ReadOnlyCollection<ColorGroupInfo> ColorGroups)? colorGroupsTuple = this.GetColorGroupsByPartType(colorablePartType);

        // Takes the default color from the part-type info; it is null when the part type has no
        // rows for this device.
        return colorGroupsTuple?.ColorablePartTypeInfo.DefaultColorInfo;
    }

    #region Infrastructure Methods
    /// <summary>
    /// The reader must already be positioned on a row containing all columns read by
    /// InitializeFromDatabase. On a cache hit the row is used only for its id.
    /// </summary>
    internal static ControlStationDeviceInfo CreateNew(IBelridorDataReader reader)
    {
        // Reading the id first lets a cached instance be returned without reinitializing it from
        // the row.
        ControlStationDeviceInfo theInfoObject = (ControlStationDeviceInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ControlStationDeviceInfo, reader.GetNotNullUInt32("ControlStationDeviceInfoID"));
        if (theInfoObject == null)
        {
            theInfoObject = new ControlStationDeviceInfo();
            theInfoObject.InitializeFromDatabase(reader);
            ModelInfoController.GetController().ModelInfoObjectCache.Add(theInfoObject);
        }
        return theInfoObject;
    }
    /// <summary>
    /// Returns null for an id with no row. Such misses are not cached, so a later Fetch of the same
    /// id queries again.
    /// </summary>
    public static ControlStationDeviceInfo Fetch(uint id)
    {
        ControlStationDeviceInfo theInfoObject = (ControlStationDeviceInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ControlStationDeviceInfo, id);
        if (theInfoObject == null)
        {
            theInfoObject = new ControlStationDeviceInfo();
            theInfoObject.DBFetch(id);
            // The new object is kept only if HasValidId reports a valid id; InitializeFromDatabase
            // assigns Id only when DBFetch reads a row.
            if (!theInfoObject.HasValidId)
            {
                theInfoObject = null;
            }
            else
            {
                ModelInfoController.GetController().ModelInfoObjectCache.Add(theInfoObject);
            }
        }
        return theInfoObject;
    }
    protected void DBFetch(uint id)
    {
        using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_ControlStationDeviceInfo", true))
        {
            dbProvider.Add("@ControlStationDeviceInfoID", id);
            IBelridorDataReader reader = dbProvider.ExecuteReader();

            // Only the first row is used; with no row the object keeps its default field values.
            if (reader.Read())
            {
                this.InitializeFromDatabase(reader);
            }
        }
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // Id and ModelInfo are set first because the lazy loaders and later queries key on them.
        this.Id = reader.GetNotNullUInt32("ControlStationDeviceInfoID");
        this.SetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));
        this.canFinsBeBroken = reader.GetBool("CanFinsBeBroken");
        this.hasOffsetMountingHoles = reader.GetBool("HasOffsetMountingHoles");
        this.isGangable = reader.GetBool("IsGangable");
        this.numberOfGangs = reader.GetNotNullUInt32("NumberOfGangs");
        this.controlStationDeviceType = (ControlStationDeviceType)reader.GetNotNullUInt32("ControlStationDeviceTypeID");
        // A null DeviceStyles column maps to DeviceStyles.None, and a null DeviceBackboxStyles
        // maps to the enum's default value.
        if (!reader.GetUInt32("DeviceStyles").HasValue)
        {
            this.deviceStyles = (DeviceStyles)DeviceStyles.None;
        }
        else
        {
            this.deviceStyles = (DeviceStyles)reader.GetNotNullUInt32("DeviceStyles");
        }
        this.deviceType = (DeviceType)reader.GetNotNullInt32("DeviceTypeID");
        this.powerDrawFromLink = reader.GetNotNullUInt32("PowerDrawFromLink");
        this.numberOfComponents = reader.GetNotNullUInt32("NumberOfComponents");
        this.deviceClassType = (DeviceClass)reader.GetNotNullInt32("QSDeviceClassTypeID");
        this.canBeManuallyProgrammed = reader.GetBool("CanBeManuallyProgrammed");
        this.openingType = (OpeningType)reader.GetNotNullInt32("OpeningTypeID");
        // faceplateSystem is cast directly from the FaceplateSystemInfo id and stays 0 when the
        // column is null.
        if (reader.GetUInt32("FaceplateSystemInfoID").HasValue)
        {
            this.faceplateSystem = (FaceplateSystem)reader.GetNotNullUInt32("FaceplateSystemInfoID");
        }
        if (!reader.GetUInt32("DeviceBackboxStyles").HasValue)
        {
            this.deviceBackboxStyles = default(DeviceBackboxStyles);
        }
        else
        {
            this.deviceBackboxStyles = (DeviceBackboxStyles)reader.GetNotNullUInt32("DeviceBackboxStyles");
        }

        if (reader.GetUInt32("ButtonKitInfoID").HasValue)
        {
            // The lazy reference backs ButtonKitInfo and HasButtonKit for every device type that
            // has a kit.
            this.buttonKitInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, ButtonKitInfo>(reader.GetNotNullUInt32("ButtonKitInfoID"), ButtonKitInfo.Fetch);

            //If more than one kit is added later, we might need to change the init logic.
            if (!this.ControlStationDeviceType.IsMultipleButtonKitSupported())
            {
                if (this.buttonKitInfos == null)
                {
                    this.buttonKitInfos = new List<ButtonKitInfo>();
                }

                this.buttonKitInfos.Add(ButtonKitInfo.Fetch(reader.GetNotNullUInt32("ButtonKitInfoID")));
            }
        }

        this.openingCode = reader.GetString("OpeningCode");
        if (reader.GetUInt32("OpeningStyleCounterPartInfoID").HasValue)
        {
            this.openingStyleCounterPartInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, ModelInfo>(reader.GetUInt32("OpeningStyleCounterPartInfoID"), ModelInfo.Fetch);
        }

        // Both values are stored as bytes and cast straight to their enums.
        this.rfFrequency = (RFFrequencyType)reader.GetByte("RFFrequency");
        this.smartLoadBallast = (SmartLoadBallast)reader.GetByte("SmartBallastController");

        // Reads the same column again, this time to load the full faceplate record;
        // faceplateSystemInfo stays null when the column is null.
        uint? faceplateSystemInfoId = reader.GetUInt32("FaceplateSystemInfoID");

        if (faceplateSystemInfoId.HasValue)
        {
            this.faceplateSystemInfo = FaceplateSystemInfo.Fetch(faceplateSystemInfoId.Value);
        }

        // Unlike the counterpart references, this lazy reference is created even when
        // DeviceLimitsInfoID is null.
        this.deviceLimitsInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, DeviceLimitsInfo>(reader.GetUInt32("DeviceLimitsInfoID"), DeviceLimitsInfo.Fetch);
        if (reader.GetUInt32("FaceplateStyleCounterPartInfoID").HasValue)
        {
            this.faceplateStyleCounterPartInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, ModelInfo>(reader.GetUInt32("FACEPLATESTYLECOUNTERPARTINFOID"), ModelInfo.Fetch);
        }

        this.openingCodeForGlassFaceplate = reader.GetString("OPENINGCODEFORGLASSFP");
        this.isStandAloneDevice = reader.GetBool("ISSTANDALONEDEVICE");
    }

    #endregion

}
