/*
 * Computes where connection lines start and end on one-line wiring drawings, and how each
 * connection is labeled. GetHorizontalAndVerticalLoadWires takes a source device, a destination
 * load and a horizontal value passed by reference. It tests the source type against an ordered
 * chain of cases, rewrites the horizontal value in place and returns the vertical one; the private
 * panel, slider and zone helpers feed that chain. SetHorizontalLoadFactorForDevice and
 * SetHorizontalLoadFactorForDeviceWithLastIndex place line ends on single-row and two-row devices,
 * and the sensor methods and GetVerticalFactor place sensor, load and page-reference lines.
 * GetEffectiveWireIndex separately picks the wire index, gang position and destination kind that
 * label a connection line. No state is kept: every result depends only on the arguments and on
 * OneLineDrawingConstants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Report;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer;

/// <summary>
/// All members are static and only read the one-line object graph, so they can be called in any
/// order. Their results are factors that callers combine with a device's initial point, as
/// described on GetFactorForQP2BalastZones.
/// </summary>
internal static class HorizontalAndVerticalLoadWiresCalculator
{
    #region Horizontal Offset Factors

    /// <summary>
    /// This function determines if the OneLineItem is a photocell
    /// </summary>
    /// <returns>Returns true if OneLineItem is a photocell</returns>
    public static bool IsPhotocellPkgSensor(IOneLineItem oneLineDevice)
    {
        // The as-cast yields null for anything that is not an IOneLineSensor, and a null
        // SensorType never equals Photocell, so non-sensors return false instead of throwing.
        return (oneLineDevice as IOneLineSensor)?.SensorType == SensorTypes.Photocell;
    }

    /// <summary>
    /// Max point calculator for Panel on the left side corner in the drawing.
    /// </summary>
    private static double PanelVerticalStratPointCalculator(IOneLineItem sourceDevice)
    {
        // Stays 0 for any enclosure type or panel size that is not listed below, for example a
        // LightingPanel of size XLarge.
        var verticalOffset = 0.0;

        var panel = sourceDevice.GetObjectOfType<IOneLinePanel>();
        // GrafikPanel enclosures return from inside this block, so the lighting and central
        // dimming checks below only ever see other enclosure types.
        if (panel.EnclosureType == EnclosureType.GrafikPanel)
        {
            switch (panel.PanelSize)
            {
                case PowerPanelSize.Mini:
                    verticalOffset = OneLineDrawingConstants.GPMiniPanelStartPointVerticalFactor;
                    break;

                case PowerPanelSize.Standard:
                    verticalOffset = OneLineDrawingConstants.GPStandardPanelStartPointVerticalFactor;
                    break;

                case PowerPanelSize.Large:
                // Large and XLarge share one start point here, although
                // GPPanelHorizontalPointCalculator gives XLarge its own horizontal factor.
                case PowerPanelSize.XLarge:
                    verticalOffset = OneLineDrawingConstants.GPLargePanelStartPointVerticalFactor;
                    break;
            }

            return verticalOffset;
        }

        if (panel.EnclosureType == EnclosureType.LightingPanel)
        {
            switch (panel.PanelSize)
            {
                case PowerPanelSize.Mini:
                    verticalOffset = OneLineDrawingConstants.LPMiniPanelStartPointVerticalFactor;
                    break;

                case PowerPanelSize.Standard:
                // Standard and Large lighting panels share the standard start point; Mini has its
                // own, and XLarge falls through to 0.
                case PowerPanelSize.Large:
                    verticalOffset = OneLineDrawingConstants.LPStandardPanelStartPointVerticalFactor;
                    break;
            }
        }
        else if (panel.EnclosureType == EnclosureType.CentralDimmingPanel)
        {
            switch (panel.PanelSize)
            {
                case PowerPanelSize.Mini:
                    verticalOffset = OneLineDrawingConstants.XPMiniPanelStartPointVerticalFactor;
                    break;

                case PowerPanelSize.Standard:
                    verticalOffset = OneLineDrawingConstants.XPStandardPanelStartPointVerticalFactor;
                    break;

                case PowerPanelSize.Large:
                case PowerPanelSize.XLarge:
                    verticalOffset = OneLineDrawingConstants.XPLargePanelStartPointVerticalFactor;
                    break;
            }
        }

        return verticalOffset;
    }

    /// <summary>
    /// Horizontal point calculator for Grafik Eye panel (Mini/Standard/Large) in the one-line.
    /// </summary>
    public static double GPPanelHorizontalPointCalculator(IOneLineItem sourceDevice)
    {
        // Any enclosure other than GrafikPanel leaves the offset at 0. Within this class it is
        // used by the GrafikEyePanel branch of GetHorizontalAndVerticalLoadWires.
        var horizontalOffset = 0.0;

        var panel = sourceDevice.GetObjectOfType<IOneLinePanel>();
        if (panel.EnclosureType == EnclosureType.GrafikPanel)
        {
            switch (panel.PanelSize)
            {
                case PowerPanelSize.Mini:
                    horizontalOffset = OneLineDrawingConstants.GPMiniPanelHorizontalFactor;
                    break;

                case PowerPanelSize.Standard:
                    horizontalOffset = OneLineDrawingConstants.GPStandardPanelHorizontalFactor;
                    break;

                case PowerPanelSize.Large:
                    horizontalOffset = OneLineDrawingConstants.GPLargePanelHorizontalFactor;
                    break;

                case PowerPanelSize.XLarge:
                    horizontalOffset = OneLineDrawingConstants.GPXLargePanelHorizontalFactor;
                    break;
            }
        }

        return horizontalOffset;
    }

    /// <summary>
    /// Vertical start point calculator for generic panels (GP Standard / XPLP Standard).
    /// </summary>
    private static double GenericPanelVerticalStartPointCalculator(IOneLineItem sourceDevice)
    {
        // The value is chosen by PanelType rather than by enclosure and size. Both XP labeled
        // kinds reuse the XP standard start point, the GP labeled kind uses the GP standard one,
        // and any other panel type gives 0.
        var verticalOffset = 0.0;

        var panel = sourceDevice.GetObjectOfType<IOneLinePanel>();

        switch (panel.PanelType)
        {
            case PanelType.XpLabeledPowerPanel:
            case PanelType.XpLabeledShadePowerPanel:
                verticalOffset = OneLineDrawingConstants.XPStandardPanelStartPointVerticalFactor;
                break;

            case PanelType.GpLabeledPowerPanel:
                verticalOffset = OneLineDrawingConstants.GPStandardPanelStartPointVerticalFactor;
                break;
        }

        return verticalOffset;
    }

    /// <summary>
    /// Horizontal point calculator for generic panels (XPLP Standard/ GP Standard).
    /// </summary>
    public static double GenericPanelHorizontalPointCalculator(IOneLineItem sourceDevice)
    {
        // Pairs with GenericPanelVerticalStartPointCalculator: the same PanelType cases pick the
        // horizontal factor, and unlisted types give 0.
        var horizontalOffset = 0.0;

        var panel = sourceDevice.GetObjectOfType<IOneLinePanel>();

        switch (panel.PanelType)
        {
            case PanelType.XpLabeledPowerPanel:
            case PanelType.XpLabeledShadePowerPanel:
                horizontalOffset = OneLineDrawingConstants.GenericPanelHorizontalFactor;
                break;

            case PanelType.GpLabeledPowerPanel:
                horizontalOffset = OneLineDrawingConstants.GenericGPPanelHorizontalFactor;
                break;
        }

        return horizontalOffset;
    }

    /// <summary>
    /// Finds the ballast zone that owns an item. A zone resolves to itself, a ballast interface to
    /// the item two levels up and a switch leg to its parent. Any other item, or an ancestor that
    /// is not a ballast zone, yields null.
    /// </summary>
    private static IOneLineBallastZone GetZoneInOneLineItem(IOneLineItem oneLineItem)
    {
        IOneLineBallastZone oneLineBallastZone = null;

        if (oneLineItem is IOneLineBallastZone)
        {
            oneLineBallastZone = oneLineItem as IOneLineBallastZone;
        }
        else if (oneLineItem is IOneLineBallastInterface)
        {
            oneLineBallastZone = oneLineItem.Parent.Parent as IOneLineBallastZone;
        }
        else if (oneLineItem is IOneLineSwitchLeg)
        {
            oneLineBallastZone = oneLineItem.Parent as IOneLineBallastZone;
        }

        return oneLineBallastZone;
    }

    /// <summary>
    /// This function returns whether the devices attached to the one-line(StandAlone devices) are dimmers / switches
    /// </summary>
    /// <returns>true/false</returns>
    public static bool IsStandaloneDimmerOrSwitch(IOneLineItem device)
    {
        // The item-type check short-circuits before the cast to the concrete
        // OneLineControlStation, so other item types never reach it. Returns true when any ganged
        // device is a dimmer or switch, whether active or not.
        return device.OneLineItemType == OneLineItemType.ControlStation
               && ((OneLineControlStation)device).ControlStationDevices.Any(csd => csd.IsDimmerOrSwitch());
    }

    /// <summary>
    /// Determines whether the device is connected to an active dimmer or switch.
    /// </summary>
    /// <param name="device">The IOneLineItem device representing an individual device connected to the main line, such as a dimmer or desk fan.</param>
    /// <returns>True if the device is active dimmer or switch, otherwise false.</returns>
    public static bool HasActiveDimmerOrSwitch(IOneLineItem device)
    {
        // Same test as IsStandaloneDimmerOrSwitch, except that the matching device must also be
        // active. A station whose only dimmer is inactive is true there and false here.
        return device.OneLineItemType == OneLineItemType.ControlStation &&
               ((OneLineControlStation)device).ControlStationDevices.Any(csd =>
                   csd.IsDimmerOrSwitch() && csd.IsActive);
    }

    public static bool IsHiddenBallastReferenceItem(IOneLineItem oneLineItem)
    {
        // True only for a OneLineReference whose ReferenceType reports IsNeedToCompose.
        // GetIndexOfEcosystemLoopWhereBallastZoneIsAssigned and GetVerticalFactor handle such
        // references the same way as ballast zones.
        return oneLineItem is OneLineReference oneLineReference &&
               oneLineReference.ReferenceType.IsNeedToCompose();
    }

    public static int GetIndexOfEcosystemLoopWhereBallastZoneIsAssigned(IOneLineItem placedItem)
    {
        // Defaults to 0, the first loop, for items that are neither a ballast zone nor a hidden
        // ballast reference.
        var index = 0;

        if (placedItem is IOneLineBallastZone)
        {
            var ballastZone = placedItem as IOneLineZone;
            // The zone's parent must be an IOneLineProcessor, and the zone must sit in one of its
            // EcosystemLoops, because First throws InvalidOperationException when no loop contains
            // it.
            var processor = placedItem.Parent as IOneLineProcessor;
            var loop = processor.EcosystemLoops.First(loop => loop.Zones.Contains(ballastZone));
            // Example: a zone found in the third loop gives 2, which callers add to the default
            // horizontal factor for processor zones.
            index = processor.EcosystemLoops.IndexOf(loop);
        }
        else if (IsHiddenBallastReferenceItem(placedItem))
        {
            // A hidden reference hangs directly under its loop, which hangs under the processor.
            // The loop is therefore read from the parent, and the processor one level above it.
            var loop = placedItem.Parent as IOneLineLoop;
            index = (loop.Parent as IOneLineProcessor).EcosystemLoops.IndexOf(loop);
        }

        return index;
    }

    #endregion

    #region Horizontal And Vertical Offset Factors

    /// <summary>
    /// Set the vertical and horizontal factor in order to draw the connection lines between the devices.
    /// Factor will be added/subtracted with init vertical/horizontal point of the source device to get the end point of the lines.
    /// </summary>
    private static void GetFactorForQP2BalastZones(ref double verticalLoadWire, ref double horizontalLoadWire,
        IOneLineItem destinationLoad)
    {
        // Places ballast-zone lines at the processor-zone base and then adds the loop index to the
        // horizontal. Zones on loop 0 and loop 1 therefore land one unit apart.
        verticalLoadWire = OneLineDrawingConstants.BaseVerticalLoadForProcessorZone;
        horizontalLoadWire = OneLineDrawingConstants.DefaultHorizontalFactorForProcessorZones;
        var oneLineBallastZone = destinationLoad as IOneLineBallastZone;
        horizontalLoadWire += GetIndexOfEcosystemLoopWhereBallastZoneIsAssigned(oneLineBallastZone);
    }

    /// <summary>
    /// Extra horizontal for a slider's gangs. isStartPoint is true when placing a line start
    /// (SetHorizontalLoadFactorForDeviceWithLastIndex) and false when placing a line end
    /// (SetHorizontalLoadFactorForDevice).
    /// </summary>
    private static double GetQSSliderHorizontalOffsetForControlStation(IOneLineControlStationDevice controlStationDevice,
        int indexOfDevice, bool isStartPoint)
    {
        var horizontalLoadFactor = 0.0;

        // Only slider devices get an offset; every other device type returns 0.
        if (controlStationDevice is IOneLineSliderControlStationDevice oneLineSliderControlStationDevice)
        {
            // && binds tighter than ||, so this reads as: an index above 1, or an index of exactly
            // 1 when placing an end point. Example: index 1 with isStartPoint false spans the
            // slider's gangs (gap times NumberOfGangsTakenByQSSlider). Index 1 as a start point,
            // or index 0, gets a single gap.
            if (indexOfDevice > 1 || indexOfDevice == 1 && isStartPoint == false)
            {
                horizontalLoadFactor = OneLineDrawingConstants.GapBetweenControlStationDevice *
                                       oneLineSliderControlStationDevice.NumberOfGangsTakenByQSSlider;
            }
            else
            {
                horizontalLoadFactor = OneLineDrawingConstants.GapBetweenControlStationDevice;
            }
        }

        return horizontalLoadFactor;
    }

    /// <summary>
    /// Calcutating st row connection point with control station.
    /// Included Number of position taken by square Palladiom.
    /// </summary>
    private static double GetHorizontalLoadFactorForSingleSquarePalladiom(double horizontalLoadFactor, IOneLineControlStation controlStation,
        int indexOfLastConnectedDevice)
    {
        // The value is rebuilt from the device index, so index 2 gives two gaps. A station holding
        // exactly one device on a SqPal4Button faceplate also gets the fixed square Palladiom
        // shift.
        horizontalLoadFactor = OneLineDrawingConstants.GapBetweenControlStationDevice * indexOfLastConnectedDevice;
        if (controlStation.ControlStationDevices.Count == 1 &&
            controlStation.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.SqPal4Button)
        {
            horizontalLoadFactor += OneLineDrawingConstants.HorizontalLoadWireForSquarePalladiom;
        }

        return horizontalLoadFactor;
    }

    /// <summary>
    /// Main entry point. It returns the vertical factor for a line from sourceDevice to
    /// destinationLoad and rewrites horizontalLoadWire in place. Several branches read the value
    /// passed in, as a link selector, a scaling base or a sensor offset, so callers must set it
    /// before the call and read it back afterwards.
    /// </summary>
    public static double GetHorizontalAndVerticalLoadWires(IOneLineItem sourceDevice, IOneLineItem destinationLoad, ref double horizontalLoadWire)
    {
        // This default is returned when no branch below assigns the vertical, for example when the
        // source type matches none of them.
        var verticalLoadWire = OneLineDrawingConstants.FirstLoadWire;
        // Null unless the destination is a control station; later branches use it to tell IsPico
        // stations apart from other stations.
        var destinationControlStation = destinationLoad as IOneLineControlStation;
        var sourceDeviceType = sourceDevice.OneLineItemType;

        // This power-pack block is separate from the else-if chain that follows. The chain still
        // runs afterwards, and its first matching branch can overwrite what is set here.
        if (sourceDevice is IOneLineStandalonePowerPack)
        {
            horizontalLoadWire = OneLineDrawingConstants.PowPakPlugInHorizontalFactor;
            // For PowPak-type packs, a destination that is not a ballast zone shifts the plug-in
            // factor by its load wire; for example, ConnectedToLoadWire 3 adds 3.
            if (destinationLoad is not IOneLineBallastZone && sourceDeviceType.IsPowPakOneLineItem())
            {
                horizontalLoadWire += destinationLoad.ConnectedToLoadWire;
            }
            else if (sourceDeviceType == OneLineItemType.AfterMarketPowerPack)
            {
                // makes power supply zone at same vertical level to connected load.
                if (destinationLoad is IOneLineTriacZone)
                {
                    horizontalLoadWire = OneLineDrawingConstants.HorizontalLoadFactorForPowerSupplyZone;
                    verticalLoadWire = OneLineDrawingConstants.VerticalLoadFactorForPowerSupplyZone;
                }
                else if (destinationLoad is IOneLineSensor)
                {
                    // Sensors share the power-supply-zone vertical but use their own horizontal
                    // column.
                    horizontalLoadWire = OneLineDrawingConstants.HorizontalLoadFactorForPowerSupplySensor;
                    verticalLoadWire = OneLineDrawingConstants.VerticalLoadFactorForPowerSupplyZone;
                }
                else if (destinationLoad is IOneLineAvailableOptions)
                {
                    // Available-options items reuse the power-pack horizontal offset at the same
                    // vertical level as zones and sensors.
                    horizontalLoadWire = OneLineDrawingConstants.HorizontalOffsetFactorForPowerPack;
                    verticalLoadWire = OneLineDrawingConstants.VerticalLoadFactorForPowerSupplyZone;
                }
            }
        }

        // The chain starts here. Branches are tested in order and only the first match applies.
        // Source types that appear twice (PowerSupply, MultiSenseShadePowerSupply,
        // RetractionPowerSupplyModule) take the earlier, narrower branch when its condition holds,
        // and can reach the later, plain one otherwise.
        if (sourceDeviceType == OneLineItemType.PowerSupplyZone76 && destinationLoad is IOneLineTriacZone)
        {
            horizontalLoadWire = OneLineDrawingConstants.HorizontalLoadFactorForPowerSupplyZoneInThirdParty;
            verticalLoadWire = OneLineDrawingConstants.VerticalLoadFactorForPowerSupplyZone;
        }
        else if (sourceDeviceType == OneLineItemType.GrafikEyePanel &&
                 destinationLoad.OneLineItemType.IsReferenceForLoadsToPanelSchedule())
        {
            // Panel sources draw to panel-schedule references from a start point set by enclosure
            // and size; the horizontal comes from the GrafikPanel helper.
            verticalLoadWire = PanelVerticalStratPointCalculator(sourceDevice);
            horizontalLoadWire = GPPanelHorizontalPointCalculator(sourceDevice);
        }
        else if (sourceDeviceType == OneLineItemType.LightingPanel &&
                 destinationLoad.OneLineItemType.IsReferenceForLoadsToPanelSchedule())
        {
            verticalLoadWire = PanelVerticalStratPointCalculator(sourceDevice);
            // Lighting panels keep the size-based vertical but use one fixed horizontal factor for
            // every size.
            horizontalLoadWire = OneLineDrawingConstants.XPPanelHorizontalFactor;
        }
        else if (sourceDeviceType == OneLineItemType.CentralDimmingPanel &&
                 destinationLoad.OneLineItemType.IsReferenceForLoadsToPanelSchedule())
        {
            verticalLoadWire = PanelVerticalStratPointCalculator(sourceDevice);
            // Central dimming panels likewise use the size-based vertical with a single fixed
            // horizontal factor.
            horizontalLoadWire = OneLineDrawingConstants.LPPanelHorizontalFactor;
        }
        else if (sourceDeviceType == OneLineItemType.GenericPanel &&
                 destinationLoad.OneLineItemType.IsReferenceForLoadsToPanelSchedule())
        {
            // Generic panels are resolved by PanelType instead of by enclosure and size.
            verticalLoadWire = GenericPanelVerticalStartPointCalculator(sourceDevice);
            horizontalLoadWire = GenericPanelHorizontalPointCalculator(sourceDevice);
        }
        else if (OneLineUtils.IsDinRailPanel(sourceDevice) &&
                 (destinationLoad is IOneLineSensor || destinationLoad is IOneLineTriacZone))
        {
            // Only QS_LinkDinRailPanel sources add to the incoming horizontal; other DIN-rail
            // panels keep it as passed in. Both kinds get the same vertical.
            if (sourceDeviceType == OneLineItemType.QS_LinkDinRailPanel)
            {
                horizontalLoadWire += OneLineDrawingConstants.QSPanelHorizontalFactor;
            }

            verticalLoadWire = OneLineDrawingConstants.QSPanelVerticalFactor;
        }
        else if (sourceDeviceType == OneLineItemType.EmergencyLightingInterfaceDevice)
        {
            // An IOneLineEmergencyLightingInterfaceDevice source draws to its accessories. Other
            // sources of this type pick one of the negated verticals below by destination type,
            // and any unlisted destination keeps FirstLoadWire.
            if (sourceDevice is IOneLineEmergencyLightingInterfaceDevice)
            {
                if (destinationLoad is OneLineInformationItem)
                {
                    //For reference to ELI EAU Accessories, ELI Accessories are rendered below
                    verticalLoadWire = OneLineDrawingConstants.EmergencyLightingInterfaceDeviceVerticalFactor;
                }
                else
                {
                    //For ELI Accessories, Horizontal and Vertical load factors are set
                    verticalLoadWire = 0;
                    horizontalLoadWire = OneLineDrawingConstants.TelneriaEliHorizontalFromVerticalFactor;
                }

                if (destinationLoad.OneLineItemType == OneLineItemType.EmergencyLightingInterface_FireAlarm)
                {
                    // Fire-alarm destinations go one unit further than the horizontal just chosen,
                    // for example the ELI accessory factor plus 1, or the incoming value plus 1
                    // for information items.
                    horizontalLoadWire = horizontalLoadWire + 1;
                }
            }
            else if (destinationLoad.OneLineItemType == OneLineItemType.EmergencyLightingInterface_FireAlarm)
            {
                // Sets vertical factor for Fire Alarm in ELI
                verticalLoadWire = -OneLineDrawingConstants.EmergencyLightingInterfaceFireAlarmVerticalFactor;
            }
            else if (destinationLoad.OneLineItemType == OneLineItemType.EmergencyLightingInterface_SenseInput)
            {
                // The sense input is placed at twice the sense-voltage factor, negated.
                verticalLoadWire = -OneLineDrawingConstants.EmergencyLightingInterfaceSenseVoltageInput * 2;
            }
            else if (destinationLoad.OneLineItemType == OneLineItemType.EmergencyLightingInterfacePowerSupply)
            {
                verticalLoadWire = -OneLineDrawingConstants.EmergencyLightingInterfacePowerSupplyVerticalFactor;
                // The power supply is the only destination in this group that also sets the
                // horizontal.
                horizontalLoadWire = OneLineDrawingConstants.EmergencyLightingInterfacePowerSupplyHorizontalFactor;
            }
        }
        else if (sourceDeviceType.IsShadePowerSupply() && (
                     destinationLoad.OneLineItemType == OneLineItemType.ControlStation &&
                     ((IOneLineControlStation)destinationLoad).ControlStationDevices.Any(device =>
                         device.PowerSupplyAssignedTo == sourceDevice)
                     || destinationLoad.PowerSupplyAssignedTo == sourceDevice))
        {
            // This branch is reached for a shade power-supply source whose destination is either a
            // control station with a ganged device assigned to this supply, or any item assigned
            // to it directly. Each supply type uses fixed literal offsets.
            switch (sourceDeviceType)
            {
                case OneLineItemType.PowerSupply:
                    // PowerSupply alone scales the incoming horizontal, so 4 becomes 4.46; the
                    // other supply types replace it.
                    verticalLoadWire = 1.17;
                    horizontalLoadWire = horizontalLoadWire * 1.115;
                    break;
                case OneLineItemType.RetractionPowerSupplyModule:
                    verticalLoadWire = 0.52;
                    horizontalLoadWire = 1.5;
                    break;
                case OneLineItemType.MultiSenseShadePowerSupply:
                    verticalLoadWire = 0.44;
                    horizontalLoadWire = 5.2;
                    break;
                case OneLineItemType.WWPowerSupply:
                    verticalLoadWire = 0.85;
                    horizontalLoadWire = 0.31;
                    break;
            }
        }
        else if (sourceDeviceType == OneLineItemType.ProgrammingJack)
        {
            verticalLoadWire = OneLineDrawingConstants.ProgrammingJackVerticalFactor;
        }
        else if (sourceDeviceType == OneLineItemType.StandardProcessor)
        {
            // The QP4 flag is read only by the link A branch near the end of this block.
            var processorTypeQP4 = ((OneLineProcessor)sourceDevice).EnclosureType == EnclosureType.QP4Processor;
            var processor = sourceDevice as IOneLineProcessor;

            // P3D, IsPhoenixLightingHub and IsHomeworksWiredProc processors lay out devices, zones
            // and information items separately from the link A / link B processors handled further
            // down.
            if (processor.EnclosureType == EnclosureType.P3D ||
                processor.EnclosureType.IsPhoenixLightingHub() ||
                OneLineUtils.IsHomeworksWiredProc(processor))
            {
                if (destinationLoad is IOneLineDevice)
                {
                    // The base vertical is chosen in order: DInRailPanel enclosure, then the
                    // PhoenixQP2L model, then the Phoenix1P2L2E model, and otherwise the QP2
                    // default.
                    var baseVerticalFactor = processor.EnclosureType == EnclosureType.DinRailPanel
                        ? OneLineDrawingConstants.BaseVerticalFactorForAthenaDinRailPanel
                        : processor.ModelAppearanceValue == ModelAppearanceType.QuantumHubs.PhoenixQP2L.ToString()
                            ? OneLineDrawingConstants.BaseVerticalFactorForPhoenixQP2LProcessorLink
                            : processor.ModelAppearanceValue == ModelAppearanceType.Processor.Phoenix1P2L2E.ToString()
                                ? OneLineDrawingConstants.BaseVerticalFactorForPhoenix1P2L2EProcessorLink
                                : OneLineDrawingConstants.BaseVerticalFactorForQP2Device;
                    // This uses the incoming horizontal before it is replaced below, so each unit
                    // of it lowers the vertical by one VerticalFactorForDeviceConnectedToQP2. For
                    // example, 2 gives the base minus twice that factor.
                    verticalLoadWire = baseVerticalFactor -
                                       (horizontalLoadWire * OneLineDrawingConstants.VerticalFactorForDeviceConnectedToQP2);

                    if (processor.EnclosureType.IsPhoenixLightingHub())
                    {
                        // The PhoenixQP2L and PhoenixDin6 models share one horizontal, DIN-rail
                        // hubs have their own, and other Phoenix hubs use the processor default.
                        horizontalLoadWire = processor.EnclosureType == EnclosureType.DinRailPanel
                            ? OneLineDrawingConstants.HorizontalFactorForDeviceConnectedToAthenaDinRailPanel
                            : processor.ModelAppearanceValue == ModelAppearanceType.QuantumHubs.PhoenixQP2L.ToString() ||
                              processor.ModelAppearanceValue == ModelAppearanceType.QuantumHubs.PhoenixDin6.ToString()
                                ? OneLineDrawingConstants.HorizontalFactorForDeviceConnectedToPhoenixQP2LProcessorLink
                                : OneLineDrawingConstants.HorizontalFactorForDeviceConnectedToPhoenixProcessor;
                    }
                    else
                    {
                        horizontalLoadWire = OneLineDrawingConstants.HorizontalFactorForDeviceConnectedToQP2;
                    }
                }
                else if (destinationLoad is IOneLineBallastZone || destinationLoad is IOneLineBallastInterface || destinationLoad is IOneLineSwitchLeg)
                {
                    // Ballast interfaces and switch legs are first mapped to their owning zone, so
                    // all three line up on that zone's loop column.
                    var zone = GetZoneInOneLineItem(destinationLoad);
                    verticalLoadWire = OneLineDrawingConstants.BaseVerticalLoadForProcessorZone;
                    horizontalLoadWire = OneLineDrawingConstants.DefaultHorizontalFactorForProcessorZones;
                    // For example, a zone on loop index 1 ends at the default processor-zone
                    // factor plus 1.
                    horizontalLoadWire += GetIndexOfEcosystemLoopWhereBallastZoneIsAssigned(zone);
                }
                else if (destinationLoad is OneLineInformationItem)
                {
                    // Information items get their own vertical. Any other destination in this
                    // block keeps FirstLoadWire and the incoming horizontal.
                    verticalLoadWire = OneLineDrawingConstants.VerticalFactorForOneLineInformationItemWithQP2;
                }
            }
            else if (processor.EnclosureType == EnclosureType.RA3ConstantTopology)
            {
                // As in the device case above, the incoming horizontal is read as a step count
                // before it is replaced by the fixed LV panel factor.
                verticalLoadWire = OneLineDrawingConstants.LVPanelLinkAVerticalPosition - (horizontalLoadWire * OneLineDrawingConstants.LVPanelVerticalFactor);
                horizontalLoadWire = OneLineDrawingConstants.LVPanelHorizontalFactor;
            }
            else if (processor.EnclosureType == EnclosureType.myRoomProcessor)
            {
                // Here the incoming horizontal selects the link: 0 picks link A and any other
                // value picks link B. It is then replaced by the fixed horizontal.
                verticalLoadWire = horizontalLoadWire == 0
                    ? OneLineDrawingConstants.myRoomLinkAVerticalFactor
                    : OneLineDrawingConstants.myRoomLinkBVerticalFactor;
                horizontalLoadWire = OneLineDrawingConstants.myRoomHorizontalFactor;
            }
            else if (processor.EnclosureType.IsQSDinRailPanel())
            {
                verticalLoadWire = horizontalLoadWire == 0
                    ? OneLineDrawingConstants.ProcessorLinkAVerticalFactor
                    : OneLineDrawingConstants.ProcessorLinkBVerticalFactor;
                // QS DIN-rail processors use a fixed literal horizontal for both links.
                horizontalLoadWire = 35;
            }
            else if (horizontalLoadWire == 0)
            {
                verticalLoadWire = OneLineDrawingConstants.ProcessorLinkAVerticalFactor;
                // On link A only, QP4 processors use their own horizontal; link B below always
                // uses the standard processor factor.
                horizontalLoadWire = processorTypeQP4
                    ? OneLineDrawingConstants.QP4ProcessorHorizontalFactor
                    : OneLineDrawingConstants.ProcessorHorizontalFactor;
            }
            else
            {
                verticalLoadWire = OneLineDrawingConstants.ProcessorLinkBVerticalFactor;
                horizontalLoadWire = OneLineDrawingConstants.ProcessorHorizontalFactor;
            }
        }
        else if ((sourceDevice is IOneLineDevice && destinationLoad is IOneLineDevice && sourceDevice != destinationLoad) &&
                 (destinationControlStation == null || destinationControlStation.IsPico==false))
        {
            // This catches any device-to-device line between two different items unless the
            // destination is an IsPico station. The ESN, supply and control-station branches below
            // therefore only see pairs where one side is not an IOneLineDevice, the items are the
            // same, or the destination is a Pico. Vertical 0 keeps the start point's vertical and
            // leaves the horizontal as passed in.
            verticalLoadWire = 0;
        }
        else if (sourceDeviceType == OneLineItemType.AetherESN)
        {
            // Modular panels use ESNNonUSVerticalOffset and the rest use ESNVerticalOffset.
            if (((OneLineESN)sourceDevice).IsModularPanel)
            {
                verticalLoadWire = OneLineDrawingConstants.ESNNonUSVerticalOffset;
            }
            else
            {
                verticalLoadWire = OneLineDrawingConstants.ESNVerticalOffset;
            }

            // Sensor destinations then discard the panel offset and take the incoming horizontal
            // as their vertical; a caller passing 0.6 gets 0.6 back.
            if (destinationLoad.OneLineItemType == OneLineItemType.Sensor)
            {
                verticalLoadWire = horizontalLoadWire;
            }
        }
        else if (sourceDeviceType == OneLineItemType.ESNZeroToTenSwitched)
        {
            // Same rules as the AetherESN branch, applied to the OneLineESNZeroToTenSwicthed
            // source.
            if (((OneLineESNZeroToTenSwicthed)sourceDevice).IsModularPanel)
            {
                verticalLoadWire = OneLineDrawingConstants.ESNNonUSVerticalOffset;
            }
            else
            {
                verticalLoadWire = OneLineDrawingConstants.ESNVerticalOffset;
            }

            if (destinationLoad.OneLineItemType == OneLineItemType.Sensor)
            {
                verticalLoadWire = horizontalLoadWire;
            }
        }
        else if (sourceDeviceType == OneLineItemType.PowerSupply)
        {
            // When the shade branch above did not match, these supply types fall back to fixed
            // verticals and keep the incoming horizontal.
            verticalLoadWire = OneLineDrawingConstants.DeviceRowFirstLoadWire;
        }
        else if (sourceDeviceType == OneLineItemType.MultiSenseShadePowerSupply)
        {
            verticalLoadWire = OneLineDrawingConstants.QSPowerSupplyVerticalFactor;
        }
        else if (sourceDeviceType == OneLineItemType.RetractionPowerSupplyModule)
        {
            verticalLoadWire = OneLineDrawingConstants.JBoxPowerSupplyVerticalFactor;
        }
        else if (sourceDeviceType == OneLineItemType.ControlStation && !IsStandaloneDimmerOrSwitch(sourceDevice))
        {
            // Stations that are not standalone dimmers or switches pick a vertical from their
            // first device: a lone IsEuroSeetouch device first, then PalladiomArchitrave5 or 9,
            // and otherwise the generic control-station factor.
            var controlStation = sourceDevice as IOneLineControlStation;
            // Count is checked before index 0 is read, so an empty station falls through to the
            // generic factor.
            if (controlStation.ControlStationDevices.Count == 1 && controlStation.ControlStationDevices[0].IsEuroSeetouch)
            {
                verticalLoadWire = OneLineDrawingConstants.EuroSeetouchSensorVerticalLoadFactor;
            }
            else if (controlStation.ControlStationDevices.Count > 0
                     && (controlStation.ControlStationDevices[0].ControlStationDeviceType is ControlStationDeviceType.PalladiomArchitrave5
                        or ControlStationDeviceType.PalladiomArchitrave9))
            {
                verticalLoadWire = OneLineDrawingConstants.ArchitraveSensorVerticalLoadFactor;
            }
            else
            {
                verticalLoadWire = OneLineDrawingConstants.ControlStationSensorVerticalLoadFactor;
            }
        }
        else if (sourceDeviceType == OneLineItemType.AetherSensor && (destinationLoad.OneLineItemType == OneLineItemType.Sensor
                                                                      || destinationControlStation != null && destinationControlStation.IsPico))
        {
            // For a Pico destination, the sensor comes from its first ganged device. For a sensor
            // destination, the as-cast is used; a null result is treated as wired and goes to the
            // switch below.
            var oneligSensor = destinationControlStation != null ? destinationControlStation.ControlStationDevices[0].OneLineSensor : destinationLoad as IOneLineSensor;

            if (oneligSensor is { IsWireLess: true })
            {
                verticalLoadWire = OneLineDrawingConstants.QSMSensorFirstVerticalFactor;
            }
            else
            {
                // Wired sensors are placed by load wire: 3, 4, and 5 or 6 each have a factor, and
                // any other wire keeps FirstLoadWire.
                switch (destinationLoad.ConnectedToLoadWire)
                {
                    case 3:
                        verticalLoadWire = OneLineDrawingConstants.QSMSensorFirstVerticalFactor;
                        break;
                    case 4:
                        verticalLoadWire = OneLineDrawingConstants.QSMSensorSecondVerticalFactor;
                        break;
                    case 5 or 6: //+1 one for sensor 3 of QSE and 716T sensor in handle devices
                        verticalLoadWire = OneLineDrawingConstants.QSMSensorThirdVerticalFactor;
                        break;
                }
            }
        }
        else if (sourceDeviceType == OneLineItemType.ESNP &&
                 destinationLoad.OneLineItemType == OneLineItemType.ESNSetUpKit_ESNP)
        {
            // Horizontal factor and vertical factor set to connect lines between dali esn and ESN setup kit.
            horizontalLoadWire = OneLineDrawingConstants.ESNPHorizontalLoadWire;
            verticalLoadWire = OneLineDrawingConstants.ESNPVerticalLoadWire;
        }
        else if (sourceDeviceType == OneLineItemType.ContactClosureInterface)
        {
            // Zone destinations shift the incoming horizontal. Any other destination gets a fixed
            // sensor column and the third-sensor next-page vertical.
            if (destinationLoad.OneLineItemType == OneLineItemType.Zone)
            {
                verticalLoadWire = OneLineDrawingConstants.ContactClosureInterfaceVerticalLoadFactor;
                horizontalLoadWire += OneLineDrawingConstants.ContactClosureInterfaceHorizontalOffset;
            }
            else
            {
                verticalLoadWire = OneLineDrawingConstants.ContactClosureInterfaceThirdSensorVerticalFactorNextPageReference;
                horizontalLoadWire =
                    OneLineDrawingConstants.ContactClosureInterfaceSensorHorizontalFactor;
            }
        }
        else if (sourceDeviceType.IsPowPakOneLineItem())
        {
            // Only the vertical is fixed here, so a PowPak source keeps the horizontal set by the
            // power-pack block at the top.
            verticalLoadWire = OneLineDrawingConstants.PowPakCCOEcoRelayStartPoint;
        }
        else if ((sourceDeviceType == OneLineItemType.AuxiliaryZone ||
                  sourceDeviceType == OneLineItemType.PowerSupplyZone71) &&
                 destinationLoad is IOneLineZone)
        {
            // Auxiliary zones and PowerSupplyZone71 use the PowPak vertical only for zone
            // destinations; other destinations from these sources keep the default.
            verticalLoadWire = OneLineDrawingConstants.PowPakVerticalLoadFactor;
        }
        else if (sourceDeviceType == OneLineItemType.StairwellFixture)
        {
            verticalLoadWire = OneLineDrawingConstants.StairwellFixtureFromVerticalFactor;
        }
        else if (IsStandaloneDimmerOrSwitch(sourceDevice))
        {
            // Triac zones and power boosters get VerticalLoadFactorForStandaloneMaestro; every
            // other destination gets VerticalLoadFactorForCompanions.
            if ((destinationLoad is IOneLineTriacZone || destinationLoad.OneLineItemType == OneLineItemType.PowerBooster)
                == true)
            {
                verticalLoadWire = OneLineDrawingConstants.VerticalLoadFactorForStandaloneMaestro;
            }
            else
            {
                verticalLoadWire = OneLineDrawingConstants.VerticalLoadFactorForCompanions;
            }
        }
        else if (sourceDeviceType == OneLineItemType.BlockConnection)
        {
            // This source and the ones below, except GrafikEye, draw straight across with vertical
            // 0 at a fixed horizontal column for their type.
            verticalLoadWire = 0;
            horizontalLoadWire = OneLineDrawingConstants.BlockConnectionLoadWire;
        }
        else if (IsPhotocellPkgSensor(sourceDevice))
        {
            verticalLoadWire = 0;
            horizontalLoadWire = OneLineDrawingConstants.HorizontalLoadWireForMultiplePhotoSensorsOnSameInput;
        }
        else if (sourceDeviceType == OneLineItemType.QSLinkPartitionSensorPowerSupply)
        {
            verticalLoadWire = 0;
            horizontalLoadWire = OneLineDrawingConstants.HorizontalOffsetForPartitionSensorPowerSupply;
        }
        else if (sourceDeviceType == OneLineItemType.GRAFIKEye)
        {
            // GrafikEye sources set only the vertical and keep the incoming horizontal.
            verticalLoadWire = OneLineDrawingConstants.GrafikEyeVerticalOffset;
        }
        else if (sourceDeviceType == OneLineItemType.PowerBooster)
        {
            verticalLoadWire = 0;
            horizontalLoadWire = OneLineDrawingConstants.HorizontalFactorForPowerBooster;
        }
        else if (sourceDeviceType == OneLineItemType.BallastModules)
        {
            verticalLoadWire = 0;
            horizontalLoadWire = OneLineDrawingConstants.HorizontalFactorForBMJXPJ;
        }
        else if (sourceDeviceType.IsDartAccessoryDevice())
        {
            verticalLoadWire = 0;
            horizontalLoadWire = OneLineDrawingConstants.HorizontalLoadFactorForDartAccessory;
        }

        // Only the vertical is returned; callers read the horizontal back through the ref
        // parameter.
        return verticalLoadWire;
    }

    /// <summary>
    /// Based on the respective destination device the horizontalLoadFactor will be set.
    /// This will be called for the devices which has only one row.
    /// </summary>
    public static double SetHorizontalLoadFactorForDevice(IOneLineItem destinationLoad)
    {
        // Stays 0 for destinations that none of the branches below match.
        var horizontalLoadFactor = 0.0;

        // Null is checked here first, and the Zone branch below also accepts null, so a missing
        // destination ends at 8.
        if (destinationLoad != null && destinationLoad.OneLineItemType == OneLineItemType.ControlStation)
        {
            horizontalLoadFactor = -1;
            var controlStation = destinationLoad.GetObjectOfType<IOneLineControlStation>();
            // This is the index of the first active device. When no device is active,
            // FirstOrDefault gives null, IndexOf reports -1, and the default result becomes -1
            // minus one gap.
            var connectorIndex = controlStation.ControlStationDevices.IndexOf(controlStation.ControlStationDevices
                .Where(device => device.IsActive).FirstOrDefault());
            // The branch is chosen by the first device's type, so ControlStationDevices must not
            // be empty.
            var controlStationDeviceType = controlStation.ControlStationDevices[0].ControlStationDeviceType;

            if (controlStationDeviceType == ControlStationDeviceType.PalladiomArchitrave5 ||
                controlStationDeviceType == ControlStationDeviceType.PalladiomArchitrave9)
            {
                horizontalLoadFactor = OneLineDrawingConstants.StartIndex;
            }
            else if (controlStationDeviceType == ControlStationDeviceType.QSSlider)
            {
                // For the slider end point, a first active device at index 1 gives gap times
                // NumberOfGangsTakenByQSSlider and no further gaps. At index 3 it gives the same
                // gang span plus two gaps.
                horizontalLoadFactor =
                    GetQSSliderHorizontalOffsetForControlStation(controlStation.ControlStationDevices[0],
                        connectorIndex, false);
                horizontalLoadFactor =
                    horizontalLoadFactor +
                    (OneLineDrawingConstants.GapBetweenControlStationDevice * (connectorIndex - 1));
            }
            else
            {
                // Other stations start at -1 and add one gap per position; a first active device
                // at index 2 gives -1 plus two gaps.
                horizontalLoadFactor = horizontalLoadFactor +
                                       (OneLineDrawingConstants.GapBetweenControlStationDevice * connectorIndex);
            }
        }
        else if (destinationLoad == null || destinationLoad.OneLineItemType == OneLineItemType.Zone ||
                 destinationLoad.OneLineItemType == OneLineItemType.SwitchLeg)
        {
            // Zones, switch legs and a null destination share a fixed literal end point.
            horizontalLoadFactor = 8;
        }
        else if (destinationLoad != null && destinationLoad.OneLineItemType == OneLineItemType.TLinkReferenceReference)
        {
            horizontalLoadFactor = OneLineDrawingConstants.HorizontalOffsetForTTap;
        }
        else if (destinationLoad is IOneLinePanel)
        {
            // GrafikPanel enclosures and GenericPanel items labeled GpLabeledPowerPanel share the
            // GP end point; all other panels use the XPLP one.
            if ((destinationLoad as IOneLinePanel).EnclosureType == EnclosureType.GrafikPanel ||
                (destinationLoad.OneLineItemType == OneLineItemType.GenericPanel &&
                 (destinationLoad as IOneLinePanel).PanelType == PanelType.GpLabeledPowerPanel))
            {
                horizontalLoadFactor = OneLineDrawingConstants.GPPanelHorizontalEndPointfactor;
            }
            else
            {
                horizontalLoadFactor = OneLineDrawingConstants.XPLPPanelHorizontalEndPointfactor;
            }
        }
        else if (destinationLoad != null && destinationLoad.OneLineItemType == OneLineItemType.DMXInput)
        {
            horizontalLoadFactor = OneLineDrawingConstants.HorizontalFactorForDMXInput;
        }
        else if (destinationLoad.OneLineItemType == OneLineItemType.DinPowerSupplies)
        {
            // destinationLoad is known to be non-null here, because the Zone branch above already
            // caught null.
            horizontalLoadFactor = OneLineDrawingConstants.HorizontalFactorForDinRailPowerSupply;
        }

        return horizontalLoadFactor;
    }

    /// <summary>
    /// Based on the respective destination device the horizontalLoadFactor will be set.
    /// This will be called for the device with 2 rows.
    /// </summary>
    public static void SetHorizontalLoadFactorForDeviceWithLastIndex(ref double horizontalLoadFactor,
        IOneLineItem sourceDevice, ref int remainingDevicesCount, OneLineItemType oneLineItemType)
    {
        // Computes the start point on a two-row device. Only the control-station case updates
        // remainingDevicesCount. The checks that follow are independent ifs, so a later one
        // replaces or adds to the value left by an earlier one.
        if (oneLineItemType == OneLineItemType.ControlStation)
        {
            var controlStation = sourceDevice.GetObjectOfType<IOneLineControlStation>();
            // Finds the last device whose PositionOnLink is not -1 and turns its index into a
            // count. With no such device, IndexOf gives -1 and the count becomes 0.
            var connectorIndex = controlStation.ControlStationDevices.IndexOf(controlStation.ControlStationDevices
                .Where(device => device.PositionOnLink != -1).LastOrDefault());
            connectorIndex++;

            if (controlStation.ControlStationDevices[0].ControlStationDeviceType ==
                ControlStationDeviceType.QSSlider)
            {
                // For the slider start point, a last placed device at index 0 gives connectorIndex
                // 1 and so a single gap. Index 2 gives 3, and so gap times
                // NumberOfGangsTakenByQSSlider plus two gaps.
                horizontalLoadFactor =
                    GetQSSliderHorizontalOffsetForControlStation(controlStation.ControlStationDevices[0],
                        connectorIndex, true);
                horizontalLoadFactor = horizontalLoadFactor +
                                       (OneLineDrawingConstants.GapBetweenControlStationDevice *
                                        (connectorIndex - 1));
            }
            else if (controlStation.ControlStationDevices[0].ControlStationDeviceType ==
                     ControlStationDeviceType.PalladiomSquareFourButton)
            {
                // PalladiomSquareFourButton stations use one gap per counted device plus the
                // single-device SqPal4Button shift.
                horizontalLoadFactor =
                    GetHorizontalLoadFactorForSingleSquarePalladiom(horizontalLoadFactor, controlStation,
                        connectorIndex);
            }
            else if (controlStation.ControlStationDevices[0].ControlStationDeviceType ==
                     ControlStationDeviceType.PalladiomThermostat)
            {
                // Thermostats widen each step by an extra factor; connectorIndex 2 gives twice
                // (gap plus thermostat factor).
                horizontalLoadFactor = (OneLineDrawingConstants.GapBetweenControlStationDevice +
                                        OneLineDrawingConstants.HorizontalLoadFactorForPalladiomThermostat) *
                                       connectorIndex;
            }
            else
            {
                horizontalLoadFactor = OneLineDrawingConstants.GapBetweenControlStationDevice * connectorIndex;
            }

            // Counts the devices after the last placed one; four devices with the last placed at
            // index 1 leave 4 - 2 = 2.
            remainingDevicesCount = controlStation.ControlStationDevices.Count - connectorIndex;
        }

        // Shade supply types start at the left QS link insertion point, whatever value was passed
        // in.
        if (oneLineItemType == OneLineItemType.RetractionPowerSupplyModule ||
            oneLineItemType == OneLineItemType.MultiSenseShadePowerSupply)
        {
            horizontalLoadFactor = OneLineDrawingConstants.QSLinkLeftInsertionPointX;
        }

        if (oneLineItemType == OneLineItemType.DinPowerSupplies)
        {
            // DIN power supplies start from the same insertion point, moved by the DIN-rail supply
            // factor.
            horizontalLoadFactor = OneLineDrawingConstants.QSLinkLeftInsertionPointX +
                                   OneLineDrawingConstants.HorizontalFactorForDinRailPowerSupply;
        }

        if (oneLineItemType == OneLineItemType.TLinkReferenceReference)
        {
            horizontalLoadFactor = OneLineDrawingConstants.HorizontalFactorForLastColumnTLink;
        }

        // Panels add the line offset to the current value: once for other panels, and twice for
        // GrafikPanel enclosures or GP-labeled generic panels. The generic-panel part only matches
        // when oneLineItemType is GenericPanel.
        if (sourceDevice is IOneLinePanel)
        {
            horizontalLoadFactor += OneLineDrawingConstants.PanelHorizontalLineOffset;
            if ((sourceDevice as IOneLinePanel).EnclosureType == EnclosureType.GrafikPanel ||
                (oneLineItemType == OneLineItemType.GenericPanel &&
                 (sourceDevice as IOneLinePanel).PanelType == PanelType.GpLabeledPowerPanel))
            {
                horizontalLoadFactor += OneLineDrawingConstants.PanelHorizontalLineOffset;
            }
        }
    }

    /// <summary>
    /// This function returns the vertical factor of one line sensor(contact closure interface sensors).
    /// </summary>
    /// <param name="verticalFactor">Input vertical factor</param>
    /// <param name="connectedToLoadWire">Connected to load wire index</param>
    public static double GetVerticalFactorForOneLineSensorConnectedToLoadWire(double verticalFactor, int connectedToLoadWire)
    {
        // The result moves by one next-page reference step per wire after the first: wire 1
        // returns the load-wire base, and wire 3 returns the base minus two steps.
        verticalFactor = OneLineDrawingConstants.ContactClosureInterfaceSensorLoadWireFactor -
                         ((connectedToLoadWire - 1) * OneLineDrawingConstants.ContactClosureInterfaceSensorVerticalFactorNextPageReference);
        return verticalFactor;
    }

    /// <summary>
    /// To interpret the vertical offset at which the Page Reference shoud be rendered.
    /// </summary>
    /// <param name="connectedToLoadWire">The total loads occupied by the Contact Closure Interface Sensors</param>
    /// <returns></returns>
    public static double GetVerticalFactorForOneLineSensorUsingPageReference(IOneLineItem souce,
        ref double connectedToLoadWire)
    {
        // DIN-rail panels start from the negated reference step; other sources start from the
        // next-page offset.
        var verticalFactor = OneLineUtils.IsDinRailPanel(souce)
            ? -OneLineDrawingConstants.ContactClosureInterfaceSensorVerticalFactorNextPageReference
            : OneLineDrawingConstants.ContactClosureInterfaceNextPageVerticalOffset;

        // Each wire beyond the first moves the reference one more step, so 3 wires subtract two
        // steps; values of 1 or less subtract nothing.
        if (connectedToLoadWire > 1)
        {
            verticalFactor -= (connectedToLoadWire - 1) *
                              OneLineDrawingConstants.ContactClosureInterfaceSensorVerticalFactorNextPageReference;
        }

        if (OneLineUtils.IsDinRailPanel(souce))
        {
            // For DIN-rail panels, the ref argument is also an output. It is overwritten with the
            // QS panel reference horizontal factor, so callers must read it back after the call.
            connectedToLoadWire = OneLineDrawingConstants.QSPanelHorizontalFactorForRef;
        }

        return verticalFactor;
    }

    /// <summary>
    /// Defines vertical load wires for destination sensors.
    /// </summary>    
    public static double GetVerticalLoadWireForDestinationSensors(IOneLineItem sourceItem,
        IOneLineItem destinationLoad, double connectedToLoadWire, ref double horizontalLoadFactor)
    {
        // A source that is not an IOneLineDevice leaves type at its default and skips the
        // enclosure block, going straight to the power-pack and standalone checks.
        var sourceDevice = sourceItem as IOneLineDevice;
        // When no branch matches, the wire index passed in is returned unchanged as the vertical.
        var verticalLoadWire = connectedToLoadWire;
        var type = default(OneLineItemType);

        if (sourceDevice != null)
        {
            type = sourceDevice.OneLineItemType;
        }

        // Enclosure types are matched in order, so a device with an Adaptive_S or
        // Quantum_Switching_Enclosure type never reaches the IsModularPanel test.
        if (sourceDevice != null && sourceDevice.IsEnclosureDevice)
        {
            if (sourceDevice.EnclosureDeviceType == EnclosureDeviceType.Adaptive_S)
            {
                // Wire 1 sits at the sensor offset, and wire 3 sits two MarginBetweenSensors less.
                verticalLoadWire = OneLineDrawingConstants.ESNNonUSSensorVerticalOffset -
                                   ((connectedToLoadWire - 1) * OneLineDrawingConstants.MarginBetweenSensors);
                horizontalLoadFactor = OneLineDrawingConstants.EsnAdaptiveNonUSHorizontalFactor;
            }
            else if (sourceDevice.EnclosureDeviceType == EnclosureDeviceType.Quantum_Switching_Enclosure)
            {
                verticalLoadWire = OneLineDrawingConstants.ESNNonUSSensorVerticalOffset -
                                   ((connectedToLoadWire - 1) * OneLineDrawingConstants.MarginBetweenSensors);
                horizontalLoadFactor = OneLineDrawingConstants.MQSESwitchingHorizontalLoadFactor;
            }
            else if (sourceDevice.IsModularPanel)
            {
                verticalLoadWire = OneLineDrawingConstants.ESNNonUSSensorVerticalOffset -
                                   ((connectedToLoadWire - 1) * OneLineDrawingConstants.MarginBetweenSensors);
                horizontalLoadFactor = OneLineDrawingConstants.RightMostHorizontalLoadWireForESNDali;
            }
            else if (sourceDevice.EnclosureDeviceType == EnclosureDeviceType.AetherQuantumEnclosureSwitched ||
                     sourceDevice.EnclosureDeviceType == EnclosureDeviceType.AetherQuantum5AInConstantLoad ||
                     sourceDevice.EnclosureDeviceType == EnclosureDeviceType.Sivoia_QS_Enclosure ||
                     sourceDevice.EnclosureDeviceType == EnclosureDeviceType.Sivoia_QS_Constant ||
                     sourceDevice.EnclosureDeviceType == EnclosureDeviceType.Athena_SwitchedZeroTenV ||
                     sourceDevice.EnclosureDeviceType == EnclosureDeviceType.Athena_SwitchedNoZero10V ||
                     sourceDevice.EnclosureDeviceType == EnclosureDeviceType.AetherQuantumEnclosureSwitchedF ||
                     sourceDevice.EnclosureDeviceType == EnclosureDeviceType.AetherQuantumEnclosureConstantF)
            {
                // This enclosure group keeps the horizontal as passed in and only spaces sensors
                // from ESNSensorVerticalOffset.
                verticalLoadWire = OneLineDrawingConstants.ESNSensorVerticalOffset -
                                   ((connectedToLoadWire - 1) * OneLineDrawingConstants.MarginBetweenSensors);
            }
            else if (sourceDevice is IOneLineQSM)
            {
                // IOneLineQSM sensors share one vertical regardless of wire and sit at the
                // rightmost QSM column.
                verticalLoadWire = OneLineDrawingConstants.QSMSensorVerticalLoadFactor;
                horizontalLoadFactor = OneLineDrawingConstants.RightMostHorizontalLoadWireForQSM;
            }
            else if (type == OneLineItemType.ContactClosureInterface)
            {
                var vLF = 0.0;
                // Maps the destination's own wire to a step. Wire 1 and wires above 5 keep a step
                // of 0, so they land at the bare 0.42 literal.
                switch (destinationLoad.ConnectedToLoadWire)
                {
                    case 2:
                        vLF = OneLineDrawingConstants.ContactClosureInterfaceSensorVerticalFactorNextPageReference;
                        break;
                    case 3:
                        vLF = OneLineDrawingConstants.ContactClosureInterfaceFirstSensorVerticalFactorNextPageReference;
                        break;
                    case 4:
                        vLF = OneLineDrawingConstants.ContactClosureInterfaceSecondSensorVerticalFactorNextPageReference;
                        break;
                    case 5:
                        vLF = OneLineDrawingConstants.ContactClosureInterfaceThirdSensorVerticalFactorNextPageReference;
                        break;
                }

                horizontalLoadFactor = 8; //Starting Point for Sensor usingPageReferences
                verticalLoadWire =
                    0.42 -
                    vLF;
            }
            else if (OneLineUtils.IsDinRailPanel(sourceDevice))
            {
                var connectLoadVF = 0.0;
                // Each wire past the first shifts by one reference step, so wire 4 subtracts three
                // steps.
                if (destinationLoad.ConnectedToLoadWire > 1)
                {
                    connectLoadVF = (destinationLoad.ConnectedToLoadWire - 1) *
                                    OneLineDrawingConstants.ContactClosureInterfaceSensorVerticalFactorNextPageReference;
                }

                // Standard processors on DIN rail use the QS panel sensor column; other DIN-rail
                // panels use the DRP column.
                if (type == OneLineItemType.StandardProcessor)
                {
                    horizontalLoadFactor = OneLineDrawingConstants.QSPanelHorizontalFactorForSensors;
                }
                else
                {
                    horizontalLoadFactor = OneLineDrawingConstants.DRPHorizontalFactorForSensors;
                }
                verticalLoadWire =
                    OneLineDrawingConstants.DRPVerticalFactorForSensors
                    - connectLoadVF;
            }
            else if (type == OneLineItemType.StandardProcessor)
            {
                // Only standard processor enclosures that are not DIN-rail panels reach this;
                // their sensors use the emergency horizontal offset and the ELI vertical.
                horizontalLoadFactor = OneLineDrawingConstants.ProcessorToEmergencyHorizontalOffset;
                verticalLoadWire = OneLineDrawingConstants.TelneriaEliVerticalFactorForQP2;
            }
        }

        // This runs after the enclosure block and overrides its results when the source is a power
        // pack or a standalone dimmer or switch.
        if (sourceDevice is IOneLineStandalonePowerPack)
        {
            if (sourceDevice.OneLineItemType.IsPowPakOneLineItem())
            {
                horizontalLoadFactor = OneLineDrawingConstants.PowPakCCOECORelaySensorLoadWire;
                // The vertical comes from GetVerticalFactor, using the PowPak sensor horizontal
                // that was just set.
                verticalLoadWire = GetVerticalFactor(destinationLoad, sourceDevice, horizontalLoadFactor);
            }
            else if (type == OneLineItemType.AfterMarketPowerPack)
            {
                verticalLoadWire = OneLineDrawingConstants.VerticalFactorForPowerPackSensor;
                horizontalLoadFactor = OneLineDrawingConstants.HorizontalFactorForPowerPackSensor;
            }
            else
            {
                // Other standalone packs pass the current horizontal factor unchanged to
                // GetVerticalFactor.
                verticalLoadWire = GetVerticalFactor(destinationLoad, sourceDevice, horizontalLoadFactor);
            }
        }
        else if (IsStandaloneDimmerOrSwitch(sourceDevice))
        {
            // Control stations and sensors are spaced by load wire; wire 2 sits one
            // SensorMarginOffsetForStandaloneMaestro below the wireless-sensor base. Other
            // destinations keep the vertical already found.
            if (destinationLoad is IOneLineControlStation || destinationLoad is IOneLineSensor)
            {
                verticalLoadWire = OneLineDrawingConstants.BaseVerticalFactorForWirelessSensor -
                                   ((destinationLoad.ConnectedToLoadWire - 1) *
                                    OneLineDrawingConstants.SensorMarginOffsetForStandaloneMaestro);
            }

            // IsStandaloneDimmerOrSwitch has already checked the item type. Each extra gang moves
            // the sensor column, so 3 gangs add two HorizontalLoadWireOffsetForGangedSeeTouch
            // offsets.
            var controlStation = sourceDevice as OneLineControlStation;
            int controlStationCount = controlStation.ControlStationDevices.Count;
            horizontalLoadFactor = OneLineDrawingConstants.HorizontalLoadFactorForWirelessSensor +
                                   (controlStationCount - 1) *
                                   OneLineDrawingConstants.HorizontalLoadWireOffsetForGangedSeeTouch;
        }

        return verticalLoadWire;
    }

    /// <summary>
    /// Gives the vertical for a load line from the load, the device it is connected to and the
    /// line's horizontal. It stays DefaultVerticalFactor when no case applies.
    /// </summary>
    public static double GetVerticalFactor(IOneLineItem oneLineItem, IOneLineItem connectedDevice,
        double horizontalLoadWire)
    {
        var verticalFactor = OneLineDrawingConstants.DefaultVerticalFactor;
        if (oneLineItem is IOneLinePowerBooster)
        {
            // Power boosters are drawn at their parent triac zone's position, so the item is
            // swapped before the checks below.
            oneLineItem = (oneLineItem as OneLinePowerBooster).ParentZone as IOneLineTriacZone;
        }

        // Special Cases
        if (oneLineItem is IOneLineTriacZone)
        {
            // Triac zones are placed by their parent, in this order. Auxiliary and
            // PowerSupplyZone71 parents keep the default, and switchboard parents or PowPak relay
            // types use the relay start point. After that come DIN-rail, GrafikEye, Adaptive_S ESN
            // and IsViveReceptacle connections, and finally the generic padding.
            if (oneLineItem.Parent.OneLineItemType == OneLineItemType.AuxiliaryZone ||
                oneLineItem.Parent.OneLineItemType == OneLineItemType.PowerSupplyZone71)
            {
                verticalFactor = OneLineDrawingConstants.DefaultVerticalFactor;
            }
            else if (oneLineItem.Parent.OneLineItemType == OneLineItemType.SPSOSwitchBoardZone ||
                     oneLineItem.Parent.OneLineItemType == OneLineItemType.YspsSwitchBoardZone ||
                     oneLineItem.Parent.OneLineItemType == OneLineItemType.BSPSSwitchBoardZone ||
                     oneLineItem.OneLineItemType == OneLineItemType.XphPowPakRelay ||
                     oneLineItem.OneLineItemType == OneLineItemType.TransformerPowPakRelay ||
                     oneLineItem.OneLineItemType == OneLineItemType.SkylightPowPakRelay ||
                     oneLineItem.OneLineItemType == OneLineItemType.E4PowPakRelay ||
                     oneLineItem.OneLineItemType == OneLineItemType.SwitchBoardingPowPakRelay)
            {
                verticalFactor = OneLineDrawingConstants.PowPakCCOEcoRelayStartPoint;
            }
            else if (OneLineUtils.IsDinRailPanel(connectedDevice))
            {
                // DIN-rail lines step by the literal 0.04 per horizontal unit, so horizontal 5
                // gives the reference factor minus 0.2.
                verticalFactor = OneLineDrawingConstants.QSPanelVerticalFactorForRef - (horizontalLoadWire * 0.04);
            }
            else if (oneLineItem.Parent.OneLineItemType == OneLineItemType.GRAFIKEye)
            {
                // GrafikEye zones with power boosters are staggered by the horizontal; zones
                // without boosters share a single offset.
                verticalFactor = ((oneLineItem as IOneLineTriacZone).PowerBoosters.Count > 0)
                    ? OneLineDrawingConstants.TriacZonesPaddingForQSG -
                      (horizontalLoadWire * OneLineDrawingConstants.PowerBoosterVerticalOffset)
                    : OneLineDrawingConstants.GrafikEyeZoneWithoutPowerBoosterVerticalOffset;
            }
            else if (oneLineItem.Parent is OneLineESN &&
                     (oneLineItem.Parent as OneLineESN).EnclosureDeviceType == EnclosureDeviceType.Adaptive_S)
            {
                // Adaptive_S zones count from horizontal 3: 3 gives the base offset, and 5 gives
                // that offset minus two zone margins.
                verticalFactor = OneLineDrawingConstants.ESNAdaptiveVerticalLoadOffset - ((horizontalLoadWire - 3) * OneLineDrawingConstants.ESNAdaptiveMarginBetweenZones);
            }
            else if (OneLineUtils.IsViveReceptacle(connectedDevice))
            {
                // IsViveReceptacle connections move by gang position, so gang 2 subtracts twice
                // the gang multiplier. A zone that is not under a control station device keeps the
                // default.
                if (oneLineItem.Parent is OneLineControlStationDevice cctl)
                {
                    verticalFactor = OneLineDrawingConstants.ViveReceptacleLineVerticalFactor - (OneLineDrawingConstants.ViveReceptacleLineGangMultiplierFactor * cctl.GangPosition);
                }
            }
            else
            {
                // General case: one GapBetweenLoadWires per horizontal unit is taken from the
                // triac padding, so horizontal 2 gives the padding minus two gaps.
                verticalFactor = OneLineDrawingConstants.TriacZonesPadding -
                                              (horizontalLoadWire * OneLineDrawingConstants.GapBetweenLoadWires);
            }
        }
        else if (oneLineItem.OneLineItemType == OneLineItemType.BallastModules)
        {
            // Ballast modules are placed by the parent of their owning zone; only the three relay
            // parents listed move off the default.
            var parentOfZone = (GetZoneInOneLineItem(oneLineItem) as IOneLineItem).Parent;
            if (parentOfZone.OneLineItemType == OneLineItemType.YspsSwitchBoardZone ||
                parentOfZone.OneLineItemType == OneLineItemType.E4PowPakRelay ||
                parentOfZone.OneLineItemType == OneLineItemType.SwitchBoardingPowPakRelay)
            {
                verticalFactor = OneLineDrawingConstants.PowPakCCOEcoRelayStartPoint +
                                 OneLineDrawingConstants.PowPakCCOEcoRelayVerticalFactor;
            }
        }
        else if (oneLineItem is IOneLineBallastZone || IsHiddenBallastReferenceItem(oneLineItem))
        {
            // Ballast zones and hidden ballast references under the same relay parents sit one
            // relay step past the PowPak start point.
            if (oneLineItem.Parent.OneLineItemType == OneLineItemType.YspsSwitchBoardZone ||
                oneLineItem.Parent.OneLineItemType == OneLineItemType.E4PowPakRelay ||
                oneLineItem.Parent.OneLineItemType == OneLineItemType.SwitchBoardingPowPakRelay)
            {
                verticalFactor = OneLineDrawingConstants.PowPakCCOEcoRelayStartPoint +
                                 OneLineDrawingConstants.PowPakCCOEcoRelayVerticalFactor;
            }
        }
        else if (oneLineItem is IOneLineSensor)
        {
            // Sensors start with the horizontal as their vertical. A wired sensor attached to a
            // control station device is then placed by gang and sequence number.
            // DevicesConnectedTo must hold at least one entry.
            verticalFactor = horizontalLoadWire;
            var sensor = oneLineItem as IOneLineSensor;
            var palladiomForWiredSensor = sensor.DevicesConnectedTo[0] as IOneLineControlStationDevice;

            if (!sensor.IsWireLess && palladiomForWiredSensor != null)
            {
                // Example: gang 1 and sequence 2 give (2 + 2) / 2.0 = 2, minus the device gap
                // factor. The horizontal share is added, and the sum is subtracted from the
                // normalization value.
                verticalFactor = (((palladiomForWiredSensor.GangPosition) * 2) +
                                  sensor.SensorSequenceNumber) / 2.0 - OneLineDrawingConstants.ControlStationDeviceGapFactor;
                verticalFactor += horizontalLoadWire / OneLineDrawingConstants.ControlStationHorizontalToVerticalFactor;
                verticalFactor = OneLineDrawingConstants.ControlStationVerticalNormalizationValue - verticalFactor;
            }
            else if (connectedDevice is IOneLineStandalonePowerPack)
            {
                // Sensors on a standalone power pack use its fixed plug-in sensor vertical.
                verticalFactor = OneLineDrawingConstants.PowPakPlugInSensorVerticalFactor;
            }
        }
        else if (oneLineItem.OneLineItemType == OneLineItemType.ControlStation &&
                 (oneLineItem as IOneLineControlStation).IsPico)
        {
            // Pico stations follow the same rule as sensors: the horizontal becomes the vertical,
            // unless the connected device is a power pack.
            verticalFactor = horizontalLoadWire;

            if (connectedDevice is IOneLineStandalonePowerPack)
            {
                verticalFactor = OneLineDrawingConstants.PowPakPlugInSensorVerticalFactor;
            }
        }
        else if (oneLineItem is IOneLineControlStation && connectedDevice is IOneLineStandalonePowerPack)
        {
            // Any other control station under a power pack also gets the plug-in sensor vertical.
            verticalFactor = OneLineDrawingConstants.PowPakPlugInSensorVerticalFactor;
        }
        else if (oneLineItem is IOnelineESNSetupKit)
        {
            // For example, a horizontal of 4 yields 3.
            verticalFactor = horizontalLoadWire - 1; // to get the exact connection
        }
        else if (oneLineItem.OneLineItemType == OneLineItemType.RetractionPowerSupplyIn ||
                 oneLineItem.OneLineItemType == OneLineItemType.RetractionPowerSupplyOut)
        {
            // Retraction supply in and out points reuse the horizontal as their vertical.
            verticalFactor = horizontalLoadWire;
        }

        return verticalFactor;
    }

    /// <summary>
    /// Builds the label data for a connection line: a wire index, an optional gang position and a
    /// destination kind. The kind is D by default, R for sensors and stations, and T for zones,
    /// switch legs, ballast interfaces, power boosters and third-party zones.
    /// </summary>
    internal static ConnectionTypeData GetEffectiveWireIndex(IOneLineItem destinationLoad, IConnectionLine connectionLine)
    {
        var connectionTypeData = new ConnectionTypeData();
        // The wire starts at 1 and is replaced by the owner wire index whenever the destination is
        // connectable; each case below can refine it.
        var wireIndex = 1;
        int? gangPosition = null;
        var destinationType = DestinationType.D;
        // The source's type is read by the sensor, link-reference and ELI cases, so it must be set
        // for those destinations.
        var source = connectionLine.FromSource;
        // ToGanagedIndex selects which ganged device's sensor is used when the destination is a
        // control station.
        var gangedIndex = connectionLine.ToGanagedIndex;
        var referenceNumber = connectionLine.ReferenceNumber;

        if (destinationLoad is IConnectableOneLineItem connectableItem)
        {
            wireIndex = connectableItem.ConnectionOwnerWireIndex;
        }

        // A null destination returns wire 1, kind D and no gang position.
        if (destinationLoad != null)
        {
            switch (destinationLoad.OneLineItemType)
            {
                case OneLineItemType.Sensor:
                case OneLineItemType.ControlStation:
                {
                    destinationType = DestinationType.R;
                    var sensor = destinationLoad as IOneLineSensor;
                    var controlStation = destinationLoad as IOneLineControlStation;
                    // A control station is not itself a sensor, so the sensor of the device at
                    // gangedIndex is used; gangedIndex must be within ControlStationDevices.
                    if (sensor == null && controlStation != null)
                    {
                        sensor = controlStation.ControlStationDevices[gangedIndex].OneLineSensor;
                    }

                    if (sensor == null)
                    {
                        // A station or sensor with no sensor keeps kind R, the wire index found so
                        // far and no gang position.
                        break;
                    }

                    wireIndex = sensor.ConnectionOwnerWireIndex;
                    if (source.OneLineItemType == OneLineItemType.AfterMarketPowerPack)
                    {
                        // After-market power packs are labeled by the sensor's owner wire and
                        // never get a gang position.
                        break;
                    }

                    if (!sensor.IsWireLess)
                    {
                        if (sensor.DevicesConnectedTo[0] is IOneLineControlStationDevice wiredControlStationDevice)
                        {
                            // Wired sensors on a control station device are labeled by gang
                            // position plus the sensor's sequence number, for example gang 2 with
                            // sequence 1.
                            gangPosition = (int)wiredControlStationDevice.GangPosition;
                            wireIndex = (int)sensor.SensorSequenceNumber;
                        }
                        else if (sensor.DevicesConnectedTo[0] is IOneLineQSM)
                        {
                            wireIndex = sensor.ConnectionOwnerWireIndex;
                        }
                        else if (sensor.DevicesConnectedTo[0] is IOneLineGrafikEye)
                        {
                            // GrafikEye-connected sensors are labeled one wire past their owner
                            // index, so owner 3 gives 4.
                            wireIndex = sensor.ConnectionOwnerWireIndex + 1;
                        }
                    }
                    else
                    {
                        if (sensor.DevicesConnectedTo[0] is IOneLineControlStationDevice wirelessControlStationDevice)
                        {
                            gangPosition = (int)wirelessControlStationDevice.GangPosition;
                        }

                        // Wireless sensors always use wire 1, and get a gang position when they
                        // are paired to a control station device.
                        wireIndex = 1;
                    }

                    break;
                }

                case OneLineItemType.PowerBooster:
                {
                    destinationType = DestinationType.T;
                    var parentZone = (destinationLoad as IOneLinePowerBooster).ParentZone;
                    // Boosters are labeled with their parent zone's wire and gang.
                    wireIndex = parentZone.ConnectionOwnerWireIndex;
                    if (parentZone.Parent is IOneLineControlStationDevice controlStationDevice)
                    {
                        gangPosition = (int)controlStationDevice.GangPosition;
                    }

                    if (source is IOneLineGrafikEye)
                    {
                        // GrafikEye sources cap the index at 8: 11 becomes 8, while 5 stays 5.
                        wireIndex = Math.Min(wireIndex, 8);
                    }

                    break;
                }

                case OneLineItemType.SwitchLeg:
                {
                    destinationType = DestinationType.T;
                    // A switch leg takes its ballast zone's wire only when some leg of that zone
                    // has a OneLineELCD; otherwise it keeps its own connectable wire index.
                    var ballastZone = (destinationLoad as IOneLineSwitchLeg).Parent as IOneLineBallastZone;
                    if (ballastZone != null &&
                        ballastZone.ChildSwitchLegs.Any(swl => swl.OneLineELCD != null))
                    {
                        wireIndex = ballastZone.ConnectionOwnerWireIndex;
                    }

                    // The control station device, if any, sits two levels up, above the ballast
                    // zone.
                    if (destinationLoad.Parent.Parent is IOneLineControlStationDevice controlStationDevice)
                    {
                        gangPosition = (int)controlStationDevice.GangPosition;
                    }

                    if (source is IOneLineGrafikEye)
                    {
                        wireIndex = Math.Min(wireIndex, 8);
                    }

                    break;
                }

                case OneLineItemType.Zone:
                {
                    destinationType = DestinationType.T;
                    if (destinationLoad.Parent is IOneLineControlStationDevice controlStationDevice)
                    {
                        gangPosition = (int)controlStationDevice.GangPosition;
                    }

                    // Ballast zones are exempt from the GrafikEye cap of 8.
                    if (source is IOneLineGrafikEye && destinationLoad is not IOneLineBallastZone)
                    {
                        wireIndex = Math.Min(wireIndex, 8);
                    }

                    break;
                }

                // This range pattern relies on the load enum values lying between
                // ControlStationLoadFirst and ControlStationLoadLast. Loads under a control
                // station device get its gang and move one wire up, so owner wire 2 becomes 3.
                case >= OneLineItemType.ControlStationLoadFirst and <= OneLineItemType.ControlStationLoadLast:
                {
                    if (destinationLoad.Parent is IOneLineControlStationDevice controlStationDevice)
                    {
                        gangPosition = (int)controlStationDevice.GangPosition;
                        wireIndex++;
                    }

                    break;
                }

                case OneLineItemType.LinkReference:
                {
                    if (source.OneLineItemType == OneLineItemType.StandardProcessor)
                    {
                        // Processor link references are numbered from the reference number, so
                        // reference number 2 gives wire 3.
                        wireIndex = referenceNumber + 1;
                    }

                    break;
                }

                case OneLineItemType.EmergencyLightingInterfaceDevice:
                case OneLineItemType.RetractionPowerSupplyIn:
                case OneLineItemType.RetractionPowerSupplyOut:
                {
                    // These destinations follow the source's sensors. They take the wire after the
                    // last sensor of the last sensor group, or 1 when the group is missing or
                    // empty.
                    wireIndex = 1;
                    List<IOneLineSensor> lastSensorGroup = null;

                    if (source is IOneLineESN esn)
                    {
                        lastSensorGroup = esn.Sensors.LastOrDefault();
                    }
                    else if (source is IOneLineESNZeroToTenSwitched esnZeroToTenSwitched)
                    {
                        lastSensorGroup = esnZeroToTenSwitched.Sensors.LastOrDefault();
                    }
                    else if (source is IOneLineGrafikEye grafikEye)
                    {
                        lastSensorGroup = grafikEye.Sensors.LastOrDefault();
                    }
                    else if (source is IOneLineProcessor || source is IOneLineQSPanel)
                    {
                        // Processors and QS panels have no sensor group here, so the destination's
                        // own load wire stands.
                        wireIndex = destinationLoad.ConnectedToLoadWire;
                    }

                    if (lastSensorGroup != null && lastSensorGroup.Count > 0)
                    {
                        // For example, a last sensor on owner wire 4 puts the destination on wire
                        // 5.
                        wireIndex = lastSensorGroup.Last().ConnectionOwnerWireIndex + 1;
                    }

                    break;
                }

                case OneLineItemType.BallastInterface:
                {
                    destinationType = DestinationType.T;
                    if (destinationLoad.Parent.Parent.Parent is IOneLineControlStationDevice controlStationDevice)
                    {
                        gangPosition = (int)controlStationDevice.GangPosition;
                    }

                    if (source is IOneLineGrafikEye)
                    {
                        wireIndex = Math.Min(wireIndex, 8);
                    }

                    break;
                }

                case OneLineItemType.BallastZoneReference:
                {
                    var reference = destinationLoad as OneLineReference;
                    wireIndex = reference.ConnectionOwnerWireIndex;
                    if (reference.Parent is IOneLineLoop loop && source is IOneLineESN esn)
                    {
                        // ESN loops are labeled in steps of three, so the loop at index 1 gives
                        // wire 6. A loop not found in EnclosureLoops gives IndexOf -1 and wire 0.
                        wireIndex = (esn.EnclosureLoops.IndexOf(loop) + 1) * 3;
                    }

                    break;
                }

                case OneLineItemType.ThirdPartyZone:
                {
                    // Third-party zones only change the kind to T and keep the connectable wire
                    // index.
                    destinationType = DestinationType.T;
                    break;
                }
            }
        }

        // The gang position stays null in every case that did not find a control station device.
        connectionTypeData.connectionLineWireIndex = wireIndex;
        connectionTypeData.destinationType = destinationType;
        connectionTypeData.gangPosition = gangPosition;
        return connectionTypeData;
    }

    #endregion Horizontal And Vertical Offset Factors
}
