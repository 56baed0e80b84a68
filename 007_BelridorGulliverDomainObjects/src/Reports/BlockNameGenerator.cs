/*
 * Chooses the drawing block name that reports use for an enclosure, enclosure device, sensor,
 * control station device, control station or bare model. Each overload first classifies the model
 * with GetBlockType. Anything that is not a Belridor device block gets the fixed custom device
 * name. Belridor devices start from the base model number, may be rewritten by a panel, PowPak,
 * QSG, keypad or switch leg rule, and then pass through ReplaceColorCodeIfAny. Results come back
 * as a ReportBlockInfo holding the block type and the name as ModelNumberKey, plus a gang position
 * for control station devices. The class keeps no state between calls.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Reports;

public class BlockNameGenerator : Singleton<BlockNameGenerator>
{
    private const string DinRailPanelBlockName = "DIN RAIL";

    private const string DomesticDinRailPanelBlockName = "DIN RAIL 120V";

    private const string SatellitePanelBlockName = "Satellite";

    private const string ControlPanelBlockName = "Control";

    private const string BreakerPanelBlockName = "Breaker";

    private const string CCPPanelBlockName = "CCP";

    /// <summary>
    /// Fixed block name for an enclosure flagged as having its processor disconnected from
    /// Ethernet.
    /// </summary>
    private const string JanusProcessorLPOEIConnection = "A_RF2_LPOEI";

    /// <summary>
    /// Given to every non-Belridor block and to third-party panels; internal, so other code in the
    /// assembly can use the same name.
    /// </summary>
    internal const string CustomDeviceBlockName = "CUSTOM DEVICE";

    internal const string CustomControlBlockName = "CustomControl";

    /// <summary>
    /// With the constructor private, callers go through BlockNameGenerator.Instance, as
    /// DeviceControlIntentItem does.
    /// </summary>
    private BlockNameGenerator() { }

    #region Public Methods

    /// <summary>
    /// Rules are tried in order: enclosure device info, then QS DIN rail or power panel naming,
    /// then the disconnected processor name. The first rule that applies wins, and the base model
    /// number is kept when none does.
    /// </summary>
    public ReportBlockInfo GetDXFBlockName(Enclosure enclosure)
    {
        string dxfBlockName = enclosure.ModelInfo.BelridorModelNumberBase;

        ReportBlockType blockType = GetBlockType(enclosure.ModelInfo);

        if (blockType == ReportBlockType.BelridorDeviceBlock)
        {
            if (enclosure.ModelInfo.EnclosureDeviceInfo != null)
            {
                dxfBlockName = GetDXFBlockNameForEnclosureDevice(enclosure.ModelInfo);
            }
            else if (enclosure.IsQSDinRailPanel || (enclosure.ModelInfo.EnclosureInfo != null && enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel()))
            {
                dxfBlockName = GenerateNameForPanel(enclosure);
            }
            else if (enclosure.HasJanusProcDisconnectedFromEthernet)
            {
                dxfBlockName = JanusProcessorLPOEIConnection;
            }

            // Colour stripping runs on whichever name was picked, panel names included.
            dxfBlockName = ReplaceColorCodeIfAny(dxfBlockName);
        }
        else
        {
            dxfBlockName = CustomDeviceBlockName;
        }

        // returning BlockName Of Enclosure.
        return new ReportBlockInfo { ReportBlockType = blockType, ModelNumberKey = dxfBlockName };
    }

    /// <summary>
    /// For PowPak and PowPakFC devices the block is the part of the base model number before the
    /// first '/', tagged by sensor presence. For example, "ABC/DEF" with any sensor gives "ABC_WITH
    /// SENSOR", a PowPakFC enclosure device type without sensors gives "ABC_WITHOUT SENSOR", and
    /// any other PowPak without sensors gives just "ABC". Other device types keep the whole base
    /// model number.
    /// </summary>
    private static string GetDXFBlockNameForEnclosureDevice(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
    {
        string modelNumber;
        var enclosureDeviceType = modelInfo.EnclosureDeviceInfo.DeviceType;
        if (enclosureDeviceType == DeviceType.PowPak || enclosureDeviceType == DeviceType.PowPakFC)
        {
            modelNumber = modelInfo.BelridorModelNumberBase.Split('/')[0];
            if (modelInfo.SensorInfoList.Any())
            {
                modelNumber = string.Format("{0}_WITH SENSOR", modelNumber);
            }
            else if (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsPowPakFC())
            {
                modelNumber = string.Format("{0}_WITHOUT SENSOR", modelNumber);
            }
        }
        else
        {
            modelNumber = modelInfo.BelridorModelNumberBase;
        }

        return modelNumber;
    }

    /// <summary>
    /// The family rule runs first and the device type rule second, so a switch leg controller or
    /// AwkTAP control interface name overrides any QSG or keypad name.
    /// </summary>
    public ReportBlockInfo GetDXFBlockName(ControlStationDevice controlStationDevice)
    {
        string modelInfo = controlStationDevice.BelridorModelNumberBase;

        ReportBlockType blockType = GetBlockType(controlStationDevice.ModelInfo);

        string replaceWithColor = string.Empty;
        if (blockType == ReportBlockType.BelridorDeviceBlock)
        {
            switch (controlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceFamilyType)
            {
                case Infrastructure.DomainObjectFramework.DeviceFamily.QSG:
                    modelInfo = GenerateNameForQSG(controlStationDevice);
                    break;
                case Infrastructure.DomainObjectFramework.DeviceFamily.Keypad:
                case Infrastructure.DomainObjectFramework.DeviceFamily.Keypad_RF:
                    modelInfo = GenerateNameForKeypad(controlStationDevice);
                    break;
            }

            switch (controlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType)
            {
                case ControlStationDeviceType.SwitchLegController:
                    // Takes the manufacturer model of the first fixture on the switch leg of the
                    // first child controller, so both lists must be non-empty.
                    modelInfo = controlStationDevice.ChildSwitchLegControllers[0].AssignedSwitchLeg.AssignedFixture[0].ManufacturerModel;
                    break;
                case ControlStationDeviceType.AwkTAP_Control_Interface:
                    modelInfo = CustomControlBlockName;
                    break;
            }

            // A Pico whose colour abbreviation is "WG" keeps a colour suffix: the matched colour
            // code is replaced with "-GWG" instead of being removed.
            if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.IsPico && controlStationDevice.ColorInfo.Abbreviation == "WG")
            {
                replaceWithColor = "-GWG";
            }

            modelInfo = ReplaceColorCodeIfAny(modelInfo, replaceWithColor);
        }
        else
        {
            modelInfo = CustomDeviceBlockName;
        }

        // returning BlockName Of ControlStationDevice.
        return new ReportBlockInfo
        {
            ReportBlockType = blockType,
            ModelNumberKey = modelInfo,
            State = GetGangState(controlStationDevice)
        };
    }

    /// <summary>
    /// Picks at most one colour code, the first found in the order shown, and replaces every
    /// occurrence of it with replaceWithColor. The order matters: "ABC-XXX" matches "-XXX" and
    /// becomes "ABC", whereas testing "-XX" first would leave "ABCX". A code whose first occurrence
    /// is at the very start of the name is ignored.
    /// </summary>
    private string ReplaceColorCodeIfAny(string belridorModelNumberBase, string replaceWithColor = "")
    {
        string modelInfo = belridorModelNumberBase;
        string colorAbbvToRemove = null;

        if (modelInfo.IndexOf("-XXX") > 0)
        {
            colorAbbvToRemove = "-XXX";
        }
        else if (modelInfo.IndexOf("-GXX") > 0)
        {
            colorAbbvToRemove = "-GXX";
        }
        else if (modelInfo.IndexOf("-GWH") > 0)
        {
            colorAbbvToRemove = "-GWH";
        }
        else if (modelInfo.IndexOf("-MXX") > 0)
        {
            colorAbbvToRemove = "-MXX";
        }
        else if (modelInfo.IndexOf("-LXX") > 0)
        {
            colorAbbvToRemove = "-LXX";
        }
        else if (modelInfo.IndexOf("-XX") > 0)
        {
            colorAbbvToRemove = "-XX";
        }
        else if (modelInfo.IndexOf("-WH") > 0)
        {
            colorAbbvToRemove = "-WH";
        }
        else if (modelInfo.IndexOf("-TXX") > 0)
        {
            colorAbbvToRemove = "-TXX";
        }

        // Null here means no code matched, and the name is returned unchanged.
        if (!string.IsNullOrEmpty(colorAbbvToRemove))
        {
            modelInfo = modelInfo.Replace(colorAbbvToRemove, replaceWithColor);
        }

        return modelInfo;
    }

    /// <summary>
    /// Shares the PowPak naming with the enclosure overload but never applies the panel or
    /// processor rules.
    /// </summary>
    public ReportBlockInfo GetDXFBlockName(EnclosureDevice enclosureDevice)
    {
        string dxfBlockName = string.Empty;

        ReportBlockType blockType = GetBlockType(enclosureDevice.ModelInfo);

        if (blockType == ReportBlockType.BelridorDeviceBlock)
        {
            dxfBlockName = ReplaceColorCodeIfAny(GetDXFBlockNameForEnclosureDevice(enclosureDevice.ModelInfo));
        }
        else
        {
            dxfBlockName = CustomDeviceBlockName;
        }

        // returning BlockName Of EnclosureDevice.
        return new ReportBlockInfo { ModelNumberKey = dxfBlockName, ReportBlockType = blockType };
    }

    /// <summary>
    /// Sensors keep only their colour-stripped base model number.
    /// </summary>
    public ReportBlockInfo GetDXFBlockName(SensorBase sensor)
    {
        string dxfBlockName = string.Empty;

        ReportBlockType blockType = GetBlockType(sensor.ModelInfo);

        if (blockType == ReportBlockType.BelridorDeviceBlock)
        {
            dxfBlockName = ReplaceColorCodeIfAny(sensor.ModelInfo.BelridorModelNumberBase);
        }
        else
        {
            dxfBlockName = CustomDeviceBlockName;
        }

        // returning BlockName Of Sensor.
        return new ReportBlockInfo { ModelNumberKey = dxfBlockName, ReportBlockType = blockType };
    }

    /// <summary>
    /// Only strips colour codes; ReportBlockType is not assigned, so it keeps whatever value
    /// ReportBlockInfo starts with.
    /// </summary>
    public ReportBlockInfo GetDXFBlockName(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
    {
        string dxfBlockName = ReplaceColorCodeIfAny(modelInfo.BelridorModelNumberBase);

        return new ReportBlockInfo { ModelNumberKey = dxfBlockName };
    }

    /// <summary>
    /// Only two kinds of station get a station-level block. A station holding a single switch leg
    /// controller is named by that device. A Pico pedestal station is named "L-PED" plus its device
    /// count, so two devices give "L-PED2". Every other station returns null, and First() throws on
    /// a station without devices.
    /// </summary>
    public ReportBlockInfo GetDXFBlockName(ControlStation controlStation)
    {
        ControlStationDevice controlStationDevice = controlStation.ObservableControlStationDevices.First();

        if (controlStationDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.SwitchLegController &&
            controlStation.ObservableControlStationDevices.Count == 1)
        {
            return GetDXFBlockName(controlStationDevice);
        }

        if (controlStation.UsePicoPedestal)
        {
            string dxfBlockName = string.Format("L-PED{0}", controlStation.ObservableControlStationDevices.Count);
            return new ReportBlockInfo { ModelNumberKey = dxfBlockName, ReportBlockType = ReportBlockType.Pedestal };
        }

        return null;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Starts from the full model number, which is kept for power panels that match none of the
    /// branches below. The caller still passes the result through colour stripping.
    /// </summary>
    private string GenerateNameForPanel(Enclosure enclosure)
    {
        string dxfBlockName = FullBelridorModelNumber.GetFullBelridorModelNumber(enclosure);

        if (enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QSDinRailPanel_400_X ||
            enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QSDinRailPanel_800)
        {
            dxfBlockName = string.Concat(DinRailPanelBlockName, " ", enclosure.QSPanelSolution.PanelSize.ToString());
            // If no device counts as a control module, the panel is a satellite, e.g. "DIN RAIL 8
            // Satellite" for a size that prints as 8.
            if (!enclosure.ObservableEnclosureDevices.Any(device => device.ModelInfo.IsIncludedAsControlModuleInQSPanel()))
            {
                dxfBlockName = dxfBlockName + " Satellite";
            }
        }
        else if (enclosure.Is120VQSDinRailPanel)
        {
            switch (enclosure.QSPanelSolution.PanelType)
            {
                case AthenaDinPanelType.Breaker:
                    dxfBlockName = $"{DomesticDinRailPanelBlockName} {BreakerPanelBlockName} {enclosure.QSPanelSolution.PanelSize}";
                    break;
                case AthenaDinPanelType.Control:
                    dxfBlockName = $"{DomesticDinRailPanelBlockName} {ControlPanelBlockName} {enclosure.QSPanelSolution.PanelSize}";

                    if (enclosure.ObservablePanelComponents.Any(component => component.ComponentModelInfo.IsProcessorOrPoESwitch()))
                    {
                        dxfBlockName += " Ethernet";
                    }
                    break;
                case AthenaDinPanelType.Satellite:
                    dxfBlockName = $"{DomesticDinRailPanelBlockName} {SatellitePanelBlockName} {enclosure.QSPanelSolution.PanelSize}";
                    break;
            }
        }
        else if (enclosure.IsThirdPartyPanel)
        {
            dxfBlockName = CustomDeviceBlockName;
        }
        else if (enclosure.PowerPanelModelSolution != null && enclosure.PowerPanelModelSolution.PanelType == PanelType.CCPPanel)
        {
            // No separator is added, so a size that prints as 4 gives "CCP4".
            dxfBlockName = CCPPanelBlockName + enclosure.PowerPanelModelSolution.PanelSize.ToString();
        }
        return dxfBlockName;
    }

    /// <summary>
    /// Appends the parent station's shade group count, so base "ABC" with 3 groups gives "ABC-3".
    /// The RadioRAthena 6 button controller and stations without shade groups keep the base number.
    /// The parent must be a ControlStation.
    /// </summary>
    private string GenerateNameForQSG(ControlStationDevice QSG)
    {
        string modelInfo = string.Empty;

        ControlStation parentControlStation = QSG.BelridorParent as ControlStation;

        if (QSG.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.RadioRAthena_6_Button_Controller &&
            parentControlStation.ShadeGroupCount > 0)
        {
            modelInfo = string.Format("{0}-{1}", QSG.BelridorModelNumberBase, parentControlStation.ShadeGroupCount);
        }
        else
        {
            modelInfo = QSG.BelridorModelNumberBase;
        }

        return modelInfo;
    }

    /// <summary>
    /// The suffix depends on how the parent station mounts the Pico, checked in the order pedestal,
    /// cord mount, free-standing faceplate. A station flagged for both pedestal and cord mount
    /// therefore gets "_PEDESTAL".
    /// </summary>
    private string GenerateNameForKeypad(ControlStationDevice keypad)
    {
        var parentCS = (ControlStation)keypad.BelridorParent;
        if (parentCS.UsePicoPedestal)
        {
            return string.Format("{0}_{1}", keypad.BelridorModelNumberBase, "PEDESTAL");
        }
        else if (parentCS.UsePicoCordMount)
        {
            return string.Format("{0}_{1}", keypad.BelridorModelNumberBase, "CORDMOUNT");
        }
        else if (parentCS.FaceplateSystem.IsFreeStandingPico())
        {
            return string.Format("{0}_{1}", keypad.BelridorModelNumberBase, "STANDFREE");
        }
        else
        {
            return keypad.BelridorModelNumberBase;
        }
    }

    /// <summary>
    /// Gives a gangable device's position in its parent station: with three devices, index 0 is
    /// "First Of Gang", index 2 "End Of Gang" and index 1 "Mid Of Gang". A lone device or one that
    /// is not gangable gets null.
    /// </summary>
    private string GetGangState(ControlStationDevice csd)
    {
        string state = null;
        ControlStation parentControlStation = csd.BelridorParent as ControlStation;
        if (csd.ModelInfo.ControlStationDeviceInfo.IsGangable)
        {
            int index = parentControlStation.ObservableControlStationDevices.IndexOf(csd);
            if (parentControlStation.ObservableControlStationDevices.Count > 1)
            {
                if (index == 0)
                {
                    state = "First Of Gang";
                }
                else if (parentControlStation.ObservableControlStationDevices.Count == index + 1)
                {
                    state = "End Of Gang";
                }
                else
                {
                    state = "Mid Of Gang";
                }
            }
        }

        return state;
    }

    /// <summary>
    /// Classifies by the first family category only, then by control station device type and shade
    /// appearance. Third-party and custom categories take priority, and anything unmatched is a
    /// Belridor device block. FamilyCategoryInfoList must have at least one entry.
    /// </summary>
    private ReportBlockType GetBlockType(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo)
    {
        ReportBlockType reportBlockType = ReportBlockType.BelridorDeviceBlock;
        if (modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType.IsThirdParty())
        {
            reportBlockType = ReportBlockType.ThirdPartyDeviceBlock;
        }
        else if (modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType.IsCustom())
        {
            reportBlockType = ReportBlockType.CustomDeviceBlock;
        }
        else if (modelInfo.ControlStationDeviceInfo != null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsThirdPartyDownStreamReceptacle())
        {
            reportBlockType = ReportBlockType.ThirdPartyDeviceBlock;
        }
        else if (modelInfo.ModelAppearance != null &&
            (modelInfo.ModelAppearance.Equals(Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.CCODaylightPackageType.HaikuBatteryMotorizedShade) ||
            modelInfo.ModelAppearance.Equals(Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.CCODaylightPackageType.HaikuCordedMotorizedShade)))
        {
            reportBlockType = ReportBlockType.ThirdPartyDeviceBlock;
        }

        return reportBlockType;
    }
    #endregion
}
