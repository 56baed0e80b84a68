/*
 * Resolves the faceplate model that fits a wall control station, builds its localized
 * descriptions, and keeps its engraving and ordering flags. The faceplate system, colour group and
 * box size are taken from the station's devices, mostly the first one, and from its colour.
 * GetFaceplateModelInfo then queries FaceplateInfo with a different key set for each faceplate
 * system family. The description methods pick a text builder by faceplate system, and the resolved
 * model's description is wrapped in engraving or custom-faceplate formats. Engraving flags combine
 * child-device state with a lazily fetched list of engraving positions, and an optional stored
 * value overrides the derived engraving-order flag.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects;

public partial class ControlStation : ProjectDomainObjectBase, IFinishedGood, IConnectionOwner, IConnectableOwner, IAutoAssociatedController, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IPersonalizableItem
{
    /// <summary>
    /// Null until the station has a device and a colour. It normally keys on the first device's
    /// faceplate system. When the colour finish is Unfinished, it switches to the system info found
    /// through the colour group, and to FaceplateSystem, which then reports the colour group's own
    /// system.
    /// </summary>
    public FaceplateInfo FaceplateModelInfo
    {
        get
        {
            if (FaceplateSystemInfo != null && ColorInfo != null)
            {
                FaceplateSystemInfo faceplateSystemInfo = FaceplateSystemInfo;
                FaceplateSystem faceplateSystem = faceplateSystemInfo.FaceplateSystem;
                if (ColorFinish == ColorFinish.Unfinished)
                {
                    faceplateSystemInfo = FaceplateSystemInfoFromColorGroup;
                    faceplateSystem = FaceplateSystem;
                }

                return GetFaceplateModelInfo(faceplateSystem, faceplateSystemInfo, ColorInfo);
            }

            return null;
        }
    }

    /// <summary>
    /// Each system family builds its own FaceplateInfo query, and GetFacePlateModelInfo reduces the
    /// candidate collection to one result. The result is null for Glass, for ArchitecturalFinish3
    /// with fewer than two devices, and for any system not listed here.
    /// </summary>
    public FaceplateInfo GetFaceplateModelInfo(FaceplateSystem faceplateSystem, FaceplateSystemInfo faceplateSystemInfo, ColorInfo colorInfo)
    {
        switch (faceplateSystem)
        {
            case FaceplateSystem.UVFinish:
                {
                    // The colour group depends on the system, the colour and the first child
                    // device's model, so this needs at least one child device. UV finish also adds
                    // ButtonKitStyle to the key.
                    ColorGroupInfo colorGroupInfo = FaceplateCalculator.GetColorGroupInfo(faceplateSystemInfo, colorInfo, ChildControlStationDevices[0].ModelInfo);
                    Collection<FaceplateInfo> faceplateModelInfo = FaceplateInfo.GetFaceplateInfo(BoxSize, faceplateSystemInfo.Id, colorGroupInfo.Id, ButtonKitStyle);
                    return GetFacePlateModelInfo(faceplateModelInfo);
                }

            case FaceplateSystem.OutdoorStandardArchitecturalFinish:
            case FaceplateSystem.OutdoorArchitecturalFinishGroup1:
            case FaceplateSystem.OutdoorArchitecturalFinishGroup2:
            case FaceplateSystem.OutdoorArchitecturalFinishGroup3:
            case FaceplateSystem.OutdoorArchitecturalFinishGroup4:
            case FaceplateSystem.OutdoorArchitecturalFinishGroup5:
                {
                    ColorGroupInfo colorGroupInfo2 = FaceplateCalculator.GetColorGroupInfo(faceplateSystemInfo, colorInfo, ChildControlStationDevices[0].ModelInfo);
                    // The outdoor families key on box size, system id and colour group, with no
                    // button kit style.
                    Collection<FaceplateInfo> faceplateModelInformation = FaceplateInfo.GetFaceplateInfo(BoxSize, faceplateSystemInfo.Id, colorGroupInfo2.Id);
                    return GetFacePlateModelInfo(faceplateModelInformation);
                }

            case FaceplateSystem.Elegant:
                {
                    ColorGroupInfo colorGroupInfo3 = FaceplateCalculator.GetColorGroupInfo(faceplateSystemInfo, colorInfo, ChildControlStationDevices[0].ModelInfo);
                    // Elegant also adds each child device's faceplate system, cast to uint and in
                    // device order, so a gang of mixed systems gives a different key array than a
                    // gang of one system.
                    Collection<FaceplateInfo> faceplateModelInfo2 = FaceplateInfo.GetFaceplateInfo(BoxSize, faceplateSystemInfo.Id, colorGroupInfo3.Id, ChildControlStationDevices.Select((ControlStationDevice controlStationDevice) => (uint)controlStationDevice.FaceplateSystemInfo.FaceplateSystem).ToArray());
                    return GetFacePlateModelInfo(faceplateModelInfo2);
                }

            case FaceplateSystem.ArchitectureFinishGroup4:
            case FaceplateSystem.ArchitecturalFinish1:
            case FaceplateSystem.ArchitectureFinishGroup3:
            case FaceplateSystem.ArchitecturalFinish2:
            case FaceplateSystem.ArchitectureFinishGroup6:
            case FaceplateSystem.ArchitectureFinishGroup1:
            case FaceplateSystem.ArchitectureFinishGroup5:
            case FaceplateSystem.ArchitectureFinishGroup7:
            case FaceplateSystem.ArchitectureFinishGroup9:
            case FaceplateSystem.WoodgrainArchitecturalFinish:
            case FaceplateSystem.ArchitectureFinishGroup10:
            case FaceplateSystem.ArchitectureFinishGroup2:
            case FaceplateSystem.ArchitectureFinishGroup8:
            case FaceplateSystem.ArchitectureFinishGroup11:
            case FaceplateSystem.ArchitectureFinishGroup12:
            case FaceplateSystem.FrenchDesignFinish2:
            case FaceplateSystem.FrenchDesignWoodgrainFinish3:
                {
                    // These systems key only on box size and a system id, with no colour group.
                    // When UsePicoCordMount is true, the fixed id 69u replaces the system's own
                    // id.
                    Collection<FaceplateInfo> faceplateModelInfo6 = FaceplateInfo.GetFaceplateInfo(BoxSize, UsePicoCordMount ? 69u : faceplateSystemInfo.Id);
                    return GetFacePlateModelInfo(faceplateModelInfo6);
                }

            case FaceplateSystem.ArchitectureFinishPackageGroup1:
                {
                    // Like Elegant, this passes the per-device system array, but it uses no colour
                    // group.
                    Collection<FaceplateInfo> faceplateModelInfo3 = FaceplateInfo.GetFaceplateInfo(BoxSize, faceplateSystemInfo.Id, ChildControlStationDevices.Select((ControlStationDevice controlStationDevice) => (uint)controlStationDevice.FaceplateSystemInfo.FaceplateSystem).ToArray());
                    return GetFacePlateModelInfo(faceplateModelInfo3);
                }

            case FaceplateSystem.ArchitecturalFinish3:
                {
                    // Only gangs of more than one device resolve. A single device breaks out of
                    // the switch and gets null.
                    if (ObservableControlStationDevices.Count > 1)
                    {
                        ColorGroupInfo colorGroupInfo4 = faceplateSystemInfo.GetColorGroup(colorInfo);
                        Collection<FaceplateInfo> faceplateModelInfo7 = FaceplateInfo.GetFaceplateInfo(BoxSize, faceplateSystemInfo.Id, colorGroupInfo4.Id);
                        return GetFacePlateModelInfo(faceplateModelInfo7);
                    }
                    break;
                }

            case FaceplateSystem.ArchitecturalFinish4:
            case FaceplateSystem.ArchitecturalFinish5:
                {
                    // The colour group comes straight from the system info rather than from
                    // FaceplateCalculator. The box-size slot gets the device count instead, so
                    // three devices pass 3.
                    ColorGroupInfo colorGroupInfo5 = faceplateSystemInfo.GetColorGroup(colorInfo);
                    Collection<FaceplateInfo> faceplateModelInfo5 = FaceplateInfo.GetFaceplateInfo((uint)ObservableControlStationDevices.Count, faceplateSystemInfo.Id, colorGroupInfo5.Id);
                    return GetFacePlateModelInfo(faceplateModelInfo5);
                }
            case FaceplateSystem.Glass:
                break;
        }
        return null;
    }

    /// <summary>
    /// Reads only the first device's model, and returns null when the station has no devices.
    /// </summary>
    public FaceplateSystemInfo FaceplateSystemInfo
    {
        get
        {
            if (GetControlStationDevices().Count > 0)
            {
                return GetControlStationDevices()[0].ModelInfo.GetFaceplateSystemInfo();
            }
            return null;
        }
    }

    /// <summary>
    /// Stays None with no devices or no colour. For example, a colour whose group on the first
    /// device is Unfinished returns that group's system, and any other colour returns the first
    /// device's system.
    /// </summary>
    public FaceplateSystem FaceplateSystem
    {
        get
        {
            FaceplateSystem result = FaceplateSystem.None;
            if (GetControlStationDevices().Count > 0 && ColorInfo != null)
            {
                ColorGroupInfo colorGroupInfo = GetControlStationDevices()[0].ModelInfo.ControlStationDeviceInfo.GetColorGroupInfo(ColorInfo);
                if (colorGroupInfo != null && colorGroupInfo.Finish == ColorFinish.Unfinished)
                {
                    result = colorGroupInfo.FaceplateSystem;
                }
                else
                {
                    result = FaceplateSystemInfo.FaceplateSystem;
                }
            }

            return result;
        }
    }

    public FaceplateSystemInfo FaceplateSystemInfoFromColorGroup => GetFaceplateSystemInfoFromColor(this, ColorInfo);

    /// <summary>
    /// Prefers the first device whose type is not gangable irrespective of opening type, because
    /// its colour group decides the result. If every device is that type, it falls back to the
    /// first device. With no devices or a null colour, it returns null.
    /// </summary>
    public static FaceplateSystemInfo GetFaceplateSystemInfoFromColor(ControlStation controlStation, ColorInfo colorInfo)
    {
        FaceplateSystemInfo result = null;
        if (controlStation.GetControlStationDevices().Count > 0 && colorInfo != null)
        {
            ColorGroupInfo colorGroupInfo;
            ControlStationDevice controlStationDevice = controlStation.GetControlStationDevices().FirstOrDefault((ControlStationDevice device) => !device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsGangableIrrespectiveOfOpeningType());
            if (controlStationDevice != null)
            {
                colorGroupInfo = controlStationDevice.ModelInfo.GetColorGroupInfo(colorInfo);
            }
            else
            {
                colorGroupInfo = controlStation.GetControlStationDevices()[0].ModelInfo.GetColorGroupInfo(colorInfo);
            }
            result = FullBelridorModelNumber.GetFaceplateSystemInfo(controlStation, colorGroupInfo);
        }
        return result;
    }

    /// <summary>
    /// Priced from BelridorModelNumber in the currency type the utility reports, passing null for
    /// the last argument.
    /// </summary>
    public double FaceplatePrice => CatalogInfo.GetListPrice(BelridorModelNumber, DomainUtilityFunctions.GetCurrencyType(), null);

    /// <summary>
    /// These flags index the first device, so the station needs at least one device before they are
    /// read.
    /// </summary>
    public bool IsPicoInternationalWallPlates => ObservableControlStationDevices[0].ModelInfo.ControlStationDeviceInfo.IsPicoInternationalWallPlates;

    public bool IsPalladiomKeypad => GetControlStationDevices()[0].IsPalladiomKeypad;

    public bool IsThirdPartyReceptacle => GetControlStationDevices()[0].ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThirdPartyDownStreamReceptacle();

    public double FaceplatePriceBasedOnColor => FaceplatePrice;

    public string Description => GetDescriptionForFaceplate();

    /// <summary>
    /// Chooses a builder by the first device's faceplate system. Without system info the system is
    /// None and the default path runs, which returns an empty string when no faceplate model
    /// resolves.
    /// </summary>
    public string GetDescriptionForFaceplate(CultureInfo culture = null)
    {
        string text = string.Empty;
        FaceplateSystem faceplateSystem = FaceplateSystem.None;
        if (FaceplateSystemInfo is not null)
        {
            faceplateSystem = FaceplateSystemInfo.FaceplateSystem;
        }

        switch (faceplateSystem)
        {
            case FaceplateSystem.FrenchDesignFinish3:
                text = GetDescriptionForQSG(culture);
                break;
            case FaceplateSystem.FrenchDesignFinish1:
            case FaceplateSystem.FrenchDesignFinish2:
            case FaceplateSystem.FrenchDesignWoodgrainFinish1:
            case FaceplateSystem.FrenchDesignWoodgrainFinish2:
            case FaceplateSystem.FrenchDesignWoodgrainFinish3:
            case FaceplateSystem.FrenchDesignWoodgrainFinish4:
                text = GetDescriptionForSignatureAndArchitraveKeypads(culture);
                break;
            default:
                if (FaceplateModelInfo is not null)
                {
                    text = FaceplateModelInfo.ModelInfo.GetModelInfoDescription(culture);
                    // The && binds tighter than ||, so this reads: faceplate engraved, or a hybrid
                    // keypad that is user engraved. Otherwise the text only says the faceplate can
                    // be engraved, and only when engraving is supported.
                    if (IsFaceplateEngraved || GetControlStationDevices().Any((ControlStationDevice device) => device.IsGrafikTHybridKeypad) && IsUserEngraved)
                    {
                        // The base model description is passed into the localized format, so the
                        // engraving text wraps it rather than replacing it.
                        text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.EngraveConfiguredSeeTouchKeypad, culture, text);
                    }
                    else if (IsFaceplateEngravingSupported)
                    {
                        text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.EngraveConfigurationCanBeEngraved, culture, text);
                    }

                    // The custom-faceplate format wraps whatever text exists by now. For example,
                    // an engraved custom faceplate gets the custom format around the engraved
                    // wording.
                    if (FaceplateModelInfo.IsCustomFaceplate)
                    {
                        text = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ControlstationDescription_SeeTouchCustomFaceplate, culture, text);
                        break;
                    }
                }
                break;
        }
        return text;
    }

    private string GetDescriptionForQSG(CultureInfo culture = null)
    {
        string result = string.Empty;
        IBelridorI18NReaderInstance instance = BelridorI18NReader.GetReader().GetInstance();
        // Exactly one of four texts is picked. For example, ShadeGroupCount 2 with no translucent
        // cover gives ShadeGroupsOnly formatted with 2, and zero groups with no cover gives
        // VanillaPlatesOnly.
        if (ShadeGroupCount > 0 && HasTranslucentCover)
        {
            result = instance.GetString(I18NStringKey.ControlStationDescription_QSG_ShadeGroupAndTranslucentCoverPlates, culture, ShadeGroupCount);
        }
        else if (ShadeGroupCount > 0)
        {
            result = instance.GetString(I18NStringKey.ControlStationDescription_QSG_ShadeGroupsOnly, culture, ShadeGroupCount);
        }
        else if (HasTranslucentCover)
        {
            result = instance.GetString(I18NStringKey.ControlStationDescription_QSG_TranslucentCoverPlatesOnly, culture);
        }
        else
        {
            result = instance.GetString(I18NStringKey.ControlStationDescription_QSG_VanillaPlatesOnly, culture);
        }

        return result;
    }

    public string DescriptionForArchitectureDevices => GetDescriptionForArchitectureDevices();

    public string CustomFaceplateDescription => GetDescriptionForCustomFaceplate();

    /// <summary>
    /// Builds five pieces for GlassFaceplateDescriptionFormat, in order: finish prefix, button
    /// count, title, raise/lower suffix and half-pico suffix. Pieces that do not apply stay empty
    /// strings, and a null culture becomes the current UI culture.
    /// </summary>
    private string GetDescriptionForGlassFaceplate(CultureInfo culture = null)
    {
        if (culture == null)
        {
            culture = I18NManager.CurrentUICulture;
        }

        ModelInfo modelInfo = GetControlStationDevices()[0].ModelInfo;
        KeypadFilterInfo keypadFilterInfo = KeypadFilterInfo.Fetch(modelInfo.Id);
        int numberOfButtons = keypadFilterInfo.NumberOfButtons;
        // The button count is formatted in the chosen culture. For SunnataHybrid it is replaced by
        // near-and-far-field text, and the title becomes Touchscreen.
        string text = numberOfButtons.ToString(culture);
        string text2 = string.Empty;
        string text3 = stringManager.GetString(I18NStringKey.Keypad_Title, culture);
        string text4 = string.Empty;
        string text5 = stringManager.GetString(I18NStringKey.Space, culture);
        string text6 = string.Empty;
        if (FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.ArchitecturalFinish1)
        {
            // Only ArchitecturalFinish1 gets the satin prefix, with a trailing space so it runs
            // into the count.
            text6 = stringManager.GetString(I18NStringKey.DescriptionText_Satin, culture) + text5;
        }

        if (keypadFilterInfo.FamilyGroup == FamilyGroupType.SunnataHybrid)
        {
            text = stringManager.GetString(I18NStringKey.Common_NearAndFarField, culture);
            text3 = stringManager.GetString(I18NStringKey.Common_Touchscreen, culture);
        }

        // Top-and-bottom raise/lower is checked first, so a keypad with both flags takes that text
        // even when HasRaiseLower is also set.
        if (keypadFilterInfo.HasBottomRaiseLower && keypadFilterInfo.HasTopRaiseLower)
        {
            text2 = text5 + stringManager.GetString(I18NStringKey.Button_TopBottom, culture) + text5 + stringManager.GetString(I18NStringKey.Button_Raise, culture) + text5 + stringManager.GetString(I18NStringKey.Button_Lower, culture);
        }
        else if (keypadFilterInfo.HasRaiseLower)
        {
            text2 = text5 + stringManager.GetString(I18NStringKey.Button_Raise, culture) + text5 + stringManager.GetString(I18NStringKey.Button_Lower, culture);
        }

        // ModelAppearance is read as a seeTouchWallButtonKits value. Any appearance not listed
        // leaves the title and half suffix as they are.
        ModelAppearanceType.seeTouchWallButtonKits modelAppearance = (ModelAppearanceType.seeTouchWallButtonKits)modelInfo.ModelAppearance;
        switch (modelAppearance)
        {
            case ModelAppearanceType.seeTouchWallButtonKits.HalfPicoKeypad:
            case ModelAppearanceType.seeTouchWallButtonKits.HalfPicoKeypadEngraved:
            case ModelAppearanceType.seeTouchWallButtonKits.LockableTask8:
                text4 = text5 + stringManager.GetString(I18NStringKey.Common_Half, culture).ToLower() + text5 + stringManager.GetString(I18NStringKey.Primary_Engraving_Pico_Faceplate, culture);
                break;
            case ModelAppearanceType.seeTouchWallButtonKits.TouchpanelKeypad1:
            case ModelAppearanceType.seeTouchWallButtonKits.TouchpanelKeypad2:
            case ModelAppearanceType.seeTouchWallButtonKits.TouchpanelKeypad3:
            case ModelAppearanceType.seeTouchWallButtonKits.TouchpanelKeypad4:
            case ModelAppearanceType.seeTouchWallButtonKits.TouchpanelKeypad5:
                // Touchpanel keypads overwrite the title, including any Touchscreen title set
                // earlier for hybrids.
                text3 = stringManager.GetString(I18NStringKey.Keypad_Title, culture) + text5 + stringManager.GetString(I18NStringKey.Common_Touchpanel, culture);
                break;
        }

        return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GlassFaceplateDescriptionFormat, culture, text6, text, text3, text2, text4);
    }

    private string GetDescriptionForSignatureAndArchitraveKeypads(CultureInfo culture = null)
    {
        string result = string.Empty;
        // A faceplate model id of 0 means no faceplate is mapped to the first device's model, and
        // the result stays empty.
        uint faceplateModelInfoId = FaceplateInfo.GetFaceplateModelInfoId(GetControlStationDevices()[0].ModelInfo.Id);
        if (faceplateModelInfoId != 0)
        {
            ModelInfo modelInfo = ModelInfoController.GetController().GetModelInfo(faceplateModelInfoId);
            if (IsFaceplateEngraved)
            {
                // An engraved faceplate switches to the model's EngravableControlStation option.
                // First requires that option to exist in the list.
                faceplateModelInfoId = modelInfo.AvailableOptionalModelInfoList.First((AvailableOptionalModelInfo availableOption) => availableOption.AvailableOptionalModelType == AvailableOptionalModelType.EngravableControlStation).AvailableOptionalModelInfoId;
                modelInfo = ModelInfoController.GetController().GetModelInfo(faceplateModelInfoId);
            }

            if (modelInfo is not null)
            {
                result = modelInfo.GetModelInfoDescription(culture);
            }
        }

        return result;
    }

    public int CustomSortOrder
    {
        get => customSortOrder;
        set
        {
            SetProperty("CustomSortOrder", value);
        }
    }

    public BelridorObservableReadOnlyCollection<EngravingPosition> ObservableEngravingPositions => EngravingMembers.GetObservableContents();

    /// <summary>
    /// Created and fetched on first access, with the child key "ChildEngravingPositions" and a
    /// heading in the current UI culture. Later accesses reuse the cached list without fetching
    /// again.
    /// </summary>
    EngravingPositionList EngravingMembers
    {
        get
        {
            if (engravingMembers is null)
            {
                engravingMembers = new EngravingPositionList(this, "ChildEngravingPositions", stringManager.GetString(I18NStringKey.EngravingHeadingEngraving, I18NManager.CurrentUICulture));
                engravingMembers.Fetch();
            }
            return engravingMembers;
        }
    }

    public bool IsEngraved => CheckIfControlStaionIsEngraved();
    public bool IsUserEngraved => CheckIfControlStaionIsEngraved(isRequiredCheckForUserEngraved: true);

    /// <summary>
    /// True when any device of the station is engraved, or any faceplate engraving position is;
    /// isRequiredCheckForUserEngraved counts only what the user engraved, as the devices' check does.
    /// </summary>
    internal bool CheckIfControlStaionIsEngraved(bool isRequiredCheckForUserEngraved = false)
    {
        return ChildControlStationDevices.Any((ControlStationDevice device) => device.CheckIfDeviceIsEngraved(isRequiredCheckForUserEngraved))
            || EngravingMembers.Any((EngravingPosition position) => isRequiredCheckForUserEngraved ? position.IsUserEngraved : position.IsEngraved);
    }

    /// <summary>
    /// True when any child device reports an engraved faceplate, or when any engraving position is
    /// engraved. It is false with no devices and no positions.
    /// </summary>
    public bool IsFaceplateEngraved
    {
        get
        {
            bool result = false;
            if (ChildControlStationDevices.Any((ControlStationDevice csd) => csd.IsFaceplateEngraved))
            {
                result = true;
            }

            if (EngravingMembers.Any((EngravingPosition engravingMember) => engravingMember.IsEngraved))
            {
                result = true;
            }

            return result;
        }
    }

    /// <summary>
    /// The first device's associated template, when present, decides the result over the stored
    /// field. A value set through the setter only shows in the getter when no template exists.
    /// </summary>
    public bool UsePicoPedestal
    {
        get
        {
            bool flag = usePicoPedestal;
            if (ChildControlStationDevices.Count > 0 && ChildControlStationDevices[0].AssociatedTemplate is not null)
            {
                flag = ChildControlStationDevices[0].AssociatedTemplate.GetProperty<bool>(Parameter.UsePicoPedestal);
            }

            return flag;
        }
        set
        {
            SetProperty("UsePicoPedestal", value);
        }
    }

    /// <summary>
    /// Read only from the first device's template, and false without one. GetFaceplateModelInfo
    /// uses it to swap the system id.
    /// </summary>
    public bool UsePicoCordMount
    {
        get
        {
            if (ChildControlStationDevices.Count > 0 && ChildControlStationDevices[0].AssociatedTemplate is not null)
            {
                return ChildControlStationDevices[0].AssociatedTemplate.GetProperty<bool>(Parameter.UsePicoCordMount);
            }

            return false;
        }
        set
        {
            SetProperty("UsePicoCordMount", value);
        }
    }

    public bool PicoAdapterKitRequired
    {
        get
        {
            return picoAdapterKitRequired;
        }
        set
        {
            SetProperty("PicoAdapterKitRequired", value);
        }
    }

    public bool IsFaceplateOrdered
    {
        get
        {
            return isFaceplateOrdered;
        }
        set
        {
            // Notifies only when the value actually changes.
            if (isFaceplateOrdered != value)
            {
                isFaceplateOrdered = value;
                OnPropertyChanged("IsFaceplateOrdered");
            }
        }
    }

    /// <summary>
    /// Resolved in this order: included with the base kit gives true, then an explicitly stored
    /// value, then a derived value. The derived value is IsFaceplateEngraved, or IsEngraved when
    /// any device is a hybrid keypad.
    /// </summary>
    public bool IsFaceplateOrderedForEngraving
    {
        get
        {
            if (IsFaceplateIncludedWithBaseKit)
            {
                return true;
            }

            if (!isFaceplateOrderedForEngraving.HasValue)
            {
                bool flag = IsFaceplateEngraved;
                if (ChildControlStationDevices.Any((ControlStationDevice device) => device.IsGrafikTHybridKeypad))
                {
                    flag = IsEngraved;
                }

                return flag;
            }

            return isFaceplateOrderedForEngraving.Value;
        }
        set
        {
            // With the base kit, nothing is stored, but the change notification still fires so
            // bound views re-read the fixed true.
            if (IsFaceplateIncludedWithBaseKit)
            {
                OnPropertyChanged("IsFaceplateOrderedForEngraving");
            }
            else if (isFaceplateOrderedForEngraving != value)
            {
                isFaceplateOrderedForEngraving = value;
                OnPropertyChanged("IsFaceplateOrderedForEngraving");
                // After a real change, the value is pushed to every hybrid keypad device so its
                // device-level order flag stays in step.
                foreach (ControlStationDevice item in ChildControlStationDevices.Where((ControlStationDevice csd) => csd.IsGrafikTHybridKeypad))
                {
                    item.IsDeviceOrderedForEngraving = value;
                }
            }
        }
    }

    public bool IsFaceplateIncludedWithBaseKit
    {
        get
        {
            // Only a single-device station can qualify, and that device must be a Palladiom keypad
            // whose engraving order style is EngravingFullBaseKit.
            if (ObservableControlStationDevices.Count == 1)
            {
                return ObservableControlStationDevices[0].IsPalladiomKeypad && ObservableControlStationDevices[0].GetEngravingOrderStyle() == EngravingOrderStyle.EngravingFullBaseKit;
            }

            return false;
        }
    }

    public bool IsFaceplateEngravingSupported
    {
        get
        {
            // Needs at least one engraving position. All over an empty device list returns true,
            // so positions with no devices count as supported.
            if (EngravingMembers.Count > 0)
            {
                return ChildControlStationDevices.All((ControlStationDevice controlStationDevice) => controlStationDevice.IsFaceplateEngravingSupported);
            }
            return false;
        }
    }

    public bool IsSupportedInEngravingReport
    {
        get
        {
            bool result = false;
            // Needs a device that is not hidden in the engraving report, plus at least one of
            // these: engraving positions, a hybrid keypad, or a device that can be ordered for
            // engraving.
            if (ChildControlStationDevices.Any((ControlStationDevice device) => !device.IsHiddenInEngravingReport) && (EngravingMembers.Count > 0 || ChildControlStationDevices.Any((ControlStationDevice device) => device.IsGrafikTHybridKeypad) || ChildControlStationDevices.Any((ControlStationDevice device) => device.CanDeviceBeOrderedForEngraving)))
            {
                result = true;
            }
            return result;
        }
    }
}
