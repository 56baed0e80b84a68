/*
 * Classifies a ModelInfo catalog entry by answering yes/no questions through extension methods. A
 * few helpers also pick the device class, color group, faceplate system or enclosure device info
 * out of whichever sub-info object the model carries. Most checks read one optional part of the
 * model: the first FamilyCategoryInfoList entry, the ToolboxPlatformTypes flags, or the
 * EnclosureInfo, EnclosureDeviceInfo, ControlStationDeviceInfo or LoadInterfaceInfo type. They
 * guard that part against null before comparing its enum. Composite checks such as
 * IsLimelightDevice, IsETPOrViveModel or IsStandardEngravingKeypad simply OR narrower checks in
 * this class, so changing one narrow test changes every caller built on it. A few checks read
 * shared state: IsOblaniaCable scans the controller's OblaniaCableInfos, IsCommercialPanel consults
 * the global product configuration, and the Pico checks look up PicoFilterInfo by model Id; no
 * method here changes the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

/// <summary>
/// Extension methods for ModelInfo objects.
/// This helps to move the deviceType logic into the ModelInfo object 
/// </summary>
public static class ModelInfoExtensionMethods
{
    public static bool IsCustomQSKeypad(this ModelInfo modelInfo)
    {
        // Only the first family category decides. The Count guard makes a model with no categories
        // return false instead of indexing an empty list.
        return modelInfo.FamilyCategoryInfoList.Count > 0 && modelInfo.FamilyCategoryInfoList[0].FamilyType is FamilyType.CustomQSKeypad;
    }
    public static bool IsThirdPartyAccessory(this ModelInfo modelInfo)
    {
        // Same first-category rule as IsCustomQSKeypad; any further categories in the list are
        // ignored.
        return modelInfo.FamilyCategoryInfoList.Count > 0 && modelInfo.FamilyCategoryInfoList[0].FamilyType is FamilyType.ThirdPartyAccessory;
    }

    public static bool IsWallboxDevice(this ModelInfo modelInfo)
    {
        bool isWallbox = false;
        if (modelInfo.FamilyCategoryInfoList.Any())
        {
            // Compares the whole flag value for equality, so only a model whose platforms are
            // exactly Wallbox counts; Wallbox combined with any other flag returns false. A model
            // with no family category is never a wallbox device, whatever its flags.
            isWallbox = modelInfo.ToolboxPlatformTypes == ToolboxPlatformTypes.Wallbox;
        }
        return isWallbox;
    }

    /// <summary>
    /// True only when the model has a family category, carries at least one of the ETP, Vive or LSI
    /// platform flags, and passes one of the device tests below. Each flag is tested with
    /// mask-and-compare, so extra flags do not disqualify: Vive|Oblania still passes the platform
    /// step.
    /// </summary>
    public static bool IsETPDevice(this ModelInfo modelInfo)
    {
        FamilyCategoryInfo familyCategory = modelInfo.FamilyCategoryInfoList.FirstOrDefault();
        ToolboxPlatformTypes platformTypes = modelInfo.ToolboxPlatformTypes;
        if (familyCategory != null)//To avoid exceptions for invalid modelinfo objs with empty familycategories
        {
            if ((platformTypes & ToolboxPlatformTypes.ETP) == ToolboxPlatformTypes.ETP || (platformTypes & ToolboxPlatformTypes.Vive) == ToolboxPlatformTypes.Vive || (platformTypes & ToolboxPlatformTypes.LSI) == ToolboxPlatformTypes.LSI)
            {
                // The first category's family type must be Maestro or PowPak, or be
                // ViveReceptacles. Otherwise the model must be a KIWI controller; that test reads
                // EnclosureDeviceInfo, so it can pass whatever the family type is.
                return (familyCategory.FamilyType.IsMaestro() || familyCategory.FamilyType.IsPowPack() || familyCategory.FamilyType is FamilyType.ViveReceptacles || modelInfo.IsKIWIController());
            }
        }
        return false;
    }

    public static bool IsETPHub(this ModelInfo modelInfo)
    {
        // Reads only the enclosure type and ignores platform flags and family categories;
        // IsETPOrViveModel joins this with IsETPDevice.
        return modelInfo.EnclosureInfo is not null && modelInfo.EnclosureInfo.EnclosureType.IsEnergyTriPakHub();
    }

    public static bool IsLimelightGateway(this ModelInfo modelInfo)
    {
        return modelInfo.EnclosureInfo is not null && modelInfo.EnclosureInfo.EnclosureType is EnclosureType.LimelightGatway;

    }


    public static bool IsLimelightRadioModule(this ModelInfo modelInfo)
    {
        // Either of the two radio module enclosure device types counts. A model without
        // EnclosureDeviceInfo is never a radio module.
        return modelInfo.EnclosureDeviceInfo is not null
        && (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.LimelightRadioModule
        || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.LimelightRadioSensorModule);
    }

    public static bool IsHybridRepeater(this ModelInfo modelInfo)
    {

        return modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.HomeWorksQuantumHyrbidRepeater;
    }
    public static bool IsLimelightDevice(this ModelInfo modelInfo)
    {
        // The gateway test reads EnclosureInfo while the radio module test reads
        // EnclosureDeviceInfo, so a model qualifies through either part.
        return modelInfo.IsLimelightGateway() || modelInfo.IsLimelightRadioModule();
    }

    public static bool IsOblaniaKeypad(this ModelInfo modelInfo)
    {
        // The same control station type also makes IsOblaniaNode true, so a OblaniaX2Keypad is both a
        // keypad and a node.
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.OblaniaX2Keypad;
    }
    public static bool IsOblaniaHub(this ModelInfo modelInfo)
    {
        return modelInfo.EnclosureInfo is not null && modelInfo.EnclosureInfo.EnclosureType is EnclosureType.OblaniaN4Hub;
    }

    public static bool IsClearConnectTypeXHub(this ModelInfo modelInfo)
    {
        return modelInfo.EnclosureInfo is not null && modelInfo.EnclosureInfo.EnclosureType.IsClearConnectTypeXHub();
    }

    public static bool IsPowerOverEthernetSupported(this ModelInfo modelInfo)
    {
        // PoE support can come from the enclosure type or from the control station type, and a
        // model with neither info object returns false.
        if ((modelInfo.EnclosureInfo is not null
            && modelInfo.EnclosureInfo.EnclosureType.IsPowerOverEthernetSupported())
            || (modelInfo.ControlStationDeviceInfo is not null
            && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPowerOverEthernetSupported()))
        {
            // When either source says yes, a JanusProcessorRA3 category anywhere in the list turns
            // the answer back to false, not only in the first entry.
            return !modelInfo.FamilyCategoryInfoList.Any(cat => cat.FamilyCategoryType is FamilyCategoryType.JanusProcessorRA3);
        }
        return false;
    }

    public static bool IsOblaniaDevice(this ModelInfo modelInfo)
    {
        // Flag test, so Oblania combined with other platform flags still counts. IsWallboxDevice, by
        // contrast, needs an exact match.
        return ((modelInfo.ToolboxPlatformTypes & ToolboxPlatformTypes.Oblania) == ToolboxPlatformTypes.Oblania);
    }

    public static bool IsOblaniaCable(this ModelInfo modelInfo)
    {
        // Scans every OblaniaCableInfo held by the shared ModelInfoController instance and compares
        // its ModelInfo with ==. That is reference equality unless ModelInfo overloads the
        // operator. The whole cable list can be walked on each call.
        return ModelInfoController.GetController().OblaniaCableInfos.Any(cableInfo => cableInfo.ModelInfo == modelInfo);
    }

    public static bool IsOblaniaNode(this ModelInfo modelInfo)
    {
        // Either an enclosure type that the enclosure enum marks as a Oblania node or the
        // OblaniaX2Keypad control station counts. A model with neither info object is not a node.
        return (modelInfo.EnclosureInfo is not null
            && modelInfo.EnclosureInfo.EnclosureType.IsOblaniaNode())
            || (modelInfo.ControlStationDeviceInfo is not null
            && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.OblaniaX2Keypad);
    }

    public static bool IsClearConnectTypeXDevice(this ModelInfo modelInfo)
    {
        // Derived from link assignment rather than from a stored type: a model counts as
        // ClearConnect Type X when it can be assigned to a Pegasus link.
        return modelInfo.CanAssignedToLinkType(LinkType.Pegasus);
    }

    public static bool IsClearConnectTypeADevice(this ModelInfo modelInfo)
    {
        // Same idea for Type A, decided entirely by CanAssignedToCcaLinkType.
        return modelInfo.CanAssignedToCcaLinkType();
    }


    public static bool IsPegasusN3Device(this ModelInfo modelInfo)
    {
        return modelInfo.EnclosureInfo is not null && modelInfo.EnclosureInfo.EnclosureType is EnclosureType.PegasusN3;
    }

    public static bool IsDigitalDevice(this ModelInfo modelInfo)
    {
        // True when either the EcoSystem/DALI check or the KitKat power supply check holds.
        return modelInfo.IsEcosystemDaliDevice() || modelInfo.IsKitKatPowerSupply();
    }

    public static bool IsKitKatPowerSupply(this ModelInfo modelInfo)
    {
        return modelInfo.EnclosureInfo is not null && modelInfo.EnclosureInfo.EnclosureType.IsKitKatPowerSupply();
    }

    public static bool IsOrvisFloorWashController(this ModelInfo modelInfo)
    {
        // With a null EnclosureInfo the null-conditional yields null, and null never matches a
        // constant pattern, so the result is false without an explicit guard.
        return modelInfo.EnclosureInfo?.EnclosureType is EnclosureType.OrvisFloorWashController;
    }

    public static bool IsSunnataDevice(this ModelInfo modelInfo)
    {
        // A null ControlStationDeviceInfo makes the chain yield null, which ?? turns into false.
        return modelInfo.ControlStationDeviceInfo?.ControlStationDeviceType.IsDartDeviceType() ?? false;
    }

    public static bool IsCoastalSourceViaNode(this ModelInfo modelInfo)
    {
        return modelInfo.EnclosureDeviceInfo?.EnclosureDeviceType is EnclosureDeviceType.CoastalSourceViaNode;
    }
    public static bool IsValidForWirelessHubRangeWarning(this ModelInfo modelInfo)
    {
        // Range warnings apply to Oblania nodes, PegasusN3 enclosures, KitKat power supplies and
        // Orvis floor wash controllers. Adding a device family to the warning means extending this
        // OR.
        return modelInfo.IsOblaniaNode() || modelInfo.IsPegasusN3Device() || modelInfo.IsKitKatPowerSupply() || modelInfo.IsOrvisFloorWashController();
    }
    public static bool IsETPOrViveModel(this ModelInfo modelInfo)
    {
        // The two branches read different parts of the model: IsETPDevice needs platform flags and
        // a family category, while IsETPHub needs only the enclosure type.
        return modelInfo.IsETPDevice() || modelInfo.IsETPHub();
    }

    public static bool IsViveModel(this ModelInfo modelInfo)
    {
        bool isVive = false;
        if (modelInfo.FamilyCategoryInfoList.Any())
        {
            // Exact match: only Vive alone or Vive|Irvine qualify. For example, Vive|Oblania returns
            // false here but true from IsViveDevice, which tests the Vive bit alone.
            isVive = modelInfo.ToolboxPlatformTypes == ToolboxPlatformTypes.Vive || modelInfo.ToolboxPlatformTypes == (ToolboxPlatformTypes.Vive | ToolboxPlatformTypes.Irvine);
        }
        return isVive;
    }
    public static bool IsViveDevice(this ModelInfo modelInfo)
    {
        bool isVive = false;
        if (modelInfo.FamilyCategoryInfoList.Any())
        {
            ToolboxPlatformTypes toolboxPlatformTypes = modelInfo.ToolboxPlatformTypes;
            // Any value containing the Vive bit passes, so this is the broader of the two Vive
            // checks. It still requires at least one family category.
            isVive = (toolboxPlatformTypes & ToolboxPlatformTypes.Vive) == ToolboxPlatformTypes.Vive;
        }
        return isVive;
    }

    public static bool IsHWIKeypad(this ModelInfo modelInfo)
    {
        // Uses the family type's own keypad grouping on the first category; an empty category list
        // gives false.
        return modelInfo.FamilyCategoryInfoList.Count > 0 && modelInfo.FamilyCategoryInfoList[0].FamilyType.IsHWIKeypad();
    }

    public static bool IsSmartLamp(this ModelInfo modelInfo)
    {
        // Reads ControlStationDeviceInfo without a null guard, so callers must pass a model that
        // has one. Any of three light engine device classes counts.
        return modelInfo.ControlStationDeviceInfo.DeviceClassType is DeviceClass.TwoChannelZigBeeLightEngine || modelInfo.ControlStationDeviceInfo.DeviceClassType is DeviceClass.OneChannelZigBeeLightEngine || modelInfo.ControlStationDeviceInfo.DeviceClassType is DeviceClass.OneChannel0To10VoltZigBeeLightEngine;
    }

    public static Infrastructure.DomainObjectFramework.DeviceClass GetDeviceClass(this ModelInfo modelInfo)
    {
        // Tries the control station, ceiling and enclosure device infos in that order and returns
        // the first one's DeviceClassType. A model with several of them therefore reports the
        // control station's class.
        if (modelInfo?.ControlStationDeviceInfo is not null)
        {
            return modelInfo.ControlStationDeviceInfo.DeviceClassType;
        }
        else if (modelInfo?.CeilingDeviceInfo is not null)
        {
            return modelInfo.CeilingDeviceInfo.DeviceClassType;
        }
        else if (modelInfo?.EnclosureDeviceInfo is not null)
        {
            return modelInfo.EnclosureDeviceInfo.DeviceClassType;
        }
        // A null modelInfo, or a model with none of the three infos, returns default(DeviceClass),
        // the enum's zero value.
        return default;
    }

    public static ColorGroupInfo GetColorGroupInfo(this ModelInfo modelInfo, ColorInfo colorInfo)
    {
        // Enclosure device info takes precedence when present. Otherwise ControlStationDeviceInfo
        // is used and must be non-null.
        if (modelInfo.EnclosureDeviceInfo is not null)
        {
            return modelInfo.EnclosureDeviceInfo.GetColorGroupInfo(colorInfo);
        }
        return modelInfo.ControlStationDeviceInfo.GetColorGroupInfo(colorInfo);
    }


    public static FaceplateSystemInfo GetFaceplateSystemInfo(this ModelInfo modelInfo)
    {
        // Same precedence as GetColorGroupInfo: enclosure device first, then a control station
        // that must exist.
        if (modelInfo.EnclosureDeviceInfo is not null)
        {
            return modelInfo.EnclosureDeviceInfo.FaceplateSystemInfo;
        }
        return modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo;
    }

    public static bool IsDMXOutputDevice(this ModelInfo modelInfo)
    {
        // Matches one enclosure device type. IsAutoAdded reads the IsDMXOutputDevice member of
        // EnclosureDeviceInfo itself rather than calling this method.
        return modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.DMXOutput;
    }

    /// <summary>
    /// Auto added does not need to place on the canvas as they are automatically added to the project file.
    /// </summary>
    /// <param name="modelInfo"></param>
    /// <returns></returns>
    public static bool IsAutoAdded(this ModelInfo modelInfo)
    {
        bool isAutoAdded = false;
        // Both routes sit behind the EnclosureInfo guard, so a DMX output enclosure device on a
        // model without EnclosureInfo is not auto added.
        if (modelInfo.EnclosureInfo is not null)
        {
            // Auto added when the enclosure type says so, or when the enclosure device reports
            // itself as DMX output.
            if (modelInfo.EnclosureInfo.EnclosureType.IsAutoAdded() || (modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.IsDMXOutputDevice))
            {
                isAutoAdded = true;
            }
        }
        return isAutoAdded;
    }
    public static bool IsArchitecturalReceptacle(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.ArchitecturalReceptacle;

    }

    public static bool IsBCIInterface(this ModelInfo modelInfo)
    {
        // Tolerates a null modelInfo as well as a null LoadInterfaceInfo; either gives false.
        return modelInfo is not null && modelInfo.LoadInterfaceInfo is not null && modelInfo.LoadInterfaceInfo.InterfaceType is InterfaceType.BCI;
    }

    public static bool IsDivaWithPowerPack(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.DivaWallBoxZeroToTenVoltDimmerWithPowerPack;
    }

    public static bool IsGlassSupportedReceptacle(this ModelInfo modelInfo)
    {
        // Third-party and architectural receptacles both count. The single null guard covers both
        // comparisons.
        return modelInfo.ControlStationDeviceInfo is not null
            && (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.ThirdPartyReceptacle
            || modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.ArchitecturalReceptacle);
    }

    public static bool IsBelridorConnectBridge(this ModelInfo modelInfo)
    {
        return modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.BelridorConnectBridge;
    }

    public static bool IsGrafikT(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsGrafikT();
    }

    public static bool IsGrafikTHybridKeypad(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null &&
            modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.GrafikTHybridKeypad;
    }

    public static bool IsGrafikTorArchReceptacle(this ModelInfo model)
    {
        // Joins GrafikT, architectural receptacle and GrafikT hybrid keypad; each inner check does
        // its own null guard.
        return IsGrafikT(model) || IsArchitecturalReceptacle(model) || IsGrafikTHybridKeypad(model);
    }

    public static bool IsPalladiomKeypad(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.PalladiomKeypad;
    }

    public static bool IsAlisseKeypad(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.AlisseKeypad;
    }

    public static bool IsAvienaKeypad(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.Aviena;
    }

    public static bool DoesSupportBothCCAandCCXConnection(this ModelInfo modelInfo)
    {
        // Only enclosures that the enclosure enum marks as Janus processors count. Models without
        // EnclosureInfo give false.
        return modelInfo.EnclosureInfo is not null && modelInfo.EnclosureInfo.EnclosureType.IsJanusProcessor();
    }

    public static bool IsHybridKeypad(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsHybridKeypad();
    }

    public static bool IsSunnataFanControl(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsSunnataFanControl();
    }

    public static bool IsRFDartKeypad(this ModelInfo modelInfo)
    {
        // Both the Dart keypad and the Dart hybrid keypad types count. A true result here blocks
        // non-standard engraving in IsNonStandardEngravingSupported.
        return modelInfo.ControlStationDeviceInfo is not null &&
            (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.DartKeypad
            || modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.DartHybridkeypad);
    }

    public static bool IsViertiKeypad(this ModelInfo modelInfo)
    {
        // Null-safe on both modelInfo and ControlStationDeviceInfo; either being null gives false.
        return modelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType.IsViertiKeypad() ?? false;
    }

    public static bool IsGrafikKeypad(this ModelInfo modelInfo)
    {
        // Either of two control station types counts.
        return modelInfo.ControlStationDeviceInfo is not null && (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.GrafikEyeEco || modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.GrafikEyeQS);
    }

    public static bool IsSignatureSeriesKeypad(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.SignatureSeries;
    }

    public static bool IsTableTopKeypad(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.SeeTouchTableTop;
    }

    public static bool IsMaestro(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.Maestro;
    }

    public static bool IsDartDimmer(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsDartDimmer();
    }

    public static bool IsDartSwitch(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsDartSwitch();
    }

    public static bool IsPico(this ModelInfo modelInfo)
    {
        // Delegates to IsPicoOrShade4Button on the control station type, so every type that method
        // accepts is reported as a Pico here.
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPicoOrShade4Button();
    }

    public static bool IsPalladiomThermostat(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsPalladiomThermostat();
    }

    public static bool IsHWQSPalladiomThermostat(this ModelInfo modelInfo)
    {
        // Matches one control station type, whereas IsPalladiomThermostat uses the enum's own
        // grouping.
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.HWQSPalladiomThermostat;
    }

    public static bool IsMyRoomDinRailPanel(this ModelInfo modelInfo)
    {
        // Reads FamilyGroupType, not FamilyCategoryType, of the first category.
        return modelInfo.FamilyCategoryInfoList.Count > 0 && modelInfo.FamilyCategoryInfoList[0].FamilyGroupType is FamilyGroupType.MyRoomFeedThrough;
    }

    public static bool IsSubPlatePanel(this ModelInfo modelInfo)
    {
        return modelInfo.FamilyCategoryInfoList.Count > 0 && modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.SubPlatePanel;
    }

    public static bool IsLiteTouchDPMSubplate(this ModelInfo modelInfo)
    {
        return modelInfo.FamilyCategoryInfoList.Count > 0 && modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.LiteTouchDPMSubplate;
    }

    /// <summary>
    /// In the second group, &amp;&amp; binds tighter than ||, so each device type paired with a
    /// condition forms its own alternative. For example, QSDfc counts only when the first category
    /// is not LQSEDali, and ESN_TSeries only when the device type is QSEsn. That whole group needs
    /// EnclosureDeviceInfo.
    /// </summary>
    public static bool IsCommercialPanel(this ModelInfo modelInfo)
    {
        // A null model returns false. So does every model while the configured product type is
        // Quantum resi or RadioRa3. Because the answer reads GulliverConfiguration.Instance, the
        // same model can classify differently under another product configuration.
        if (modelInfo == null || GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
        {
            return false;
        }

        // The first group ORs panel checks, appearance values, IsDomesticDRPPanel and category
        // types. Evaluation stops at the first true term, so the unguarded
        // FamilyCategoryInfoList[0] reads are reached only when the earlier terms fail. Those
        // reads then need at least one category.
        return (modelInfo.IsLiteTouchDPMSubplate() || modelInfo.IsEmergencyPanel() || modelInfo.IsSubPlatePanel() ||
                modelInfo.ModelAppearance is ModelAppearanceType.QuantumHubs.QP5_2L ||
                modelInfo.ModelAppearance is ModelAppearanceType.QuantumHubs.QP5_4L ||
                modelInfo.ModelAppearance is ModelAppearanceType.QuantumHubs.QP5_1L ||
                modelInfo.ModelAppearance is ModelAppearanceType.QuantumHubs.QP8 ||
                modelInfo.ModelAppearance is ModelAppearanceType.QuantumHubs.QP2 ||
                modelInfo.ModelAppearance is ModelAppearanceType.QuantumHubs.QP3 ||
                modelInfo.IsDomesticDRPPanel ||
                modelInfo.IsDRPResi() ||
                modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.QSPanel ||
                modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.QSSmartPanel ||
                modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.Q_POE_Panel ||
                modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.SoftSwitchPanel ||
                modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.Panel ||
                modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.LPDimmingPanel ||
                modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.DimmingPanel ||
                modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.GenericPanel ||
                modelInfo.ModelAppearance is ModelAppearanceType.QSPanels.QSDINRailPanel120V)
                || (modelInfo.EnclosureDeviceInfo is not null
                && (modelInfo.EnclosureDeviceInfo.DeviceType is DeviceType.QSEsn && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.ESN_TSeries ||
                modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.EsnAdaptiveUS && modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.ESNAdaptive ||
                modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.QSDfc && modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is not FamilyCategoryType.LQSEDali ||
                modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.ESN_DALI_US ||
                modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.EsnZeroToTenVolt20A ||
                modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.EsnSwitch20A ||
                modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.EsnEcoSystem ||
                modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.EsnSwitchUS ||
                modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.EsnZeroToTenVoltUS ||
                modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.LimelightEthernetGateway ||
                modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.LimelightCellularGateway));
    }

    public static bool IsDRPResi(this ModelInfo modelInfo)
    {
        // Any of the five DRPResi category types on the first category counts; an empty list gives
        // false.
        return modelInfo.FamilyCategoryInfoList.Count > 0 && (modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.DRPResi2
                                                              || modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.DRPResi6
                                                              || modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.DRPResi10
                                                              || modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.DRPResi4
                                                              || modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.DRPResi8);
    }

    public static bool IsAFCIDinRailPanel(this ModelInfo modelInfo)
    {
        // Single-phase and three-phase AFCI DIN rail categories both count.
        return modelInfo.FamilyCategoryInfoList.Count > 0 && (modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.ThreePhaseAFCIDRP8 || modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.SinglePhaseAFCIDRP8);
    }

    public static bool IsMyRoomLV16Panel(this ModelInfo modelInfo)
    {
        return modelInfo.FamilyCategoryInfoList.Count > 0 && modelInfo.FamilyCategoryInfoList[0].FamilyGroupType is FamilyGroupType.MyRoomLV16;
    }

    public static bool IsMyRoomDevice(this ModelInfo modelInfo)
    {
        // Delegates to the first category's own IsMyRoomDevice.
        return modelInfo.FamilyCategoryInfoList.Count > 0 && modelInfo.FamilyCategoryInfoList[0].IsMyRoomDevice();
    }

    public static bool IsMyRoomLinkCompatibleDevice(this ModelInfo modelInfo)
    {
        if (modelInfo.FamilyCategoryInfoList.Count > 0)
        {
            // The platform route needs at least one family category. HasFlag passes when the
            // myRoomPlus or myRoomPrime bits are set, whatever other bits are present.
            if (modelInfo.ToolboxPlatformTypes.HasFlag(ToolboxPlatformTypes.myRoomPlus) || modelInfo.ToolboxPlatformTypes.HasFlag(ToolboxPlatformTypes.myRoomPrime))
            {
                return true;
            }
        }

        // Otherwise links decide. The model's own links are first narrowed to those with
        // IsQSSolutionsSupported, and then any MyRoom prime or plus link qualifies. For contained
        // models, every link of the held model is checked without that narrowing. A model with
        // neither qualifying links nor contained models returns false.
        if (modelInfo.LinkNodeInfoList.SelectMany(lni => lni.LinkInfoList.Where(ln => ln.LinkType.IsQSSolutionsSupported())).ToList().Any(li => (li.LinkType.IsMyRoomPrimeOrPlusLink())) || modelInfo.ContainedModelInfoList.Any(cmi => cmi.HeldModelInfo.LinkNodeInfoList.Any(lnInfo => lnInfo.LinkInfoList.Any(li => li.LinkType.IsMyRoomPrimeOrPlusLink()))))
        {
            return true;
        }

        return false;
    }

    public static bool IsMyRoomExclusiveDevice(this ModelInfo modelInfo)
    {
        // Collects only the model's processor links that QS solutions supports.
        List<LinkInfo> linkInfoList = modelInfo.LinkNodeInfoList.SelectMany(lni => lni.LinkInfoList.Where(ln => ln.LinkType.IsQSSolutionsSupported() && ln.LinkType.IsProcessorLink())).ToList();
        // The Count guard matters because All returns true on an empty sequence. Without it, a
        // model with no such links would count as MyRoom exclusive.
        if (linkInfoList.Count > 0)
        {
            if (linkInfoList.All(li => (li.LinkType.IsMyRoomLink())))
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsStandardEngravingKeypad(this ModelInfo modelInfo)
    {
        // Standard engraving applies to Oblania keypad kits and to Palladiom kits, each judged by
        // its appearance enum.
        return modelInfo.IsStandardEngravingOblaniaKeypad() || modelInfo.IsStandardEngravingPalladiomKeypad();
    }

    public static bool IsStandardEngravingPalladiomKeypad(this ModelInfo modelInfo)
    {
        bool isStandarEngrdPal = false;
        // The appearance is pattern-matched against two Palladiom appearance enums. A value of any
        // other appearance type leaves the result false.
        if (modelInfo.ModelAppearance is ModelAppearanceType.PalladiomKits palladiomKits)
        {
            isStandarEngrdPal = palladiomKits.IsStandardPalladiomKeypad();
        }
        else if (modelInfo.ModelAppearance is ModelAppearanceType.PalladiomInternationalKits palladiomInternationalKits)
        {
            isStandarEngrdPal = palladiomInternationalKits.IsStandardPalladiomInternationalKeypad();
        }
        return isStandarEngrdPal;
    }

    public static bool IsStandardEngravingOblaniaKeypad(this ModelInfo modelInfo)
    {
        bool isStandarEngrdPal = false;
        if (modelInfo.ModelAppearance is ModelAppearanceType.OblaniaKeypadKits oblaniaKeypadKits)
        {
            // Only a OblaniaKeypadKits appearance can pass, and only when that kit reports itself as
            // standard.
            isStandarEngrdPal = oblaniaKeypadKits.IsStandardOblaniaKeypad();
        }
        return isStandarEngrdPal;
    }

    public static bool IsPalladiomInternationalKeypad(this ModelInfo modelInfo)
    {
        bool isPalladiomInternationalKeypad = false;
        if (modelInfo.FamilyCategoryInfoList.Count > 0)
        {
            // Only the Square groups count, across the three families listed; Rectangle groups do
            // not.
            if (modelInfo.FamilyCategoryInfoList[0].FamilyGroupType is FamilyGroupType.QuantumPalladiomSquare or FamilyGroupType.MyRoomPalladiomSquare or FamilyGroupType.HWQSPalladiomSquare)
            {
                isPalladiomInternationalKeypad = true;
            }
        }
        return isPalladiomInternationalKeypad;
    }

    public static bool IsMyRoomPalladiomKeypad(this ModelInfo modelInfo)
    {
        bool isMyRoomPalladiomKeypad = false;
        // Indexes the first category without a Count check, so the model must have at least one
        // family category. Square and Rectangle groups both count.
        switch (modelInfo.FamilyCategoryInfoList[0].FamilyGroupType)
        {
            case FamilyGroupType.MyRoomPalladiomSquare:
            case FamilyGroupType.MyRoomPalladiomRectangle:
                isMyRoomPalladiomKeypad = true;
                break;
            default: break;
        }
        return isMyRoomPalladiomKeypad;
    }

    public static bool IsScarletMacawTouchScreenKeypad(this ModelInfo modelInfo)
    {
        return modelInfo.ControlStationDeviceInfo is not null
            && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.ScarletMacawTouchScreenKeypad;
    }

    public static bool IsLTEModem(this ModelInfo modelInfo)
    {
        // Matches one enclosure type; a missing EnclosureInfo gives false.
        return modelInfo.EnclosureInfo is not null && modelInfo.EnclosureInfo.EnclosureType is EnclosureType.LTEModem;
    }

    public static bool IsProcessorExistsWithPowerSupplyOnly(this ModelInfo modelInfo)
    {
        bool status = false;
        // Two independent routes set the flag: the first category type (single, double room or
        // MyRoom processor) or the device class from GetDeviceClass. Neither route clears a true
        // set by the other. The list index assumes at least one category.
        switch (modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType)
        {
            case FamilyCategoryType.SingleRoomProcessor:
            case FamilyCategoryType.DoubleRoomProcessor:
            case FamilyCategoryType.MyRoomProcessor:
                status = true;
                break;
        }
        DeviceClass deviceClass = modelInfo.GetDeviceClass();
        if (deviceClass is DeviceClass.SingleRoomProcessor or DeviceClass.DualRoomProcessor)
        {
            status = true;
        }
        return status;
    }

    public static bool IsHWQSPalladiomKeypad(this ModelInfo modelInfo)
    {
        bool isHwqsPalladiomKeypad = false;
        // Like IsMyRoomPalladiomKeypad, this needs at least one family category and accepts both
        // Square and Rectangle groups.
        switch (modelInfo.FamilyCategoryInfoList[0].FamilyGroupType)
        {
            case FamilyGroupType.HWQSPalladiomSquare:
            case FamilyGroupType.HWQSPalladiomRectangle:
                isHwqsPalladiomKeypad = true;
                break;
            default: break;
        }
        return isHwqsPalladiomKeypad;
    }
    public static bool IsEcoPowPakFixtureControllerDevice(this ModelInfo modelInfo)
    {
        // Both the normal and the emergency FCJ Eco variants count.
        return modelInfo.EnclosureDeviceInfo is not null &&
            (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.PowPakFCJEco
            || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.EmergencyPowPakFCJEco);
    }

    public static bool IsPowPakFixtureControllerDevice(this ModelInfo modelInfo)
    {
        // Relies on the enclosure device enum's IsPowPakFC grouping.
        return modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsPowPakFC();
    }
    public static bool IsPowPakSingleZoneControllerDevice(this ModelInfo modelInfo)
    {

        return modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsPowPakSingleZoneController();
    }
    public static bool IsPowPakEcoSingleZoneControllerDevice(this ModelInfo modelInfo)
    {

        return modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.PowPakSingleZoneEco;
    }
    public static bool IsPowPakZeroToTen(this ModelInfo modelInfo)
    {

        // Covers the plain and emergency ZeroToTen types.
        return modelInfo.EnclosureDeviceInfo is not null && (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.PowPakZeroToTen || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.EmergencyPowPakZeroToTen);
    }
    public static bool IsPowPakControllerDevice(this ModelInfo modelInfo)
    {

        // Any enclosure device type that the enum marks as a power pack counts, broader than the
        // specific PowPak checks around it.
        return modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsPowerPackDevice();
    }
    public static bool IsEmergencyPowPakDevice(this ModelInfo modelInfo)
    {
        // Five emergency enclosure device types. IsGreenPowPakDevice lists non-emergency ones, and
        // the two lists share no type.
        return modelInfo.EnclosureDeviceInfo is not null &&
            (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.EmergencyPowPakFCJEco
            || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.EmergencyPowPakFCJZeroToTen
            || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.EmergencyPowPakRelay
            || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.EmergencyPowPakPhaseControl
            || modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.EmergencyPowPakZeroToTen);

    }

    public static bool IsEmergencyPanel(this ModelInfo modelInfo)
    {
        // Null-safe through ?. and ??, so a missing EnclosureInfo gives false.
        return modelInfo.EnclosureInfo?.EnclosureType.IsEmergencyPanel() ?? false;
    }

    public static bool IsGreenPowPakDevice(this ModelInfo modelInfo)
    {
        bool isPowPakDevice = false;
        if (modelInfo.EnclosureDeviceInfo != null)
        {
            // Any enclosure device type outside these ten cases, including every emergency
            // variant, leaves the result false. A null EnclosureDeviceInfo also gives false.
            switch (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
            {
                case EnclosureDeviceType.PowPakCCO:
                case EnclosureDeviceType.PowPakRelay:
                case EnclosureDeviceType.PowPakEco:
                case EnclosureDeviceType.PowPakZeroToTen:
                case EnclosureDeviceType.PowPakFCJZeroToTen:
                case EnclosureDeviceType.PowPakFCJEco:
                case EnclosureDeviceType.PowPak20A:
                case EnclosureDeviceType.PowPakSingleZoneDali:
                case EnclosureDeviceType.PowPakSingleZoneEco:
                case EnclosureDeviceType.PowPakPhaseControl:
                    isPowPakDevice = true;
                    break;
            }
        }

        return isPowPakDevice;
    }

    public static bool IsKIWIController(this ModelInfo modelInfo)
    {

        // Single enclosure device type; IsETPDevice also accepts models that pass this check.
        return modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.KiwiFixtureController;
    }

    public static bool IsNonStandardEngravingSupported(this ModelInfo modelInfo)
    {
        // Non-standard engraving is allowed unless the model is any of: Palladiom keypad, RF Dart
        // keypad, four-button engravable, custom QS keypad, Oblania keypad or Vierti keypad.
        // Is4ButtonEngravable is read as a member of ModelInfo.
        return !modelInfo.IsPalladiomKeypad() && !modelInfo.IsRFDartKeypad() && !modelInfo.Is4ButtonEngravable && !modelInfo.IsCustomQSKeypad() && !modelInfo.IsOblaniaKeypad() && !modelInfo.IsViertiKeypad();
    }
    public static bool IsQSIODevice(this ModelInfo modelInfo)
    {
        // Null-safe: a missing EnclosureDeviceInfo yields null, which does not match QSIO.
        return modelInfo.EnclosureDeviceInfo?.EnclosureDeviceType is EnclosureDeviceType.QSIO;
    }

    public static bool IsInterfaceContainedInDevice(this ModelInfo modelInfo)
    {
        // Uses the interface type's IsContainedInPanel; a model without LoadInterfaceInfo gives
        // false.
        return modelInfo.LoadInterfaceInfo is not null && modelInfo.LoadInterfaceInfo.InterfaceType.IsContainedInPanel();
    }
    public static bool IsDualVoltageSupported(this ModelInfo modelInfo)
    {
        // VoltageTypes must contain all bits of Voltage120 and all bits of VoltageMix. A model
        // with only one of the two is not dual voltage.
        return (modelInfo.VoltageTypes & VoltageType.Voltage120) == VoltageType.Voltage120 && (modelInfo.VoltageTypes & VoltageType.VoltageMix) == VoltageType.VoltageMix;
    }

    public static bool IsModelInfoAllowedForUserChannel(this ModelInfo modelInfo)
    {
        // Any family category, not only the first, can allow the user channel. Each category
        // receives the model for its decision.
        return modelInfo.FamilyCategoryInfoList.Any(fci => fci.IsFamilyCategoryInfoAllowedForUserChannel(modelInfo));
    }

    public static bool CanControlNormalLoadsWithInterfaceWhenEmergency(this ModelInfo modelInfo)
    {
        // True only for control stations of the Interface device family.
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.DeviceFamilyType is DeviceFamily.Interface;
    }

    public static bool CanControlNormalLoadWithEmergencyController(this ModelInfo modelInfo)
    {
        // Obsolete models are excluded first. Only a PowerModule appearance is then asked whether
        // it works with the QSG emergency controller, and any other appearance gives false.
        if(!modelInfo.IsObsolete && modelInfo.ModelAppearance is ModelAppearanceType.PowerModule palladiomModule)
        {
            return palladiomModule.IsCompatibleWithQSGEmergencyController();
        }
        return false;
    }
    public static bool IsContainer(this ModelInfo modelInfo)
    {
        // Either a device container enclosure or a QS DIN rail panel enclosure holds other
        // devices.
        return modelInfo.EnclosureInfo is not null && (modelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer() || modelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel());
    }

    public static bool IsResidentialHVACController(this ModelInfo modelInfo)
    {
        return modelInfo.FamilyCategoryInfoList.Count > 0 && modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.ResidentialHVACController;
    }
    public static bool IsAirzoneWhiteLabelController(this ModelInfo modelInfo)
    {
        return modelInfo.FamilyCategoryInfoList.Count > 0 && modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType is FamilyCategoryType.AirzoneWhiteLabelController;
    }

    public static bool Is2ButtonPico(this ModelInfo modelInfo)
    {
        // Fetch returns null when the model has no Pico filter entry, and the answer is then
        // false.
        PicoFilterInfo? picoFilterInfo = PicoFilterInfo.Fetch(modelInfo.Id);
        return picoFilterInfo is not null && picoFilterInfo.NumberOfButtons is 2;
    }

    public static bool IsMyRoomGCU(this ModelInfo modelInfo)
    {
        bool ismyRoomGCU = false;
        // Recognised from either of two appearance enums: two MyRoom hospitality values or two
        // LV16 panel kit values.
        if (modelInfo.ModelAppearance is ModelAppearanceType.MyRoom modelAppearance)
        {
            ismyRoomGCU = modelAppearance is ModelAppearanceType.MyRoom.GCU_Hosp or ModelAppearanceType.MyRoom.GCU_Hosp1;
        }
        else if (modelInfo.ModelAppearance is ModelAppearanceType.PNLKits pnlAppearance)
        {
            ismyRoomGCU = pnlAppearance is ModelAppearanceType.PNLKits.LV16 or ModelAppearanceType.PNLKits.LV16_4Links;
        }
        return ismyRoomGCU;
    }

    public static bool IsPicoWithRaiseLower(this ModelInfo modelInfo)
    {
        PicoFilterInfo? picoFilterInfo = PicoFilterInfo.Fetch(modelInfo.Id);
        // Same lookup as Is2ButtonPico; a missing filter entry means no raise/lower.
        return picoFilterInfo is not null && picoFilterInfo.HasRaiseLower;
    }

    public static bool IsPicoTableTop(this ModelInfo modelInfo)
    {
        PicoFilterInfo? picoFilter = PicoFilterInfo.Fetch(modelInfo.Id);
        // Needs both the Pico family and a table-top family group in the filter entry.
        if (picoFilter is null)
            return false;
        else
            return picoFilter.Family is FamilyType.Pico && picoFilter.FamilyGroup.IsTableTop();
    }
    public static bool IsDimmingLoadController(this ModelInfo modelInfo)
    {
        // Dimming when any switch leg controller can drive a dimmable load type, or when the model
        // has at least one EcoSystem or DALI loop, even with no switch legs.
        return modelInfo.SwitchLegControllerInfoList.Any(swlc => swlc.ControllableLoadTypeList.Any(loadType => loadType.IsLoadTypeDimmable())) || modelInfo.GetEcoSystemOrDaliLoopCount() > 0;
    }
    public static bool IsSwitchedLoadController(this ModelInfo modelInfo)
    {
        // Looks only at switch legs, so a model driving loads only through loops is not a switched
        // load controller.
        return modelInfo.SwitchLegControllerInfoList.Any(swlc => swlc.ControllableLoadTypeList.Any(loadType => loadType.IsLoadTypeSwitched()));
    }
    public static bool IsLoadController(this ModelInfo modelInfo)
    {
        // Any switch leg controller at all, or any EcoSystem/DALI loop, makes the model a load
        // controller regardless of load type.
        return modelInfo.SwitchLegControllerInfoList.Any() || modelInfo.GetEcoSystemOrDaliLoopCount() > 0;
    }
    public static bool IsLightingLoadController(this ModelInfo modelInfo)
    {
        // A load type counts as lighting when its required properties type reports lighting.
        return modelInfo.SwitchLegControllerInfoList.Any(swlc => swlc.ControllableLoadTypeList.Any(loadType => loadType.RequiredLoadTypePropertiesType().IsLighting()));
    }
    /// <summary>
    /// Written here from its callers (007, 033, 047): a model of the legacy HWI families, that is an
    /// HWI keypad family or one of the other HWI families (GRAFIK Eye, wallbox power module, contact closure); like
    /// IsGRXLegacyDevice it reads the first family category and is null-safe.
    /// </summary>
    public static bool IsHWILegacyDevice(this ModelInfo modelInfo)
    {
        if (modelInfo == null || modelInfo.FamilyCategoryInfoList.Count == 0)
            return false;
        FamilyType familyType = modelInfo.FamilyCategoryInfoList[0].FamilyType;
        return familyType.IsHWIKeypad() || familyType is FamilyType.HWIGrafikEye or FamilyType.HWIWallboxPowerModule or FamilyType.ContactClosureHWI;
    }
    public static bool IsGRXLegacyDevice(this ModelInfo modelInfo)
    {
        bool isGRXLegacyDevice = false;
        // Null-safe on modelInfo and on an empty category list; only the first category's group is
        // read.
        if (modelInfo != null && modelInfo.FamilyCategoryInfoList.Count > 0)
            isGRXLegacyDevice = modelInfo.FamilyCategoryInfoList[0].FamilyGroupType is FamilyGroupType.LegacyIntegrale;
        return isGRXLegacyDevice;

    }
    /// <summary>
    /// Using this extension to search
    /// 1st for the passed modelInfo and
    /// 2nd for the modelInfos contained in modelInfo.
    /// </summary>
    /// <param name="modelInfo"></param>
    /// <param name="function"></param>
    /// <returns>returns true if passed ModelInfo or the contained ModelInfo satisfies the passed condition.</returns>
    public static bool IsModelValidFor(this ModelInfo modelInfo, Func<ModelInfo, bool> function)
    {
        // The model itself is tried first. Only when it fails is each contained model's
        // HeldModelInfo tried, stopping at the first match. For example, IsModelValidFor(m =>
        // m.IsOblaniaHub()) is true for a model that holds a OblaniaN4Hub even if the outer model is
        // not one.
        bool isValid = function(modelInfo);
        if (!isValid)
        {
            isValid = modelInfo.ContainedModelInfoList.Any(mi => function(mi.HeldModelInfo));
        }
        return isValid;
    }

    public static int GetDaylightSensorLimit(this ModelInfo modelInfo)
    {
        // int.MaxValue acts as no limit. Only control stations of the Maestro wireless
        // dimmer/switch sensor kind are capped at one daylight sensor.
        int day = int.MaxValue;
        if (modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsMaestroWirelessDimmerSwitchSensor())
        {
            day = 1;
        }
        return day;
    }
    public static bool IsAutoModelSupportedForLoadController(this ModelInfo modelInfo)
    {
        // Needs exactly one SwitchLegControllerInfo entry with NumberOfSwitchLegControllers equal
        // to 1, plus a first family type that supports auto model. One entry counting 2 fails
        // before the category list is read; reaching that read needs at least one category.
        return modelInfo.SwitchLegControllerInfoList.Count == 1 && modelInfo.SwitchLegControllerInfoList[0].NumberOfSwitchLegControllers == 1u && modelInfo.FamilyCategoryInfoList[0].FamilyType.IsAutoModelSupported();
    }

    public static bool IsAthenaESN2(this ModelInfo modelInfo)
    {
        bool isAthenaESN2 = false;
        if (modelInfo.ModelAppearance is ModelAppearanceType.ESNPanels esnPanel)
        {
            // Four ESN panel appearance values count; any other appearance type gives false.
            isAthenaESN2 = esnPanel is ModelAppearanceType.ESNPanels.ESN2_0To10V or ModelAppearanceType.ESNPanels.ESN2_SoftSwitch or ModelAppearanceType.ESNPanels.ESN_0To10V_US or ModelAppearanceType.ESNPanels.ESN2_EcoSystem;
        }
        return isAthenaESN2;
    }
    public static bool IsPowerSupplyForQSPanel(this ModelInfo modelInfo)
    {
        // Uses the enclosure device enum's DIN rail power supply grouping.
        return modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDinRailPowerSupply();
    }

    public static bool IsWireLandingBoard(this ModelInfo modelInfo)
    {
        return modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.TelneriaWlb;
    }

    public static bool IsPowerSupplyOrWireLandingBoard(this ModelInfo modelInfo)
    {
        return modelInfo.IsPowerSupplyForQSPanel() || modelInfo.IsWireLandingBoard();
    }

    public static bool IsDINModuleForQSPanel(this ModelInfo modelInfo)
    {
        return modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNModuleForQSPanel();
    }

    public static bool IsControlModuleForQSPanel(this ModelInfo modelInfo)
    {
        // A control module is either an enclosure device type the enum marks as one, or a model
        // whose PoESwitchInfo has the PoESwitch type.
        return (modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsControlModuleForQSPanel()) ||
            (modelInfo.PoESwitchInfo is not null && modelInfo.PoESwitchInfo.SwitchType is SwitchType.PoESwitch);
    }

    public static bool IsDefaultWLBInResiDinPanel(this ModelInfo modelInfo)
    {
         // Seven residential DIN panel kit appearances come with a wire landing board by default.
         return modelInfo.ModelAppearance is ModelAppearanceType.PNLKits.PD4_42T_DV
            || modelInfo.ModelAppearance is ModelAppearanceType.PNLKits.PD2_16T_DV
            || modelInfo.ModelAppearance is ModelAppearanceType.PNLKits.PD6_42T_DV
            || modelInfo.ModelAppearance is ModelAppearanceType.PNLKits.PD8_65T_DV
            || modelInfo.ModelAppearance is ModelAppearanceType.PNLKits.PD10_65T_DV
            || modelInfo.ModelAppearance is ModelAppearanceType.PNLKits.HWR_PD_8_120FT
            || modelInfo.ModelAppearance is ModelAppearanceType.PNLKits.PD8_PNL_8_SUB;
    }

    public static bool IsControlModuleOrPowerSupplyForQSPanel(this ModelInfo modelInfo)
    {
        // Adds the single DINRailPowerSupply type, rather than the IsDinRailPowerSupply grouping
        // used by IsPowerSupplyForQSPanel.
        return modelInfo.IsControlModuleForQSPanel() || (modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.DINRailPowerSupply);
    }

    public static bool IsIncludedAsControlModuleInQSPanel(this ModelInfo modelInfo)
    {
        // Union of control module, wire landing board and DINRailPowerSupply.
        return modelInfo.IsControlModuleForQSPanel() || modelInfo.IsWireLandingBoard()
                || (modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.DINRailPowerSupply);
    }

    public static bool IsControlModuleOrWLBForQSPanel(this ModelInfo modelInfo)
    {
        return modelInfo.IsControlModuleForQSPanel() || modelInfo.IsWireLandingBoard();
    }

    public static bool IsProcessorOrPoESwitch(this ModelInfo modelInfo)
    {
        // Presence of either info object is enough; their contents are not read.
        return modelInfo.ProcessorInfo is not null || modelInfo.PoESwitchInfo is not null;
    }

    public static bool IsQSNetworkInterface(this ModelInfo modelInfo)
    {
        return modelInfo.EnclosureDeviceInfo is not null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.QSNetworkInterface;
    }
    public static bool IsAthenaDinRailPanel(this ModelInfo modelInfo)
    {
        // The or pattern binds to the is, so the null guard covers both enclosure types.
        return modelInfo.EnclosureInfo is not null &&
            modelInfo.EnclosureInfo.EnclosureType is EnclosureType.QSDinRailPanel120V or EnclosureType.AthenaDinRailPanel;
    }

    public static bool IsHerculesController(this ModelInfo modelInfo)
    {
        return modelInfo.EnclosureInfo is not null && modelInfo.EnclosureInfo.EnclosureType is EnclosureType.HerculesIntegratedController;
    }
    public static bool IsGroupProgrammingSupported(this ModelInfo modelInfo)
    {
        // A Pico control station, or a Dart dimmer or switch. A missing ControlStationDeviceInfo
        // gives false on both sides.
        return (modelInfo.ControlStationDeviceInfo?.IsPico ?? false)
            || (modelInfo.ControlStationDeviceInfo?.ControlStationDeviceType.IsDartDimmerOrSwitch() ?? false);
    }
    public static bool IsSwitch(this ModelInfo modelInfo)
    {
        // Because && binds tighter than ||, there are three alternatives. First, a control station
        // whose device class is a switch. Second, the MaestroColorChangeSwitch class with the
        // MaestroSwitch appearance; this needs no control station, since GetDeviceClass can take
        // the class from ceiling or enclosure device info. Third, a PlugInSwitch control station.
        return (modelInfo.ControlStationDeviceInfo is not null && modelInfo.GetDeviceClass().IsSwitch())
        || modelInfo.GetDeviceClass() is DeviceClass.MaestroColorChangeSwitch
        && modelInfo.ModelAppearance is ModelAppearanceType.MaestroColorChangeKits.MaestroSwitch
        || (modelInfo.ControlStationDeviceInfo is not null
        && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.PlugInSwitch);
    }

    public static bool IsFanController(this ModelInfo modelInfo)
    {
        // Uses whichever device info GetDeviceClass picks, so ceiling and enclosure devices can
        // qualify too.
        return modelInfo.GetDeviceClass().IsFanController();
    }

    public static bool IsDimmer(this ModelInfo modelInfo)
    {
        // A dimmer-family control station counts only after switches and fan controllers are ruled
        // out, so those classifications take precedence.
        return modelInfo.ControlStationDeviceInfo is not null && modelInfo.ControlStationDeviceInfo.DeviceFamilyType is DeviceFamily.Dimmer && !modelInfo.IsSwitch() && !modelInfo.IsFanController();
    }

    public static bool IsWirelessTransmitter(this ModelInfo modelInfo)
    {
        // Null-safe on modelInfo and ControlStationDeviceInfo before delegating the class test.
        return modelInfo?.ControlStationDeviceInfo is not null && DeviceClassUtility.IsWirelessTransmitter(modelInfo.ControlStationDeviceInfo.DeviceClassType);
    }

    public static EnclosureDeviceInfo GetEnclosureDeviceInfo(this ModelInfo modelInfo)
    {
        // Falls back to the first contained model's held EnclosureDeviceInfo. Later contained
        // models are never checked, and an empty list or a missing held model gives null.
        return modelInfo.EnclosureDeviceInfo ?? modelInfo.ContainedModelInfoList
                .FirstOrDefault()
                ?.HeldModelInfo
                ?.EnclosureDeviceInfo;
    }
}
