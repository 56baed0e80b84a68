/*
 * Lays out devices along the device row of a report grid, left to right. Each device goes to a
 * type-specific helper that fills the rows above its column with zones, sensors, setup kits, load
 * labels or emergency interfaces, and that helper returns how many columns the device used.
 * AddDevicesInGrid moves a shared column cursor forward by each returned width. It inserts
 * numbered reference markers where a device does not sit right next to its source, and it draws
 * connection lines between device cells. Marker numbers come from counters shared across the whole
 * class, so the numbering depends on placement order. GetDevicesToPlaceDirectlyOnLink builds and
 * orders the device list for one link.
 */
using System.Linq;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    internal static partial class Dynamic8RowGridMaker
    {
        /// <summary>
        /// Places each device on the device row, starting at currentGridColumn. On return,
        /// currentGridColumn is the first free column and previousDeviceColumn is the column of the
        /// last device placed. parentDeviceColumnColumn is the device-row column of the source
        /// device, or -1 when there is none. The result maps the column of each power supply or
        /// T-link placed here to the child devices collected for it; it is empty when no such item
        /// appears.
        /// </summary>
        private static System.Collections.Generic.IDictionary<int, System.Collections.Generic.IList<Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem>> AddDevicesInGrid(IGrid grid, ref int currentGridColumn, int parentDeviceColumnColumn, System.Collections.Generic.IEnumerable<Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem> devicesToPlace, ref int previousDeviceColumn)
        {
            // Counts the devices handled so far in this call. Only the device where this reaches 1
            // can get the gap marker tested further down.
            int insertionColumnCount = 0;
            // Keys are grid columns. Dictionary.Add throws ArgumentException if the same column is
            // added twice.
            System.Collections.Generic.IDictionary<int, System.Collections.Generic.IList<Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem>> dictOnPowerSupplyColumns = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.IList<Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem>>();
            foreach (Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem oneLineItem in devicesToPlace)
            {
                insertionColumnCount++;
                // The value -1 means no marker. A positive value taken from a counter becomes the
                // marker number and is also passed to the connection lines built below.
                int reference = -1;
                // The source column falls back to the parent's column when nothing has been placed
                // yet, or when the device is the second one on a shade power link. In both cases
                // its marker and line are tied to the parent rather than to the left neighbour.
                if (previousDeviceColumn == -1 || oneLineItem.IsSecondDeviceOnShadePowerLink)
                {
                    if (parentDeviceColumnColumn != -1)
                    {
                        previousDeviceColumn = parentDeviceColumnColumn;
                    }
                }

                // With no source column (no parent and nothing placed before), the else branch
                // puts the device in its cell without markers or lines.
                if (previousDeviceColumn != -1)
                {
                    Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem gridItem = null;
                    bool isFirstPowerDevOnPowSup = false;
                    // The parent cell is read only when a parent column exists. Otherwise gridItem
                    // stays null and the power-supply test is skipped.
                    if (parentDeviceColumnColumn != -1)
                    {
                        gridItem = grid.GetFirstOrDefaultOneLineItem(RowIndex.DeviceRow, parentDeviceColumnColumn);
                    }
                    if (gridItem != null)
                    {
                        System.Collections.Generic.IEnumerable<Belridor.Gulliver.DomainObjects.OneLine.IOneLinePowerSupplyOutput> outputs = null;
                        // Only shade power panels and plug-in power supplies expose outputs. Any
                        // other parent leaves outputs null, so isFirstPowerDevOnPowSup stays
                        // false.
                        if (gridItem.OneLineItemType == Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.ShadePowerPanel)
                        {
                            outputs = ((Belridor.Gulliver.DomainObjects.OneLine.IOneLineShadePowerPanel)gridItem).OneLinePowerSupplyOutputs;
                        }
                        else if (gridItem is Belridor.Gulliver.DomainObjects.OneLine.IOneLinePlugInPowerSupply)
                        {
                            outputs = ((Belridor.Gulliver.DomainObjects.OneLine.IOneLinePlugInPowerSupply)gridItem).OneLinePowerSupplyOutputs;
                        }

                        if (outputs != null)
                        {
                            foreach (Belridor.Gulliver.DomainObjects.OneLine.IOneLinePowerSupplyOutput output in outputs)
                            {
                                // One matching output is enough, so the search stops at the first
                                // output whose chain starts with this device.
                                if (IsFirstDeviceOnPowerSupplyOutput(oneLineItem, output.OneLinePowerDrawingItems))
                                {
                                    isFirstPowerDevOnPowSup = true;
                                    break;
                                }
                            }
                        }
                    }
                    // A marker is needed in three cases. The first is the first device of this
                    // call sitting in a gap away from its source: for example, source at 3 and
                    // cursor at 7 gives 4 != 7, so a marker is placed; source 6 and cursor 7 gives
                    // no marker. The second is a device that starts a power supply output. The
                    // third is the second device on a shade power link.
                    bool placeReference = (parentDeviceColumnColumn != -1 && insertionColumnCount == 1 && previousDeviceColumn + 1 != currentGridColumn) || isFirstPowerDevOnPowSup || oneLineItem.IsSecondDeviceOnShadePowerLink;
                    if (placeReference)
                    {
                        // Devices under a T-link take their number from tTapReference. All others
                        // take it from reportReference, unless
                        // IsDestinationLoadFirstDeviceOnProcessor returns true; then reference
                        // stays -1 and no marker is drawn.
                        Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem itemOnParentColumn = grid.GetFirstOrDefaultOneLineItem(RowIndex.DeviceRow, parentDeviceColumnColumn);
                        if (itemOnParentColumn is Belridor.Gulliver.DomainObjects.OneLine.IOneLineTLink)
                        {
                            // The counter is read and then incremented, so each marker gets the
                            // next number in placement order.
                            reference = tTapReference;
                            tTapReference++;
                        }
                        else
                        {
                            if (!IsDestinationLoadFirstDeviceOnProcessor(itemOnParentColumn, oneLineItem))
                            {
                                reference = reportReference;
                                reportReference++;
                            }
                        }
                    }
                    // The marker takes a column of its own, as a one-column group pointing at the
                    // item in the source column, and the device moves one column right. For
                    // example, with the cursor at 7 the marker goes in 7 and the device in 8.
                    if (reference > 0)
                    {
                        Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem sourceItem = grid.GetFirstOrDefaultOneLineItem(RowIndex.DeviceRow, previousDeviceColumn);
                        Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem oneLineReference = new Belridor.Gulliver.DomainObjects.OneLine.OneLineReference(Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.Reference, Belridor.Gulliver.DomainObjects.OneLine.ReferenceType.Load, sourceItem);
                        grid.AddItemInCellContent(oneLineReference, RowIndex.DeviceRow, currentGridColumn);
                        grid.ColumnGroups.Add(CreateColumnGroup(new int[] { currentGridColumn, currentGridColumn }));
                        currentGridColumn++;
                        oneLineItem.IsItemHasReference = true;
                    }
                    // The device is placed at the cursor whether or not a marker was inserted; the
                    // cursor already points past the marker when one exists.
                    grid.AddItemInCellContent(oneLineItem, RowIndex.DeviceRow, currentGridColumn);
                    var oneLineDevice = oneLineItem as Belridor.Gulliver.DomainObjects.OneLine.OneLineDevice;
                    // Device-row lines are drawn here only for shades, and for devices whose link
                    // is neither a wired processor link nor one of the link types matched by
                    // IsHomeWorksQuantumOrPegasusLink.
                    if (oneLineItem is Belridor.Gulliver.DomainObjects.OneLine.OneLineShade || (oneLineDevice != null && oneLineDevice.Link != null && oneLineDevice.Link.LinkType != Belridor.Gulliver.InfoObjects.ModelInfo.LinkType.WiredProcessor && !Belridor.Gulliver.InfoObjects.ModelInfo.LinkTypeExtensionMethods.IsHomeWorksQuantumOrPegasusLink(oneLineDevice.Link.LinkType)))
                    {
                        // The first device on a power supply output is joined to the parent power
                        // supply's column. A device marked IsNeedToCompose is joined to the
                        // previous device column. Both lines carry the same reference value, which
                        // may be -1.
                        if (isFirstPowerDevOnPowSup)
                        {
                            IConnectionLine powerConnection = new ConnectionLine(RowIndex.DeviceRow, parentDeviceColumnColumn, RowIndex.DeviceRow, currentGridColumn, grid, LineType.Solid, 0, reference);
                            grid.Connections.Add(powerConnection);
                        }
                        else if (!isFirstPowerDevOnPowSup && oneLineItem.IsNeedToCompose)
                        {
                            IConnectionLine composeConnection = new ConnectionLine(RowIndex.DeviceRow, previousDeviceColumn, RowIndex.DeviceRow, currentGridColumn, grid, LineType.Solid, 0, reference);
                            grid.Connections.Add(composeConnection);
                        }
                    }
                    // This runs for every device, apart from the link-type filter above, and joins
                    // the first repeater on a wired processor to the previous device column.
                    if (Belridor.Gulliver.DomainObjects.OneLine.OneLineUtils.IsFirstRepeaterOnWiredProc(oneLineDevice))
                    {
                        IConnectionLine composeConnection = new ConnectionLine(RowIndex.DeviceRow, previousDeviceColumn, RowIndex.DeviceRow, currentGridColumn, grid, LineType.Solid, 0, reference);
                        grid.Connections.Add(composeConnection);
                    }
                    // Items that are not devices are still placed; they only produce a warning.
                    if (oneLineDevice == null)
                    {
                        Log.LogWarning("OnelineItem having Id: {OneLineItemId} and Name: {OneLineItemName} and Type {OneLineItemType} cannot be converted to OneLineDevice", oneLineItem.ID, oneLineItem.DisplayName, oneLineItem.OneLineItemType);
                    }
                }
                else
                {
                    // With no source column, the device is placed with no marker and no lines.
                    grid.AddItemInCellContent(oneLineItem, RowIndex.DeviceRow, currentGridColumn);
                }
                // This is set before the type switch. The PoE panel case therefore passes this
                // device's own column as the source for its emergency interfaces, and the next
                // device in the loop treats this column as its source.
                previousDeviceColumn = currentGridColumn;
                // Each case moves the cursor past the columns the device and its attachments
                // occupy, using the width its helper returns. Unlisted types take a single column.
                switch (oneLineItem.OneLineItemType)
                {
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.GRAFIKEye:
                        Belridor.Gulliver.DomainObjects.OneLine.IOneLineGrafikEye graphicEye = oneLineItem as Belridor.Gulliver.DomainObjects.OneLine.IOneLineGrafikEye;
                        currentGridColumn += ArrangeItemsConnectedToGraphicEye(grid, currentGridColumn, graphicEye);
                        break;
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.QuantumSensorModule:
                        Belridor.Gulliver.DomainObjects.OneLine.IOneLineQSM qsm = oneLineItem as Belridor.Gulliver.DomainObjects.OneLine.IOneLineQSM;
                        currentGridColumn += ArrangeItemsConnectedToQSM(grid, currentGridColumn, qsm);
                        break;
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.EssentialsSceneController:
                        Belridor.Gulliver.DomainObjects.OneLine.IOneLineESN essentialsSceneController = oneLineItem as Belridor.Gulliver.DomainObjects.OneLine.IOneLineESN;
                        currentGridColumn += ArrangeItemsConnectedToESN(grid, currentGridColumn, essentialsSceneController);
                        break;
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.EssentialsSceneControllerZeroToTenSwitching:
                        Belridor.Gulliver.DomainObjects.OneLine.IOneLineESNZeroToTenSwitched essentialsSceneControllerZeroToTenSwitching = oneLineItem as Belridor.Gulliver.DomainObjects.OneLine.IOneLineESNZeroToTenSwitched;
                        currentGridColumn += ArrangeItemsConnectedToESNZeroToTenSwitched(grid, currentGridColumn, essentialsSceneControllerZeroToTenSwitching);
                        break;
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.ControlStation:
                        {
                            Belridor.Gulliver.DomainObjects.OneLine.IOneLineControlStation controlStation = oneLineItem as Belridor.Gulliver.DomainObjects.OneLine.IOneLineControlStation;
                            // Only the first cell where a control station ID is placed is
                            // recorded. A later placement of the same ID keeps the earlier
                            // position.
                            if (!ControlStationsPlacedInGrid.ContainsKey(controlStation.ID))
                            {
                                ControlStationsPlacedInGrid.Add(controlStation.ID, new System.Collections.Generic.KeyValuePair<int, int>(RowIndex.DeviceRow, currentGridColumn));
                            }

                            // A station with any device whose class type code equals this constant
                            // is laid out by the slider helper; every other station uses the
                            // generic control station helper.
                            if (controlStation.ControlStationDevices.Any(device => (int)device.DeviceClassType == 386007297))
                            {
                                currentGridColumn += ArrangeItemsConnectedToGrafikTSlider(grid, currentGridColumn, controlStation);
                            }
                            else
                            {
                                currentGridColumn += ArrangeItemsConnectedToControlStation(grid, currentGridColumn, controlStation);
                            }

                            break;
                        }

                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.ShadePowerPanel:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.PlugInPowerSupply:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.WLED_Driver:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.ECO_10_SW_PowerSupply:
                        // The helper writes the column width through ref and returns the power
                        // supply's devices. The list is recorded under this column only when it is
                        // not empty.
                        int columnCountAdded = 0;
                        System.Collections.Generic.IList<Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem> projectDevices = ArrangeItemsConnectedToOnPowerSupply(grid, currentGridColumn, oneLineItem, ref columnCountAdded);
                        if (projectDevices.Count > 0)
                        {
                            dictOnPowerSupplyColumns.Add(currentGridColumn, projectDevices);
                        }

                        currentGridColumn += columnCountAdded;
                        break;

                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.ContactClosureInterface:
                        Belridor.Gulliver.DomainObjects.OneLine.IOneLineContactClosureInterface contactClosureInterface = oneLineItem as Belridor.Gulliver.DomainObjects.OneLine.IOneLineContactClosureInterface;
                        currentGridColumn += ArrangeZonesAndSensorsOfContactClosureInterface(grid, currentGridColumn, contactClosureInterface);
                        break;

                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.QSWallStation:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.StandalonePowerPack:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.WLED_2P_DualZeroTen:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.WLED_2P_FixtureCooling:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.WLED_2P_LinearWhite:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.WLED_AbsdimDriver:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.WLED_DALI:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.WLED_DualZeroTen:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.WLED_FixtureCooling:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.WLED_LinearWhite:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.WLED_Monochrome_Colorchange:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.ECO_10_SW:
                        Belridor.Gulliver.DomainObjects.OneLine.IOneLineStandalonePowerPack pwrPack = oneLineItem as Belridor.Gulliver.DomainObjects.OneLine.IOneLineStandalonePowerPack;
                        currentGridColumn += ArrangeItemsConnectedToPowPakAndStairwell(grid, currentGridColumn, pwrPack);
                        break;

                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.ESNProgrammingInterface:
                        Belridor.Gulliver.DomainObjects.OneLine.Interfaces.IOnelineESNProgrammingInterface esnProgrammingInterface = oneLineItem as Belridor.Gulliver.DomainObjects.OneLine.Interfaces.IOnelineESNProgrammingInterface;
                        currentGridColumn += ArrangeItemsConnectedToESNProgrammingInterface(grid, currentGridColumn, esnProgrammingInterface);
                        break;

                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.StudioEnclosure:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.OneSeriesEnclosure:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.OneSeriesTallEnclosure:
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.QSBlankReceptacle:
                        Belridor.Gulliver.DomainObjects.OneLine.IOneLinePanel panel = oneLineItem as Belridor.Gulliver.DomainObjects.OneLine.IOneLinePanel;
                        currentGridColumn += ArrangeItemsConnectedToPanels(grid, currentGridColumn, panel);
                        break;

                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.FoxELI:
                        Belridor.Gulliver.DomainObjects.OneLine.IOneLineEmergencyLightingInterfaceDevice emergencyLightingInterfaceDevice = oneLineItem as Belridor.Gulliver.DomainObjects.OneLine.IOneLineEmergencyLightingInterfaceDevice;
                        currentGridColumn += ArrangeItemsConnectedToEmergencyLightingInterfaceDevice(grid, currentGridColumn, emergencyLightingInterfaceDevice);
                        break;

                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.StairwellFixtureDevice:
                        Belridor.Gulliver.DomainObjects.OneLine.IOneLineStairwellFixtureDevice stairwellFixtureDevice = oneLineItem as Belridor.Gulliver.DomainObjects.OneLine.IOneLineStairwellFixtureDevice;
                        currentGridColumn += ArrangeItemsConnectedToStairwellFixtureDevice(grid, currentGridColumn, stairwellFixtureDevice);
                        break;

                    // A T-link always takes one column and always registers its children under
                    // that column, even when the list is empty. A T-link placed directly on the
                    // link keeps only children not flagged as indirectly placed; an indirectly
                    // placed T-link keeps all of them.
                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.TLink:
                        Belridor.Gulliver.DomainObjects.OneLine.IOneLineTLink tLink = oneLineItem as Belridor.Gulliver.DomainObjects.OneLine.IOneLineTLink;
                        if (tLink.IsIndirectlyPlacedOnLink)
                        {
                            dictOnPowerSupplyColumns.Add(currentGridColumn, tLink.ChildTLinkNodes);
                        }
                        else
                        {
                            dictOnPowerSupplyColumns.Add(currentGridColumn, tLink.ChildTLinkNodes.Where(device => !((Belridor.Gulliver.DomainObjects.OneLine.IOneLineDevice)device).IsIndirectlyPlacedOnLink).ToList());
                        }

                        currentGridColumn += 1;
                        break;

                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.QSDinRailPanel:
                        Belridor.Gulliver.DomainObjects.OneLine.OneLineQSDinRailPanel qsDinRailPanel = oneLineItem as Belridor.Gulliver.DomainObjects.OneLine.OneLineQSDinRailPanel;
                        // The panel's digital IO devices are handed to the helper as the items to
                        // arrange beside it.
                        currentGridColumn += ArrangeItemsConnectedToQSPanel(grid, currentGridColumn, qsDinRailPanel, qsDinRailPanel.DigitialIODevices);
                        break;

                    case Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.POEPanel:
                        // The panel's own column is counted first, so its emergency interfaces
                        // start to its right. After each interface, the cursor moves by the count
                        // the shared helper reports through ref. That count is set to 0 once
                        // before the loop and is not reset between interfaces.
                        currentGridColumn += 1;
                        Belridor.Gulliver.DomainObjects.OneLine.OneLinePOEPanel poePanel = oneLineItem as Belridor.Gulliver.DomainObjects.OneLine.OneLinePOEPanel;
                        if (poePanel?.EmergencyLightingInterfaceSensors != null)
                        {
                            int columnCountForPlacementOfEmergencyLighting = 0;
                            foreach (var emergencyLightingInterface in poePanel.EmergencyLightingInterfaceSensors)
                            {
                                PlaceEmergencyLightingInterface(grid, currentGridColumn, ref columnCountForPlacementOfEmergencyLighting, emergencyLightingInterface, previousDeviceColumn);
                                currentGridColumn += columnCountForPlacementOfEmergencyLighting;
                            }
                        }

                        break;

                    default:
                        currentGridColumn += 1;
                        break;
                }
            }

            // The caller receives the columns of power supplies and T-links together with their
            // child lists.
            return dictOnPowerSupplyColumns;
        }

        /// <summary>
        /// Returns true when the device is the first item on the output. It also returns true when
        /// that first item is a control station whose first station device is this device. Both
        /// checks use the == operator; an empty output makes FirstOrDefault return null, which
        /// matches neither a non-null device nor a station.
        /// </summary>
        private static bool IsFirstDeviceOnPowerSupplyOutput(Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem oneLineItem, System.Collections.ObjectModel.ReadOnlyCollection<Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem> oneLinePowerDrawingItems)
        {
            Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem oneLineItemTest = oneLinePowerDrawingItems.FirstOrDefault();
            if (oneLineItemTest == oneLineItem)
            {
                return true;
            }

            if (oneLineItemTest is Belridor.Gulliver.DomainObjects.OneLine.IOneLineControlStation && ((Belridor.Gulliver.DomainObjects.OneLine.IOneLineControlStation)oneLineItemTest).ControlStationDevices.FirstOrDefault() == oneLineItem)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stacks attachments in the device's own column and uses columnCountToAdd as the row
        /// index. The sense voltage input goes in row 0 and the fire alarm control panel in row 1.
        /// If a sensor exists, its reference item goes in row 2. Each is joined by a line to the
        /// device row. The method always reports one column.
        /// </summary>
        private static int ArrangeItemsConnectedToEmergencyLightingInterfaceDevice(IGrid grid, int currentGridColumn, Belridor.Gulliver.DomainObjects.OneLine.IOneLineEmergencyLightingInterfaceDevice emergencyLightingInterface)
        {
            int columnCountToAdd = 0;
            grid.AddItemInCellContent(emergencyLightingInterface.SenseVoltageInput, columnCountToAdd, currentGridColumn);
            // The post-increment uses row 0 for this line and then moves to row 1 for the next
            // item.
            ConnectionLine powerConnection = new ConnectionLine(RowIndex.DeviceRow, currentGridColumn, columnCountToAdd++, currentGridColumn, grid, LineType.Solid);
            grid.Connections.Add(powerConnection);
            grid.AddItemInCellContent(emergencyLightingInterface.FireAlarmControlPanel, columnCountToAdd, currentGridColumn);
            powerConnection = new ConnectionLine(RowIndex.DeviceRow, currentGridColumn, columnCountToAdd, currentGridColumn, grid, LineType.Solid);
            grid.Connections.Add(powerConnection);
            if (emergencyLightingInterface.EmergencyLightingInterfaceSensor != null)
            {
                Belridor.Gulliver.DomainObjects.OneLine.IOneLineEmergencyLightingInterface emergencyLightingInterfaceSensor = emergencyLightingInterface.EmergencyLightingInterfaceSensor;
                // A sensor whose reference number is still 0 gets the next report number the first
                // time it is seen. After that it keeps that number, so a repeated placement shows
                // the same marker.
                if (emergencyLightingInterfaceSensor.ReferenceNumber == 0)
                {
                    emergencyLightingInterfaceSensor.ReferenceNumber = reportReference;
                    reportReference++;
                }

                // The pre-increment moves from row 1 to row 2, so the reference item sits above
                // the fire alarm control panel.
                grid.AddItemInCellContent(emergencyLightingInterfaceSensor.ToReferenceItem, ++columnCountToAdd, currentGridColumn);
                grid.Connections.Add(new ConnectionLine(RowIndex.DeviceRow, currentGridColumn, columnCountToAdd, currentGridColumn, grid));
            }

            return 1;
        }

        /// <summary>
        /// Puts a load-category label in row 0 above a panel that has switch legs, then places its
        /// emergency interface if it has one. The count starts at 1 so the panel's own column is
        /// counted, and PlaceEmergencyLightingInterface may raise it through ref. A panel with zero
        /// switch legs, or whose type fails IsPanel, gets no label.
        /// </summary>
        private static int ArrangeItemsConnectedToPanels(IGrid grid, int currentGridColumn, Belridor.Gulliver.DomainObjects.OneLine.IOneLineDevice device)
        {
            int columnCountForPlacementOfEmergencyLighting = 1;
            Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem loadCategoryOneLineItem = null;
            Belridor.Gulliver.DomainObjects.OneLine.IOneLinePanel oneLinePanel = device as Belridor.Gulliver.DomainObjects.OneLine.IOneLinePanel;
            int switchLegsCount = oneLinePanel.SwitchLegsCount;
            if (switchLegsCount > 0 && Belridor.Gulliver.DomainObjects.OneLine.OneLineItemTypeExtensionMethods.IsPanel(device.OneLineItemType))
            {
                // Relay and dimming each map to their own label type. Any other load category
                // falls back to the switching-dimming label.
                if (oneLinePanel.OneLineLoadCategoryType == Belridor.Gulliver.DomainObjects.OneLine.OneLineLoadCategoryType.Relay)
                {
                    loadCategoryOneLineItem = new Belridor.Gulliver.DomainObjects.OneLine.OneLineInformationItem(Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.Relay, device);
                }
                else if (oneLinePanel.OneLineLoadCategoryType == Belridor.Gulliver.DomainObjects.OneLine.OneLineLoadCategoryType.Dimming)
                {
                    loadCategoryOneLineItem = new Belridor.Gulliver.DomainObjects.OneLine.OneLineInformationItem(Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.DimmingLoad, device);
                }
                else
                {
                    loadCategoryOneLineItem = new Belridor.Gulliver.DomainObjects.OneLine.OneLineInformationItem(Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.SwitchingDimmingLoad, device);
                }
            }

            if (loadCategoryOneLineItem != null)
            {
                grid.AddItemInCellContent(loadCategoryOneLineItem, 0, currentGridColumn);
                ConnectionLine powerConnection = new ConnectionLine(RowIndex.DeviceRow, currentGridColumn, 0, currentGridColumn, grid, LineType.Solid);
                grid.Connections.Add(powerConnection);
            }

            // The emergency interface is placed with the panel's column as its source, continuing
            // from the count of 1 set above.
            Belridor.Gulliver.DomainObjects.OneLine.IOneLinePanel oneLinePanelNew = device as Belridor.Gulliver.DomainObjects.OneLine.IOneLinePanel;
            if (oneLinePanelNew != null && oneLinePanelNew.EmergencyLightingInterfaceSensor != null)
            {
                PlaceEmergencyLightingInterface(grid, currentGridColumn, ref columnCountForPlacementOfEmergencyLighting, oneLinePanelNew.EmergencyLightingInterfaceSensor, currentGridColumn);
            }

            return columnCountForPlacementOfEmergencyLighting;
        }

        /// <summary>
        /// Returns the link's devices that are not flagged as indirectly placed, kept in link order
        /// unless the link type calls for sorting.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem> GetDevicesToPlaceDirectlyOnLink(Belridor.Gulliver.DomainObjects.OneLine.IOneLineLink oneLineLink)
        {
            System.Collections.Generic.List<Belridor.Gulliver.DomainObjects.OneLine.IOneLineItem> devicesToPlace = oneLineLink.Devices.Where(device => !((Belridor.Gulliver.DomainObjects.OneLine.IOneLineDevice)device).IsIndirectlyPlacedOnLink).ToList();
            // On links of this type, a control station that is not a wireless transmitter and has
            // sensors is replaced, in its slot, by its first sensor. The wireless check looks only
            // at the station's first device.
            if (Belridor.Gulliver.InfoObjects.ModelInfo.LinkTypeExtensionMethods.IsHomeWorksQuantumLink(oneLineLink.LinkType))
            {
                // The loop writes only by index and never adds or removes entries, so the count
                // taken before the loop stays valid.
                int count = devicesToPlace.Count;
                for (int i = 0; i < count; i++)
                {
                    Belridor.Gulliver.DomainObjects.OneLine.OneLineControlStation controlStationForParsingSensorLeg = devicesToPlace[i] as Belridor.Gulliver.DomainObjects.OneLine.OneLineControlStation;
                    if (controlStationForParsingSensorLeg != null && !Belridor.Gulliver.InfoObjects.ModelInfo.ControlStationDeviceTypeExtensionMethods.IsWirelessTransmitter(controlStationForParsingSensorLeg.ControlStationDevices[0].ControlStationDeviceType))
                    {
                        if (controlStationForParsingSensorLeg.ControlStationDevices.Any(csd => csd.Sensors.Any()))
                        {
                            // SelectMany flattens each station device's Sensors into a sequence of
                            // sensor lists. FirstOrDefault takes the first list, and that list's
                            // first element becomes the replacement item.
                            System.Collections.Generic.List<Belridor.Gulliver.DomainObjects.OneLine.IOneLineSensor> sensors = controlStationForParsingSensorLeg.ControlStationDevices.SelectMany(csd => csd.Sensors).FirstOrDefault();
                            Belridor.Gulliver.DomainObjects.OneLine.OneLineItem connectedSensor = sensors?.FirstOrDefault() as Belridor.Gulliver.DomainObjects.OneLine.OneLineItem;
                            devicesToPlace[i] = connectedSensor;
                        }
                    }
                }
            }

            // For these link types, T-taps come first, because false sorts before true. Control
            // stations follow, ordered by ascending device count, and items that are not stations
            // sort last through int.MaxValue. Ties are broken by ID. For example, a sensor, a
            // 2-device station, a T-tap and a 1-device station come out as T-tap, 1-device
            // station, 2-device station, sensor. Sensors swapped in above are no longer stations,
            // so they sort to the end.
            if (Belridor.Gulliver.InfoObjects.ModelInfo.LinkTypeExtensionMethods.IsHomeWorksQuantumOrPegasusLink(oneLineLink.LinkType))
            {
                devicesToPlace = devicesToPlace.OrderBy(device => device.OneLineItemType != Belridor.Gulliver.DomainObjects.OneLine.OneLineItemType.TTap)
                    .ThenBy(device => device is Belridor.Gulliver.DomainObjects.OneLine.OneLineControlStation controlStation ? controlStation.ControlStationDevices.Count : int.MaxValue)
                    .ThenBy(device => device.ID).ToList();
            }

            return devicesToPlace;
        }

        /// <summary>
        /// Places the setup kit, if there is one, above the interface and adds one column for the
        /// interface itself. PlaceSetupKitInGrid returns 0, so the total is 1 in both cases.
        /// </summary>
        private static int ArrangeItemsConnectedToESNProgrammingInterface(IGrid grid, int currentGridColumn, Belridor.Gulliver.DomainObjects.OneLine.Interfaces.IOnelineESNProgrammingInterface esnProgrammingInterface)
        {
            int columnCountConsumedByESNProgrammingInterface = 0;
            if (esnProgrammingInterface.OneLineSetupKit != null)
            {
                columnCountConsumedByESNProgrammingInterface = PlaceSetupKitInGrid(grid, currentGridColumn, currentGridColumn, esnProgrammingInterface.OneLineSetupKit, esnProgrammingInterface);
            }

            columnCountConsumedByESNProgrammingInterface = columnCountConsumedByESNProgrammingInterface + 1;
            return columnCountConsumedByESNProgrammingInterface;
        }

        /// <summary>
        /// Puts the setup kit in row 0 of currentGridColumn and draws a line up to it from the
        /// device row at deviceInsertionColumn. It adds no columns.
        /// </summary>
        private static int PlaceSetupKitInGrid(IGrid grid, int currentGridColumn, int deviceInsertionColumn, Belridor.Gulliver.DomainObjects.OneLine.Interfaces.IOnelineESNSetupKit setupKit, Belridor.Gulliver.DomainObjects.OneLine.IOneLineDevice parentDevice)
        {
            int columnCountToAdd = 0;
            grid.AddItemInCellContent(setupKit, 0, currentGridColumn);
            ConnectionLine powerConnection = new ConnectionLine(RowIndex.DeviceRow, deviceInsertionColumn, 0, currentGridColumn, grid, LineType.Solid);
            grid.Connections.Add(powerConnection);
            return columnCountToAdd;
        }

        /// <summary>
        /// Places, in this order, zones, sensors, an optional emergency interface and then ballast
        /// zone sensors, all from insertAtColumn onward. The column and column-group counts are
        /// shared by ref, so each helper continues where the previous one stopped, and changing the
        /// order changes column positions. MaxLoadsForColumnWrap is the wrap limit. The last flag
        /// is false for ordinary sensors and true for ballast zone sensors.
        /// </summary>
        private static int ArrangeItemsConnectedToGraphicEye(IGrid grid, int insertAtColumn, Belridor.Gulliver.DomainObjects.OneLine.IOneLineGrafikEye graphiceEye)
        {
            int columnCountToAdd = 0;
            int columnGroupCountToAdd = 0;
            int columnCountWhichIsAlreadyOccupied = insertAtColumn;
            ArrangeZonesInGrid(grid, insertAtColumn, graphiceEye.Zones, ref columnCountToAdd, ref columnGroupCountToAdd, columnCountWhichIsAlreadyOccupied, false, MaxLoadsForColumnWrap, graphiceEye, 0);
            PlaceSensorsInGrid(grid, insertAtColumn, graphiceEye.Sensors, ref columnCountToAdd, ref columnGroupCountToAdd, columnCountWhichIsAlreadyOccupied, graphiceEye, MaxLoadsForColumnWrap, false);
            if (graphiceEye.EmergencyLightingInterfaceSensor != null)
            {
                PlaceEmergencyLightingInterface(grid, insertAtColumn, ref columnCountToAdd, graphiceEye.EmergencyLightingInterfaceSensor, columnCountWhichIsAlreadyOccupied);
            }

            PlaceSensorsInGrid(grid, insertAtColumn, graphiceEye.BallastZoneSensors, ref columnCountToAdd, ref columnGroupCountToAdd, columnCountWhichIsAlreadyOccupied, graphiceEye, MaxLoadsForColumnWrap, true);
            // A device with nothing attached still takes its own column, so the width is raised
            // from 0 to 1.
            if (columnCountToAdd == 0)
            {
                columnCountToAdd = columnCountToAdd + 1;
            }

            return columnCountToAdd;
        }
    }
}
