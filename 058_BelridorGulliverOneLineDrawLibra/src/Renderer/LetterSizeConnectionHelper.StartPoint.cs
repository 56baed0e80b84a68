/*
 * Computes the start point of a connection line and chooses its routing shape on letter-size
 * one-line diagrams. GetStartPoint begins with a default vertical offset and the caller's
 * horizontal offset. It replaces or adjusts one or both offsets by the source item's type, and
 * often by the destination's. It then passes them, with the source cell's page row, column and
 * section, to ConnectionPointCalculator.GetPhysicalPoint. GetConnectionLineType starts from
 * UpRight, asks LetterSizeDrawingHelper whether an upside-right route fits, and narrows the shape
 * by grid positions and item types. Neither method stores anything between calls.
 */
using System;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using static Belridor.Gulliver.DomainObjects.OneLine.OneLineInformationItem;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public static partial class LetterSizeConnectionHelper
    {
        /// <summary>
        /// Get Start Point of connection line
        /// </summary>
        /// <param name="sourceDevice"></param>
        /// <param name="destinationLoad"></param>
        /// <param name="connectionEndPointIndexes"></param>
        /// <param name="horizontalLoadWire"></param>
        /// <returns></returns>
        private static Point GetStartPoint(IOneLineItem sourceDevice, IOneLineItem destinationLoad, ConnectionEndPointIndexes connectionEndPointIndexes, double horizontalLoadWire)
        {
            // Default vertical offset. Every branch that does not assign it keeps this value, and
            // the horizontal offset stays as passed in unless a branch replaces it.
            double verticalLoadWire = OneLineDrawingConstants.FirstLoadWire;
            // Panel sources take their own offsets only when the destination is a panel-schedule
            // reference. A panel feeding anything else falls through to the general chain in the
            // final else.
            if (sourceDevice.OneLineItemType == OneLineItemType.OneLineGPPanel && destinationLoad.OneLineItemType.IsReferenceForLoadsToPanelSchedule())
            {
                // Both offsets come from the panel itself, so the caller's horizontalLoadWire is
                // not used for GP panels.
                verticalLoadWire = PanelVerticalStratPointCalculator(sourceDevice);
                horizontalLoadWire = GPPanelHorizontalPointCalculator(sourceDevice);
            }
            else if (sourceDevice.OneLineItemType == OneLineItemType.OneLineXPPanel && destinationLoad.OneLineItemType.IsReferenceForLoadsToPanelSchedule())
            {
                verticalLoadWire = PanelVerticalStratPointCalculator(sourceDevice);
                // XP and LP panels share the panel vertical calculator but use a fixed horizontal
                // constant instead of a per-panel calculation.
                horizontalLoadWire = OneLineDrawingConstants.XPPanelHorizontalFactor;
            }
            else if (sourceDevice.OneLineItemType == OneLineItemType.OneLineLPPanel && destinationLoad.OneLineItemType.IsReferenceForLoadsToPanelSchedule())
            {
                verticalLoadWire = PanelVerticalStratPointCalculator(sourceDevice);
                horizontalLoadWire = OneLineDrawingConstants.LPPanelHorizontalFactor;
            }
            else if (sourceDevice.OneLineItemType == OneLineItemType.OneLineGenericPanel && destinationLoad.OneLineItemType.IsReferenceForLoadsToPanelSchedule())
            {
                // Generic panels use their own vertical and horizontal calculators rather than the
                // shared panel ones.
                verticalLoadWire = GenericPanelVerticalStartPointCalculator(sourceDevice);
                horizontalLoadWire = GenericPanelHorizontalPointCalculator(sourceDevice);
            }
            else if (sourceDevice.OneLineItemType == OneLineItemType.OneLineInternetEnabledFixture || sourceDevice is IOneLineComputerSystem)
            {
                if (sourceDevice.OneLineItemType == OneLineItemType.OneLineInternetEnabledFixture)
                {
                    // Internet-enabled fixtures ignore both the grid row and the caller's
                    // horizontal offset.
                    verticalLoadWire = OneLineDrawingConstants.BacNetStartPointVerticalFactor;
                    horizontalLoadWire = OneLineDrawingConstants.BacNetStartPointHorizontalFactor;
                }
                else
                {
                    // For computer systems the vertical offset first depends on whether the source
                    // sits in the grid's device row.
                    if (connectionEndPointIndexes.SourceCellRowIndexInGrid == OneLineDrawingConstants.DeviceRowIndex)
                    {
                        verticalLoadWire = OneLineDrawingConstants.ComputerSystemDeviceRowVerticalFactor;
                    }
                    else
                    {
                        verticalLoadWire = OneLineDrawingConstants.ComputerSystemVerticalFactor;
                    }

                    // When this holds, the row-dependent vertical offset from above is kept and
                    // only the horizontal offset changes. It needs both ends to be network
                    // switches, with the source in a larger grid column than the destination.
                    // destinationLoad is tested for null here.
                    if (destinationLoad != null && destinationLoad.OneLineItemType == OneLineItemType.OneLineNetworkSwitch &&
                        sourceDevice.OneLineItemType == OneLineItemType.OneLineNetworkSwitch &&
                        connectionEndPointIndexes.SourceCellColumnIndexInGrid > connectionEndPointIndexes.DestinationCellColumnIndexInGrid)
                    {
                        horizontalLoadWire = OneLineDrawingConstants.SecondColumnStartPointHorizontalFactor;
                    }
                    else if (sourceDevice is IOneLineComputerSystem)
                    {
                        // Replaces both offsets, including the row-dependent vertical value chosen
                        // above.
                        verticalLoadWire = OneLineDrawingConstants.ComputerSystemStartPointVerticalFactor;
                        horizontalLoadWire = OneLineDrawingConstants.ComputerSystemStartPointHorizontalFactor;
                    }
                    else
                    {
                        horizontalLoadWire = OneLineDrawingConstants.GulliverNetworkDiagramStartPointHorizontalFactor;
                    }
                }
            }
            else if (sourceDevice.OneLineItemType == OneLineItemType.OneLineEmergencyLightingInterfaceDevice)
            {
                // Only an IOneLineEmergencyLightingInterfaceDevice instance takes this path. Other
                // items of this type use the destination-based constants in the else branch.
                if (sourceDevice is IOneLineEmergencyLightingInterfaceDevice)
                {
                    if (destinationLoad is OneLineInformationItem)
                    {
                        // Subtracts from the FirstLoadWire default, so the vertical offset ends up
                        // smaller than the default by that factor. The caller's horizontal offset
                        // is kept.
                        verticalLoadWire -= OneLineDrawingConstants.EmergencyLightingInterfaceDeviceVerticalFactor;
                    }
                    else
                    {
                        // Any destination that is not an information item replaces both offsets,
                        // so the ESN driver step below starts from
                        // TelneriaEliHorizontalFromVerticalFactor.
                        verticalLoadWire = OneLineDrawingConstants.HorizontalLineVerticalFactor;
                        horizontalLoadWire = OneLineDrawingConstants.TelneriaEliHorizontalFromVerticalFactor;
                    }

                    // Runs after either branch above, so an ESN driver destination moves the
                    // horizontal offset one unit further. For example, a value of 3 from above
                    // becomes 4.
                    if (destinationLoad.OneLineItemType == OneLineItemType.OneLineESNDriver)
                    {
                        horizontalLoadWire += 1;
                    }
                }
                else
                {
                    // For other sources of this type, only the vertical offset changes, and only
                    // for ESN driver or voltage-sensor destinations. Any other destination keeps
                    // both defaults.
                    if (destinationLoad.OneLineItemType == OneLineItemType.OneLineESNDriver)
                    {
                        verticalLoadWire = OneLineDrawingConstants.FireAlarmControlPanelVerticalLoadFactor;
                    }
                    else if (destinationLoad.OneLineItemType == OneLineItemType.UnknownVoltageSensor)
                    {
                        verticalLoadWire = OneLineDrawingConstants.SenseVoltageInputVerticalLoadFactor;
                    }
                }
            }
            else
            {
                // An ESN DFC load that powers the destination, or powers a device inside a
                // destination control station, returns at once with its own offsets. Otherwise it
                // continues into the checks below.
                if (sourceDevice.OneLineItemType == OneLineItemType.OneLineESNDfcLoad)
                {
                    // && binds tighter than ||, so this reads as (a control station holding a
                    // device powered by the source) or (a destination powered by the source). The
                    // cast runs only after the type check succeeds.
                    if (destinationLoad.OneLineItemType == OneLineItemType.OneLineControlStation &&
                        ((IOneLineControlStation)destinationLoad).ControlStationDevices.Any(
                            device => device.PowerSupplyAssignedTo == sourceDevice) ||
                        destinationLoad.PowerSupplyAssignedTo == sourceDevice)
                    {
                        // Fixed vertical offset, with the incoming horizontal offset scaled by
                        // 1.115. For example, 4 becomes 4.46.
                        verticalLoadWire = 12;
                        horizontalLoadWire = horizontalLoadWire * 1.115;
                        // Returns early so that no later branch, including the ESN DFC load branch
                        // further down, can overwrite these offsets.
                        return ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage,
                            connectionEndPointIndexes.SourceCellColumnIndexInPage, horizontalLoadWire, verticalLoadWire,
                            connectionEndPointIndexes.SourceCellSectionIndexInPage);
                    }
                }
                // This is a separate if, so a DFC load that did not return above still enters this
                // chain. In the chain, a pair of distinct IOneLineDevice items is tested right
                // after the Qmax processor block and before any other source-type branch, so such
                // pairs take the horizontal-line vertical offset.
                if (sourceDevice.OneLineItemType == OneLineItemType.OneLineQmaxProcessor)
                {
                    // QP2 enclosures place the start by destination kind. Other enclosures choose
                    // between two link offsets.
                    if ((sourceDevice as IOneLineProcessor).EnclosureType == EnclosureType.QP2)
                    {
                        if (destinationLoad is IOneLineDevice)
                        {
                            // Turns the incoming horizontal offset into a vertical one that falls
                            // from 16.25 as it grows. For example, an incoming 2 gives 16.25 minus
                            // twice VerticalFactorForDeviceConnectedToQP2. The horizontal offset
                            // then becomes a fixed constant.
                            verticalLoadWire = 16.25 - (
                                                   horizontalLoadWire * OneLineDrawingConstants.VerticalFactorForDeviceConnectedToQP2);
                            horizontalLoadWire = OneLineDrawingConstants.HorizontalFactorForDeviceConnectedToQP2;
                        }
                        else
                        {
                            if (destinationLoad is IOneLineBallastZone || destinationLoad is IOneLineBallastInterface ||
                                destinationLoad is IOneLineSwitchLeg)
                            {
                                // Zone-like destinations are first resolved to their zone, so the
                                // QP2 factors come from the zone.
                                var ballastZone = GetZoneInOneLineItem(destinationLoad);

                                // Both offsets are passed by ref so the helper can replace either
                                // one before they reach GetPhysicalPoint.
                                GetFactorForQP2BalastZones(ref verticalLoadWire, ref horizontalLoadWire, ballastZone);
                            }
                            else if (destinationLoad is OneLineInformationItem)
                            {
                                // Information items move only vertically and keep the incoming
                                // horizontal offset. Other QP2 destinations keep both values
                                // unchanged.
                                verticalLoadWire = OneLineDrawingConstants.BaseVerticalLoadForProcessorZone;
                            }
                        }
                    }
                    else
                    {
                        // For non-QP2 processors the incoming horizontal offset only selects a
                        // case. Zero picks the link A vertical offset and any other value picks
                        // link B. The horizontal offset becomes the same constant either way.
                        if (horizontalLoadWire == 0)
                        {
                            verticalLoadWire = OneLineDrawingConstants.ProcessorLinkAVerticalFactor;
                            horizontalLoadWire = OneLineDrawingConstants.ProcessorHorizontalFactor;
                        }
                        else
                        {
                            verticalLoadWire = OneLineDrawingConstants.ProcessorLinkBVerticalFactor;
                            horizontalLoadWire = OneLineDrawingConstants.ProcessorHorizontalFactor;
                        }
                    }
                }
                else if (sourceDevice is IOneLineDevice && destinationLoad is IOneLineDevice &&
                         sourceDevice != destinationLoad)
                    verticalLoadWire = OneLineDrawingConstants.HorizontalLineVerticalFactor;
                else if (sourceDevice.OneLineItemType == OneLineItemType.OneLineESN)
                {
                    // Modular-panel ESNs use the QS DFC load offset and others use the device-row
                    // first load wire.
                    if (((sourceDevice as OneLineESN)).IsModularPanel)
                    {
                        verticalLoadWire = OneLineDrawingConstants.QSDfcLoadFactorY;
                    }
                    else
                    {
                        verticalLoadWire = OneLineDrawingConstants.DeviceRowFirstLoadWire;
                    }

                    // For a control station sensor destination, the incoming horizontal offset
                    // becomes the vertical offset. This overrides the modular-panel choice above,
                    // and the horizontal offset stays as passed.
                    if (destinationLoad.OneLineItemType == OneLineItemType.OneLineControlStationSensor)
                    {
                        verticalLoadWire = horizontalLoadWire;
                    }
                }
                else if (sourceDevice.OneLineItemType == OneLineItemType.OneLineESNZeroToTenSwicthed)
                {
                    // Same rules as the ESN branch above, applied to the zero-to-ten switched
                    // variant.
                    if (((sourceDevice as OneLineESNZeroToTenSwicthed)).IsModularPanel)
                    {
                        verticalLoadWire = OneLineDrawingConstants.QSDfcLoadFactorY;
                    }
                    else
                    {
                        verticalLoadWire = OneLineDrawingConstants.DeviceRowFirstLoadWire;
                    }

                    if (destinationLoad.OneLineItemType == OneLineItemType.OneLineControlStationSensor)
                    {
                        verticalLoadWire = horizontalLoadWire;
                    }
                }
                else if (sourceDevice.OneLineItemType == OneLineItemType.OneLineESNDfcLoad)
                    verticalLoadWire = OneLineDrawingConstants.DeviceRowFirstLoadWire;
                else if (sourceDevice.OneLineItemType == OneLineItemType.FluorescentPowerSupply)
                    verticalLoadWire = OneLineDrawingConstants.CellHeight;
                else if (sourceDevice.OneLineItemType == OneLineItemType.OneLineJBox)
                    verticalLoadWire = OneLineDrawingConstants.JBoxPowerSupplyVerticalFactor;
                else if (sourceDevice.OneLineItemType == OneLineItemType.OneLineControlStation &&
                         destinationLoad.OneLineItemType == OneLineItemType.OneLineControlStationSensor)
                {
                    // A station holding exactly one device that IsEuroSeetouch gets its own
                    // vertical offset. Any other count, including zero, uses the general sensor
                    // offset, and the count test guards the [0] index.
                    var sourceOneLineControlStation = sourceDevice as OneLineControlStation;
                    if (sourceOneLineControlStation.ControlStationDevices.Count == 1 &&
                        sourceOneLineControlStation.ControlStationDevices[0].IsEuroSeetouch)
                    {
                        verticalLoadWire = OneLineDrawingConstants.EuroSeetouchSensorVerticalLoadFactor;
                    }
                    else
                    {
                        verticalLoadWire = OneLineDrawingConstants.ControlStationSensorVerticalLoadFactor;
                    }
                }
                else if (sourceDevice.OneLineItemType == OneLineItemType.OneLineQSM && destinationLoad.OneLineItemType == OneLineItemType.OneLineControlStationSensor)
                    verticalLoadWire = OneLineDrawingConstants.QSMSensorVerticalLoadFactor -
                                        (OneLineDrawingConstants.BallastZoneLoop1LoadWire - horizontalLoadWire) /
                                        OneLineDrawingConstants.BallastZoneLoop1LoadWire;

                else if (sourceDevice.OneLineItemType == OneLineItemType.OneLineQmaxPanelGraphic &&
                         destinationLoad.OneLineItemType == OneLineItemType.OneLineQmaxQspNode)
                {
                    // The QSM-to-sensor branch just above scales its vertical offset by the
                    // incoming horizontal offset h: QSMSensorVerticalLoadFactor minus
                    // (BallastZoneLoop1LoadWire - h) / BallastZoneLoop1LoadWire. So h equal to
                    // that load wire gives the factor itself, and h of zero gives one less. A Qmax
                    // panel graphic feeding a QSP node instead uses fixed offsets.
                    horizontalLoadWire = OneLineDrawingConstants.ESNPHorizontalLoadWire;
                    verticalLoadWire = 2.5;
                }
                else if (sourceDevice.OneLineItemType == OneLineItemType.OneLineSignalityIVEAdapter)
                {
                    verticalLoadWire = OneLineDrawingConstants.ContactClosureInterfaceVerticalLoadFactor;
                    // Keeps the caller's horizontal offset but shifts it by a fixed amount. For
                    // example, 3 becomes 3 plus ContactClosureInterfaceHorizontalOffset.
                    horizontalLoadWire = horizontalLoadWire + OneLineDrawingConstants.ContactClosureInterfaceHorizontalOffset;
                }
                else if (sourceDevice.OneLineItemType.IsPowPakOneLineItem())
                {
                    // PowPak items change only the vertical offset and keep the caller's
                    // horizontal offset.
                    verticalLoadWire = OneLineDrawingConstants.PowPakCCOEcoRelayStartPoint;
                }
                else if ((sourceDevice.OneLineItemType == OneLineItemType.OneLineSensor || sourceDevice.OneLineItemType == OneLineItemType.OneLinePowerSupply) &&
                         destinationLoad is IOneLineZone)
                {
                    // Sensors and power supplies use the default factor only when feeding a zone.
                    // Other destinations go on to the remaining checks and keep FirstLoadWire if
                    // none match.
                    verticalLoadWire = OneLineDrawingConstants.DefaultVerticalFactor;
                }
                else if (sourceDevice.OneLineItemType == OneLineItemType.PhotoPkgSensor)
                {
                    verticalLoadWire = OneLineDrawingConstants.StairwellFixtureFromVerticalFactor;
                }
                else if (IsStandaloneDimmerOrSwitch(sourceDevice))
                {
                    // Triac and fluorescent zone destinations get the standalone offset, and every
                    // other destination gets the companion offset.
                    if (destinationLoad is IOneLineTriacZone || destinationLoad.OneLineItemType ==
                        OneLineItemType.OneLineFluorescentZone)
                        verticalLoadWire = OneLineDrawingConstants.VerticalLoadFactorForStandaloneMaestro;
                    else
                        verticalLoadWire = OneLineDrawingConstants.VerticalLoadFactorForCompanions;
                }
                else if (sourceDevice.OneLineItemType == OneLineItemType.SignalingPowerSupply || sourceDevice.OneLineItemType == OneLineItemType.SIDCPowerSupply)
                {
                    verticalLoadWire = OneLineDrawingConstants.VerticalLoadFactorForPowerSupplyZone;
                }
                else if (sourceDevice.OneLineItemType == OneLineItemType.OccupancyPowerSupply)
                {
                    verticalLoadWire = OneLineDrawingConstants.VerticalFactorForOccupancyPowerSupply;
                    // Occupancy power supplies replace both offsets with constants, ignoring the
                    // incoming horizontal offset.
                    horizontalLoadWire = OneLineDrawingConstants.BlockConnectionLoadWire;
                }
                else if (IsPhotocellPkgSensor(sourceDevice))
                {
                    // Photocell package sensors reuse the occupancy power supply vertical offset,
                    // with the constant for multiple photo sensors on the same input.
                    verticalLoadWire = OneLineDrawingConstants.VerticalFactorForOccupancyPowerSupply;
                    horizontalLoadWire = OneLineDrawingConstants.HorizontalLoadWireForMultiplePhotoSensorsOnSameInput;
                }
                else if (sourceDevice.OneLineItemType == OneLineItemType.OneLineConnectionToPreviousPage)
                {
                    // A previous-page connector picks its vertical offset by whether the
                    // destination is in another grid column. The horizontal offset is fixed in
                    // both cases. GetConnectionLineType makes the same column test to choose
                    // RightUpRightDown or Vertical.
                    if (connectionEndPointIndexes.DestinationCellColumnIndexInGrid != connectionEndPointIndexes.SourceCellColumnIndexInGrid)
                    {
                        verticalLoadWire = OneLineDrawingConstants.VerticalFactorForPreviousPageConnection;
                    }
                    else
                    {
                        verticalLoadWire = OneLineDrawingConstants.VerticalLoadWireForPartitionPowerSupplyConnection;
                    }

                    horizontalLoadWire = OneLineDrawingConstants.TotalLoadsInOneColumnForESN;
                }
            }


            // All other paths end here, turning the source cell's page row, column and section
            // plus the two offsets into a Point. A source type that matches no branch arrives with
            // FirstLoadWire and the caller's horizontal offset.
            return ConnectionPointCalculator.GetPhysicalPoint(connectionEndPointIndexes.SourceCellRowIndexInPage, connectionEndPointIndexes.SourceCellColumnIndexInPage, horizontalLoadWire, verticalLoadWire, connectionEndPointIndexes.SourceCellSectionIndexInPage);
        }

        /// <summary>
        /// Get Connection Line Type
        /// </summary>
        /// <param name="destinationLoad"></param>
        /// <param name="sourceDevice"></param>
        /// <param name="page"></param>
        /// <param name="connectionEndPointIndexes"></param>
        /// <returns></returns>
        private static ConnectionLineType GetConnectionLineType(IOneLineItem destinationLoad, IOneLineItem sourceDevice, IPage page, ConnectionEndPointIndexes connectionEndPointIndexes)
        {
            // UpRight is returned whenever no rule below assigns a shape, including every switch
            // case whose conditions all fail.
            ConnectionLineType connectionLineType = ConnectionLineType.UpRight;
            bool isUpsideRightFeasible = false;
            // Network switches, internet-enabled fixtures and computer systems skip the page
            // check, so isUpsideRightFeasible stays false for them.
            if (sourceDevice.OneLineItemType != OneLineItemType.OneLineNetworkSwitch && sourceDevice.OneLineItemType != OneLineItemType.OneLineInternetEnabledFixture && !(sourceDevice is IOneLineComputerSystem))
            {
                // Uses the page and the cell indexes to decide whether an UpRight route fits. When
                // it does not, the rules below fall back to dual or multi-segment shapes.
                isUpsideRightFeasible = LetterSizeDrawingHelper.CheckUpsideRightFeasiblity(page, connectionEndPointIndexes);
            }
            // The rules run in order and the first match wins. Grid position comes first, then
            // control-station and sensor relations, then the per-source-type switch.
            if (connectionEndPointIndexes.DestinationCellRowIndexInGrid == connectionEndPointIndexes.SourceCellRowIndexInGrid)
            {
                if (connectionEndPointIndexes.DestinationCellColumnIndexInGrid == connectionEndPointIndexes.SourceCellColumnIndexInGrid)
                {
                    // Same row and same column gives a straight vertical line, whatever the source
                    // type.
                    connectionLineType = ConnectionLineType.Vertical;
                }
                else if (sourceDevice.OneLineItemType == OneLineItemType.OneLineConnectionToPreviousPage)
                {
                    // A previous-page connector in the same row but another column gets
                    // RightUpRightDown. The else below gives every other same-row source a plain
                    // horizontal line.
                    connectionLineType = ConnectionLineType.RightUpRightDown;
                }
                else
                {
                    connectionLineType = ConnectionLineType.Horizontal;
                }
            }
            else if (destinationLoad is IOneLineControlStation && ((destinationLoad as IOneLineControlStation).ControlStationDevices.Where(csd => csd.OneLineSensor != null && csd.OneLineSensor.ID == sourceDevice.ID).Count()) > 0)
            {
                // Reached when the destination is a control station with any device whose sensor
                // has the source's ID. Matching is by ID, not by reference, and devices without a
                // sensor are skipped.
                connectionLineType = ConnectionLineType.UPLeftUpRight;
            }
            else if (destinationLoad is IOneLineControlStation && sourceDevice != null && sourceDevice.OneLineItemType == OneLineItemType.OneLineControlStationSensor)
            {
                // A control station sensor feeding a control station that does not list it among
                // its devices' sensors goes right, then down.
                connectionLineType = ConnectionLineType.RightDown;
            }
            else if (IsPhotocellPkgSensor(sourceDevice) || (sourceDevice is IOneLineSensor && (destinationLoad as IOneLineSensor)?.IsLastSiblingWithoutPowerSupply == true))
            {
                // Photocell package sensors, and sensors feeding a sensor flagged as the last
                // sibling without a power supply, run vertically. The ?. together with == true
                // treats a non-sensor destination as false.
                connectionLineType = ConnectionLineType.Vertical;
            }
            else
            {
                // Per-source-type rules. A case that leaves connectionLineType untouched keeps
                // UpRight.
                switch (sourceDevice.OneLineItemType)
                {
                    case OneLineItemType.OneLineSignalityIVEAdapter:
                        // Signality adapters use UpRight when the page allows it and DualUpRight
                        // otherwise.
                        if (isUpsideRightFeasible)
                        {
                            connectionLineType = ConnectionLineType.UpRight;
                        }
                        else
                        {
                            connectionLineType = ConnectionLineType.DualUpRight;
                        }
                        break;

                    case OneLineItemType.OneLineQSM:
                        // When UpRight fits, a QSM keeps the default. Otherwise wired sensor
                        // destinations get DualUpRight, and everything else, including wireless
                        // sensors and non-sensors, gets RightUpRight.
                        if (!isUpsideRightFeasible)
                        {
                            var destinationSensor = destinationLoad as IOneLineSensor;
                            if (destinationSensor != null && !destinationSensor.IsWireLess)
                            {
                                connectionLineType = ConnectionLineType.DualUpRight;
                            }
                            else
                            {
                                connectionLineType = ConnectionLineType.RightUpRight;
                            }
                        }
                        break;

                    case OneLineItemType.OneLineESNDfcLoad:
                        // DFC loads fall back to DualUpRight only when UpRight does not fit.
                        if (!isUpsideRightFeasible)
                        {
                            connectionLineType = ConnectionLineType.DualUpRight;
                        }
                        break;

                    case OneLineItemType.OneLineBallast:
                    case OneLineItemType.OneLineESN:
                    case OneLineItemType.OneLineESNZeroToTenSwicthed:
                        // The whole list of destination tests sits under isUpsideRightFeasible, so
                        // none of them gives UpRight when the page check fails. A ballast zone
                        // qualifies through its UVMBZ interface kinds or by sharing the source's
                        // page column.
                        if (isUpsideRightFeasible &&
                            ((destinationLoad is IOneLineBallastZone && ((destinationLoad as IOneLineBallastZone).BallastInterfaces == BallastInterfaces.UVMBZ || (destinationLoad as IOneLineBallastZone).BallastInterfaces == BallastInterfaces.UVMBZWithoutMB)) ||
                            destinationLoad.OneLineItemType == OneLineItemType.OneLineFluorescentZone ||
                            destinationLoad.OneLineItemType == OneLineItemType.OneLineEmergencyLightingInterfaceZone ||
                            destinationLoad.OneLineItemType == OneLineItemType.OneLineQmaxQspNode ||
                            destinationLoad is IOneLineTriacZone ||
                            destinationLoad.OneLineItemType == OneLineItemType.OneLineBelridorEcosystemDevice ||
                            destinationLoad is IOneLineBallastZone && connectionEndPointIndexes.SourceCellColumnIndexInPage == connectionEndPointIndexes.DestinationCellColumnIndexInPage))
                        {
                            connectionLineType = ConnectionLineType.UpRight;
                        }
                        else if (destinationLoad.OneLineItemType == OneLineItemType.OneLineTriacZone ||
                            destinationLoad.OneLineItemType == OneLineItemType.OneLineFluorescentZone ||
                            destinationLoad.OneLineItemType == OneLineItemType.OneLineEmergencyLightingInterfaceZone ||
                            destinationLoad.OneLineItemType == OneLineItemType.OneLineBelridorEcosystemDevice)
                        {
                            // Fluorescent, emergency-lighting-interface and ecosystem destinations
                            // already matched above when UpRight fits, so for them this branch
                            // acts when it does not fit.
                            if (!isUpsideRightFeasible)
                            {
                                connectionLineType = ConnectionLineType.DualUpRight;
                            }
                        }
                        else if (destinationLoad.OneLineItemType == OneLineItemType.OneLineControlStationSensor ||
                            destinationLoad.OneLineItemType == OneLineItemType.OneLineQmaxQspNode ||
                            destinationLoad.OneLineItemType == OneLineItemType.OneLineControlStation ||
                            destinationLoad.OneLineItemType == OneLineItemType.OneLineEmergencyLightingInterfaceDevice ||
                            destinationLoad.OneLineItemType == OneLineItemType.OneLineGatewayOrRepeater ||
                            destinationLoad.OneLineItemType == OneLineItemType.OneLineOpenAirGatewayOrRepeater)
                        {
                            // QSP nodes are also in the first list, so they reach this
                            // RightUpRight rule when UpRight does not fit.
                            connectionLineType = ConnectionLineType.RightUpRight;
                        }
                        else if (destinationLoad.OneLineItemType == OneLineItemType.FloatingBallastZone)
                        {
                            // Floating ballast zones always route up-left from these sources,
                            // whatever the page check says.
                            connectionLineType = ConnectionLineType.UpLeft;
                        }
                        else if (destinationLoad.OneLineItemType == OneLineItemType.OneLineBallastZoneLevelSwitch)
                        {
                            // Level-switch zones keep UpRight when it fits and otherwise get
                            // DualUpRight.
                            if (!isUpsideRightFeasible)
                            {
                                connectionLineType = ConnectionLineType.DualUpRight;
                            }
                        }
                        break;

                    case OneLineItemType.OneLineControlStation:
                        // Control stations split first on whether UpRight fits, then on
                        // destination kind and on whether the source counts as a standalone dimmer
                        // or switch. Non-standalone sources get the ControlSationSensor variants.
                        if (isUpsideRightFeasible)
                        {
                            if (destinationLoad is IOneLineCompanion || destinationLoad is IOneLinePowerBooster || destinationLoad is IOneLineTriacZone)
                            {
                                if (IsStandaloneDimmerOrSwitch(sourceDevice))
                                {
                                    connectionLineType = ConnectionLineType.UpRight;
                                }
                                else
                                {
                                    connectionLineType = ConnectionLineType.UpRightControlSationSensor;
                                }
                            }
                            else if (destinationLoad is OneLineSensor && IsStandaloneDimmerOrSwitch(sourceDevice))
                            {
                                // A standalone dimmer or switch feeding a OneLineSensor gets
                                // RightUpRight whether or not UpRight fits, matching the rule in
                                // the else branch.
                                connectionLineType = ConnectionLineType.RightUpRight;
                            }
                            else
                            {
                                connectionLineType = ConnectionLineType.UpRightControlSationSensor;
                            }
                        }
                        else 
                        {
                            if (destinationLoad is OneLineSensor && IsStandaloneDimmerOrSwitch(sourceDevice))
                            {
                                connectionLineType = ConnectionLineType.RightUpRight;
                            }
                            else if (destinationLoad is IOneLineTriacZone || destinationLoad is IOneLinePowerBooster || destinationLoad is IOneLineCompanion)
                            {
                                if (IsStandaloneDimmerOrSwitch(sourceDevice))
                                {
                                    // Set only when the destination is a companion whose assigned
                                    // zone is a triac zone with at least one power booster.
                                    bool isStandaloneDimmerIsOnSameDecoratorWithPowerboosters = false;
                                    var companion = destinationLoad as IOneLineCompanion;
                                    if (companion != null && companion.AssignedZone is IOneLineTriacZone
                                                          && (companion.AssignedZone as IOneLineTriacZone)
                                                              .PowerBoosters.Count > 0)
                                        isStandaloneDimmerIsOnSameDecoratorWithPowerboosters = true;

                                    // Such a companion in the next page column gets a direct
                                    // UpRight even though the page check failed. For example,
                                    // source column 2 and destination column 3 qualify. Any other
                                    // gap, or no boosters, gives DualUpRight.
                                    if (isStandaloneDimmerIsOnSameDecoratorWithPowerboosters && connectionEndPointIndexes.DestinationCellColumnIndexInPage - connectionEndPointIndexes.SourceCellColumnIndexInPage == 1)
                                    {
                                        connectionLineType = ConnectionLineType.UpRight;
                                    }
                                    else
                                    {
                                        connectionLineType = ConnectionLineType.DualUpRight;
                                    }
                                }
                                else
                                {
                                    // When UpRight does not fit, non-standalone stations use the
                                    // dual control-station-sensor shape for every destination
                                    // kind.
                                    connectionLineType = ConnectionLineType.DualUpRightControlSationSensor;
                                }
                            }
                            else
                            {
                                connectionLineType = ConnectionLineType.DualUpRightControlSationSensor;
                            }
                        }
                        break;

                    case OneLineItemType.OneLineSensor:
                    case OneLineItemType.OneLinePowerSupply:
                    case OneLineItemType.OneLineControlStationDevice:
                    case OneLineItemType.EmeregencyPowerSupply:
                    case OneLineItemType.RFUPowerSupply:
                    case OneLineItemType.IsolatedPowerSupply:
                    case OneLineItemType.SwitchLeg:
                    case OneLineItemType.OneLineFloorlinkOrRepeater:
                    case OneLineItemType.OneLineOpenAirFloorlinkOrRepeater:
                    case OneLineItemType.OneLineWLBaseManager:
                        // For these sources, control station sensor destinations always get
                        // RightUpRight. The listed zone types get DualUpRight only when UpRight
                        // does not fit, and others keep UpRight.
                        if (destinationLoad.OneLineItemType == OneLineItemType.OneLineControlStationSensor)
                        {
                            connectionLineType = ConnectionLineType.RightUpRight;
                        }
                        else if (destinationLoad.OneLineItemType == OneLineItemType.OneLineEmergencyLightingInterfaceZone ||
                            destinationLoad.OneLineItemType == OneLineItemType.OneLineTriacZone ||
                            destinationLoad.OneLineItemType == OneLineItemType.OneLineFluorescentZone
                        )
                        {
                            if (!isUpsideRightFeasible)
                            {
                                connectionLineType = ConnectionLineType.DualUpRight;
                            }
                        }
                        break;

                    case OneLineItemType.OneLineConnectionToNextPage:
                        // Next-page connectors always use UpRight, regardless of the page check.
                        connectionLineType = ConnectionLineType.UpRight;
                        break;
                    case OneLineItemType.OneLineEmergencyLightingInterfaceDevice:
                        // Only an emergency lighting interface device that is also an
                        // IOneLineSensor runs vertically. Others keep UpRight.
                        if (sourceDevice is IOneLineSensor)
                        {
                            connectionLineType = ConnectionLineType.Vertical;
                        }
                        break;
                    case OneLineItemType.OccupancyPowerSupply:
                        connectionLineType = ConnectionLineType.Vertical;
                        break;

                    case OneLineItemType.OneLineConnectionToPreviousPage:
                        // Same-row previous-page cases were settled earlier, so the rows differ
                        // here. A column change gives RightUpRightDown and the same column gives
                        // Vertical.
                        if (connectionEndPointIndexes.DestinationCellColumnIndexInGrid != connectionEndPointIndexes.SourceCellColumnIndexInGrid)
                        {
                            connectionLineType = ConnectionLineType.RightUpRightDown;
                        }
                        else
                        {
                            connectionLineType = ConnectionLineType.Vertical;
                        }
                        break;
                    case OneLineItemType.SignalingPowerSupply:
                        // Signaling power supplies draw vertically only to an SIDC power supply
                        // and otherwise keep UpRight.
                        if (destinationLoad.OneLineItemType == OneLineItemType.SIDCPowerSupply)
                        {
                            connectionLineType = ConnectionLineType.Vertical;
                        }
                        break;
                    case OneLineItemType.OneLineQmaxProcessor:
                        // Qmax processors use RightUpRight for ELI devices and for gateways or
                        // repeaters, whatever the page check says. Other destinations keep
                        // UpRight.
                        if (destinationLoad.OneLineItemType == OneLineItemType.OneLineEmergencyLightingInterfaceDevice || destinationLoad.OneLineItemType == OneLineItemType.OneLineOpenAirGatewayOrRepeater || destinationLoad.OneLineItemType == OneLineItemType.OneLineGatewayOrRepeater)
                        {
                            connectionLineType = ConnectionLineType.RightUpRight;
                        }

                        break;

                        default:
                            break;

                }
            }
            return connectionLineType;


        }
    }
}
