/*
 * Chooses the drawing block name for a control station, fills in its text replacements (model
 * numbers, functions, faceplate and backbox text), and lays out the child blocks drawn inside it.
 * GetBaseComponentName looks at the first active device and picks a block by device type, gang
 * count, faceplate system and link placement. Several of its helpers also register text
 * replacements on the decorator while they return a name. GetSubComponents may add a Pico
 * cord-mount part and may stop early for a lone Pico on an A-size page. Otherwise
 * GetControlStationSubComponents walks the devices from left to right, placing each device block,
 * the QS link pieces between them, Aviena button faceplates, and the RF, Type X and reference-text
 * symbols. The page size given to the constructor changes which Pico block is chosen and where
 * devices are placed.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Composers;
using Belridor.Gulliver.Infrastructure.I18N;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

/// <summary>
/// Logic to compose ControlStation DXF block.
/// </summary>
internal class ControlStationCompositionLogic : DeviceCompositionLogic
{
    /// <summary>
    /// Block names looked up in the drawing library. The "N Gang" families for SeeTouch, Dimmer and
    /// Pico are picked by device count, 1 to 6, and counts outside that range give an empty name.
    /// </summary>
    private const string SeeTouch1Gang = "SeeTouch 1Gang";
    private const string SeeTouch2Gang = "SeeTouch 2Gang";
    private const string SeeTouch3Gang = "SeeTouch 3Gang";
    private const string SeeTouch4Gang = "SeeTouch 4Gang";
    private const string SeeTouch5Gang = "SeeTouch 5Gang";
    private const string SeeTouch6Gang = "SeeTouch 6Gang";
    private const string Dimmer1Gang = "Dimmer 1Gang";
    private const string Dimmer2Gang = "Dimmer 2Gang";
    private const string Dimmer3Gang = "Dimmer 3Gang";
    private const string Dimmer4Gang = "Dimmer 4Gang";
    private const string Dimmer5Gang = "Dimmer 5Gang";
    private const string Dimmer6Gang = "Dimmer 6Gang";
    private const string Pico1Gang = "Pico1Gang";
    private const string Pico2Gang = "Pico2Gang";
    private const string Pico3Gang = "Pico3Gang";
    private const string Pico4Gang = "Pico4Gang";
    private const string Pico5Gang = "Pico5Gang";
    private const string Pico6Gang = "Pico6Gang";
    /// <summary>
    /// Pico pedestal and cord-mount block names. The cord-mount names are chosen by button kit in
    /// GetCordMountComponentName and are inserted at X = 0 with the vertical coordinate below.
    /// </summary>
    private const string Pico1Pedestal = "PicoPedestal";
    private const string PicoCordMountBase = "PicoCordMountBase";
    private const string PicoCordMount2B = "PicoCordMount2B";
    private const string PicoCordMount2BRL = "PicoCordMount2BRL";
    private const string PicoCordMount3B = "PicoCordMount3B";
    private const string PicoCordMount3BRL = "PicoCordMount3BRL";
    private const string PicoCordMount4B = "PicoCordMount4B";
    private const string PicoCordMountPaddle = "PicoCordMountPaddle";
    /// <summary>
    /// Y offset of the cord-mount part relative to the station block. It is used with X = 0 in
    /// GetSubComponents.
    /// </summary>
    private const double PicoCordMountVerticalCoordinate = -0.3;
    private const string Pico2Pedestal = "Pico2Pedestal";
    private const string Pico3Pedestal = "Pico3Pedestal";
    private const string Pico4Pedestal = "Pico4Pedestal";
    private const string IntSTFrame = "IntSTFrame";
    /// <summary>
    /// The trailing space is needed because the gang number is concatenated directly after it. For
    /// example, "QS Slider " + 3 + " Gang Wallplate" gives "QS Slider 3 Gang Wallplate".
    /// </summary>
    private const string QSSlider = "QS Slider ";
    private const string GangWallplate = " Gang Wallplate";
    private const string QSLink2Gang = "QSlink 2gang";
    private const string QSLinkLeft = "SeeTouch QSlink Left";
    private const string QSLinkLargeLeft = "QSLinkLargeLeft";
    private const string QSLinkRight = "SeeTouch QSlink Right";
    /// <summary>
    /// Text key inside the one-gang SeeTouch block that is replaced by the station faceplate text.
    /// It must match the text in that block character for character, or no replacement happens.
    /// </summary>
    private const string OneGangFacePlate = "xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx x x x x x x x x x x x x x";
    private const string ControlStationVertical = "ControlStationVerticalBlock";
    private const string InternationalControlStationVertical = "InternationalControlStationVertical";
    private const string RF_CCO_Module = "RF_CCO_Module";
    private const string RF_ZeroToTen_Module = "RF_ZeroToTen_Module";
    private const string RF_Relay_Module = "RF_Relay_Module";
    /// <summary>
    /// Two suffix styles are appended to ModelAppearanceValue for vertical blocks. " Vertical" has
    /// a leading space and is used for the HIREsia/HIREfse/retractive slider and QS slider names.
    /// "_Vertical" is used for OnQ and Aviena faceplates.
    /// </summary>
    private const string Vertical = " Vertical";
    private const string None = "None";
    /// <summary>
    /// Text keys for the function line in the standalone dimmer and switch blocks. The key depends
    /// on device count (1, 2 or 3), and each key receives the backbox line text.
    /// </summary>
    private const string FunctionStringForSingleDevice = "Func1";
    private const string FunctionStringForTwoGangDevice = "Func1 / Func2";
    private const string FunctionStringForThreeGangDevice = "Func1 / Func2 / Func3";
    /// <summary>
    /// Thermostat block names, chosen in GetBaseComponentName from the thermostat type, whether an
    /// HVAC controller exists, how many controllers there are, and their Value flags.
    /// </summary>
    private const string PalldiomThermostatWithoutFCU = "PalldiomThermostatWithoutFCU";
    private const string HWQSPalladiomThermostatWithHVAC = "HWQSPalladiomThermostatWithHVAC";
    private const string HWQSPalladiomThermostatWithoutHVAC = "HWQSPalladiomThermostatWithoutHVAC";
    private const string HWQSPalladiomThermostatWithThirdPartyHVAC = "HWQSPalladiomThermostatWithThirdPartyHVAC";
    private const string HWQSPalladiomThermostatWithSplitHVAC = "HWQSPalladiomThermostatWithSplitHVAC";
    private const string HWQSPalladiomThermostatWithSplitThirdPartyHVAC = "HWQSPalladiomThermostatWithSplitThirdPartyHVAC";
    private const string HWQSPalladiomThermostatWithSplitDifferentialHVAC = "HWQSPalladiomThermostatWithSplitDifferentialHVAC";
    private const string ScarletMacawTouchScreenKeypad = "TouchscreenKeypadWhite";
    /// <summary>
    /// Format strings for wireless transmitter blocks. For example, device type name "X" becomes "X
    /// With Sensor" when the device is placed indirectly on a link. The plain "{0}" format leaves
    /// the name unchanged.
    /// </summary>
    private const string WirelessTransmitterConnected = "{0} With Sensor";
    private const string WirelessTransmitter = "{0}";
    /// <summary>
    /// Appended after a space to a wireless transmitter block name when its wireless sensor is
    /// already assigned, for example "X With Sensor Grayed".
    /// </summary>
    private const string Grayed = "Grayed";
    private const string Shade4ButtonControl = "Shade4ButtonControl";
    private const string _Vertical = "_Vertical";
    /// <summary>
    /// Aviena block names. There are three faceplate shapes, picked by faceplate style, and two
    /// button faceplates that are placed per grid cell by AddAvienaButtonsAsSubComponents.
    /// </summary>
    private const string AvienaSquareFaceplate = "Aviena_Square_Faceplate";
    private const string AvienaRectHorizontalFaceplate = "Aviena_Rect_Horizontal_Faceplate";
    private const string AvienaRectVerticalFaceplate = "Aviena_Rect_Vertical_Faceplate";
    private const string AvienaToggleFaceplate = "Aviena_Toggle_Button";
    private const string AvienaPushFaceplate = "Aviena_Push_Button";
    private const string PalladiomKeypad = "Palladiom";
    private const string Gang = "Gang";
    private const string Palladiom1GangVertical = "Palladiom1GangVertical";
    private const string PalladiomSquareVertical = "PalladiomSquareVertical";
    private const string Square = "Square";
    private const string DualColumnFacePlate = "DualColumnFacePlate";
    private const string PalladiomTTapLeft = "PalladiomTTapLeft";
    /// <summary>
    /// Block inserted for the reference text next to the station. Its position depends on the link
    /// type and on the device kinds present.
    /// </summary>
    private const string RefText = "Ref Text";
    /// <summary>
    /// Symbol inserted when an active device needs the RF marker. The Type X symbol replaces it
    /// when any active device is a Dart type.
    /// </summary>
    private const string RFSymbol = "QSMReceiveOnly";
    private const string TypeXSymbol = "TypeXSymbol";
    /// <summary>
    /// Subtracted from the Y of international Palladiom insertion points, which places them
    /// slightly below domestic keypads.
    /// </summary>
    private const double PalladiomInternationalVerticalOffset = 0.04;
    /// <summary>
    /// Vierti keypad block names. The 2C names are used for two-column keypads with 1 to 4 devices;
    /// the others are used for single-column keypads with 1 or 2 devices.
    /// </summary>
    private const string Vierti1Gang = "ViertiKeypad_1Gang";
    private const string Vierti2Gang = "ViertiKeypad_2Gang";
    private const string Vierti2C1Gang = "ViertiKeypad_2C1Gang";
    private const string Vierti2C2Gang = "ViertiKeypad_2C2Gang";
    private const string Vierti2C3Gang = "ViertiKeypad_2C3Gang";
    private const string Vierti2C4Gang = "ViertiKeypad_2C4Gang";
    /// <summary>
    /// Page size set once in the constructor. It changes the Pico block name on D pages, the early
    /// return for a lone Pico on A pages, and the pedestal Pico placement.
    /// </summary>
    private readonly PageSizeType pageSize;
    /// <summary>
    /// Initializes a new instance of the <see cref="ControlStationCompositionLogic"/> class.
    /// </summary>
    /// <param name="oneLineItem">One line item.</param>
    /// <param name="pageSize">The page size.</param>
    public ControlStationCompositionLogic(IOneLineItem oneLineItem, PageSizeType pageSize) : base(oneLineItem)
    {
        this.pageSize = pageSize;
    }

    /// <summary>
    /// Gets the name of the base block for the control station.
    /// </summary>
    /// <returns>Block Name.</returns>
    protected override string GetBaseComponentName()
    {
        // Remains empty when the station has no active devices, so the caller receives an empty block
        // name in that case.
        string blockName = string.Empty;
        // The helpers below register text replacements on this decorator, so the item passed to
        // the constructor is expected to be a ControlStationDecorator.
        var controlStationDecorator = this.oneLineItem as ControlStationDecorator;
        var controlStation = controlStationDecorator.GetObjectOfType<IOneLineControlStation>();

        if (controlStation.ActiveControlStationDevices.Any())
        {
            // use the first active device to decide the block name
            var firstDevice = controlStation.ActiveControlStationDevices.First();

            // Stations placed indirectly on a link use vertical blocks. Most branches here return
            // immediately, and the rest assign blockName, which falls through to the final return
            // unchanged.
            if (controlStation.CanBePlacedIndirectlyOnLink)
            {
                if (firstDevice.IsEuroSeetouch)
                {
                    return InternationalControlStationVertical;
                }
                else if (firstDevice.ControlStationDeviceType == ControlStationDeviceType.HIREsiaSeTouch ||
                    firstDevice.ControlStationDeviceType == ControlStationDeviceType.HIREfseKeypad ||
                    firstDevice.ControlStationDeviceType == ControlStationDeviceType.RetractiveSlider)
                {
                    // These types reuse their appearance value with a spaced suffix. For example,
                    // appearance "ABC" gives "ABC Vertical".
                    return firstDevice.ModelAppearanceValue + Vertical;
                }
                else if (firstDevice.ControlStationDeviceType == ControlStationDeviceType.SliderControl)
                {
                    // Passing true adds " Vertical" to the slider wallplate name and also fills in
                    // the Model Number and Description/Function texts.
                    return GetSliderControlStationBlock(controlStationDecorator, true);
                }
                else if (firstDevice.ControlStationDeviceType == ControlStationDeviceType.Palladiom)
                {
                    return GetPalladiomKeypadVerticalBlock(controlStation);
                }
                else if (firstDevice.OneLineSensor is not null && !firstDevice.OneLineSensor.IsBallastZoneSensor)
                {
                    // Pico stations with a non-ballast-zone sensor use the same Pico name here as
                    // in the horizontal layout, with no vertical suffix.
                    blockName = this.GetPicoControlStationBaseName(controlStationDecorator);
                }
                else if (firstDevice.ControlStationDeviceType == ControlStationDeviceType.OnQControl)
                {
                    blockName = firstDevice.ModelAppearanceValue + _Vertical;
                }
                else if (IsAvienaKeypadWithValidModelAppearance(firstDevice, out var avienaModelAppearanceType))
                {
                    // For example, a square faceplate style gives
                    // "Aviena_Square_Faceplate_Vertical".
                    blockName = GetAvienaFaceplate(avienaModelAppearanceType) + _Vertical;
                }
                else
                {
                    // Every other device type placed indirectly on a link uses the generic
                    // vertical block.
                    return ControlStationVertical;
                }
            }
            else if (firstDevice.IsEuroSeetouch)
            {
                // A Euro SeeTouch uses one frame block whatever the device count, and only the
                // first active device's model and function are written into it.
                var euroseeTouchDevice = firstDevice;
                blockName = IntSTFrame;
                controlStationDecorator.AddTextReplacement("Model1", euroseeTouchDevice.ModelNumber, true);
                controlStationDecorator.AddTextReplacement(FunctionStringForSingleDevice, euroseeTouchDevice.Function, true);

                // For a custom QS keypad, the same keys are registered again after the defaults,
                // with the custom kit model number and the None text.
                if (euroseeTouchDevice.IsCustomQSKeypad)
                {
                    controlStationDecorator.AddTextReplacement("Model1", euroseeTouchDevice.CustomButtonKitModelNumber, true);
                    controlStationDecorator.AddTextReplacement(FunctionStringForSingleDevice, None, true);
                }
            }
            else if (firstDevice.ControlStationDeviceType == ControlStationDeviceType.HIREsiaSeTouch ||
                firstDevice.ControlStationDeviceType == ControlStationDeviceType.HIREfseKeypad)
            {
                // The helper writes Model1 and Func1 without the third argument and returns the
                // appearance value as the block name.
                blockName = GetArchitraveSeriesModelBlock(firstDevice, controlStationDecorator);
            }
            else if (firstDevice.ControlStationDeviceType is ControlStationDeviceType.RetractiveSlider ||
                firstDevice.ControlStationDeviceType is ControlStationDeviceType.MultiPurposeTrigger ||
                firstDevice.ControlStationDeviceType is ControlStationDeviceType.PalladiomSliderKeypad ||
                firstDevice.ControlStationDeviceType is ControlStationDeviceType.OnQControl ||
                firstDevice.ControlStationDeviceType == ControlStationDeviceType.MacawBPMS2)
            {
                // These types have one block per appearance, so the appearance value is the block
                // name itself.
                blockName = firstDevice.ModelAppearanceValue;
            }
            else if (firstDevice.ControlStationDeviceType.IsPalladiomThermostat())
            {
                // Trace: a HomeWorksQS thermostat with no HVAC controller gives the HWQS
                // "WithoutHVAC" block. Any other Palladiom thermostat type with no controller
                // gives "PalldiomThermostatWithoutFCU".
                blockName = firstDevice.ControlStationDeviceType == ControlStationDeviceType.HomeWorksQSPalladiomThermostat ? HWQSPalladiomThermostatWithoutHVAC : PalldiomThermostatWithoutFCU;

                if (firstDevice.DoesHVACControllerExists)
                {
                    // When a controller exists, a HomeWorksQS thermostat starts from "WithHVAC"
                    // and other thermostat types start from their appearance value. The checks
                    // below can override either.
                    blockName = firstDevice.ControlStationDeviceType == ControlStationDeviceType.HomeWorksQSPalladiomThermostat ? HWQSPalladiomThermostatWithHVAC : firstDevice.ModelAppearanceValue;

                    // With more than one controller, the split names apply whatever the thermostat
                    // type. All Value flags true gives SplitThirdParty, some true gives
                    // SplitDifferential, and none true keeps Split. For example, two controllers
                    // with one true give SplitDifferential.
                    if (firstDevice.HVACControllers.Count() > 1)
                    {
                        blockName = HWQSPalladiomThermostatWithSplitHVAC;

                        if (firstDevice.HVACControllers.All(d => d.Value))
                        {
                            blockName = HWQSPalladiomThermostatWithSplitThirdPartyHVAC;
                        }
                        else if (firstDevice.HVACControllers.Any(d => d.Value))
                        {
                            blockName = HWQSPalladiomThermostatWithSplitDifferentialHVAC;
                        }
                    }
                    else if (firstDevice.HVACControllers.Any(d => d.Value))
                    {
                        blockName = HWQSPalladiomThermostatWithThirdPartyHVAC;
                    }
                }
            }
            else if (controlStation.ControlStationDevices[0].ControlStationDeviceType == ControlStationDeviceType.SliderControl)
            {
                blockName = GetSliderControlStationBlock(controlStationDecorator, false);
            }
            else if (firstDevice.ControlStationDeviceType.IsWirelessTransmitter())
            {
                blockName = GenerateBlockNameForWirelessTransmitter(firstDevice);
            }
            else if (firstDevice.OneLineSensor is not null && !firstDevice.OneLineSensor.IsBallastZoneSensor)
            {
                // The sensor is cast to the concrete OneLineSensor to read its Pico and IR flags.
                var sensor = firstDevice.OneLineSensor as OneLineSensor;

                // Eco IR wall controls and wall-mount Picos take the dimmer gang block for
                // adaptive lighting, the fixed shade block for Shade4ButtonControl, and otherwise
                // the SeeTouch gang block. The SeeTouch helper also registers model, function,
                // faceplate and backbox text.
                if (sensor.IsEcoWallControlIRSensor || sensor.IsPicoWallMount)
                {
                    if (firstDevice.FamilyGroupType == FamilyGroupType.AdaptiveLighting)
                    {
                        blockName = GetDimmerBaseComponentName(controlStationDecorator);
                    }
                    else if (firstDevice.ControlStationDeviceType == ControlStationDeviceType.Shade4ButtonControl)
                    {
                        blockName = Shade4ButtonControl;
                    }
                    else
                    {
                        blockName = GetSeetouchBaseComponentName(controlStationDecorator);
                    }
                }
                else if (sensor.HasPicoFilterInfo)
                {
                    // SeeTouch with Pico AVS
                    blockName = this.GetPicoControlStationBaseName(controlStationDecorator);
                    // The "L" suffix is added to the Pico name, for example "Pico2Pedestal"
                    // becomes "Pico2PedestalL". When the sensor matches neither condition,
                    // blockName stays empty.
                    blockName += "L";
                }
            }
            else if (firstDevice.ControlStationDeviceType == ControlStationDeviceType.Palladiom)
            {
                // Builds "Palladium"-style names from the device count, for example
                // "Palladiom2Gang", with a Square variant for international faceplates.
                blockName = GetPalladiomBaseName(controlStation);
            }
            else if (controlStation.ActiveControlStationDevices.Any(
            csd => csd.IsDimmerOrSwitch() ||
            csd.ControlStationDeviceType == ControlStationDeviceType.LowVoltageAreaController ||
            csd.ControlStationDeviceType == ControlStationDeviceType.LowVoltageAreaControllerSlider ||
            csd.ControlStationDeviceType == ControlStationDeviceType.LowVoltageAreaControllerRetractive))
            {
                blockName = GetDimmerBaseComponentName(controlStationDecorator);
            }
            else if (firstDevice.ControlStationDeviceType == ControlStationDeviceType.ScarletMacawTouchScreenKeypad)
            {
                blockName = ScarletMacawTouchScreenKeypad;
            }
            else if (firstDevice.ControlStationDeviceType == ControlStationDeviceType.ControlClosureOutput)
            {
                blockName = RF_CCO_Module;
            }
            else if (firstDevice.ControlStationDeviceType.IsViertiKeypad())
            {
                // The appearance value must parse into a ViertiKeypads enum member. If it does
                // not, blockName stays empty.
                if (Enum.TryParse(firstDevice.ModelAppearanceValue, out ModelAppearanceType.ViertiKeypads viertiKeypadType))
                {
                    if (viertiKeypadType.GetNumberOfColumnsForViertiCSD() == 2)
                    {
                        // Two-column Vierti: 1 to 4 devices map to the 2C1 to 2C4 blocks, and any
                        // other count gives an empty name.
                        blockName = controlStation.ControlStationDevices.Count switch
                        {
                            1 => Vierti2C1Gang,
                            2 => Vierti2C2Gang,
                            3 => Vierti2C3Gang,
                            4 => Vierti2C4Gang,
                            _ => string.Empty,
                        };
                    }
                    else
                    {
                        // Single-column Vierti: only 1 or 2 devices have a block; any other count
                        // gives an empty name.
                        blockName = controlStation.ControlStationDevices.Count switch
                        {
                            1 => Vierti1Gang,
                            2 => Vierti2Gang,
                            _ => string.Empty,
                        };
                    }
                }
            }
            else if (firstDevice.ControlStationDeviceType == ControlStationDeviceType.ZeroTenOutput)
            {
                blockName = RF_ZeroToTen_Module;
            }
            else if (firstDevice.ControlStationDeviceType == ControlStationDeviceType.RelayOutput)
            {
                blockName = RF_Relay_Module;
            }
            else if (IsAvienaKeypadWithValidModelAppearance(firstDevice, out var avienaModelAppear))
            {
                blockName = GetAvienaFaceplate(avienaModelAppear);
            }
            else
            {
                // Every type not matched above is drawn as a SeeTouch gang block. This path also
                // registers faceplate, backbox, model and function text for each device.
                blockName = GetSeetouchBaseComponentName(controlStationDecorator);
            }
        }

        return blockName;
    }

    /// <summary>
    /// Gets the pico control station base name.
    /// </summary>
    /// <param name="controlStationDecorator">The control station decorator.</param>
    /// <returns>Block Name.</returns>
    private string GetPicoControlStationBaseName(ControlStationDecorator controlStationDecorator)
    {
        // Stays empty when the sensor matches neither branch, or when the device count has no
        // matching case.
        var picovalue = string.Empty;
        var controlStation = controlStationDecorator.GetObjectOfType<IOneLineControlStation>();
        // Reads the sensor of the first active device. The cast to OneLineSensor gives access to
        // the Pico flags.
        var activeDevice = controlStation.ControlStationDevices.First(dev => dev.IsActive).OneLineSensor as OneLineSensor;

        // Eco IR sensors always use the ganged names. Wall-mount Picos use them on D pages, or on
        // any page when the station does not use international wall plates. For example, a
        // wall-mount Pico with international plates on an A page skips this branch and reaches the
        // filter-info check.
        if (activeDevice.IsEcoWallControlIRSensor || (activeDevice.IsPicoWallMount && (this.pageSize == PageSizeType.D || !controlStation.IsPicoInternationalWallPlates)))
        {
            picovalue = GetGangedPicoBaseComponentName(controlStationDecorator);
        }
        else if (activeDevice.HasPicoFilterInfo)
        {
            // The count is the station's device count, reached through the sensor's device and its
            // parent station.
            switch (activeDevice.OneLineControlStationDevice.Parent.ControlStationDevices.Count)
            {
                case 1:
                    // A single device uses the cord-mount base block when the station uses a cord
                    // mount, otherwise the pedestal block if it is a pedestal Pico. If neither
                    // applies, the result is empty.
                    if (activeDevice.OneLineControlStationDevice.Parent.UsePicoCordMount)
                    {
                        picovalue = PicoCordMountBase;
                    }
                    else if (activeDevice.IsPedestalPico)
                    {
                        picovalue = Pico1Pedestal;
                    }

                    break;
                case 2:
                    // Two devices use the ganged wall plate block with international plates,
                    // otherwise the two-device pedestal block.
                    picovalue = activeDevice.OneLineControlStationDevice.Parent.IsPicoInternationalWallPlates ? Pico2Gang : Pico2Pedestal;
                    break;
                case 3:
                    picovalue = Pico3Pedestal;
                    break;
                case 4:
                    picovalue = Pico4Pedestal;
                    break;
            }
        }

        return picovalue;
    }

    /// <summary>
    /// Generates the name of the block for wireless transmitter.
    /// </summary>
    /// <param name="controlStationDevice">The control station device.</param>
    /// <returns>Block name.</returns>
    private static string GenerateBlockNameForWirelessTransmitter(IOneLineControlStationDevice controlStationDevice)
    {
        // The GEMSLINK transmitter appearance uses its model number directly as the block name and
        // skips the sensor and grayed suffixes.
        if (controlStationDevice.ModelAppearanceValue == ModelAppearanceType.UnusualDaylightSensorKits.GEMSLINKTransmitter.ToString())
        {
            return controlStationDevice.ModelNumber;
        }

        // The default block name is the enum name of the device type.
        string blockName = controlStationDevice.ControlStationDeviceType.ToString();

        // Only devices with sensors are formatted. Indirectly placed ones gain " With Sensor", and
        // the plain format leaves the name as it is.
        if (controlStationDevice.Sensors.Count != 0)
        {
            if (controlStationDevice.IsIndirectlyPlacedOnLink)
            {
                blockName = string.Format(WirelessTransmitterConnected, blockName);
            }
            else
            {
                blockName = string.Format(WirelessTransmitter, blockName);
            }
        }

        // The null-conditional makes a missing sensor count as not assigned, so the grayed suffix
        // is only added for an assigned wireless sensor.
        if (controlStationDevice.OneLineSensor?.IsAlreadyAssigned is true && controlStationDevice.OneLineSensor.IsWireLess)
        {
            blockName += " " + Grayed;
        }

        return blockName;
    }

    /// <summary>
    /// Gets the slider control station block.
    /// </summary>
    /// <param name="controlStationDecorator">The control station decorator.</param>
    /// <param name="isVertical">if set to <c>true</c> [is vertical].</param>
    /// <returns>Block name.</returns>
    private static string GetSliderControlStationBlock(ControlStationDecorator controlStationDecorator, bool isVertical)
    {
        // The first device is cast to a slider device, so this path expects a slider in position
        // 0.
        var controlStation = controlStationDecorator.GetObjectOfType<IOneLineControlStation>();
        int controlStationDevicesCount = controlStation.ControlStationDevices.Count;
        // The slider occupies its own gang count and each further device adds one. For example, a
        // slider taking 2 gangs with 3 devices in total gives 2 + 3 - 1 = 4.
        int qsGang = ((IOneLineSliderControlStationDevice)controlStation.ControlStationDevices[0]).NumberOfGangsTakenByQSSlider + controlStationDevicesCount - 1;

        string blockName = QSSlider + qsGang.ToString() + GangWallplate;

        if (isVertical)
        {
            blockName += Vertical;
        }

        // Model numbers of all devices are joined with " / ". The function text starts from
        // OneLineTextConstants.None for the slider and appends each later device's function. For
        // example, 3 devices give "M0 / M1 / M2" and "None / F1 / F2", with None being that
        // constant's text.
        string modelNumber = controlStation.ControlStationDevices[0].ModelNumber;
        string function = OneLineTextConstants.None;

        for (int sliderDeviceIndex = 1; sliderDeviceIndex < controlStationDevicesCount; sliderDeviceIndex++)
        {
            modelNumber += " / " + controlStation.ControlStationDevices[sliderDeviceIndex].ModelNumber;
            function += " / " + controlStation.ControlStationDevices[sliderDeviceIndex].Function;
        }

        controlStationDecorator.AddTextReplacement("Model Number", modelNumber, true);
        controlStationDecorator.AddTextReplacement("Description/Function", function, true);
        return blockName;
    }

    /// <summary>
    /// Gets the Architrave Series Model block.
    /// </summary>
    /// <param name="controlStationDevice">The control station device.</param>
    /// <param name="controlStationDecorator">The control station decorator.</param>
    /// <returns>Architrave Series Model block.</returns>
    private static string GetArchitraveSeriesModelBlock(IOneLineControlStationDevice controlStationDevice, ControlStationDecorator controlStationDecorator)
    {
        // Replacements here use AddTextReplacement's default for the third argument, unlike the
        // other helpers, which pass true.
        controlStationDecorator.AddTextReplacement("Model1", controlStationDevice.ModelNumber);
        controlStationDecorator.AddTextReplacement(FunctionStringForSingleDevice, controlStationDevice.Function);
        return controlStationDevice.ModelAppearanceValue;
    }

    /// <summary>
    /// Gets Palladiom base name.
    /// </summary>
    /// <param name="device">The One Line Device.</param>
    /// <returns>The name to be displayed for the Palladiom Control Station.</returns>
    private static string GetPalladiomBaseName(IOneLineControlStation device)
    {
        string fullName = PalladiomKeypad;
        int devices = device.ControlStationDevices.Count;
        // For example, 3 devices give "Palladiom3Gang".
        fullName = string.Format("{0}{1}{2}", fullName, devices, Gang);

        // International faceplates append "Square". A dual-column keypad first replaces the gang
        // name, so the result is "DualColumnFacePlateSquare" instead of, for example,
        // "Palladiom3GangSquare".
        if (device.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.International)
        {
            if (IsDualPalladiomKeypad(device))
            {
                fullName = DualColumnFacePlate;
            }

            fullName += Square;
        }

        return fullName;
    }

    /// <summary>
    /// Gets the Palladiom keypad vertical block name.
    /// </summary>
    /// <param name="device">The One Line Device.</param>
    /// <returns>The name of the vertical block name to be displayed for the Palladiom Control Station.</returns>
    private static string GetPalladiomKeypadVerticalBlock(IOneLineControlStation device)
    {
        string fullName = string.Empty;
        // The vertical Palladiom block depends only on the faceplate system; the device count does
        // not affect it.
        if (device.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.International)
        {
            fullName = PalladiomSquareVertical;
        }
        else
        {
            fullName = Palladiom1GangVertical;
        }

        return fullName;
    }

    /// <summary>
    /// Determines whether the Palladiom is a Dual keypad.
    /// </summary>
    /// <param name="controlStation">The Control Station.</param>
    /// <returns>True or False.</returns>
    private static bool IsDualPalladiomKeypad(IOneLineControlStation controlStation)
    {
        // Only the first device is checked, cast to the concrete OneLineControlStationDevice to
        // read the dual-column flag.
        return ((OneLineControlStationDevice)controlStation.ControlStationDevices[0]).IsDualColumnPalladiomKeyPad;
    }

    /// <summary>
    /// Performs the text replacement for standalone dimmer and switch.
    /// </summary>
    /// <param name="controlStationDecorator">The control station decorator.</param>
    /// <param name="controlStation">The control station.</param>
    private static void PerformTextReplacementForStandaloneDimmerandSwitch(ControlStationDecorator controlStationDecorator, IOneLineControlStation controlStation)
    {
        // Localized backbox line formatted with the station's backbox size.
        string backboxText = VisualIdManager.GetManager().GetString(I18NStringKeys.OneLine.OneLineDrawingElementsTable.LineItem.BackboxSizeLine, controlStation.BackboxSize);
        // In the standalone dimmer and switch blocks, the Faceplate key is blanked, the Backbox
        // Size key receives the faceplate text, and the function key receives the backbox line.
        controlStationDecorator.AddTextReplacement("Faceplate", string.Empty, true);
        controlStationDecorator.AddTextReplacement("Backbox Size", controlStation.Faceplate, true);

        // Only 1 to 3 devices have a function key. Larger counts leave the function text
        // unreplaced.
        switch (controlStation.ControlStationDevices.Count)
        {
            case 1:
                controlStationDecorator.AddTextReplacement(FunctionStringForSingleDevice, backboxText, true);
                break;
            case 2:
                controlStationDecorator.AddTextReplacement(FunctionStringForTwoGangDevice, backboxText, true);
                break;
            case 3:
                controlStationDecorator.AddTextReplacement(FunctionStringForThreeGangDevice, backboxText, true);
                break;
        }
    }

    /// <summary>
    /// Gets the ganged Pico control station base name.
    /// </summary>
    /// <param name="controlStationDecorator">The control station decorator.</param>
    /// <returns>Ganged pico Block Name.</returns>
    private static string GetGangedPicoBaseComponentName(ControlStationDecorator controlStationDecorator)
    {
        string picoValue = string.Empty;
        var controlStation = controlStationDecorator.GetObjectOfType<IOneLineControlStation>();

        // Counts 0 or above 6 have no Pico gang block and return an empty string.
        switch (controlStation.ControlStationDevices.Count)
        {
            case 1: picoValue = Pico1Gang; break;
            case 2: picoValue = Pico2Gang; break;
            case 3: picoValue = Pico3Gang; break;
            case 4: picoValue = Pico4Gang; break;
            case 5: picoValue = Pico5Gang; break;
            case 6: picoValue = Pico6Gang; break;
        }

        return picoValue;
    }

    /// <summary>
    /// Gets the seetouch base component name.
    /// </summary>
    /// <param name="controlStationDecorator">The control station decorator.</param>
    /// <returns>Seetouch Block Name.</returns>
    private static string GetSeetouchBaseComponentName(ControlStationDecorator controlStationDecorator)
    {
        string seeTouchValue = string.Empty;
        var controlStation = controlStationDecorator.GetObjectOfType<IOneLineControlStation>();
        int seeTouchButtonCount = controlStation.ControlStationDevices.Count;

        // Only the first device decides whether the standalone dimmer/switch texts are used or the
        // plain faceplate and backbox texts.
        if (controlStation.ControlStationDevices[0].IsDimmerOrSwitch())
        {
            PerformTextReplacementForStandaloneDimmerandSwitch(controlStationDecorator, controlStation);
        }
        else
        {
            controlStationDecorator.AddTextReplacement("Faceplate", controlStation.Faceplate, true);
            controlStationDecorator.AddTextReplacement("Backbox Size", VisualIdManager.GetManager().GetString(I18NStringKeys.OneLine.OneLineDrawingElementsTable.LineItem.BackboxSizeLine, controlStation.BackboxSize), true);
        }

        // Keys are 1-based: device i fills "Model#(i+1)" and "Func(i+1)". Custom QS keypads
        // register the same keys again with the custom kit model number and None.
        for (int i = 0; i < seeTouchButtonCount; i++)
        {
            controlStationDecorator.AddTextReplacement("Model#" + (i + 1).ToString(), controlStation.ControlStationDevices[i].ModelNumber, true);
            controlStationDecorator.AddTextReplacement("Func" + (i + 1).ToString(), controlStation.ControlStationDevices[i].Function, true);

            if (controlStation.ControlStationDevices[i].IsCustomQSKeypad)
            {
                controlStationDecorator.AddTextReplacement("Model#" + (i + 1).ToString(), controlStation.ControlStationDevices[i].CustomButtonKitModelNumber, true);
                controlStationDecorator.AddTextReplacement("Func" + (i + 1).ToString(), None, true);
            }
        }

        // The gang block comes from the total device count. Counts outside 1 to 6 return an empty
        // name, although the per-device texts above are still registered.
        switch (seeTouchButtonCount)
        {
            case 1:
                seeTouchValue = SeeTouch1Gang;
                // The one-gang block also uses "Model1", "Func 1" (with a space) and the faceplate
                // placeholder key, so they are registered in addition to "Model#1" and "Func1".
                controlStationDecorator.AddTextReplacement("Model1", controlStation.ControlStationDevices[0].ModelNumber, true);
                controlStationDecorator.AddTextReplacement("Func 1", controlStation.ControlStationDevices[0].Function, true);
                controlStationDecorator.AddTextReplacement(OneGangFacePlate, controlStation.Faceplate, true);
                break;
            case 2: seeTouchValue = SeeTouch2Gang; break;
            case 3: seeTouchValue = SeeTouch3Gang; break;
            case 4: seeTouchValue = SeeTouch4Gang; break;
            case 5: seeTouchValue = SeeTouch5Gang; break;
            case 6:
                seeTouchValue = SeeTouch6Gang;
                // The six-gang block also carries a spaced "Func 6" key for the sixth device, with
                // None for a custom QS keypad.
                controlStationDecorator.AddTextReplacement("Func 6", controlStation.ControlStationDevices[5].Function, true);
                if (controlStation.ControlStationDevices[5].IsCustomQSKeypad)
                {
                    controlStationDecorator.AddTextReplacement("Func 6", None, true);
                }

                break;
        }

        return seeTouchValue;
    }

    /// <summary>
    /// Gets the Dimmer base component name.
    /// </summary>
    /// <param name="controlStationDecorator">The control station decorator.</param>
    /// <returns>Dimmer Block Name.</returns>
    private static string GetDimmerBaseComponentName(ControlStationDecorator controlStationDecorator)
    {
        string seeTouchValue = string.Empty;
        var controlStation = controlStationDecorator.GetObjectOfType<IOneLineControlStation>();
        int seeTouchButtonCount = controlStation.ControlStationDevices.Count;

        // The gang number is the total device count, inactive devices included. Counts outside 1
        // to 6 return an empty name.
        switch (seeTouchButtonCount)
        {
            case 1: seeTouchValue = Dimmer1Gang; break;
            case 2: seeTouchValue = Dimmer2Gang; break;
            case 3: seeTouchValue = Dimmer3Gang; break;
            case 4: seeTouchValue = Dimmer4Gang; break;
            case 5: seeTouchValue = Dimmer5Gang; break;
            case 6: seeTouchValue = Dimmer6Gang; break;
        }

        return seeTouchValue;
    }

    /// <summary>
    /// Gets the sub components.
    /// </summary>
    /// <param name="model">The model.</param>
    /// <returns>Sub-component List.</returns>
    public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
    {
        var locationList = new List<ComponentLocation>();
        var controlStation = oneLineItem.GetObjectOfType<IOneLineControlStation>();
        // Reads the sensor of the first listed device. It is null for stations whose first device
        // has no sensor.
        var sensor = controlStation.ControlStationDevices[0].OneLineSensor;
        // A cord-mount part is added only when the button kit maps to a cord-mount block. An empty
        // name adds nothing.
        if (controlStation.UsePicoCordMount)
        {
            string cordMountComponent = GetCordMountComponentName(controlStation);
            if (!string.IsNullOrEmpty(cordMountComponent))
            {
                locationList.Add(this.AddComponent(model, cordMountComponent, new Point(0, PicoCordMountVerticalCoordinate)));
            }
        }

        // A lone Pico device with a Pico filter, a null, QSPico or PhantomPico faceplate system,
        // and an A-size page returns only the cord-mount part, if any. The device block, links, RF
        // symbol and reference text are then skipped.
        if (sensor is not null && controlStation.ControlStationDevices.Count == 1)
        {
            if (controlStation.FaceplateSystemInfo is null || controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.QSPico || controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.PhantomPico)
            {
                if (sensor.HasPicoFilterInfo && this.pageSize == PageSizeType.A)
                {
                    return locationList.AsReadOnly();
                }
            }
        }

        // Otherwise the cord-mount part comes first, followed by all device, link and symbol
        // components.
        return locationList.Concat(this.GetControlStationSubComponents(model, this.oneLineItem)).ToList().AsReadOnly();
    }

    private static string GetCordMountComponentName(IOneLineControlStation controlStation)
    {
        // The first device's sensor is read without a null check, so callers reach this only for
        // cord-mount stations.
        var sensor = controlStation.ControlStationDevices[0].OneLineSensor;
        var picoKitType = sensor.PicoButtonKit;
        if (picoKitType is not null)
        {
            // TwoB splits into paddle and standard blocks, and the three four-button kits share
            // one block. A null kit or any other kit returns empty, which GetSubComponents skips.
            switch (picoKitType)
            {
                case PicoButtonKit.TwoB:
                    return IsPaddlePico(sensor) ? PicoCordMountPaddle : PicoCordMount2B;
                case PicoButtonKit.ThreeB:
                    return PicoCordMount3B;
                case PicoButtonKit.TwoBRL:
                    return PicoCordMount2BRL;
                case PicoButtonKit.ThreeBRL:
                    return PicoCordMount3BRL;
                case PicoButtonKit.FourB_Scene_Presets:
                case PicoButtonKit.FourB_Dual_Scene:
                case PicoButtonKit.FourB_Scene_RaiseLower:
                    return PicoCordMount4B;
            }
        }

        return string.Empty;
    }

    private static bool IsPaddlePico(IOneLineSensor oneLineSensor)
    {
        // True only when the sensor's model appearance is the PaddlePico Pico kit.
        return oneLineSensor.ModelAppearance is ModelAppearanceType.PicoKits.PaddlePico;
    }

    private ReadOnlyCollection<ComponentLocation> GetControlStationSubComponents(IDxfPageModel model, IOneLineItem controlStationDecorator)
    {
        // Point is a struct, so changing connectionPoint.X below alters only this local copy. Y
        // keeps the value from QSLinkInsertionPoint for every device.
        var connectionPoint = OneLineDrawingConstants.QSLinkInsertionPoint;
        var controlStation = controlStationDecorator.GetObjectOfType<IOneLineControlStation>();
        int totalControlStationDeviceCount = controlStation.ControlStationDevices.Count;
        var locationList = new List<ComponentLocation>();
        // Holds the device handled in the previous iteration, active or not. The link drawing uses
        // it to decide whether a left-hand piece is needed.
        IOneLineControlStationDevice? previousDevice = null;
        // activeDeviceCount and deviceCounter together give each active device's position among
        // the active ones: left end, middle, right end or loop back.
        int activeDeviceCount = controlStation.ControlStationDevices.Count(device => device.IsActive);
        int deviceCounter = 0;

        // if the index of a device before a gap for indirectly-placed ic devices is not -1, the QS link will be extended
        int indexOfDeviceBeforeGap = -1;

        // Struct copy whose X grows by one keypad spacing per device, so by default the RF and
        // reference symbols sit to the right of the last device. An "RF" attribute replaces it.
        Point devicesRFRefLocation = OneLineDrawingConstants.DimmersSwitchesRFReference;
        // If the first device is a slider, later devices are shifted by its extra gangs. For
        // example, a slider taking 3 gangs gives an offset of 2.
        var controlStationDeviceBeforeSlider = controlStation.ControlStationDevices[0] as IOneLineSliderControlStationDevice;
        int totalGangCountBeforeLocation = 0;
        if (controlStationDeviceBeforeSlider is not null)
        {
            totalGangCountBeforeLocation = controlStationDeviceBeforeSlider.NumberOfGangsTakenByQSSlider - 1;
        }

        for (int controlStationDeviceIndex = 0; controlStationDeviceIndex < totalControlStationDeviceCount; controlStationDeviceIndex++)
        {
            var controlStationDevice = controlStation.ControlStationDevices[controlStationDeviceIndex];

            ComponentComposer componentComposer;
            // When the decorator wraps this device, its matching device decorator is composed
            // instead of the bare device, so that decorator's settings take effect. Devices are
            // matched by reference.
            if (controlStationDecorator is ControlStationDecorator controlStationDecorator2 && controlStationDecorator2.ControlStationDevices.Any(csd => csd.GetObjectOfType<IOneLineControlStationDevice>() == controlStation.ControlStationDevices[controlStationDeviceIndex]))
            {
                componentComposer = new ComponentComposer(controlStationDecorator2.ControlStationDevices.First(csd => csd.GetObjectOfType<IOneLineControlStationDevice>() == controlStation.ControlStationDevices[controlStationDeviceIndex]), model);
            }
            else
            {
                componentComposer = new ComponentComposer(controlStationDevice, model);
            }

            var componentOutputLocation = componentComposer.ComposeComponent();

            bool isInsert = false;
            // A device counts as an insert unless it has keypad or keyswitch filter info with a
            // button kit style other than Designer, or it is a slider control. The flag selects the
            // insert or non-insert positions and link offsets.
            if ((!controlStationDevice.HasKeyPadFilterInfo ||
                (controlStationDevice.HasKeyPadFilterInfo && controlStationDevice.ButtonKitStyle == OpeningType.Designer)) &&
                (!controlStationDevice.HasKeyswitchFilterInfo ||
                (controlStationDevice.HasKeyswitchFilterInfo && controlStationDevice.ButtonKitStyle == OpeningType.Designer)) &&
                (controlStationDevice.ControlStationDeviceType != ControlStationDeviceType.SliderControl))
            {
                isInsert = true;
            }

            // Positions are 1-based. From the second device on, the slider's extra gangs are added
            // to the index and the total. For example, with an offset of 2, index 1 becomes
            // position 4.
            int currentSeeTouchDeviceIndex = controlStationDeviceIndex + 1;
            int totalSeeTouchDeviceCount = totalControlStationDeviceCount;
            if (controlStationDeviceIndex > 0)
            {
                currentSeeTouchDeviceIndex = currentSeeTouchDeviceIndex + totalGangCountBeforeLocation;
                totalSeeTouchDeviceCount += totalGangCountBeforeLocation;
            }

            var location = this.GetChildComponentLocation(controlStationDevice, currentSeeTouchDeviceIndex, totalSeeTouchDeviceCount, isInsert);

            // Advances once per device, including inactive and skipped ones, so the symbol X
            // follows the full device row.
            devicesRFRefLocation.X += OneLineDrawingConstants.SpaceBetweenTwoKeyPads;

            // Types listed in DoesControlStationSupportDevices are composed but get no separate
            // child block placed here.
            if (DoesControlStationSupportDevices(controlStationDevice.ControlStationDeviceType))
            {
                locationList.Add(new ComponentLocation { OneLineItemDxfBlockComponent = componentOutputLocation, Location = location });
            }

            // Euro SeeTouch link points sit 0.08 further right than for other devices.
            var calculatedGap = controlStationDevice.IsEuroSeetouch ? 0.08 : 0;

            if (isInsert)
            {
                // For a retractive slider insert, X is left unchanged, so it keeps the initial
                // insertion point or the previous device's value. Palladiom thermostats force X to
                // 0.
                if (controlStationDevice.ControlStationDeviceType != ControlStationDeviceType.RetractiveSlider)
                {
                    connectionPoint.X = location.X + OneLineDrawingConstants.QSLinkCenterDistanceFromLeftForInsert + calculatedGap;
                }

                if (controlStationDevice.ControlStationDeviceType.IsPalladiomThermostat())
                {
                    connectionPoint.X = 0;
                }
            }
            else
            {
                connectionPoint.X = location.X + OneLineDrawingConstants.QSLinkCenterDistanceFromLeftForNonInsert + calculatedGap;
            }

            // Inactive devices on a non-Pico station that still have a link position are placed
            // but draw no link pieces. They also do not advance deviceCounter, so end positions
            // are counted among active devices only.
            if (!controlStationDevice.IsActive && !controlStation.IsPico && controlStationDevice.PositionOnLink != -1)
            {
                // A gap is recorded only after at least one active device, so leading inactive
                // devices start no bridge. Only the first device of a run sets the index.
                if (controlStationDeviceIndex > 0 && deviceCounter > 0 && indexOfDeviceBeforeGap == -1)
                {
                    indexOfDeviceBeforeGap = controlStationDeviceIndex;
                }

                previousDevice = controlStationDevice;
                continue;
            }

            if (indexOfDeviceBeforeGap > -1)
            {
                // The bridge is drawn inside the current device's component. For example, a gap
                // starting at index 1 with the next active device at index 3 gives 3 - 1 - 1 = 1
                // link gap.
                this.ConnectToPreviousDevice(indexOfDeviceBeforeGap, controlStationDeviceIndex, componentOutputLocation);
            }

            if (IsAvienaKeypadWithValidModelAppearance(controlStationDevice, out var avienaModelAppearanceType))
            {
                // AddRange enumerates the lazy Aviena iterator immediately, so its AddComponent
                // calls run here.
                locationList.AddRange(this.AddAvienaButtonsAsSubComponents(model, avienaModelAppearanceType, controlStation.CanBePlacedIndirectlyOnLink));
            }

            indexOfDeviceBeforeGap = -1;

            IOneLineControlStationDevice? nextDevice = null;

            // The next device is the next one in the list, whether active or not. The link drawing
            // checks its PositionOnLink and IsActive.
            if (controlStationDeviceIndex < totalControlStationDeviceCount - 1)
            {
                nextDevice = controlStation.ControlStationDevices[controlStationDeviceIndex + 1];
            }

            // Computed before the counter increments, so the first active device gets counter 0.
            // Devices that reach here while inactive (hidden, or on a Pico station) do not advance
            // the counter.
            var interDeviceLink = this.CalculateInterDeviceLink(deviceCounter, activeDeviceCount);
            if (controlStationDevice.IsActive)
            {
                deviceCounter++;
            }

            // On stations placed indirectly on a link, indirect devices and loop-back devices not
            // on a link branch draw no QS link pieces.
            if (controlStation.CanBePlacedIndirectlyOnLink)
            {
                if (controlStationDevice.IsIndirectlyPlacedOnLink)
                {
                    previousDevice = controlStationDevice;
                    continue;
                }

                if (controlStationDevice.DevicePositionOnLink == DevicePositionOnLink.LoopBack && controlStationDevice.Parent.Link?.Parent.OneLineItemType != OneLineItemType.LinkBranch)
                {
                    previousDevice = controlStationDevice;
                    continue;
                }
            }

            // Low-voltage area controllers and devices on HomeWorks Quantum or Pegasus links get
            // no QS link pieces. With a null link, the comparison with false is also false, so
            // nothing is drawn.
            if (controlStationDevice.ControlStationDeviceType != ControlStationDeviceType.LowVoltageAreaController &&
                controlStationDevice.Parent.Link?.LinkType.IsHomeWorksQuantumOrPegasusLink() == false)
            {
                this.AddControlStationDeviceQsLink(controlStationDevice, locationList, model, connectionPoint, nextDevice, previousDevice, interDeviceLink, componentOutputLocation);
            }

            previousDevice = controlStationDevice;
        }

        // One RF-type marker is added per station when any active device is a wireless device on
        // an RF link, a standalone wireless dimmer or switch, a Dart device, or a low-voltage area
        // controller.
        if (controlStation.ActiveControlStationDevices.Any(device => this.IsWirelessDeviceOnRFLink(device) || device.IsStandaloneWirelessDimmerOrSwitch() || device.ControlStationDeviceType.IsDartDeviceType() || device.ControlStationDeviceType == ControlStationDeviceType.LowVoltageAreaController))
        {
            if (((IOneLineItem)this.oneLineItem).AttributeData.Keys.Contains("RF"))
            {
                devicesRFRefLocation = this.oneLineItem.AttributeData["RF"];
            }

            // Any Dart device switches the whole station to the Type X symbol.
            string rfSymbol = controlStation.ActiveControlStationDevices.Any(device => device.ControlStationDeviceType.IsDartDeviceType()) ? TypeXSymbol : RFSymbol;
            var rfLocation = this.AddComponent(model, rfSymbol, devicesRFRefLocation);

            locationList.Add(rfLocation);
        }

        // Reference text is placed only for stations on a link. Its offsets depend on the link
        // type and the device kinds.
        if (((IOneLineDevice)controlStation).Link is not null)
        {
            if (((IOneLineDevice)controlStation).Link.LinkType.IsHomeWorksQuantumOrPegasusLink())
            {
                if (controlStation.IsPedestalPico || controlStation.UsePicoCordMount)
                {
                    // Pedestal and cord-mount Picos shift left by a one-gang or ganged constant
                    // and are placed at the negated reference Y.
                    double calculateGang = controlStation.ControlStationDevices.Count == 1 ?
                        OneLineDrawingConstants.CCALinkPedestalPicoReferencePosition1Gang :
                        OneLineDrawingConstants.CCALinkPedestalPicoReferencePosition;

                    locationList.Add(this.AddComponent(model, RefText, new Point(devicesRFRefLocation.X - calculateGang, -OneLineDrawingConstants.CCALinkReferencePositionY)));
                }
                else if (controlStation.ControlStationDevices.Any(device => device.ControlStationDeviceType.IsRFRelayModule()))
                {
                    locationList.Add(this.AddComponent(model, RefText, new Point(devicesRFRefLocation.X + OneLineDrawingConstants.CCALinkReferencePositionForRFRelayModule, OneLineDrawingConstants.CCALinkReferencePositionY)));
                }
                else if (controlStation.ControlStationDevices.Any(d => d.ControlStationDeviceType.IsWirelessTransmitter()))
                {
                    locationList.Add(this.AddComponent(model, RefText, new Point(devicesRFRefLocation.X - OneLineDrawingConstants.CCALinkReferencePositionWirelessTransmitter, OneLineDrawingConstants.CCALinkReferencePositionYWirelessTransmitter)));
                }
                else
                {
                    locationList.Add(this.AddComponent(model, RefText, new Point(devicesRFRefLocation.X - OneLineDrawingConstants.CCALinkReferencePosition, OneLineDrawingConstants.CCALinkReferencePositionY)));
                }
            }
            else if (!controlStation.IsPico && ((IOneLineDevice)controlStation).Link.LinkType.IsWirelessLinkConnection())
            {
                // Add P51 Ref text for devices on non-Pico Link.
                if (((IOneLineItem)controlStation).HiddenRFSensorCount == 0 || OneLineUtils.IsWirelessSensorsVisibleInReport())
                {
                    devicesRFRefLocation.Y -= OneLineDrawingConstants.DimmerSwitchP51RefVerticalFactor;
                    var refLocation = this.AddComponent(model, RefText, devicesRFRefLocation);
                    locationList.Add(refLocation);
                }
            }
        }

        return locationList.AsReadOnly();
    }

    private bool IsWirelessDeviceOnRFLink(IOneLineControlStationDevice device)
    {
        bool isWirelessDeviceOnRFLink = false;
        // A device whose station has no link is never counted as on an RF link.
        var link = device.Parent.Link;
        if (link is not null)
        {
            // True only on a HomeWorks Quantum link and only for the listed wall, tabletop and
            // Palladiom keypad types.
            isWirelessDeviceOnRFLink = link.LinkType.IsHomeWorksQuantumLink() && (device.ControlStationDeviceType == ControlStationDeviceType.ScarletMacawBPMS2 || device.ControlStationDeviceType == ControlStationDeviceType.MacawBPMS2 || device.ControlStationDeviceType == ControlStationDeviceType.MacawBPS2 || device.ControlStationDeviceType == ControlStationDeviceType.SeeTouchTableTop || device.ControlStationDeviceType == ControlStationDeviceType.SeeTouchTabletopCCO || device.ControlStationDeviceType == ControlStationDeviceType.SeeTouchPalladiomKeypads || device.ControlStationDeviceType == ControlStationDeviceType.SeeTouchPalladiomKeypadsCCO || device.ControlStationDeviceType == ControlStationDeviceType.ScarletMacawPalladiom);
        }

        return isWirelessDeviceOnRFLink;
    }

    private void ConnectToPreviousDevice(int indexOfDeviceBeforeGap, int controlStationDeviceIndex, IDxfPageComponent? component)
    {
        // Does nothing for a missing component or when no gap was recorded.
        if (component is null || indexOfDeviceBeforeGap < 0)
        {
            return;
        }

        int qsLinksInbetweenTwoDevices = controlStationDeviceIndex - indexOfDeviceBeforeGap - 1;
        var componentLines = new List<Point>();
        // The line end grows by one link gap per skipped position. For example, n = 2 gives 2 ×
        // gap + start + end. Coordinates are in the component's own space at the fixed QS link Y.
        double endOffset = (OneLineDrawingConstants.ControlStationQSLinkGap * qsLinksInbetweenTwoDevices) + OneLineDrawingConstants.ControlStationQSLinkStart + OneLineDrawingConstants.ControlStationQSLinkEnd;

        componentLines.Add(new Point { X = OneLineDrawingConstants.ControlStationQSLinkStart, Y = OneLineDrawingConstants.ControlStationQSLinkY });
        componentLines.Add(new Point { X = endOffset, Y = OneLineDrawingConstants.ControlStationQSLinkY });
        CompositionLogic.DxfDrawutility.DrawLines(componentLines.AsReadOnly(), component, LineType.Solid);
    }

    /// <summary>
    /// Example: with 3 active devices, counter 0 gives LeftEnd, 1 gives Middle and 2 gives
    /// RightEnd. With a single active device, counter 0 gives LoopBack. Any counter past the last
    /// also gives Middle.
    /// </summary>
    private DevicePositionOnLink CalculateInterDeviceLink(int deviceCounter, int activeDeviceCount)
    {
        DevicePositionOnLink retVal;
        if (deviceCounter == 0)
        {
            retVal = DevicePositionOnLink.LeftEnd;
            if (activeDeviceCount == 1)
            {
                retVal = DevicePositionOnLink.LoopBack;
            }
        }
        else if (deviceCounter == activeDeviceCount - 1)
        {
            retVal = DevicePositionOnLink.RightEnd;
        }
        else
        {
            retVal = DevicePositionOnLink.Middle;
        }

        return retVal;
    }

    /// <summary>
    /// Gets the location for the child component.
    /// </summary>
    /// <param name="controlStationDevice">The control station device.</param>
    /// <param name="controlStationDeviceIndex">Index of the control station device.</param>
    /// <param name="totalControlStationDeviceCount">The total SeeTouch G Series device count.</param>
    /// <param name="isInsert">The string IsInsert value: Interior or Exterior box.</param>
    /// <returns>Child component location.</returns>
    private Point GetChildComponentLocation(IOneLineControlStationDevice controlStationDevice, int controlStationDeviceIndex, int totalControlStationDeviceCount, bool isInsert)
    {
        // Starts at (0, 0). Branches below set the base point, and the shared spacing shift is
        // applied at the end.
        Point location = default;
        bool canPlaceDevice = controlStationDevice.CanPlaceOverDevice;
        double spaceBetweenKeypads = OneLineDrawingConstants.SpaceBetweenTwoKeyPads;
        // True when every device on the parent station is placed indirectly on the link, and also
        // when the station has no devices.
        bool allDevicesIndirectlyOnLink = !controlStationDevice.Parent.ControlStationDevices.Any(csd => !csd.IsIndirectlyPlacedOnLink);

        if (controlStationDevice.IsEuroSeetouch)
        {
            // For Euro SeeTouch the keypad needs to be inserted in a location a little away from SeeTouch and more for the second one
            if (isInsert)
            {
                // Euro SeeTouch devices use their own points when they can be placed over a device
                // and all devices are indirect. Otherwise the first keypad point is moved 0.105
                // left and down by 0.010 (insert) or 0.080 (non-insert).
                if (canPlaceDevice && allDevicesIndirectlyOnLink)
                {
                    location = new Point(OneLineDrawingConstants.EuroSeeTouchInsertX, OneLineDrawingConstants.EuroSeeTouchInsertY);
                }
                else
                {
                    location = new Point(OneLineDrawingConstants.FirstKeypadInsertionPointForInsert.X - 0.105, OneLineDrawingConstants.FirstKeypadInsertionPointForInsert.Y - 0.010);
                }
            }
            else
            {
                if (canPlaceDevice && allDevicesIndirectlyOnLink)
                {
                    location = new Point(OneLineDrawingConstants.EuroSeeTouchNonInsertX, OneLineDrawingConstants.EuroSeeTouchNonInsertY);
                }
                else
                {
                    location = new Point(OneLineDrawingConstants.FirstKeypadInsertionPointForNonInsert.X - 0.105, OneLineDrawingConstants.FirstKeypadInsertionPointForNonInsert.Y - 0.080);
                }
            }
        }
        else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.SeeTouchYoke)
        {
            if (isInsert)
            {
                if (canPlaceDevice && allDevicesIndirectlyOnLink)
                {
                    location = new Point(OneLineDrawingConstants.DomesticSeeTouchInsertX, OneLineDrawingConstants.DomesticSeeTouchInsertY);
                }
                else
                {
                    location = new Point(OneLineDrawingConstants.FirstKeypadInsertionPointForInsert.X, OneLineDrawingConstants.FirstKeypadInsertionPointForInsert.Y);
                }
            }
            else
            {
                if (canPlaceDevice && allDevicesIndirectlyOnLink)
                {
                    location = new Point(OneLineDrawingConstants.DomesticSeeTouchNonInsertX, OneLineDrawingConstants.DomesticSeeTouchNonInsertY);
                }
                else
                {
                    // A non-insert SeeTouch yoke that is not placed over a device uses the first
                    // keyswitch non-insert point, not the keypad one.
                    location = new Point(OneLineDrawingConstants.FirstKeyswitchInsertionPointForNonInsert.X, OneLineDrawingConstants.FirstKeyswitchInsertionPointForNonInsert.Y);
                }
            }
        }
        else
        {
            // Pedestal or cord-mount Picos use the Pico points when some device is placed directly
            // on the link, or, on D pages, when no device has a ballast-zone sensor.
            if (controlStationDevice.Parent is not null && (controlStationDevice.Parent.IsPedestalPico || controlStationDevice.Parent.UsePicoCordMount)
                && (!allDevicesIndirectlyOnLink || (!controlStationDevice.Parent.ControlStationDevices.Any(dev => dev.OneLineSensor is not null && dev.OneLineSensor.IsBallastZoneSensor) && this.pageSize == PageSizeType.D)))
            {
                // Cases for single gang, ganged picos.
                if (totalControlStationDeviceCount > 1)
                {
                    location = new Point(OneLineDrawingConstants.GangedPicoPedestalInsertionPoint.X, OneLineDrawingConstants.GangedPicoPedestalInsertionPoint.Y);
                }
                else
                {
                    location = new Point(OneLineDrawingConstants.PicoPedestalInsertionPointX, OneLineDrawingConstants.GangedPicoPedestalInsertionPoint.Y);
                }
            }
            else if (controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.Palladiom)
            {
                // Case of Palladiom Keypad
                location = GetInsertionPointForPalladiomKeypad(controlStationDevice, canPlaceDevice, allDevicesIndirectlyOnLink);
            }
            else if (controlStationDevice.ControlStationDeviceType.IsViertiKeypad())
            {
                // Vierti keypads can also change the spacing used for the final shift below.
                GetInsertionPointForViertiKeypad(totalControlStationDeviceCount, ref location, ref spaceBetweenKeypads);
            }
            else if (this.oneLineItem.AttributeData.Keys.Contains("SC"))
            {
                // An "SC" attribute on the item overrides the insertion point. Non-inserts are
                // then offset by the non-insert keypad offset.
                location = this.oneLineItem.AttributeData["SC"];

                if (!isInsert)
                {
                    location.Offset(OneLineDrawingConstants.OffsetForNonInsertKeypad.X, OneLineDrawingConstants.OffsetForNonInsertKeypad.Y);
                }
            }
            else if (isInsert)
            {
                if (canPlaceDevice && allDevicesIndirectlyOnLink)
                {
                    location = new Point(OneLineDrawingConstants.DomesticSeeTouchInsertX, OneLineDrawingConstants.DomesticSeeTouchInsertY);
                }
                else
                {
                    location = new Point(OneLineDrawingConstants.FirstKeypadInsertionPointForInsert.X, OneLineDrawingConstants.FirstKeypadInsertionPointForInsert.Y);
                }
            }
            else
            {
                if (canPlaceDevice && allDevicesIndirectlyOnLink)
                {
                    location = new Point(OneLineDrawingConstants.DomesticSeeTouchNonInsertX, OneLineDrawingConstants.DomesticSeeTouchNonInsertY);
                }
                else
                {
                    location = new Point(OneLineDrawingConstants.FirstKeypadInsertionPointForNonInsert.X, OneLineDrawingConstants.FirstKeypadInsertionPointForNonInsert.Y);
                }
            }
        }

        // The index is 1-based, so the first device is not shifted. For example, position 3 moves
        // 2 spacings right.
        location.X += spaceBetweenKeypads * (controlStationDeviceIndex - 1);
        return location;
    }

    private static void GetInsertionPointForViertiKeypad(int totalControlStationDeviceCount, ref Point insertionPoint, ref double spaceBetweenKeypads)
    {
        // Ganged Vierti keypads use their own start point and spacing. A single keypad keeps the
        // default keypad spacing.
        if (totalControlStationDeviceCount > 1)
        {
            insertionPoint = OneLineDrawingConstants.ViertiGangedKeypadInsertionPoint;
            spaceBetweenKeypads = OneLineDrawingConstants.SpaceBetweenTwoViertiKeyPads;
        }
        else
        {
            insertionPoint = OneLineDrawingConstants.ViertiKeypadInsertionPoint;
        }
    }

    private static Point GetInsertionPointForPalladiomKeypad(IOneLineControlStationDevice controlStationDevice, bool canPlaceOverDevice, bool allDevicesIndirectlyOnLink)
    {
        Point location;
        // Both non-overlay branches use the insert point, whatever the insert state of the device.
        if (canPlaceOverDevice && allDevicesIndirectlyOnLink)
        {
            if (controlStationDevice.Parent.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.International)
            {
                double offsetX = GetHorizonralOffsetForPalladiomInternational(controlStationDevice);
                // International Palladiom points get the single-keypad X offset and are lowered by
                // PalladiomInternationalVerticalOffset.
                location = new Point(OneLineDrawingConstants.palladiomInternationalX + offsetX, OneLineDrawingConstants.DomesticSeeTouchInsertY - PalladiomInternationalVerticalOffset);
            }
            else
            {
                location = new Point(OneLineDrawingConstants.DomesticSeeTouchInsertX, OneLineDrawingConstants.DomesticSeeTouchInsertY);
            }
        }
        else
        {
            if (controlStationDevice.Parent.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.International)
            {
                double offsetX = GetHorizonralOffsetForPalladiomInternational(controlStationDevice);
                location = new Point(OneLineDrawingConstants.FirstKeypadInsertionPointForInsert.X + offsetX, OneLineDrawingConstants.FirstKeypadInsertionPointForInsert.Y - PalladiomInternationalVerticalOffset);
            }
            else
            {
                location = new Point(OneLineDrawingConstants.FirstKeypadInsertionPointForInsert.X, OneLineDrawingConstants.FirstKeypadInsertionPointForInsert.Y);
            }
        }

        return location;
    }

    private static double GetHorizonralOffsetForPalladiomInternational(IOneLineControlStationDevice controlStationDevice)
    {
        OneLineControlStationDevice? palladiomDevice = controlStationDevice as OneLineControlStationDevice;
        double offsetX = 0;
        // Only a single-device, single-column keypad is shifted 0.025 right. Multi-device and
        // dual-column keypads get no offset.
        if (palladiomDevice.Parent.ControlStationDevices.Count == 1 && !palladiomDevice.IsDualColumnPalladiomKeyPad)
        {
            offsetX = 0.025;
        }

        return offsetX;
    }

    private static bool IsSinglePalladiomInternational(IOneLineControlStationDevice controlStationDevice)
    {
        bool isSinglePalladiomIntl = false;
        // Checks only the faceplate system and a single device; the device type is not tested.
        if (controlStationDevice.Parent.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.International && controlStationDevice.Parent.ControlStationDevices.Count == 1)
        {
            isSinglePalladiomIntl = true;
        }

        return isSinglePalladiomIntl;
    }

    /// <summary>
    /// Adds the control station device QS link.
    /// </summary>
    /// <param name="oneLineDevice">The one line device.</param>
    /// <param name="list">The list.</param>
    /// <param name="model">The model.</param>
    /// <param name="seetouchInsertionlocation">The seetouch insertionlocation.</param>
    /// <param name="nextDevice">Next device on the control station.</param>
    /// <param name="previousDevice">Previous device on the control station.</param>
    /// <param name="interDeviceLink">The inter device link.</param>
    /// <param name="component">The component.</param>
    private void AddControlStationDeviceQsLink(IOneLineControlStationDevice oneLineDevice, List<ComponentLocation> list, IDxfPageModel model, Point seetouchInsertionlocation , IOneLineControlStationDevice? nextDevice, IOneLineControlStationDevice? previousDevice, DevicePositionOnLink interDeviceLink, IDxfPageComponent component)
    {
        // Do not connect the device if its position on the link is -1 (Hidden Device)
        if (oneLineDevice.PositionOnLink == -1)
        {
            return;
        }

        string qsLinkComponent1;
        string qsLinkComponent2;

        // qsLinkComponent2 is the left-hand piece and qsLinkComponent1 the right-hand piece.
        // Single T-tap stations use L-shaped pieces, and single international Palladiom stations
        // use the large left piece.
        if (((IOneLineDevice)oneLineDevice.Parent).IsSingleTTapDevice)
        {
            if (IsSinglePalladiomInternational(oneLineDevice))
            {
                qsLinkComponent2 = PalladiomTTapLeft;
            }
            else
            {
                qsLinkComponent2 = "TTap ILshaped1K";
            }

            qsLinkComponent1 = "TTap Lshaped1K";
        }
        else if (IsSinglePalladiomInternational(oneLineDevice))
        {
            qsLinkComponent2 = QSLinkLargeLeft;
            qsLinkComponent1 = QSLinkRight;
        }
        else
        {
            qsLinkComponent2 = QSLinkLeft;
            qsLinkComponent1 = QSLinkRight;
        }

        var sliderControlStationDevice = oneLineDevice as IOneLineSliderControlStationDevice;
        bool isQSSlider = sliderControlStationDevice is not null;

        // If there is another link device, the connections must be drawn. Else the end connection must be drawn.
        if (nextDevice is not null && nextDevice.PositionOnLink != -1)
        {
            if (!isQSSlider)
            {
                // Non-slider devices always draw the two-gang joining piece.
                var location = this.AddComponent(model, QSLink2Gang, seetouchInsertionlocation);
                list.Add(location);

                // A left piece is added at the start of the station's active devices when the
                // device is not at the left end of the link, or is at the left end but placed
                // indirectly or on an LVLinkSLV link.
                if ((interDeviceLink == DevicePositionOnLink.LeftEnd && oneLineDevice.DevicePositionOnLink != DevicePositionOnLink.LeftEnd)
                    || (interDeviceLink == DevicePositionOnLink.LeftEnd && oneLineDevice.DevicePositionOnLink == DevicePositionOnLink.LeftEnd && (oneLineDevice.IsIndirectlyPlacedOnLink || oneLineDevice.Parent.Link.LinkType == LinkType.LVLinkSLV)))
                {
                    location = this.AddComponent(model, qsLinkComponent2, seetouchInsertionlocation);
                    list.Add(location);
                }

                // A further left piece is added after an inactive neighbour, at a left end on a
                // link branch, or when the link's device list does not contain this station. Both
                // conditions can add a left piece in the same call.
                if (previousDevice is not null && !previousDevice.IsActive
                    || (oneLineDevice.DevicePositionOnLink == DevicePositionOnLink.LeftEnd && oneLineDevice.Parent.Link.Parent.OneLineItemType == OneLineItemType.LinkBranch) || !oneLineDevice.Parent.Link.Devices.Contains((IOneLineItem)oneLineDevice.Parent))
                {
                    location = this.AddComponent(model, qsLinkComponent2, seetouchInsertionlocation);
                    list.Add(location);
                }
            }
            else
            {
                // Add the Q Link at the start. This configuration applies only for QS Slider. Do not depend on interDeviceLink as it is not Middle for QSSlider
                var location = this.AddComponent(model, qsLinkComponent2, seetouchInsertionlocation);
                list.Add(location);
                if (nextDevice is not null && nextDevice.IsActive)
                {
                    // A slider of fewer than 2 gangs joins the next device with the ordinary
                    // two-gang piece.
                    if (sliderControlStationDevice.NumberOfGangsTakenByQSSlider < 2)
                    {
                        location = this.AddComponent(model, QSLink2Gang, seetouchInsertionlocation);
                        list.Add(location);
                        return;
                    }

                    location = this.AddComponent(model, qsLinkComponent1, seetouchInsertionlocation);
                    list.Add(location);
                    // A wider slider draws a right piece, a solid line across its gangs, and a
                    // left piece at the line's end offset. The multiplier is -(gangs) - 1; for
                    // example, 3 gangs give -4, so the offset is start + end - 4 × gap.
                    int totalGangCountForLocation = 0 - sliderControlStationDevice.NumberOfGangsTakenByQSSlider - 1;

                    var linelocation = new List<Point>();
                    double endOffsetValueForLineStart = (OneLineDrawingConstants.ControlStationQSLinkGap * totalGangCountForLocation) + OneLineDrawingConstants.ControlStationQSLinkStart + OneLineDrawingConstants.ControlStationQSLinkEnd;
                    linelocation.Add(new Point { X = seetouchInsertionlocation.X - OneLineDrawingConstants.QSSliderConnectionStartOffset * OneLineDrawingConstants.ControlStationQSLinkStart, Y = OneLineDrawingConstants.ControlStationQSLinkY });
                    linelocation.Add(new Point { X = seetouchInsertionlocation.X + endOffsetValueForLineStart + (2 * OneLineDrawingConstants.ControlStationQSLinkStart), Y = OneLineDrawingConstants.ControlStationQSLinkY });
                    CompositionLogic.DxfDrawutility.DrawLines(linelocation.AsReadOnly(), component, LineType.Solid);
                    location = this.AddComponent(model, qsLinkComponent2, new Point(seetouchInsertionlocation.X + endOffsetValueForLineStart, seetouchInsertionlocation.Y));
                    list.Add(location);
                    return;
                }
            }
        }
        else if (!oneLineDevice.Parent.Link.LinkType.IsHomeWorksQuantumOrPegasusLink())
        {
            // This is the last visible device in the station. interDeviceLink is its place among
            // the station's active devices, and DevicePositionOnLink is the device's own position
            // on the whole link.
            switch (interDeviceLink)
            {
                case DevicePositionOnLink.LeftEnd or DevicePositionOnLink.LoopBack:
                    // A left piece is drawn unless the device is itself at the link's left end or
                    // loop back, with exceptions for link branches, indirect placement, a station
                    // missing from the link's devices, and LVLinkSLV links.
                    if ((oneLineDevice.DevicePositionOnLink != DevicePositionOnLink.LoopBack && oneLineDevice.DevicePositionOnLink != DevicePositionOnLink.LeftEnd)
                        || (oneLineDevice.Parent.Link.Parent.OneLineItemType == OneLineItemType.LinkBranch || oneLineDevice.IsIndirectlyPlacedOnLink || !oneLineDevice.Parent.Link.Devices.Contains((IOneLineItem)oneLineDevice.Parent)
                        || ((oneLineDevice.DevicePositionOnLink == DevicePositionOnLink.LeftEnd || oneLineDevice.DevicePositionOnLink == DevicePositionOnLink.LoopBack) && oneLineDevice.Parent.Link.LinkType == LinkType.LVLinkSLV)))
                    {
                        var location = this.AddComponent(model, qsLinkComponent2, seetouchInsertionlocation);
                        list.Add(location);
                    }

                    // A device that closes the link (RightEnd or LoopBack) gets no right piece.
                    // Otherwise a right piece continues the link onward.
                    if (oneLineDevice.DevicePositionOnLink == DevicePositionOnLink.RightEnd || oneLineDevice.DevicePositionOnLink == DevicePositionOnLink.LoopBack)
                    {
                        break;
                    }

                    {
                        var location = this.AddComponent(model, qsLinkComponent1, seetouchInsertionlocation);
                        list.Add(location);
                        break;
                    }

                case DevicePositionOnLink.RightEnd:
                    // previousDevice is dereferenced here. At RightEnd there has been at least one
                    // earlier device, and a hidden one gets a left piece.
                    if (previousDevice.PositionOnLink == -1)
                    {
                        var location = this.AddComponent(model, qsLinkComponent2, seetouchInsertionlocation);
                        list.Add(location);
                    }

                    if (oneLineDevice.DevicePositionOnLink != DevicePositionOnLink.RightEnd)
                    {
                        var location = this.AddComponent(model, qsLinkComponent1, seetouchInsertionlocation);
                        list.Add(location);
                    }

                    break;
                case DevicePositionOnLink.Middle:
                    // Middle devices continue to the right unless they end the link, and they
                    // restart with a left piece after an inactive neighbour.
                    if (oneLineDevice.DevicePositionOnLink != DevicePositionOnLink.RightEnd)
                    {
                        var location = this.AddComponent(model, qsLinkComponent1, seetouchInsertionlocation);
                        list.Add(location);
                    }

                    if (previousDevice is not null && !previousDevice.IsActive)
                    {
                        var location = this.AddComponent(model, qsLinkComponent2, seetouchInsertionlocation);
                        list.Add(location);
                    }

                    break;
            }
        }
    }

    private static bool DoesControlStationSupportDevices(ControlStationDeviceType controlStationDeviceType)
    {
        // These types return false, so GetControlStationSubComponents places no separate child
        // block for them.
        if (controlStationDeviceType.IsRFRelayModule() ||
            controlStationDeviceType.IsWirelessTransmitter() ||
            controlStationDeviceType == ControlStationDeviceType.MacawBPMS2 ||
            controlStationDeviceType == ControlStationDeviceType.MultiPurposeTrigger ||
            controlStationDeviceType == ControlStationDeviceType.RetractiveSlider ||
            controlStationDeviceType == ControlStationDeviceType.HIREfseKeypad ||
            controlStationDeviceType == ControlStationDeviceType.HIREsiaSeTouch ||
            controlStationDeviceType == ControlStationDeviceType.Shade4ButtonControl ||
            controlStationDeviceType == ControlStationDeviceType.SeeTouchXBevelClear ||
            controlStationDeviceType == ControlStationDeviceType.PalladiomSliderKeypad ||
            controlStationDeviceType == ControlStationDeviceType.HomeWorksQSPalladiomThermostat ||
            controlStationDeviceType == ControlStationDeviceType.OnQControl ||
            controlStationDeviceType == ControlStationDeviceType.ScarletMacawTouchScreenKeypad ||
            controlStationDeviceType == ControlStationDeviceType.AvienaCosi)
        {
            return false;
        }

        return true;
    }

    private IEnumerable<ComponentLocation> AddAvienaButtonsAsSubComponents(
        IDxfPageModel model, ModelAppearanceType.AvienaKeypad modelAppearanceType, bool isIndirectlyOnLink)
    {
        // The grid is indexed [row, column]. Each cell becomes a toggle or push faceplate.
        AvienaButtonType[,] visualData = AvienaVisualInfo.GetButtonGridData(modelAppearanceType);
        bool rowSpanSet = false;

        // In the row-span column, only the first cell met (row 0) is placed. Its Y is computed as
        // for a one-row grid, so one button spans the column. The remaining cells of that column
        // are skipped.
        int rowSpanColIndex = AvienaVisualInfo.GetRowSpanColumnIndex(modelAppearanceType);

        // Plot button faceplates
        for (int row = 0; row < visualData.GetLength(0); row++)
        {
            for (int col = 0; col < visualData.GetLength(1); col++)
            {
                var faceplateType = visualData[row, col] == AvienaButtonType.Toggle ?
                            AvienaToggleFaceplate : AvienaPushFaceplate;

                if (rowSpanColIndex == col)
                {
                    if (!rowSpanSet)
                    {
                        float xPos = ComputeAvienaButtonXPos(modelAppearanceType, visualData.GetLength(1), col, isIndirectlyOnLink);
                        float yPos = ComputeAvienaButtonYPos(modelAppearanceType, 1, row, isIndirectlyOnLink);
                        // The iterator is lazy, so AddComponent runs only as the sequence is
                        // enumerated. Each enumeration adds the components again.
                        yield return this.AddComponent(model, faceplateType, new Point(xPos, yPos));
                        rowSpanSet = true;
                    }
                }
                else
                {
                    float xPos = ComputeAvienaButtonXPos(modelAppearanceType, visualData.GetLength(1), col, isIndirectlyOnLink);
                    float yPos = ComputeAvienaButtonYPos(modelAppearanceType, visualData.GetLength(0), row, isIndirectlyOnLink);
                    yield return this.AddComponent(model, faceplateType, new Point(xPos, yPos));
                }
            }
        }
    }

    private static float ComputeAvienaButtonXPos(ModelAppearanceType.AvienaKeypad modelAppearanceType, int arrLen, int index, bool isIndirectlyOnLink)
    {
        const int MAX_GANG_COUNT = 4;
        const float leftMargin = 0.5f;
        const float buttonGridDistanceFactor = 0.15f;
        const float buttonDistFactorFor100Series = 0.12f;
        const float buttonDistFactorWithEncloseForB2 = 0.35f;
        const float buttonDistFactorWithEnclose = 0.23f;
        const float buttonDist100Series = 0f;

        float scBtnStartX;
        if (isIndirectlyOnLink)
        {
            // The start X depends on the faceplate style. Indirectly placed keypads use 0.35 for
            // HorizontalRectangle and 0.23 for VerticalRectangle/Square. Otherwise HorizontalRectangle uses 0.12, and every other
            // case uses 0.
            scBtnStartX = AvienaVisualInfo.GetVintageFacePlateStyle(modelAppearanceType) switch
            {
                AvienaFacePlateStyle.HorizontalRectangle => buttonDistFactorWithEncloseForB2,
                AvienaFacePlateStyle.Square or AvienaFacePlateStyle.VerticalRectangle => buttonDistFactorWithEnclose,
                _ => buttonDist100Series,
            };
        }
        else
        {
            scBtnStartX = AvienaVisualInfo.GetVintageFacePlateStyle(modelAppearanceType) switch
            {
                AvienaFacePlateStyle.HorizontalRectangle => buttonDistFactorFor100Series,
                _ => buttonDist100Series,
            };
        }

        // Narrower grids are centred by half a button per missing column. For example, 2 columns,
        // index 1, HorizontalRectangle, direct: 0.12 + ((4 - 2) × 0.5 + 1) × 0.15 = 0.42.
        return scBtnStartX + (((MAX_GANG_COUNT - arrLen) * leftMargin) + index) * buttonGridDistanceFactor;
    }

    private static float ComputeAvienaButtonYPos(ModelAppearanceType.AvienaKeypad modelAppearanceType, int arrLen, int index, bool isIndirectlyOnLink)
    {
        const int MAX_GANG_COUNT = 4;
        const float topMargin = 0.5f;
        const float buttonGridDistanceFactor = 0.15f;
        const float buttonDistFactorFor100Series = 0.07f;
        const float buttonDistFactorWithEnclose = 0.21f;
        const float buttonDist100Series = 0;
        const float bttonDistFactorWithEncloseForB2 = -0.23f;

        float scBtnStartY;

        if (isIndirectlyOnLink)
        {
            // Indirectly placed keypads always start at -0.23, whatever the faceplate style.
            scBtnStartY = bttonDistFactorWithEncloseForB2;
        }
        else
        {
            scBtnStartY = AvienaVisualInfo.GetVintageFacePlateStyle(modelAppearanceType) switch
            {
                AvienaFacePlateStyle.Square or AvienaFacePlateStyle.HorizontalRectangle => buttonDistFactorFor100Series,
                AvienaFacePlateStyle.VerticalRectangle => buttonDistFactorWithEnclose,
                _ => buttonDist100Series,
            };
        }

        // Row 0 is the top, since rows are counted from the bottom (arrLen - index - 1). For
        // example, 3 rows, row 0, VerticalRectangle, direct: 0.21 + (0.5 + 2) × 0.15 = 0.585. A
        // row-span cell, with arrLen 1 and row 0, gets start + 0.225.
        return scBtnStartY + ((MAX_GANG_COUNT - arrLen) * topMargin + (arrLen - index - 1)) * buttonGridDistanceFactor;
    }

    /// <summary>
    /// Gets the Aviena faceplate block name.
    /// </summary>
    /// <param name="modelAppearance">The model appearance.</param>
    /// <returns>The block name of the Aviena faceplate.</returns>
    private static string GetAvienaFaceplate(ModelAppearanceType.AvienaKeypad modelAppearance)
    {
        // HorizontalRectangle maps to the horizontal faceplate and VerticalRectangle to the vertical
        // rectangle. Every other style uses the square faceplate.
        return AvienaVisualInfo.GetVintageFacePlateStyle(modelAppearance) switch
        {
            AvienaFacePlateStyle.HorizontalRectangle => AvienaRectHorizontalFaceplate,
            AvienaFacePlateStyle.VerticalRectangle => AvienaRectVerticalFaceplate,
            _ => AvienaSquareFaceplate,
        };
    }

    private static bool IsAvienaKeypadWithValidModelAppearance(IOneLineControlStationDevice controlStationDevice, out ModelAppearanceType.AvienaKeypad modelAppearance)
    {
        modelAppearance = default;
        // True only for AvienaCosi devices whose appearance string parses into an AvienaKeypad
        // member. On false, the out value stays default.
        return controlStationDevice.ControlStationDeviceType == ControlStationDeviceType.AvienaCosi && Enum.TryParse(controlStationDevice.ModelAppearanceValue, out modelAppearance);
    }
}
