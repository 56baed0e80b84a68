namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.Interfaces;
    using Belridor.Gulliver.DomainObjects.OneLine;
    using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
    using Belridor.Gulliver.DomainObjects.Reports.OneLine;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    internal static class Fixed8RowGridMaker
    {
        private const int ROWCOUNT = 8;
        /// <summary>
        /// Row at which PlaceZonesInGrid puts a triac zone with a CCO load type whose parent is a
        /// standalone power pack, when the zone list has exactly two entries; row 6 is the row just
        /// above the device row.
        /// </summary>
        private static int PowPakCCOLoadInsertionRow = 6;
        /// <summary>
        /// Row limit for sensors, companions and zones under GrafikEye, QSM and control stations.
        /// With 7, rows 0 to 6 are used and the next item wraps to row 0 of the next column,
        /// because row 7 is the device row. ArrangeComputerSystemsInNetworkDiagram also uses this
        /// value as a row number, which puts the BACNetNote and the remote gateway on row 7.
        /// </summary>
        private static int MaxLoadsForColumnWrap = 7;
        /// <summary>
        /// Row limit of 6 used for ESN, ecosystem loops, power packs, contact closure interfaces,
        /// stairwell fixtures and power supply outputs: rows 0 to 5 are filled before the next item
        /// wraps to a new column.
        /// </summary>
        private static int MaxRowsForColumnWrapInESN = 6;
        /// <summary>
        /// Row at or beyond which PlaceWiredSensorsInGrid starts a partition sensor in a new
        /// column, checked on top of the normal sensor wrap.
        /// </summary>
        private static int MaxRowsForColumnWrapForPartitionSensor = 6;
        /// <summary>
        /// Count of partition sensors placed. It is reset to 0 when a contact closure interface or
        /// a control station starts arranging, and PlaceOneLineSensorsInGrid adds one for each
        /// partition sensor it places.
        /// </summary>
        private static int totalPartitionSensorsPlacedforDevice = 0;

        /// <summary>
        /// Offset added to the load-wire number of every triac zone whose parent is an
        /// ESNZeroToTenSwitched. The first distinct zone gets 1 from GetConnectionLoadWireOfZone
        /// and ends at 1 + 4 = 5.
        /// </summary>
        private const int ESNZeroToTenSwitchedFirstZoneLoadWire = 4;
        /// <summary>
        /// Total used to number the input power feed drawn beside each zone of an
        /// ESNZeroToTenSwitched. The feed gets 9 minus the zone's wire, so a zone on wire 5 has its
        /// feed on wire 4, and the next zone, on wire 2 + 4 = 6, has its feed on wire 3.
        /// </summary>
        private const int TotalLoadWireCountOnESNZeroToTenSwitched = 9;

        private const int StartRowIndexForPowerPackSensors = 3;
        /// <summary>
        /// Bottom row of the eight (index 7), where processors, link devices, reference markers and
        /// control stations sit. Almost every connection line starts at this row, in the column of
        /// the device it belongs to.
        /// </summary>
        private const int DeviceInsertionRow = 7;
        /// <summary>
        /// Rows each shade power panel drawing item or note takes. Items are stacked two rows
        /// apart, and a wrapped column restarts at row 2 - 1 = 1.
        /// </summary>
        private const int MaxRowsShadePowerPanelPowerDrawingItem = 2;
        /// <summary>
        /// Width in columns reserved for each information item that AddNotesToGrid lays along row
        /// 0.
        /// </summary>
        private const int ColumnsTakenByInformationItemInASize = 3;
        private const int MaximumNumberOfSensorsInColumn = 6;
        private const int RowsRequiredForPowerPackPowerSupply = 2;
        private const int RowsRequiredForPartitionPowerSupply = 1;
        private const int partitionSensorLimitForPowerSupply = 5;

        /// <summary>
        /// Per thread, maps a control station ID to the (row, column) where the station was put on
        /// the grid. PlaceGangedSensorsInGrid and the end of AddSubsystems read it, so a station
        /// already drawn on a link is not drawn again. Being ThreadStatic, it is null on a thread
        /// until AddSubsystems assigns a new dictionary.
        /// </summary>
        [ThreadStatic]
        private static IDictionary<uint, KeyValuePair<int, int>> ControlStationsPlacedInGrid = null;
        /// <summary>
        /// Per thread, holds multi-gang control stations that were not yet placed when one of their
        /// ganged sensors was met. Each station maps to the sensors to hang from it, each paired
        /// with its gang index. AddSubsystems draws these stations after all links, each in its own
        /// columns.
        /// </summary>
        [ThreadStatic]
        private static Dictionary<IOneLineControlStation, List<KeyValuePair<IOneLineItem, int>>> ControlStationsToBeAddedAtLinkEnd = null;
        /// <summary>
        /// Maps the power supply of a sensor group to the cell where it was drawn, with X holding
        /// the row and Y the column. Later sensors on the same supply draw their line back to that
        /// cell, and partition sensors do not draw the supply a second time. AddSubsystems clears
        /// it at the start of each run.
        /// </summary>
        private static IDictionary<IOneLineStandalonePowerPack, Point> powerSuppliesGridAwareDictionary = new Dictionary<IOneLineStandalonePowerPack, Point>();

        /// <summary>
        /// Two running counters for reference markers: tTapReference numbers markers hanging off
        /// T-links and reportReference numbers all others. AddNotesToGrid resets both to 1, and
        /// every helper that draws a numbered marker reads one of them and then increments it.
        /// </summary>
        private static int tTapReference = 1;
        private static int reportReference = 1;

        /// <summary>
        /// Puts the information items on row 0 and moves the cursor past them. Trace without a
        /// submittal phase, starting at column 0: GeneralNote0 at 0, cursor 3; SubsystemKey at 3 -
        /// 3 = 0; ContactClosureNote at 3; cursor 3 + 3 - 1 = 5. In the submittal phase the
        /// submittal item takes column 0, everything else shifts three columns right, and the
        /// cursor ends at 8.
        /// </summary>
        private static void AddNotesToGrid(ref IGrid grid, ref int currentGridColumn)
        {
            var submittalInformationItem = Project.Fetch().ProjectPhase == ProjectPhaseType.Submittal ? new OneLineInformationItem(OneLineItemType.OneLineSubmittalInformationItem) : null;
            if (submittalInformationItem != null)
            {
                grid.AddItemInCellContent(submittalInformationItem, 0, currentGridColumn);
                currentGridColumn = currentGridColumn + Fixed8RowGridMaker.ColumnsTakenByInformationItemInASize;
            }

            IOneLineItem noteItem = new OneLineInformationItem(OneLineItemType.GeneralNote0);
            grid.AddItemInCellContent(noteItem, 0, currentGridColumn);
            currentGridColumn = currentGridColumn + Fixed8RowGridMaker.ColumnsTakenByInformationItemInASize;

            // Both counters restart here, before any device is placed, so on a grid built through
            // CreateGrid the reference numbers begin at 1.
            Fixed8RowGridMaker.reportReference = 1;
            Fixed8RowGridMaker.tTapReference = 1;

            IOneLineItem subsystemKeyItem = new OneLineInformationItem(OneLineItemType.SubsystemKey);
            // The key goes in the column of the note just placed, one information width back from
            // the cursor.
            grid.AddItemInCellContent(subsystemKeyItem, 0, currentGridColumn - ColumnsTakenByInformationItemInASize);
            IOneLineItem contactClosureNoteItem = new OneLineInformationItem(OneLineItemType.ContactClosureNote);
            grid.AddItemInCellContent(contactClosureNoteItem, 0, currentGridColumn);
            currentGridColumn = currentGridColumn + ColumnsTakenByInformationItemInASize - 1;
        }

        /// <summary>
        /// Fills the grid from the cursor onward for one root area and leaves the cursor one past
        /// the last used column. The order matters. The network goes first, then the links owned by
        /// the root, then each processor followed by its links and ecosystem loops, then the
        /// last-device links. Last come the control stations that PlaceGangedSensorsInGrid
        /// collected while sensors were placed.
        /// </summary>
        public static void AddSubsystems(OneLineRootAreaParent oneLineProcessorSystem, ref IGrid grid, ref int currentGridColumn)
        {
            // The shared placement state is rebuilt here, so every run starts with no stations
            // placed or deferred and no power supplies known.
            ControlStationsPlacedInGrid = new Dictionary<uint, KeyValuePair<int, int>>();
            ControlStationsToBeAddedAtLinkEnd = new Dictionary<IOneLineControlStation, List<KeyValuePair<IOneLineItem, int>>>();
            powerSuppliesGridAwareDictionary.Clear();
            // Processors for which IsEnergyTriPakHub is true are left out of the network diagram
            // only; the loop below still draws every processor.
            var processors = oneLineProcessorSystem.OneLineProcessors.Where(proc => proc.EnclosureType.IsEnergyTriPakHub() == false).ToList();
            Fixed8RowGridMaker.AddGulliverNetworkToGrid(grid, ref currentGridColumn, OneLineGulliverNetwork.GetNetwork(processors, oneLineProcessorSystem.OneLineComputerSystemsList, oneLineProcessorSystem.OneLineEthernetDeviceList));
            // True when at least one root link had a device to draw; in that case every processor
            // starts on a new page.
            var linkAdded = Fixed8RowGridMaker.AddLinksToGrid(grid, ref currentGridColumn, oneLineProcessorSystem.OneLineLinks);
            int preivousProcessorPosition = -1;
            foreach (var oneLineSubsystem in oneLineProcessorSystem.OneLineProcessors)
            {
                if (linkAdded)
                {
                    grid.AddPageBreak(PageBreakType.BeforeColumn, currentGridColumn);
                }

                preivousProcessorPosition = currentGridColumn;
                // Each processor sits on the device row at the cursor, and
                // preivousProcessorPosition keeps that column as the parent column for the
                // processor's links and loops.
                grid.AddItemInCellContent(oneLineSubsystem, Fixed8RowGridMaker.DeviceInsertionRow, preivousProcessorPosition);

                // An LTPS processor gets a column group made of its own column.
                if (oneLineSubsystem.EnclosureType == EnclosureType.LTPS)
                {
                    grid.ColumnGroups.Add(CreateColumnGroup(preivousProcessorPosition, preivousProcessorPosition));
                }

                currentGridColumn++;

                // Only the first emergency lighting interface sensor of the processor is drawn. It
                // goes in the column after the processor, is joined back to the processor column,
                // and always takes one column.
                var totalColumnsForELI = 0;
                if (oneLineSubsystem.EmergencyLightingInterfaceSensors != null && oneLineSubsystem.EmergencyLightingInterfaceSensors.Any())
                {
                    PlaceEmergencyLightingInterface(grid, currentGridColumn, ref totalColumnsForELI, oneLineSubsystem.EmergencyLightingInterfaceSensors.First(), currentGridColumn - 1);
                    currentGridColumn = currentGridColumn + totalColumnsForELI;
                }

                // Ecosystem reference for each ecosystem device will start from here.
                // This is required be cause some ecosystem loops might not have zones and hence no reference number will gets generated for them
                // All suh loops should get reference tagged to the ProceossorPanel

                var startReportReferenceForEcosystemLoops = 0;
                // Reserves one reference number for each ecosystem loop that has zones, before the
                // links take theirs. Example: with reportReference at 5 and three loops of which
                // two have zones, the start is 5 and the counter is left at 7. The links are then
                // numbered from 7, and AddEcosystemLoops later rewinds to 5 to number the two
                // loops 5 and 6.
                if (oneLineSubsystem.EcosystemLoops.Count > 0)
                {
                    startReportReferenceForEcosystemLoops = Fixed8RowGridMaker.reportReference;
                    Fixed8RowGridMaker.reportReference += oneLineSubsystem.EcosystemLoops.Count(loop => loop.Zones.Count > 0);
                }

                // Links owned by this processor are placed with the processor column as parent, so
                // the first device of each link can be joined back to it.
                Fixed8RowGridMaker.AddLinksToGrid(grid, ref currentGridColumn, oneLineSubsystem.Links, preivousProcessorPosition);

                // Loop zones and sensors follow the links in the columns after them, while the
                // loop notes and stub lines hang from the processor column itself. How many
                // GeneralNote1 items are stacked under the processor depends on whether the area
                // has more than one processor.
                Fixed8RowGridMaker.AddEcosystemLoops(oneLineSubsystem, grid, preivousProcessorPosition, oneLineProcessorSystem.OneLineProcessors.Count > 1, startReportReferenceForEcosystemLoops, ref currentGridColumn);
            }

            // Last-device links are drawn after all processors with no parent column, so the first
            // device of each starts a fresh chain on row 7.
            Fixed8RowGridMaker.AddLinksToGrid(grid, ref currentGridColumn, oneLineProcessorSystem.OneLineLastDevicesLinkList);
            // A page break separates the deferred control stations from the links only when there
            // is at least one such station.
            if (ControlStationsToBeAddedAtLinkEnd.Count > 0)
            {
                grid.AddPageBreak(PageBreakType.BeforeColumn, currentGridColumn);
            }

            foreach (KeyValuePair<IOneLineControlStation, List<KeyValuePair<IOneLineItem, int>>> controlStationPair in ControlStationsToBeAddedAtLinkEnd)
            {
                var controlStation = controlStationPair.Key;
                // A station that was met as a link device after its sensors were deferred is
                // already on the grid and is skipped here.
                if (!ControlStationsPlacedInGrid.ContainsKey(controlStation.ID))
                {
                    ControlStationsPlacedInGrid.Add(controlStation.ID, new KeyValuePair<int, int>(DeviceInsertionRow, currentGridColumn));
                    grid.AddItemInCellContent(controlStation, DeviceInsertionRow, currentGridColumn);
                    // Orders the deferred sensors by gang index, so they stack from row 0 in gang
                    // order.
                    controlStationPair.Value.Sort((x, y) => x.Value.CompareTo(y.Value));
                    // Sensors go one per row from row 0 in the station's column, each with a
                    // vertical line down to the station on row 7; wireless sensors get a dashed
                    // line. No wrap is applied here.
                    var row = 0;
                    foreach (var deviceColumnEntry in controlStationPair.Value)
                    {
                        ConnectionLine conn = null;
                        grid.AddItemInCellContent(deviceColumnEntry.Key, row, currentGridColumn);

                        if (deviceColumnEntry.Key is IOneLineSensor && (deviceColumnEntry.Key as IOneLineSensor).IsWireLess)
                        {
                            conn = new ConnectionLine(row, currentGridColumn, DeviceInsertionRow, currentGridColumn, grid, LineType.Dashed);
                        }
                        else
                        {
                            conn = new ConnectionLine(row, currentGridColumn, DeviceInsertionRow, currentGridColumn, grid);
                        }

                        row++;
                        grid.Connections.Add(conn);
                    }

                    // The station's width comes from GetAddedColumnsCount with a count of 0. That
                    // gives at least one column, widened to two or three columns for stations with
                    // three to six gangs.
                    currentGridColumn = currentGridColumn + Fixed8RowGridMaker.GetAddedColumnsCount(grid, 0, currentGridColumn, controlStation);
                }
            }

            grid.ExtendfRequired(0, currentGridColumn);
        }

        /// <summary>
        /// Builds a fresh grid of the fixed type, puts the notes at column 0 and then every
        /// subsystem of the root area, with both steps sharing one cursor.
        /// </summary>
        public static IGrid CreateGrid()
        {
            IGrid grid = new Grid(GridType.Fixed8RowInfiniteColumn);

            var insertColumn = 0;
            Fixed8RowGridMaker.AddNotesToGrid(ref grid, ref insertColumn);

            IRootAreaParent parentLevelEntryObject;
            // Depending on the product type, the root is either the project's first domain or the
            // first processor system under that domain. First throws if its collection is empty,
            // so the project needs at least one of each that is read.
            if (!GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
            {
                parentLevelEntryObject = Project.Fetch().GetDomains().First();
            }
            else
            {
                parentLevelEntryObject = Project.Fetch().GetDomains().First().GetChildProcessorSystems().First();
            }

            AddSubsystems(new OneLineRootAreaParent(parentLevelEntryObject), ref  grid, ref  insertColumn);
            return grid;
        }

        /// <summary>
        /// Draws the ecosystem loops of one processor: a stack of notes under the processor, a stub
        /// line for each loop with no zones, and each loop's zones and ballast zone sensors in
        /// columns to the right. It spends the reference numbers that AddSubsystems reserved by
        /// rewinding reportReference to the reserved start. It restores the counter afterwards, so
        /// the numbers that links took in between are kept.
        /// </summary>
        private static void AddEcosystemLoops(IOneLineProcessor processor, IGrid grid, int parentDeviceColumnColumn, bool isReferenceRequired, int startReportReferenceForEcosystemLoops, ref int currentGridColumn)
        {
            if (processor.EcosystemLoops.Count > 0)
            {
                int preivousReportReference = Fixed8RowGridMaker.reportReference;
                Fixed8RowGridMaker.reportReference = startReportReferenceForEcosystemLoops;

                // GeneralNote1 items fill rows 6 and 5 when the area has several processors, and
                // rows 6, 5 and 4 when it has a single processor. They all go in the processor
                // column, without connection lines.
                var startPositionForLoad = isReferenceRequired ? 4 : 3;
                for (int insertRow = 6; insertRow > startPositionForLoad; --insertRow)
                {
                    Fixed8RowGridMaker.PlaceOneLineItemInGrid(new OneLineInformationItem(OneLineItemType.GeneralNote1), grid, insertRow, parentDeviceColumnColumn, parentDeviceColumnColumn, false);
                }

                for (int ecosystemLoopIndex = 0; ecosystemLoopIndex < processor.EcosystemLoops.Count; ecosystemLoopIndex++)
                {
                    IOneLineLoop loop = processor.EcosystemLoops[ecosystemLoopIndex];

                    AddDummyConnectionLines(ecosystemLoopIndex, grid, parentDeviceColumnColumn, loop);

                    AddZonesAndSensors(grid, loop, parentDeviceColumnColumn, processor, ecosystemLoopIndex, ref currentGridColumn);
                }

                // Restoring the counter keeps the numbers the processor's links already took,
                // because the loop numbers came from the block reserved below them.
                Fixed8RowGridMaker.reportReference = preivousReportReference;
            }
        }

        /// <summary>
        /// Places one loop's zones, wrapping after six rows, and then the processor's ballast zone
        /// sensors stored at the same loop index, each set in the columns after the previous one.
        /// BallastZoneSensors is indexed by loop, so it needs an entry for every loop index.
        /// </summary>
        private static void AddZonesAndSensors(IGrid grid, IOneLineLoop loop, int parentDeviceColumnColumn, IOneLineProcessor processor, int ecosystemLoopIndex, ref int currentGridColumn)
        {
            var noOfColumnsAdded = 0;
            var row = 0;

            Fixed8RowGridMaker.ArrangeZonesInGrid(grid, currentGridColumn, loop.Zones, ref noOfColumnsAdded, ref row, parentDeviceColumnColumn, false, Fixed8RowGridMaker.MaxRowsForColumnWrapInESN);
            // The counter moves on only for loops with zones, so loops without zones use no
            // number, matching the count reserved in AddSubsystems.
            if (loop.Zones.Count > 0)
            {
                Fixed8RowGridMaker.reportReference++;
            }

            currentGridColumn = currentGridColumn + noOfColumnsAdded;
            row = 0;
            noOfColumnsAdded = 0;
            // Sensors start at the cursor after the zone columns, with a fresh row and count; the
            // final true selects only ballast zone sensors.
            PlaceSensorsInGrid(grid, currentGridColumn, processor.BallastZoneSensors[ecosystemLoopIndex].AsReadOnly(), ref noOfColumnsAdded, ref row, parentDeviceColumnColumn, processor, Fixed8RowGridMaker.MaxRowsForColumnWrapInESN, true);
            currentGridColumn = currentGridColumn + noOfColumnsAdded;
        }

        /// <summary>
        /// A loop with no zones has nothing to connect to. It gets a short line from row 7 to row 6
        /// in the processor column, carrying the loop index in its last argument.
        /// </summary>
        private static void AddDummyConnectionLines(int ecosystemLoopIndex, IGrid grid, int parentDeviceColumnColumn, IOneLineLoop loop)
        {
            if (loop.Zones.Count == 0)
            {
                var conn = new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, parentDeviceColumnColumn, Fixed8RowGridMaker.DeviceInsertionRow - 1, parentDeviceColumnColumn, grid, LineType.Solid, 0, ecosystemLoopIndex);
                grid.Connections.Add(conn);
            }
        }

        /// <summary>
        /// Draws the network block only when there is something to show: computer systems, more
        /// than one processor, BACnet management enabled, or the license condition in hasLicense.
        /// Ethernet devices alone never trigger it. With a single processor and none of the other
        /// conditions, nothing is drawn and the cursor does not move.
        /// </summary>
        private static void AddGulliverNetworkToGrid(IGrid grid, ref int currentGridColumn, IOneLineGulliverNetwork iOneLineGulliverNetwork)
        {
            var hasEthernetDevices = iOneLineGulliverNetwork.EthernetDevices.Count > 0;
            var hasComputerSystems = iOneLineGulliverNetwork.ComputerSystemList.Count > 0;
            var hasProcessors = iOneLineGulliverNetwork.Processors.Count > 1;
            var hasProcessorHasBacHardware = iOneLineGulliverNetwork.IsToBacNETManagementNetworkEnabled;
            var hasLicense = QuantumLicenseManager.Instance.IsProjectContainsViveProcessor && QuantumLicenseManager.Instance.IsViveVueLicenseSelected;

            // Add network token in grid @ row 0; and insert network design at current column + 1
            if (hasComputerSystems || hasProcessors || hasProcessorHasBacHardware || hasLicense)
            {
                // The network starts a new page one column to the right of the GeneralNote9 item
                // on row 0.
                IOneLineItem noteItem = new OneLineInformationItem(OneLineItemType.GeneralNote9);
                grid.AddItemInCellContent(noteItem, 0, currentGridColumn);
                currentGridColumn = currentGridColumn + 1;
                var arrangementStartRow = 7;
                var arrangementStartColumn = currentGridColumn;
                grid.AddPageBreak(PageBreakType.BeforeColumn, currentGridColumn);

                // With several processors, a device reference item goes on row 1, and each
                // processor gets a 1-based DeviceReferenceIndex in list order plus a link to this
                // network. The foreach casts each entry to OneLineProcessor, so every entry must
                // be of that type.
                if (hasProcessors)
                {
                    IOneLineDeviceReferenceItem deviceReferenceItem = new OneLineDeviceReferenceItem(iOneLineGulliverNetwork.Processors.Count);
                    deviceReferenceItem.AssociatedNetwork = iOneLineGulliverNetwork;
                    grid.AddItemInCellContent(deviceReferenceItem, 1, currentGridColumn);
                    var referenceIndex = 0;
                    foreach (OneLineProcessor processorDevice in iOneLineGulliverNetwork.Processors)
                    {
                        referenceIndex++;
                        processorDevice.DeviceReferenceIndex = referenceIndex;
                        processorDevice.AssociatedNetwork = iOneLineGulliverNetwork;
                    }

                    // The Ethernet LAN item is drawn on row 3 only when there are Ethernet devices
                    // and also several processors.
                    if (hasEthernetDevices)
                    {
                        IOneLineEthernetDevice ethernetDevice = new OneLineEthernetDevice(OneLineItemType.EthernetLAN, iOneLineGulliverNetwork);
                        grid.AddItemInCellContent(ethernetDevice, 3, currentGridColumn);
                    }
                }

                // The network item itself sits on the device row of the first network column.
                grid.AddItemInCellContent(iOneLineGulliverNetwork, arrangementStartRow, arrangementStartColumn);

                // Computer systems are stacked two columns to the right of the network item, so
                // the cursor skips one column between them.
                currentGridColumn = arrangementStartColumn + 2;
                if (hasComputerSystems || hasProcessorHasBacHardware)
                {
                    Fixed8RowGridMaker.ArrangeComputerSystemsInNetworkDiagram(grid, ref currentGridColumn, iOneLineGulliverNetwork);
                }
            }
        }

        /// <summary>
        /// Stacks the network's computer systems in the cursor column, two rows apart from row 0,
        /// in a fixed order: the first central or local gateway, the central database server, the
        /// local database server, then the gateway. Each gets a horizontal line to the column on
        /// its left, and with all four present they take rows 0, 2, 4 and 6. The cursor ends one
        /// column further right.
        /// </summary>
        private static void ArrangeComputerSystemsInNetworkDiagram(IGrid grid, ref int currentGridColumn, IOneLineGulliverNetwork iOneLineGulliverNetwork)
        {
            var rowStartPosition = 0;
            var productManagerComputerSystem = iOneLineGulliverNetwork.ComputerSystemList.FirstOrDefault(computerSystem => computerSystem.OneLineItemType == OneLineItemType.CentralGateway || computerSystem.OneLineItemType == OneLineItemType.LocalGateway || computerSystem.OneLineItemType == OneLineItemType.LocalGateway);
            if (productManagerComputerSystem != null)
            {
                grid.AddItemInCellContent(productManagerComputerSystem, rowStartPosition, currentGridColumn);
                grid.Connections.Add(new ConnectionLine(rowStartPosition, currentGridColumn, rowStartPosition, currentGridColumn - 1, grid));
                rowStartPosition = rowStartPosition + 2;
            }

            var centralDatabaseComputerSystem = iOneLineGulliverNetwork.ComputerSystemList.FirstOrDefault(computerSystem => computerSystem.OneLineItemType == OneLineItemType.CentralDatabaseServer);
            if (centralDatabaseComputerSystem != null)
            {
                grid.AddItemInCellContent(centralDatabaseComputerSystem, rowStartPosition, currentGridColumn);
                grid.Connections.Add(new ConnectionLine(rowStartPosition, currentGridColumn, rowStartPosition, currentGridColumn - 1, grid));
                rowStartPosition = rowStartPosition + 2;
            }
            var localDatabaseComputerSystem = iOneLineGulliverNetwork.ComputerSystemList.FirstOrDefault(computerSystem => computerSystem.OneLineItemType == OneLineItemType.LocalDataBaseServer);
            if (localDatabaseComputerSystem != null)
            {
                grid.AddItemInCellContent(localDatabaseComputerSystem, rowStartPosition, currentGridColumn);
                grid.Connections.Add(new ConnectionLine(rowStartPosition, currentGridColumn, rowStartPosition, currentGridColumn - 1, grid));
                rowStartPosition = rowStartPosition + 2;
            }

            var gatewayComputerSystem = iOneLineGulliverNetwork.ComputerSystemList.FirstOrDefault(computerSystem => computerSystem.OneLineItemType == OneLineItemType.Gateway);
            if (gatewayComputerSystem != null)
            {
                grid.AddItemInCellContent(gatewayComputerSystem, rowStartPosition, currentGridColumn);
                grid.Connections.Add(new ConnectionLine(rowStartPosition, currentGridColumn, rowStartPosition, currentGridColumn - 1, grid));
                rowStartPosition = rowStartPosition + 2;
            }

            // With BACnet management enabled, the BACNetNote goes on row 7 of this column and is
            // joined to row 7 two columns to the left, which is the network item's column.
            if (iOneLineGulliverNetwork.IsToBacNETManagementNetworkEnabled)
            {
                rowStartPosition = Fixed8RowGridMaker.MaxLoadsForColumnWrap;
                IOneLineItem bacnetnote = new OneLineInformationItem(OneLineItemType.BACNetNote);
                grid.AddItemInCellContent(bacnetnote, rowStartPosition, currentGridColumn);
                grid.Connections.Add(new ConnectionLine(rowStartPosition, currentGridColumn, rowStartPosition, currentGridColumn - 2, grid));
                rowStartPosition++;
            }

            // A remote gateway goes on row 7 of the column to the left, between the network item
            // and this column, with no line of its own.
            var gatewayComputer = iOneLineGulliverNetwork.ComputerSystemList.FirstOrDefault(computerSystem => computerSystem.OneLineItemType == OneLineItemType.RemoteGateway);
            if (gatewayComputer != null)
            {
                rowStartPosition = Fixed8RowGridMaker.MaxLoadsForColumnWrap;
                grid.AddItemInCellContent(gatewayComputer, Fixed8RowGridMaker.MaxLoadsForColumnWrap, currentGridColumn - 1);
            }

            currentGridColumn = currentGridColumn + 1;
        }

        private static void ArrangeQP3PanelReferencesInNetworkDiagram(IGrid grid, ref int currentGridColumn, IOneLineGulliverNetwork iOneLineGulliverNetwork)
        {
            var row = 0;
            var isOnSameGridColumn = true;

            foreach (OneLineProcessor processorDevice in iOneLineGulliverNetwork.Processors)
            {
                if (row > 7)
                {
                    currentGridColumn = currentGridColumn + 1;
                    row = 0;
                    isOnSameGridColumn = false;
                }

                if (isOnSameGridColumn)
                {
                    grid.ExtendfRequired(row, currentGridColumn + 1);
                    grid.Connections.Add(new ConnectionLine(row - 1, currentGridColumn, row - 1, currentGridColumn + 1, grid));
                }
                else
                {
                    grid.Connections.Add(new ConnectionLine(row - 1, currentGridColumn, row - 1, currentGridColumn - 1, grid));
                }

                processorDevice.DeviceReferenceIndex = reportReference++;
            }
        }

        /// <summary>
        /// Variant for links that have no parent device column; -1 marks that no device on the link
        /// can be joined back to a parent.
        /// </summary>
        private static bool AddLinksToGrid(IGrid grid, ref int currentGridColumn, IList<IOneLineLink> oneLineLinks)
        {
            return Fixed8RowGridMaker.AddLinksToGrid(grid, ref currentGridColumn, oneLineLinks, -1);
        }

        /// <summary>
        /// Places the devices of each link in turn on row 7 and returns whether any link had a
        /// device to place directly. A link whose devices are all indirectly placed is skipped
        /// altogether, with no page break and no columns. After each link, the items its devices
        /// deferred, such as T-link children and shade panel outputs, are placed right after it.
        /// </summary>
        private static bool AddLinksToGrid(IGrid grid, ref int currentGridColumn, IList<IOneLineLink> oneLineLinks, int parentDeviceColumnColumn)
        {
            var isFirstLinkToBeAdded = true;
            IDictionary<int, IList<IOneLineItem>> ioListListToBePlacedAtEndOfLink = null;

            var isAnyLinkAdded = false;
            foreach (IOneLineLink oneLineLink in oneLineLinks)
            {
                var oneLineLinkDevices = GetDevicesToPlaceDirectlyOnLink(oneLineLink);
                if (oneLineLinkDevices.Count() > 0)
                {
                    isAnyLinkAdded = true;
                    // Page break rule: a dummy link breaks only when it is the first link drawn in
                    // this call, a processor-owned link breaks unless it is the first, and any
                    // other non-dummy link always breaks. As a result, a processor's first link
                    // stays on the processor's page.
                    if ((oneLineLink.IsDummyLink && isFirstLinkToBeAdded) || (oneLineLink.Parent is IOneLineProcessor && !isFirstLinkToBeAdded) || (!(oneLineLink.Parent is IOneLineProcessor) && !oneLineLink.IsDummyLink))
                    {
                        grid.AddPageBreak(PageBreakType.BeforeColumn, currentGridColumn);
                    }

                    // On a shade power link one device is flagged. When the first device is a
                    // shade power panel with IsShadePowerPanelOfQP4 set, the second device (if
                    // there is one) is flagged, and AddDevicesInGrid then joins that device back
                    // to the parent column with a reference marker. Otherwise the first device
                    // gets the other flag.
                    if (oneLineLink.IsShadePowerLink && oneLineLinkDevices.Count() > 0)
                    {
                        var ringSolSupportEligibleDevices = oneLineLinkDevices.ToList();
                        var firstDevice = ringSolSupportEligibleDevices[0] as IOneLineShadePowerPanel;
                        if (firstDevice != null && firstDevice.IsShadePowerPanelOfQP4)
                        {
                            if (oneLineLinkDevices.Count() > 1)
                            {
                                ringSolSupportEligibleDevices[1].IsSecondDeviceOnShadePowerLink = true;
                            }
                        }
                        else
                        {
                            ringSolSupportEligibleDevices[0].IsFirstNonDefaultDeviceOnShadePowerLink = true;
                        }
                    }

                    // -1 tells AddDevicesInGrid that the first device on this link has no
                    // predecessor yet.
                    var columnIncrement = -1;
                    ioListListToBePlacedAtEndOfLink = AddDevicesInGrid(grid, ref currentGridColumn, parentDeviceColumnColumn, oneLineLinkDevices, ref columnIncrement);
                    isFirstLinkToBeAdded = false;
                    // Deferred items are drawn before the next link starts, so they sit between
                    // this link and the next one.
                    PlaceItemsAtTheEndOfLink(grid, ref currentGridColumn, ioListListToBePlacedAtEndOfLink, ref columnIncrement);
                }
            }

            return isAnyLinkAdded;
        }

        /// <summary>
        /// Places deferred items level by level. For each parent column, the cursor skips two
        /// columns and the items are placed with that column as parent and no predecessor, so the
        /// first item is joined back to it. Anything those items defer in turn is gathered and
        /// handled by a further call, until a round defers nothing, which is how nested T-link
        /// trees are drawn.
        /// </summary>
        private static void PlaceItemsAtTheEndOfLink(IGrid grid, ref int currentGridColumn, IDictionary<int, IList<IOneLineItem>> itemsToPlaceAtEndOfLink, ref int previousDeviceColumn)
        {
            IDictionary<int, IList<IOneLineItem>> currentListToBePlacedAtEndOfLink = new Dictionary<int, IList<IOneLineItem>>();
            foreach (var deviceColumn in itemsToPlaceAtEndOfLink.Keys)
            {
                currentGridColumn = currentGridColumn + 2;
                previousDeviceColumn = -1;
                currentListToBePlacedAtEndOfLink = currentListToBePlacedAtEndOfLink.Concat(AddDevicesInGrid(grid, ref currentGridColumn, deviceColumn, itemsToPlaceAtEndOfLink[deviceColumn], ref previousDeviceColumn)).ToDictionary(x => x.Key, x => x.Value);
            }

            if (currentListToBePlacedAtEndOfLink != null && currentListToBePlacedAtEndOfLink.Count > 0)
            {
                Fixed8RowGridMaker.PlaceItemsAtTheEndOfLink(grid, ref currentGridColumn, currentListToBePlacedAtEndOfLink, ref previousDeviceColumn);
            }
        }

        /// <summary>
        /// Places a list of devices left to right on row 7 starting at the cursor. Each device is
        /// joined to its predecessor or to the parent column, gets a numbered reference marker
        /// where it starts a new branch, and then lets its type-specific helper arrange what hangs
        /// off it. previousDeviceColumn is the predecessor's column both in and out, with -1
        /// meaning none. Returns the items to draw after the link, keyed by the column of the
        /// device that owns them.
        /// </summary>
        private static IDictionary<int, IList<IOneLineItem>> AddDevicesInGrid(IGrid grid, ref int currentGridColumn, int parentDeviceColumnColumn, IEnumerable<IOneLineItem> devicesToPlace, ref int previousDeviceColumn)
        {
            // 1-based position of the device within this list; only position 1 can start a branch
            // from the parent column.
            int deviceSnNoOfNotDefaultDevice = 0;
            IDictionary<int, IList<IOneLineItem>> oneLineItemsToBePlacedAtEndOfLonk = new Dictionary<int, IList<IOneLineItem>>();
            foreach (var device in devicesToPlace)
            {
                deviceSnNoOfNotDefaultDevice++;
                var calculatedReportReference = -1;
                // The first device of a list, and a device flagged as second on a shade power
                // link, take the parent column as their predecessor when there is one.
                if (previousDeviceColumn == -1 || device.IsSecondDeviceOnShadePowerLink)
                {
                    if (parentDeviceColumnColumn != -1)
                    {
                        previousDeviceColumn = parentDeviceColumnColumn;
                    }
                }

                // Without any predecessor (the first device of a link that has no parent), the
                // device is drawn with no line and no marker.
                if (previousDeviceColumn != -1)
                {
                    IOneLineItem parentDevice = null;
                    var isConnectedToLink = false;
                    if (parentDeviceColumnColumn != -1)
                    {
                        // The parent is whatever item sits on row 7 of the parent column.
                        parentDevice = grid.GetFirstOrDefaultOneLineItem(7, parentDeviceColumnColumn);
                    }

                    // Under a shade power panel, a device counts as connected to the panel when it
                    // is the first drawing item of one of the panel's supply outputs, or the first
                    // gang device of a control station that is such an item.
                    if (parentDevice != null && parentDevice.OneLineItemType == OneLineItemType.ShadePowerPanel)
                    {
                        var supplies = (parentDevice as IOneLineShadePowerPanel).OneLinePowerSupplyOutputs;
                        foreach (var powerSupply in supplies)
                        {
                            var deviceOnPowerSupply = powerSupply.OneLinePowerDrawingItems.FirstOrDefault();
                            if (deviceOnPowerSupply == device)
                            {
                                isConnectedToLink = true;
                                break;
                            }
                            else if (deviceOnPowerSupply is IOneLineControlStation && (deviceOnPowerSupply as IOneLineControlStation).ControlStationDevices.FirstOrDefault() == device)
                            {
                                isConnectedToLink = true;
                                break;
                            }
                        }
                    }

                    // Because && binds tighter than ||, a marker is wanted in three cases. The
                    // first is when there is a parent, this is the first device, and it does not
                    // land right next to its predecessor. The second is when the device is
                    // connected to a shade panel output, and the third is when it is flagged as
                    // second on a shade link. Example: a processor at column 10 with the cursor at
                    // 11 gives no marker, while the first device of a second link, at column 20,
                    // gets one.
                    if (parentDeviceColumnColumn != -1 && deviceSnNoOfNotDefaultDevice == 1 && previousDeviceColumn + 1 != currentGridColumn || isConnectedToLink || device.IsSecondDeviceOnShadePowerLink)
                    {
                        var deviceFromWhomTheConnectionsIsToBeAdded = grid.GetFirstOrDefaultOneLineItem(7, parentDeviceColumnColumn);
                        // A T-link parent numbers the marker from tTapReference. Any other parent
                        // uses reportReference, except that the first device of the processor's
                        // first working link gets no number.
                        if (deviceFromWhomTheConnectionsIsToBeAdded is IOneLineTLink)
                        {
                            calculatedReportReference = tTapReference;
                            tTapReference++;
                        }
                        else if (!IsDestinationLoadFirstDeviceOnProcessor(deviceFromWhomTheConnectionsIsToBeAdded, device))
                        {
                            calculatedReportReference = reportReference;
                            reportReference++;
                        }
                    }

                    // The marker goes on row 7 at the cursor, refers to the predecessor's item,
                    // gets a one-column group, and pushes the device one column to the right.
                    if (calculatedReportReference > 0)
                    {
                        var deviceColumnEntry = grid.GetFirstOrDefaultOneLineItem(7, previousDeviceColumn);
                        IOneLineItem reference = new OneLineReference(OneLineItemType.TTap, ReferenceType.CircleT, deviceColumnEntry);
                        grid.AddItemInCellContent(reference, Fixed8RowGridMaker.DeviceInsertionRow, currentGridColumn);
                        grid.ColumnGroups.Add(CreateColumnGroup(currentGridColumn, currentGridColumn));

                        currentGridColumn = currentGridColumn + 1;
                    }

                    // The device itself always lands on row 7, after any marker.
                    grid.AddItemInCellContent(device, 7, currentGridColumn);

                    // A device connected to a shade panel output gets a line from the panel's row
                    // 7. Otherwise a row-7 line from the predecessor is drawn only when
                    // IsNeedToCompose is set. Both lines carry calculatedReportReference, which is
                    // -1 when no marker was made.
                    if (isConnectedToLink)
                    {
                        var conn = new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, parentDeviceColumnColumn, 7, currentGridColumn, grid, LineType.Solid, 0, calculatedReportReference);
                        grid.Connections.Add(conn);
                    }
                    else if (!isConnectedToLink && device.IsNeedToCompose)
                    {
                        var conn = new ConnectionLine(7, previousDeviceColumn, 7, currentGridColumn, grid, LineType.Solid, 0, calculatedReportReference);
                        grid.Connections.Add(conn);
                    }
                }
                else
                {
                    grid.AddItemInCellContent(device, 7, currentGridColumn);
                }

                // The device's own column, not the cursor after its hanging items, becomes the
                // next predecessor, so the row-7 lines join device to device.
                previousDeviceColumn = currentGridColumn;

                // Each type-specific helper draws what hangs off the device from the device's
                // column and returns the columns used, and the cursor moves on by that amount.
                // Types not listed take one column.
                switch (device.OneLineItemType)
                {
                    case OneLineItemType.GRAFIKEye:
                        var oneLineGraphicEye = device as IOneLineGrafikEye;
                        currentGridColumn = currentGridColumn + ArrangeItemsConnectedToGraphicEye(grid, currentGridColumn, oneLineGraphicEye);
                        break;
                    case OneLineItemType.QSM:
                        var oneLineQSM = device as IOneLineQSM;
                        currentGridColumn = currentGridColumn + ArrangeItemsConnectedToQSM(grid, currentGridColumn, oneLineQSM);
                        break;
                    case OneLineItemType.ESN:
                        var esn = device as IOneLineESN;
                        currentGridColumn = currentGridColumn + ArrangeItemsConnectedToESN(grid, currentGridColumn, esn);
                        break;
                    case OneLineItemType.ESNZeroToTenSwitched:
                        var esnZeroToTenSwitched = device as IOneLineESNZeroToTenSwitched;
                        currentGridColumn = currentGridColumn + ArrangeItemsConnectedToESNZeroToTenSwitched(grid, currentGridColumn, esnZeroToTenSwitched);
                        break;
                    case OneLineItemType.ControlStation:
                        var controlStation = device as IOneLineControlStation;
                        // The control station is recorded as placed, so its deferred copy is
                        // skipped at the end of AddSubsystems.
                        if (!Fixed8RowGridMaker.ControlStationsPlacedInGrid.ContainsKey(controlStation.ID))
                        {
                            Fixed8RowGridMaker.ControlStationsPlacedInGrid.Add(controlStation.ID, new KeyValuePair<int, int>(DeviceInsertionRow, currentGridColumn));
                        }

                        // Stations with any GrafikTSlider gang use the slider layout; all others
                        // use the general control station layout.
                        if (controlStation.ControlStationDevices.Any(device => device.DeviceClassType == DeviceClass.GrafikTSlider))
                        {
                            currentGridColumn = currentGridColumn + Fixed8RowGridMaker.ArrangeItemsConnectedToGrafikTSlider(grid, currentGridColumn, controlStation);
                        }
                        else
                        {
                            currentGridColumn = currentGridColumn + Fixed8RowGridMaker.ArrangeItemsConnectedToControlStation(grid, currentGridColumn, controlStation);
                        }

                        break;
                    case OneLineItemType.ShadePowerPanel:
                        var oneLineShadePowerPanel = device as IOneLineShadePowerPanel;
                        var calculatedColumns = 0;
                        // Power drawing items that cannot sit directly over their supply are
                        // collected and deferred, keyed by the panel's column, so they are drawn
                        // after the link with the panel as their parent.
                        IList<IOneLineItem> listAddedToBeAttachedAtEndOfLink = ArrangeItemsConnectedToShadePowerPanel(grid, currentGridColumn, oneLineShadePowerPanel, ref calculatedColumns);
                        if (listAddedToBeAttachedAtEndOfLink.Count > 0)
                        {
                            oneLineItemsToBePlacedAtEndOfLonk.Add(currentGridColumn, listAddedToBeAttachedAtEndOfLink);
                        }

                        currentGridColumn = currentGridColumn + calculatedColumns;

                        break;
                    case OneLineItemType.QSPowerSupply:
                    case OneLineItemType.QSPowerSupplyInterface:
                        var oneLineQSPowerSupply = device as IOneLinePlugInPowerSupply;
                        currentGridColumn = currentGridColumn + Fixed8RowGridMaker.ArrangeItemsConnectedToQSPowerSupply(grid, currentGridColumn, oneLineQSPowerSupply);
                        break;
                    case OneLineItemType.ContactClosureInterface:
                        var oneLineContactClosureInterfaceIo = device as IOneLineContactClosureInterface;
                        currentGridColumn = currentGridColumn + Fixed8RowGridMaker.ArrangeSensorsOfContactClosureInterface(grid, currentGridColumn, oneLineContactClosureInterfaceIo);
                        break;
                    case OneLineItemType.SeeTouchLED:
                    case OneLineItemType.PakInSwitchingUnit:
                    case OneLineItemType.MultiLevelStandalonePowerPack:
                    case OneLineItemType.DualRelayStandalonePowerPack:
                    case OneLineItemType.SensingAlert:
                    case OneLineItemType.PowPakOutdoorPhotoCellPackage:
                    case OneLineItemType.E10StandalonePowerPack:
                    case OneLineItemType.E10PowerSwitchingUnv:
                    case OneLineItemType.LinkedPowerPack:
                    case OneLineItemType.SeeTouchPowerPack:
                    case OneLineItemType.AdjustableStandaloneStairwellPowerPack:
                    case OneLineItemType.StairwellPowerPack:
                        var oneLineStandalonePowerPack = device as IOneLineStandalonePowerPack;
                        currentGridColumn = currentGridColumn + Fixed8RowGridMaker.ArrangeItemsConnectedToPowPakAndStairwell(grid, currentGridColumn, oneLineStandalonePowerPack);
                        break;
                    case OneLineItemType.ESNProgrammingInterface:
                        var programmingInterface = device as IOnelineESNProgrammingInterface;
                        currentGridColumn = currentGridColumn + Fixed8RowGridMaker.ArrangeItemsConnectedToESNProgrammingInterface(grid, currentGridColumn, programmingInterface);
                        break;
                    case OneLineItemType.LEDIPanel:
                    case OneLineItemType.LEDIPanelWithWBXInterface:
                    case OneLineItemType.LEDIPanelWBX5:
                    case OneLineItemType.LEDIPanelWBX11:
                        var oneLinePanel = device as IOneLinePanel;
                        currentGridColumn = currentGridColumn + AddZonesReferenceToGrid(grid, currentGridColumn, oneLinePanel);
                        break;
                    case OneLineItemType.EmergencyLightingInterfaceDevice:
                        var emergencyLightingInterface = device as IOneLineEmergencyLightingInterfaceDevice;
                        currentGridColumn = currentGridColumn + ArrangeItemsConnectedToEmergencyLightingInterfaceDevice(grid, currentGridColumn, emergencyLightingInterface);
                        break;
                    case OneLineItemType.StairwellFixture:
                        var stairwellDevice = device as IOneLineStairwellFixtureDevice;
                        currentGridColumn = currentGridColumn + ArrangeItemsConnectedToStairwellFixtureDevice(grid, currentGridColumn, stairwellDevice);
                        break;
                    case OneLineItemType.TLink:
                        var tLink = device as IOneLineTLink;
                        // All of a T-link's children are deferred when the T-link itself is
                        // indirectly placed; otherwise only its directly placed children are.
                        // Either way the T-link takes one column and its children follow the link.
                        if (tLink.IsIndirectlyPlacedOnLink)
                        {
                            oneLineItemsToBePlacedAtEndOfLonk.Add(currentGridColumn, (IList<IOneLineItem>)tLink.ChildTLinkNodes);
                        }
                        else
                        {
                            oneLineItemsToBePlacedAtEndOfLonk.Add(currentGridColumn, tLink.ChildTLinkNodes.Where(device => !((IOneLineDevice)device).IsIndirectlyPlacedOnLink).ToList());
                        }

                        currentGridColumn = currentGridColumn + 1;
                        break;
                    default:
                        currentGridColumn = currentGridColumn + 1;
                        break;
                }
            }

            return oneLineItemsToBePlacedAtEndOfLonk;
        }

        /// <summary>
        /// Stacks the sense voltage input on row 4 and the fire alarm control panel on row 5 in the
        /// device's column, each with a line from row 7. The post-increment in the first line call
        /// moves the row from 4 to 5. A sensor, when present, adds its reference item on row 6. The
        /// method always takes one column.
        /// </summary>
        private static int ArrangeItemsConnectedToEmergencyLightingInterfaceDevice(IGrid grid, int currentGridColumn, IOneLineEmergencyLightingInterfaceDevice emergencyLightingInterface)
        {
            var insertRow = 4;
            grid.AddItemInCellContent(emergencyLightingInterface.SenseVoltageInput, insertRow, currentGridColumn);
            ConnectionLine conn = new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, currentGridColumn, insertRow++, currentGridColumn, grid, LineType.Solid);
            grid.Connections.Add(conn);

            grid.AddItemInCellContent(emergencyLightingInterface.FireAlarmControlPanel, insertRow, currentGridColumn);
            conn = new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, currentGridColumn, insertRow, currentGridColumn, grid, LineType.Solid);
            grid.Connections.Add(conn);

            if (emergencyLightingInterface.EmergencyLightingInterfaceSensor != null)
            {
                var eliSensor = emergencyLightingInterface.EmergencyLightingInterfaceSensor;

                // The sensor's reference number is taken from reportReference only once; later
                // placements reuse it.
                if (eliSensor.ReferenceNumber == 0)
                {
                    eliSensor.ReferenceNumber = Fixed8RowGridMaker.reportReference;
                    Fixed8RowGridMaker.reportReference++;
                }

                grid.AddItemInCellContent(eliSensor.ToReferenceItem, insertRow = insertRow + 1, currentGridColumn);
                grid.Connections.Add(new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, currentGridColumn, insertRow, currentGridColumn, grid));
            }

            return 1;
        }

        /// <summary>
        /// Adds at most one zone reference label, on row 0 above an LEDI panel that has switch
        /// legs. LEDIPanel gets the switch-leg label, and LEDIPanelWithWBXInterface and
        /// LEDIPanelWBX5 get the VeLED label. LEDIPanelWBX11 gets the switch-leg label for the
        /// LEDISR panel type and the VeLED label otherwise. Panels without switch legs get no
        /// label, and the method always takes one column.
        /// </summary>
        private static int AddZonesReferenceToGrid(IGrid grid, int currentGridColumn, IOneLineDevice device)
        {
            IOneLineItem zoneRefItem = null;
            var panel = device as IOneLinePanel;
            if (device.OneLineItemType == OneLineItemType.LEDIPanel && panel.SwitchLegsCount > 0)
            {
                zoneRefItem = new OneLineInformationItem(OneLineItemType.LEDISwitchLegReferenceLabel, device);
            }
            else if (device.OneLineItemType == OneLineItemType.LEDIPanelWithWBXInterface || device.OneLineItemType == OneLineItemType.LEDIPanelWBX5)
            {
                if (panel.SwitchLegsCount > 0)
                {
                    zoneRefItem = new OneLineInformationItem(OneLineItemType.VeLEDZoneReferenceLabel, device);
                }
            }
            else if (device.OneLineItemType == OneLineItemType.LEDIPanelWBX11 && panel.SwitchLegsCount > 0)
            {
                if (panel.PanelType == PanelType.LEDISR)
                {
                    zoneRefItem = new OneLineInformationItem(OneLineItemType.LEDISwitchLegReferenceLabel, device);
                }
                else
                {
                    zoneRefItem = new OneLineInformationItem(OneLineItemType.VeLEDZoneReferenceLabel, device);
                }
            }

            if (zoneRefItem != null)
            {
                grid.AddItemInCellContent(zoneRefItem, 0, currentGridColumn);
                var conn = new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, currentGridColumn, 0, currentGridColumn, grid, LineType.Solid);
                grid.Connections.Add(conn);
            }

            return 1;
        }

        /// <summary>
        /// Lazy filter of the link's devices down to those not indirectly placed. Every device must
        /// implement IOneLineDevice or the cast throws, and each Count or enumeration runs the
        /// filter again.
        /// </summary>
        private static IEnumerable<IOneLineItem> GetDevicesToPlaceDirectlyOnLink(IOneLineLink oneLineLink)
        {
            return oneLineLink.Devices.Where(device => !((IOneLineDevice)device).IsIndirectlyPlacedOnLink);
        }

        /// <summary>
        /// Draws the programming interface's setup kit, if any, on row 0 of the interface's own
        /// column; the method always reports one column.
        /// </summary>
        private static int ArrangeItemsConnectedToESNProgrammingInterface(IGrid grid, int currentGridColumn, IOnelineESNProgrammingInterface esnProgrammingInterface)
        {
            var insertColumnCount = 0;
            if (esnProgrammingInterface.OneLineSetupKit != null)
            {
                insertColumnCount = PlaceSetupKitInGrid(grid, currentGridColumn, currentGridColumn, esnProgrammingInterface.OneLineSetupKit, esnProgrammingInterface);
            }

            insertColumnCount++;
            return insertColumnCount;
        }

        /// <summary>
        /// Puts the setup kit on row 0 of the given column, with a line from the device row of the
        /// parent's column; that column may be the parent's own or one further right.
        /// </summary>
        private static int PlaceSetupKitInGrid(IGrid grid, int currentGridColumn, int deviceInsertionColumn, IOnelineESNSetupKit setupKit, IOneLineDevice parentDevice)
        {
            var retVal = 0;

            grid.AddItemInCellContent(setupKit, 0, currentGridColumn);
            ConnectionLine conn = new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertionColumn, 0, currentGridColumn, grid, LineType.Solid);
            grid.Connections.Add(conn);
            return retVal;
        }

        /// <summary>
        /// Arranges a GrafikEye's zones, sensors, emergency lighting interface and ballast zone
        /// sensors left to right from the device column, using rows 0 to 6 before wrapping. All
        /// four steps share noOfColumnsAdded, so each set starts where the previous one ended.
        /// Returns at least 1.
        /// </summary>
        private static int ArrangeItemsConnectedToGraphicEye(IGrid grid, int insertAtColumn, IOneLineGrafikEye graphiceEye)
        {
            var noOfColumnsAdded = 0;
            var row = 0;
            var deviceInsertedAtColumn = insertAtColumn;
            // Adds a connection whose two ends are both the device's own row-7 cell.
            grid.Connections.Add(new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, grid));

            ArrangeZonesInGrid(grid, insertAtColumn, graphiceEye.Zones, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, false, MaxLoadsForColumnWrap);

            // When nothing has been added yet for a GrafikEye, PlaceSensorsInGrid first skips a
            // column, so sensors never share the device column.
            PlaceSensorsInGrid(grid, insertAtColumn, graphiceEye.Sensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, graphiceEye, MaxLoadsForColumnWrap, false);

            if (graphiceEye.EmergencyLightingInterfaceSensor != null)
            {
                PlaceEmergencyLightingInterface(grid, insertAtColumn, ref noOfColumnsAdded, graphiceEye.EmergencyLightingInterfaceSensor, deviceInsertedAtColumn);
            }

            PlaceSensorsInGrid(grid, insertAtColumn, graphiceEye.BallastZoneSensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, graphiceEye, MaxLoadsForColumnWrap, true);

            if (noOfColumnsAdded == 0)
            {
                noOfColumnsAdded++;
            }

            return noOfColumnsAdded;
        }

        /// <summary>
        /// Draws an emergency lighting interface in one column at the caller's current offset. The
        /// first device to reach it draws the full block: the interface on row 0 joined to the
        /// device, its power supply on row 1, and the sense voltage input and fire alarm panel on
        /// rows 3 and 4, each joined to the interface. When more than one device uses the
        /// interface, a 'to' reference is added on row 6. Every later device gets only a 'from'
        /// reference on row 6, numbered once from reportReference. Either way, one column is added.
        /// </summary>
        private static void PlaceEmergencyLightingInterface(IGrid grid, int insertAtColumn, ref int noOfColumnsAdded, IOneLineEmergencyLightingInterface oneLineEmergencyLightingInterface, int deviceInsertedAtColumn)
        {
            var currentInsertAtColumn = insertAtColumn + noOfColumnsAdded; // No offset required to have a one column in between
            if (!oneLineEmergencyLightingInterface.IsItemPlaced)
            {
                grid.AddItemInCellContent(oneLineEmergencyLightingInterface, 0, currentInsertAtColumn);
                grid.Connections.Add(new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, 0, currentInsertAtColumn, grid));

                if (oneLineEmergencyLightingInterface.PowerSupply != null)
                {
                    grid.AddItemInCellContent(oneLineEmergencyLightingInterface.PowerSupply, 1, currentInsertAtColumn);
                }

                if (oneLineEmergencyLightingInterface.SenseVoltageInput != null)
                {
                    grid.AddItemInCellContent(oneLineEmergencyLightingInterface.SenseVoltageInput, 3, currentInsertAtColumn);
                    grid.Connections.Add(new ConnectionLine(0, currentInsertAtColumn, 3, currentInsertAtColumn, grid));
                }

                if (oneLineEmergencyLightingInterface.FireAlarmControlPanel != null)
                {
                    grid.AddItemInCellContent(oneLineEmergencyLightingInterface.FireAlarmControlPanel, 4, currentInsertAtColumn);
                    grid.Connections.Add(new ConnectionLine(0, currentInsertAtColumn, 4, currentInsertAtColumn, grid));
                }

                if (oneLineEmergencyLightingInterface.AllDeviceAssociations.Count > 1)
                {
                    grid.AddItemInCellContent(oneLineEmergencyLightingInterface.ToReferenceItem, 6, currentInsertAtColumn);
                    grid.Connections.Add(new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, 6, currentInsertAtColumn, grid));
                }

                oneLineEmergencyLightingInterface.IsItemPlaced = true;
            }
            else
            {
                if (oneLineEmergencyLightingInterface.ReferenceNumber == 0)
                {
                    oneLineEmergencyLightingInterface.ReferenceNumber = Fixed8RowGridMaker.reportReference;
                    Fixed8RowGridMaker.reportReference++;
                }

                grid.AddItemInCellContent(oneLineEmergencyLightingInterface.FromReferenceItem, 6, currentInsertAtColumn);
                grid.Connections.Add(new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, 6, currentInsertAtColumn, grid));
            }

            noOfColumnsAdded = noOfColumnsAdded + 1;
        }

        /// <summary>
        /// Places triac zones first and then ballast zones, each set starting at row 0 of the
        /// column after the last one used; zones of any other kind are not placed here.
        /// </summary>
        private static void ArrangeZonesInGrid(IGrid grid, int insertAtColumn, ReadOnlyCollection<IOneLineZone> zones, ref int noOfColumnsAdded, ref int row, int deviceInsertedAtColumn, bool addHighVoltagePowerInput, int maxZonesInColumn)
        {
            IEnumerable<IOneLineZone> triacZones = zones.Where(zone => zone is IOneLineTriacZone);
            PlaceZonesInGrid(grid, insertAtColumn, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, triacZones, addHighVoltagePowerInput, maxZonesInColumn);

            var ballastZones = zones.Where(zone => zone is IOneLineBallastZone);
            if (ballastZones.Count() > 0)
            {
                row = 0;
                PlaceZonesInGrid(grid, insertAtColumn, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, ballastZones, addHighVoltagePowerInput, maxZonesInColumn);
            }
        }

        /// <summary>
        /// Places switch legs one per row, starting at the given row of the current column. A leg
        /// whose ballast interface is BMJ, XPJ or BMJWBXORTVI turns on two-column mode for the rest
        /// of the column. After row maxZonesInColumn - 1 the next leg wraps to row 0: normally one
        /// column is added, but in two-column mode two columns plus a one-column group are added
        /// and the mode resets. Example with 6: legs 1 to 6 fill rows 0 to 5, and the seventh
        /// starts a new column.
        /// </summary>
        private static void PlaceSwitchLegsInGrid(IGrid grid, int insertAtColumn, ref int noOfColumnsAdded, ref int row, ref bool needsTwoColumn, int deviceInsertedAtColumn, IList<IOneLineSwitchLeg> switchLegs, bool addHighVoltagePowerInput, int maxZonesInColumn)
        {
            var count = switchLegs.Count();
            for (var i = 0; i < count; i++)
            {
                Fixed8RowGridMaker.PlaceSwitchLegInGrid(switchLegs[i], grid, row, insertAtColumn + noOfColumnsAdded, deviceInsertedAtColumn, needsTwoColumn, addHighVoltagePowerInput);
                var switchLegIo = switchLegs[i].OneLineBallastInterface;
                if (switchLegIo != null && needsTwoColumn == false)
                {
                    if (switchLegIo.IsBMJ || switchLegIo.IsXPJ || switchLegIo.IsBMJWBXORTVI)
                    {
                        needsTwoColumn = true;
                    }
                }

                if (row < (maxZonesInColumn - 1))
                {
                    row = row + 1;
                }
                else
                {
                    row = 0;
                    if (needsTwoColumn == false)
                    {
                        noOfColumnsAdded = noOfColumnsAdded + 1;
                    }
                    else
                    {
                        grid.ColumnGroups.Add(CreateColumnGroup(insertAtColumn + noOfColumnsAdded, insertAtColumn + noOfColumnsAdded));
                        noOfColumnsAdded = noOfColumnsAdded + 2;
                        needsTwoColumn = false;
                    }
                }
            }
        }

        /// <summary>
        /// Places zones of one kind from row 0 of insertAtColumn + noOfColumnsAdded, in
        /// column-sized batches chosen by GetZonesToBePlacedInColumn, until every zone is placed.
        /// row counts the rows used in the current column. needsTwoColumn marks a column whose
        /// zones are drawn in its second column, beside boosters or ballast interfaces; such a
        /// column adds two columns plus a group when it closes. On return, noOfColumnsAdded has
        /// moved past every column used, including a partly filled last one.
        /// </summary>
        private static void PlaceZonesInGrid(IGrid grid, int insertAtColumn, ref int noOfColumnsAdded, ref int row, int deviceInsertedAtColumn, IEnumerable<IOneLineZone> zones, bool addHighVoltagePowerInput, int maxZonesInColumn)
        {
            var needsTwoColumn = false;
            row = 0;
            IList<IOneLineZone> zonesPlacedTillNow = new List<IOneLineZone>();

            while (zonesPlacedTillNow.Count < zones.Count())
            {
                // Each batch holds the zones that fit one column; the loop ends when the placed
                // count reaches the zone count.
                var zonesToBePlaced = Fixed8RowGridMaker.GetZonesToBePlacedInColumn(zonesPlacedTillNow, zones, maxZonesInColumn);
                foreach (var zone in zonesToBePlaced)
                {
                    zonesPlacedTillNow.Add(zone);
                    if (zone is IOneLineTriacZone)
                    {
                        var oneLineZone = zone as IOneLineTriacZone;
                        // Triac zones get a load-wire number: zones sharing an ID share a wire,
                        // and any other zone gets the count of distinct IDs placed so far,
                        // including itself.
                        zone.ConnectedToLoadWire = Fixed8RowGridMaker.GetConnectionLoadWireOfZone(zonesPlacedTillNow, oneLineZone);
                        if (oneLineZone.Parent.OneLineItemType == OneLineItemType.ESNZeroToTenSwitched)
                        {
                            oneLineZone.ConnectedToLoadWire = oneLineZone.ConnectedToLoadWire + Fixed8RowGridMaker.ESNZeroToTenSwitchedFirstZoneLoadWire;
                        }

                        // A zone whose boosters would run past the last row starts a new column
                        // first. Example with 6: at row 4 with 2 boosters, 4 + 2 = 6 > 5, so it
                        // wraps; with 1 booster it stays.
                        if (row + oneLineZone.PowerBoosters.Count > (maxZonesInColumn - 1))
                        {
                            row = 0;
                            if (needsTwoColumn == false)
                            {
                                noOfColumnsAdded = noOfColumnsAdded + 1;
                            }
                            else
                            {
                                grid.ColumnGroups.Add(CreateColumnGroup(insertAtColumn + noOfColumnsAdded, insertAtColumn + noOfColumnsAdded));
                                noOfColumnsAdded = noOfColumnsAdded + 2;
                                needsTwoColumn = false;
                            }
                        }

                        // Two-column mode is decided from the whole batch and stays on until the
                        // column closes.
                        if (!needsTwoColumn)
                        {
                            needsTwoColumn = AreTwoColumnsRequired(zonesToBePlaced.ToList().AsReadOnly(), maxZonesInColumn);
                        }

                        // A CCO load on a standalone power pack with exactly two zones jumps to
                        // PowPakCCOLoadInsertionRow.
                        if ((zone.Parent is IOneLineStandalonePowerPack) && zone.LoadType.IsCCOLoadType() && zones.Count() == 2)
                        {
                            row = PowPakCCOLoadInsertionRow;
                        }

                        // PlaceZoneInGrid returns the rows it used: one per booster, or one.
                        var noOfRowsRequired = PlaceZoneInGrid(zone, grid, row, insertAtColumn + noOfColumnsAdded, deviceInsertedAtColumn, needsTwoColumn, addHighVoltagePowerInput);
                        row = row + noOfRowsRequired;
                    }
                    else if (zone is IOneLineBallastZone && (zone as IOneLineBallastZone).HasBMJXPJMixed)
                    {
                        // Mixed ballast zones are split into switch legs. The exception is a zone
                        // that is remotely assigned and belongs to a GrafikEye, which is drawn as
                        // a whole.
                        if (!zone.IsZoneRemotelyAssigned || !(zone.Parent is OneLineGrafikEye))
                        {
                            // A leg without a BMJ, XPJ or BMJWBXORTVI interface is merged into an
                            // earlier leg when OneLineUtils.CanGroupSwitchlegsInReport allows it.
                            // The earlier leg takes over its properties, and the merged leg is not
                            // drawn. Legs with such an interface are always kept apart.
                            IList<IOneLineSwitchLeg> groupedSwitchlegs = new List<IOneLineSwitchLeg>();
                            foreach (var switchLeg in zone.ChildSwitchLegs)
                            {
                                var switchlegIO = switchLeg.OneLineBallastInterface;
                                if (switchlegIO == null || (switchlegIO.IsBMJ || switchlegIO.IsXPJ || switchlegIO.IsBMJWBXORTVI) == false)
                                {
                                    var existing = groupedSwitchlegs.FirstOrDefault(swlg => OneLineUtils.CanGroupSwitchlegsInReport(switchLeg, swlg));
                                    if (existing != null)
                                    {
                                        (existing as OneLineSwitchLeg).UpdateSwitchlegPropertiesAfterGrouping(switchLeg);
                                        continue;
                                    }
                                }

                                groupedSwitchlegs.Add(switchLeg);
                            }

                            if (!needsTwoColumn)
                            {
                                needsTwoColumn = AreTwoColumnsRequired(zonesToBePlaced.ToList().AsReadOnly(), maxZonesInColumn);
                            }

                            PlaceSwitchLegsInGrid(grid, insertAtColumn, ref noOfColumnsAdded, ref row, ref needsTwoColumn, deviceInsertedAtColumn, groupedSwitchlegs, addHighVoltagePowerInput, maxZonesInColumn);
                        }
                        else
                        {
                            if (!needsTwoColumn)
                            {
                                needsTwoColumn = AreTwoColumnsRequired(zonesToBePlaced.ToList().AsReadOnly(), maxZonesInColumn);
                            }

                            var noOfRowsRequired = Fixed8RowGridMaker.PlaceZoneInGrid(zone, grid, row, insertAtColumn + noOfColumnsAdded, deviceInsertedAtColumn, needsTwoColumn, addHighVoltagePowerInput);
                            row = row + noOfRowsRequired;
                        }
                    }
                    else
                    {
                        if (!needsTwoColumn)
                        {
                            needsTwoColumn = AreTwoColumnsRequired(zonesToBePlaced.ToList().AsReadOnly(), maxZonesInColumn);
                        }

                        var noOfRowsRequired = PlaceZoneInGrid(zone, grid, row, insertAtColumn + noOfColumnsAdded, deviceInsertedAtColumn, needsTwoColumn, addHighVoltagePowerInput);
                        row = row + noOfRowsRequired;
                    }

                    // Once the rows reach the column limit, the column closes: one column is
                    // added, or two with a group in two-column mode.
                    if (row >= maxZonesInColumn)
                    {
                        row = 0;
                        if (needsTwoColumn == false)
                        {
                            noOfColumnsAdded = noOfColumnsAdded + 1;
                        }
                        else
                        {
                            grid.ColumnGroups.Add(CreateColumnGroup(insertAtColumn + noOfColumnsAdded, insertAtColumn + noOfColumnsAdded));
                            noOfColumnsAdded = noOfColumnsAdded + 2;
                            needsTwoColumn = false;
                        }
                    }
                }
            }

            // A partly filled last column is closed the same way, so the caller's next items start
            // in a fresh column; an empty last column, at row 0, adds nothing.
            if (row != 0 && row < maxZonesInColumn)
            {
                if (needsTwoColumn == false)
                {
                    noOfColumnsAdded = noOfColumnsAdded + 1;
                }
                else
                {
                    grid.ColumnGroups.Add(CreateColumnGroup(insertAtColumn + noOfColumnsAdded, insertAtColumn + noOfColumnsAdded));
                    noOfColumnsAdded = noOfColumnsAdded + 2;
                }
            }
        }

        /// <summary>
        /// Returns the load wire of an earlier zone with the same ID, or otherwise the number of
        /// distinct IDs among the placed zones. Since the zone is added to the list before this
        /// call, zones A, B and A' get wires 1, 2 and 1.
        /// </summary>
        private static int GetConnectionLoadWireOfZone(IList<IOneLineZone> zonesPlacedTillNow, IOneLineZone oneLineZone)
        {
            var isSameIdZonePresent = zonesPlacedTillNow.Where(zone => zone.ID.Equals(oneLineZone.ID) && oneLineZone != zone).FirstOrDefault();
            if (isSameIdZonePresent != null)
            {
                return isSameIdZonePresent.ConnectedToLoadWire;
            }
            else
            {
                return zonesPlacedTillNow.Select(c => c.ID).Distinct().Count();
            }
        }

        /// <summary>
        /// Tells whether a batch needs two columns. It is true when a non-remote triac zone has
        /// power boosters, or when a ballast zone has a switch leg with a BMJ, XPJ or BMJWBXORTVI
        /// interface among the legs scanned before the running count reaches maxZonesInColumn. The
        /// count rises by one for each non-remote triac zone without boosters, each zone of another
        /// kind, and each distinct load type inside a ballast zone. Remote zones are ignored, and
        /// once the result is true it stays true.
        /// </summary>
        private static bool AreTwoColumnsRequired(ReadOnlyCollection<IOneLineZone> zonesToBePlaced, int maxZonesInColumn)
        {
            var isTwoColumnsRequired = false;

            var zonesPlacedTillNow = 0;
            foreach (IOneLineZone zone in zonesToBePlaced)
            {
                if (zone.PlaceAsRemoteZone)
                {
                    continue;
                }
                else if (zone is IOneLineTriacZone)
                {
                    if ((zone as IOneLineTriacZone).PowerBoosters.Count > 0)
                    {
                        isTwoColumnsRequired = true;
                        break;
                    }
                    else
                    {
                        zonesPlacedTillNow++;
                    }
                }
                else if (zone is IOneLineBallastZone)
                {
                    var tempGrp = zone as IOneLineBallastZone;
                    IList<IOneLineSwitchLeg> groupedSwitchlegs = new List<IOneLineSwitchLeg>();
                    foreach (var switchleg in tempGrp.ChildSwitchLegs)
                    {
                        var switchleagIO = switchleg.OneLineBallastInterface;
                        if (switchleagIO != null)
                        {
                            if (switchleagIO.IsBMJ || switchleagIO.IsXPJ || switchleagIO.IsBMJWBXORTVI)
                            {
                                isTwoColumnsRequired = true;
                                break;
                            }
                        }

                        if (groupedSwitchlegs.Where(swlg => swlg.LoadType == switchleg.LoadType).Count() == 0)
                        {
                            groupedSwitchlegs.Add(switchleg);
                            zonesPlacedTillNow++;
                        }

                        if (zonesPlacedTillNow >= maxZonesInColumn)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    zonesPlacedTillNow++;
                }
            }

            return isTwoColumnsRequired;
        }

        private static bool CanZoneFitInCurrentColumn(IOneLineZone zone, int column, int row, bool needsTwoColumn, int maxZonesInColumn)
        {
            if (zone is IOneLineTriacZone && (zone as IOneLineTriacZone).PowerBoosters.Count + row < maxZonesInColumn || row + 1 < maxZonesInColumn)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Picks, in list order, the zones that go into the next column. Each zone has a width in
        /// rows: the booster count for a triac zone with more than one booster, the switch-leg
        /// count for a mixed ballast zone, and 1 otherwise. Zones are taken while the total still
        /// fits, and the batch ends as soon as the column is exactly full.
        /// </summary>
        private static IEnumerable<IOneLineZone> GetZonesToBePlacedInColumn(IList<IOneLineZone> zonesPlacedTillNow, IEnumerable<IOneLineZone> allZones, int maxZonesInColumn)
        {
            var zonesRemainingToBePlaced = allZones.Except(zonesPlacedTillNow).ToList();
            IList<IOneLineZone> zonesAddedTillNow = new List<IOneLineZone>();
            var zonesADDedInColumnTillNow = 0;
            var zonesRemainingToBePlacedCount = zonesRemainingToBePlaced.Count();
            foreach (var zone in zonesRemainingToBePlaced)
            {
                var zoneWidth = 1;
                var triacZone = zone as IOneLineTriacZone;
                if (triacZone != null)
                {
                    if (triacZone.PowerBoosters.Count > 1)
                    {
                        zoneWidth = triacZone.PowerBoosters.Count;
                    }

                    // The batch stops before a triac zone when four things hold: the batch is not
                    // empty, the zone would exactly fill the column, more than two zones remain,
                    // and this zone or any zone still unplaced is a triac zone with boosters.
                    // Example with 6 and five
                    // zones of widths 1, 1, 1, 3 and 1: the remaining count is down to 2 at the
                    // fourth zone, so that zone is taken and fills the column.
                    if ((zonesADDedInColumnTillNow + zoneWidth) == maxZonesInColumn)
                    {
                        var noneOfTheFollowingDeviceHasSpaceToExtendToAnotherColumn = zonesRemainingToBePlaced.Except(zonesAddedTillNow).Where(oneLineZone => oneLineZone is IOneLineTriacZone).Cast<IOneLineTriacZone>().Any(zoneToCheck => zoneToCheck.PowerBoosters.Count > 0);
                        if (zonesAddedTillNow.Count > 0 && zonesRemainingToBePlacedCount > 2 && noneOfTheFollowingDeviceHasSpaceToExtendToAnotherColumn)
                        {
                            break;
                        }
                    }
                }

                // A mixed ballast zone is always taken, even when its legs overflow the column,
                // and the batch ends once the total reaches the limit.
                if (zone is IOneLineBallastZone && (zone as IOneLineBallastZone).HasBMJXPJMixed)
                {
                    zoneWidth = zone.ChildSwitchLegs.Count;
                    zonesADDedInColumnTillNow = zonesADDedInColumnTillNow + zoneWidth;
                    zonesRemainingToBePlacedCount--;
                    zonesAddedTillNow.Add(zone);
                    if (zonesADDedInColumnTillNow >= maxZonesInColumn)
                    {
                        break;
                    }

                    continue;
                }

                // Any other zone that would overflow a non-empty batch ends it and waits for the
                // next column.
                if (zonesAddedTillNow.Count > 0 && zonesADDedInColumnTillNow + zoneWidth > maxZonesInColumn)
                {
                    break;
                }

                zonesAddedTillNow.Add(zone);
                zonesADDedInColumnTillNow = zonesADDedInColumnTillNow + zoneWidth;
                zonesRemainingToBePlacedCount--;
                if (zonesADDedInColumnTillNow == maxZonesInColumn)
                {
                    break;
                }
            }

            return zonesAddedTillNow.AsEnumerable<IOneLineZone>();
        }

        /// <summary>
        /// True once row has reached maxRowsForLoad; with 6, rows 0 to 5 are usable and row 6
        /// wraps.
        /// </summary>
        private static bool ShouldWrapLoadToNextColumn(int row, int maxRowsForLoad)
        {
            return row > maxRowsForLoad - 1;
        }

        /// <summary>
        /// Variant that always draws a solid connection from the device row.
        /// </summary>
        private static int PlaceOneLineItemInGrid(IOneLineItem load, IGrid grid, int insertAtRow, int insertAtColumn, int deviceInsertedAtColumn)
        {
            return Fixed8RowGridMaker.PlaceOneLineItemInGrid(load, grid, insertAtRow, insertAtColumn, deviceInsertedAtColumn, true);
        }

        /// <summary>
        /// Places one group of sensors from the given row at insertAtColumn + noOfColumnsAdded and
        /// returns the row after the last one placed. Only sensors connected to connectedDevice are
        /// drawn, and none at all when it is an inactive control station device. The column moves
        /// right whenever a group, a supply or the row limit does not fit, and each move adds to
        /// noOfColumnsAdded, which is the only way the caller sees the new column.
        /// </summary>
        private static int PlaceOneLineSensorsInGrid(List<IOneLineSensor> sensors, IOneLineItem connectedDevice, IGrid grid, int insertAtRow, int insertAtColumn, ref int noOfColumnsAdded, int deviceInsertedAtColumn)
        {
            insertAtColumn = insertAtColumn + noOfColumnsAdded;
            if (sensors != null && sensors.Count > 0)
            {
                for (int index = 0; index < sensors.Count; index++)
                {
                    if (sensors[index].DevicesConnectedTo.Contains(connectedDevice))
                    {
                        var sensorSensorsOnControlStationDevice = connectedDevice as IOneLineControlStationDevice;
                        if (sensorSensorsOnControlStationDevice == null || sensorSensorsOnControlStationDevice.IsActive)
                        {
                            if (sensors[index].PowerSupplyingDevice != null)
                            {
                                // A group's power supply is drawn before its first sensor, unless
                                // the sensor is a partition sensor whose supply was already drawn.
                                // Non-partition sensors then start two rows below the supply, and
                                // partition sensors one row below.
                                if (sensors[index].SequenceOnSensorConnection == 0)
                                {
                                    if (sensors[index].SensorType != SensorTypes.PartitionSensor ||
                                        !powerSuppliesGridAwareDictionary.ContainsKey(sensors[index].PowerSupplyingDevice))
                                    {
                                        var nextSensorPosition = 2;
                                        if (sensors[index].SensorType == SensorTypes.PartitionSensor)
                                        {
                                            nextSensorPosition = 1;
                                        }

                                        // The supply and its group move to row 0 of the next
                                        // column when siblings + row + gap exceeds 6. For
                                        // partition sensors they also move when this column has an
                                        // EcoWallControl sensor on row 0 and the row is not 0, or
                                        // when an AdjustableStandalonePowerPack supply was drawn
                                        // in this column. Example: 3 siblings at row 2 with a gap
                                        // of 2 give 7 > 6, so the group wraps.
                                        if (sensors[index].SiblingSensorsCount + insertAtRow + nextSensorPosition > 6 ||
                                            (sensors[index].SensorType == SensorTypes.PartitionSensor && ((insertAtRow != 0 && IsPhotoCellPackagePresent(grid, insertAtColumn)) ||
                                            powerSuppliesGridAwareDictionary.Where(powerSupply => powerSupply.Value.Y == insertAtColumn && ((IOneLineItem)powerSupply.Key).OneLineItemType == OneLineItemType.AdjustableStandalonePowerPack).Count() > 0)))
                                        {
                                            insertAtRow = 0;
                                            insertAtColumn = insertAtColumn + 1;
                                            noOfColumnsAdded = noOfColumnsAdded + 1;
                                        }

                                        grid.AddItemInCellContent(sensors[index].PowerSupplyingDevice, insertAtRow, insertAtColumn);
                                        // Stored as (row, column) in X and Y, so that later
                                        // sensors on this supply can draw their line from this
                                        // cell.
                                        powerSuppliesGridAwareDictionary.Add(sensors[index].PowerSupplyingDevice, new Point(insertAtRow, insertAtColumn));

                                        insertAtRow = insertAtRow + nextSensorPosition;
                                    }
                                }
                            }
                            else if (sensors[index].SensorType == SensorTypes.EcoWallControl || (sensors[index].SiblingSensorsCount > 1 && connectedDevice.OneLineItemType != OneLineItemType.PowPakOutdoorPhotoCellPackage))
                            {
                                // A group without a supply that is EcoWallControl, or that has
                                // more than one sibling (except under an outdoor photo cell
                                // package), moves to the next column when the whole group would
                                // pass row 6.
                                if (sensors[index].SequenceOnSensorConnection == 0)
                                {
                                    if (sensors[index].SiblingSensorsCount + insertAtRow > 6)
                                    {
                                        insertAtRow = 0;
                                        insertAtColumn = insertAtColumn + 1;
                                        noOfColumnsAdded = noOfColumnsAdded + 1;
                                    }
                                }
                            }

                            // A partition sensor does not share a column with sensors of other
                            // types. Scanning up from the current row, finding a non-partition
                            // sensor in this column sends it to row 0 of the next column. The scan
                            // only looks at columns the grid already has.
                            if (sensors[index].SensorType == SensorTypes.PartitionSensor)
                            {
                                IOneLineSensor previousSensor = null;
                                for (var previousInsertRow = insertAtRow; previousInsertRow >= 0; previousInsertRow--)
                                {
                                    if (insertAtColumn < grid.NumberOfColums)
                                    {
                                        previousSensor = grid.GetFirstOrDefaultOneLineItem(previousInsertRow, insertAtColumn) as IOneLineSensor;
                                        if (previousSensor != null && previousSensor.SensorType != SensorTypes.PartitionSensor)
                                        {
                                            insertAtRow = 0;
                                            insertAtColumn = insertAtColumn + 1;
                                            noOfColumnsAdded = noOfColumnsAdded + 1;
                                        }
                                    }
                                }
                            }

                            grid.AddItemInCellContent(sensors[index], insertAtRow, insertAtColumn);

                            // Taken before any row change: true when this sensor closes a powered
                            // input.
                            var isLastSensorAssociatedOnSensor = sensors[index].PowerSupplyingDevice != null && sensors[index].IsLastSensorOnThisInput;

                            // Ballast zone sensors get no device line. Others get one from the
                            // device row when they are wireless (dashed), last on their input, or
                            // under an outdoor photo cell package.
                            if (!sensors[index].IsBallastZoneSensor)
                            {
                                if (sensors[index].IsWireLess || sensors[index].IsLastSensorOnThisInput || connectedDevice.OneLineItemType == OneLineItemType.PowPakOutdoorPhotoCellPackage)
                                {
                                    var lineType = sensors[index].IsWireLess ? LineType.Dashed : LineType.Solid;
                                    var conn = new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow, insertAtColumn, grid, lineType);
                                    grid.Connections.Add(conn);

                                    // For an EcoWallControl group, or for the last sibling without
                                    // a supply, a vertical line also spans the group: with 3
                                    // siblings and the last on row 4, it runs from row 2 to row 4.
                                    if ((sensors[index].SensorType == SensorTypes.EcoWallControl && sensors[index].SiblingSensorsCount > 1) || sensors[index].IsLastSiblingWithoutPowerSupply)
                                    {
                                        conn = new ConnectionLine((insertAtRow - (sensors[index].SiblingSensorsCount - 1)), insertAtColumn, insertAtRow, insertAtColumn, grid, lineType);
                                        grid.Connections.Add(conn);
                                    }
                                }
                            }

                            // The last sensor on a powered input is joined back to the cell where
                            // its supply was drawn.
                            if (isLastSensorAssociatedOnSensor && powerSuppliesGridAwareDictionary.ContainsKey(sensors[index].PowerSupplyingDevice))
                            {
                                var powerSupplyRefColumnRowIndex = powerSuppliesGridAwareDictionary[sensors[index].PowerSupplyingDevice];
                                LineType lineType = LineType.Solid;
                                var conn = new ConnectionLine(powerSupplyRefColumnRowIndex.X, powerSupplyRefColumnRowIndex.Y, insertAtRow, insertAtColumn, grid, lineType);
                                grid.Connections.Add(conn);
                            }

                            // Partition sensors leave a blank row after them.
                            insertAtRow++;
                            if (sensors[index].SensorType == SensorTypes.PartitionSensor)
                            {
                                insertAtRow++;
                                totalPartitionSensorsPlacedforDevice++;
                            }

                            // Sensor rows wrap after row 6, so nothing lands on the device row.
                            if (insertAtRow > MaxLoadsForColumnWrap - 1)
                            {
                                insertAtRow = 0;
                                insertAtColumn = insertAtColumn + 1;
                                noOfColumnsAdded = noOfColumnsAdded + 1;
                            }
                        }
                    }
                }
            }

            return insertAtRow;
        }

        /// <summary>
        /// Checks row 0 of the column for an EcoWallControl sensor, which PlaceOneLineSensorsInGrid
        /// treats as a photo cell package occupying that column.
        /// </summary>
        private static bool IsPhotoCellPackagePresent(IGrid grid, int insertAtColumn)
        {
            var firstSensor = grid.GetFirstOrDefaultOneLineItem(0, insertAtColumn) as IOneLineSensor;
            return firstSensor != null && firstSensor.SensorType == SensorTypes.EcoWallControl;
        }

        private static int PlaceOneLineItemInGrid(IOneLineItem load, IGrid grid, int insertAtRow, int insertAtColumn, int deviceInsertedAtColumn, bool shouldAddConnection)
        {
            return Fixed8RowGridMaker.PlaceOneLineItemInGrid(load, grid, insertAtRow, insertAtColumn, deviceInsertedAtColumn, shouldAddConnection, LineType.Solid);
        }

        /// <summary>
        /// Puts the item in the cell and, when asked, draws a line to it from row 7 of the device
        /// column; always returns 1, the one row the item takes.
        /// </summary>
        private static int PlaceOneLineItemInGrid(IOneLineItem load, IGrid grid, int insertAtRow, int insertAtColumn, int deviceInsertedAtColumn, bool shouldAddConnection, LineType connLineType)
        {
            var noOfRowsUsedByDevice = 0;
            grid.AddItemInCellContent(load, insertAtRow, insertAtColumn);

            if (shouldAddConnection)
            {
                var conn = new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow, insertAtColumn, grid, connLineType);
                grid.Connections.Add(conn);
            }

            return noOfRowsUsedByDevice + 1;
        }

        /// <summary>
        /// Puts a high voltage power input in the zone's cell, with a line from the device row.
        /// </summary>
        private static void AddPowerSupply(IGrid grid, int insertAtRow, int insertAtColumn, int deviceInsertedAtColumn)
        {
            IOneLineItem powerSupply = new HighVoltagePowerInput();
            grid.AddItemInCellContent(powerSupply, insertAtRow, insertAtColumn);
            IConnectionLine conn = new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow, insertAtColumn, grid);
            grid.Connections.Add(conn);
        }

        /// <summary>
        /// Draws one zone from the given row and returns the rows it used. The parent's first
        /// available option goes one row below, and when one exists, the line to a zone not owned
        /// by a processor starts from that option row in the device column instead of row 7. A
        /// remote zone gets a dashed line; for a ballast zone this happens only when all ballast
        /// zones on the parent are remote. A triac zone with boosters puts each booster on its own
        /// row with a line from the device and the zone beside it in the next column, and returns
        /// the booster count. Any other zone takes one row and returns 1.
        /// </summary>
        private static int PlaceZoneInGrid(IOneLineZone zone, IGrid grid, int insertAtRow, int insertAtColumn, int deviceInsertedAtColumn, bool needsTwoColumn, bool addHighVoltagePowerInput)
        {
            var retVal = 0;
            var triacZone = zone as IOneLineTriacZone;

            LineType connectionLinetype = LineType.Solid;
            var availableOptionRow = Fixed8RowGridMaker.DeviceInsertionRow;
            if (zone.Parent.AvailableOptions != null && zone.Parent.AvailableOptions.Count > 0)
            {
                availableOptionRow = insertAtRow + 1;
                ArrangeAvailableOptionsInGrid(grid, availableOptionRow, zone.Parent.AvailableOptions, insertAtColumn);
            }

            if (zone.PlaceAsRemoteZone)
            {
                if (zone is OneLineBallastZone == false)
                {
                    connectionLinetype = LineType.Dashed;
                }
                else if ((zone as OneLineBallastZone).IsAllBallastZoneOnParentAreRemote)
                {
                    connectionLinetype = LineType.Dashed;
                }
            }

            if (triacZone != null && triacZone.PowerBoosters != null && triacZone.PowerBoosters.Count > 0)
            {
                foreach (var boosters in triacZone.PowerBoosters)
                {
                    grid.AddItemInCellContent(boosters, insertAtRow + retVal, insertAtColumn);
                    grid.Connections.Add(new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow + retVal, insertAtColumn, grid, connectionLinetype));
                    grid.AddItemInCellContent(zone, insertAtRow + retVal, insertAtColumn + 1);
                    retVal++;
                }
            }
            else
            {
                // In two-column mode the zone moves to the second column, so that the first column
                // lines up with the boosters and ballast interfaces beside it.
                var zoneToBePlacedAtColumn = insertAtColumn;
                if (needsTwoColumn == true)
                {
                    //// the same line should place in two column
                    zoneToBePlacedAtColumn = insertAtColumn + 1;
                }

                //// we need to save the parent item at x row y column and then connect the line
                grid.AddItemInCellContent(zone, insertAtRow + retVal, zoneToBePlacedAtColumn);
                if (addHighVoltagePowerInput)
                {
                    AddPowerSupply(grid, insertAtRow + retVal, zoneToBePlacedAtColumn, deviceInsertedAtColumn);
                }

                // Ballast zones owned by a processor carry the current reportReference on their
                // line.
                if (IsConnectedToProcessor(zone))
                {
                    grid.Connections.Add(new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow + retVal, zoneToBePlacedAtColumn, grid, connectionLinetype, 0, Fixed8RowGridMaker.reportReference));
                }
                else
                {
                    grid.Connections.Add(new ConnectionLine(availableOptionRow, deviceInsertedAtColumn, insertAtRow + retVal, zoneToBePlacedAtColumn, grid, connectionLinetype));
                }

                // An ESNZeroToTenSwitched zone also gets an input power feed item in the same
                // cell, on wire 9 minus the zone's wire, with its own line from the device that
                // ends at the feed.
                if (zone.Parent.OneLineItemType == OneLineItemType.ESNZeroToTenSwitched)
                {
                    IConnectableOneLineItem inputDrawingItem = new OneLineZoneInputPowerFeed(zone.Voltage.ToString(), zone.Parent);
                    inputDrawingItem.ConnectedToLoadWire = Fixed8RowGridMaker.TotalLoadWireCountOnESNZeroToTenSwitched - zone.ConnectedToLoadWire;
                    grid.AddItemInCellContent(inputDrawingItem, insertAtRow + retVal, zoneToBePlacedAtColumn);
                    ConnectionLine conn = new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow + retVal, zoneToBePlacedAtColumn, grid, connectionLinetype);
                    conn.ToDestination = inputDrawingItem;
                    grid.Connections.Add(conn);
                }

                retVal++;
            }

            return retVal;
        }

        /// <summary>
        /// Draws a switch leg on one row. With a BMJ, XPJ or BMJWBXORTVI interface, the interface
        /// takes the first column and the leg the next one. Otherwise the leg sits in the first
        /// column, or in the second in two-column mode so it lines up with legs drawn beside
        /// interfaces. The line from the device goes to the interface or to the leg, and carries
        /// reportReference when the leg's zone belongs to a processor.
        /// </summary>
        private static void PlaceSwitchLegInGrid(IOneLineSwitchLeg switchLeg, IGrid grid, int insertAtRow, int insertAtColumn, int deviceInsertedAtColumn, bool needsTwoColumn, bool addHighVoltagePowerInput)
        {
            int columnOffset = needsTwoColumn ? 1 : 0;
            if (switchLeg.OneLineBallastInterface != null && (switchLeg.OneLineBallastInterface.IsBMJ || switchLeg.OneLineBallastInterface.IsXPJ || switchLeg.OneLineBallastInterface.IsBMJWBXORTVI))
            {
                grid.AddItemInCellContent(switchLeg.OneLineBallastInterface, insertAtRow, insertAtColumn);
                if (IsConnectedToProcessor(switchLeg))
                {
                    grid.Connections.Add(new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow, insertAtColumn, grid, LineType.Solid, 0, Fixed8RowGridMaker.reportReference));
                }
                else
                {
                    grid.Connections.Add(new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow, insertAtColumn, grid));
                }

                grid.AddItemInCellContent(switchLeg, insertAtRow, insertAtColumn + 1);
            }
            else
            {
                grid.AddItemInCellContent(switchLeg, insertAtRow, insertAtColumn + columnOffset);
                if (IsConnectedToProcessor(switchLeg))
                {
                    grid.Connections.Add(new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow, insertAtColumn + columnOffset, grid, LineType.Solid, 0, Fixed8RowGridMaker.reportReference));
                }
                else
                {
                    grid.Connections.Add(new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow, insertAtColumn + columnOffset, grid));
                }
            }
        }

        /// <summary>
        /// True for a switch leg whose parent is a ballast zone owned by a processor, or for a
        /// ballast zone owned by a processor; false for every other item, including triac zones.
        /// </summary>
        private static bool IsConnectedToProcessor(IOneLineItem oneLineItem)
        {
            var retVal = false;
            if (oneLineItem is IOneLineSwitchLeg)
            {
                if (oneLineItem.Parent is IOneLineBallastZone)
                {
                    if (oneLineItem.Parent.Parent is IOneLineProcessor)
                    {
                        retVal = true;
                    }
                }
            }
            else if (oneLineItem is IOneLineBallastZone)
            {
                if (oneLineItem.Parent is IOneLineProcessor)
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Builds a string group holding the given column numbers.
        /// </summary>
        private static IGroup CreateColumnGroup(params int[] columns)
        {
            IGroup group = new Group(GroupType.StringGroup);
            foreach (var column in columns)
            {
                group.AddAssociatedGroupItem(column);
            }

            return group;
        }

        /// <summary>
        /// Places a contact closure interface's sensors from its column, wrapping at six rows, and
        /// returns at least one column.
        /// </summary>
        private static int ArrangeSensorsOfContactClosureInterface(IGrid grid, int insertAtColumn, IOneLineContactClosureInterface contactClosureInterfaceIo)
        {
            var noOfColumnsAdded = 0;
            var row = 0;
            var deviceInsertedAtColumn = insertAtColumn;
            Fixed8RowGridMaker.totalPartitionSensorsPlacedforDevice = 0;

            PlaceSensorsInGrid(grid, insertAtColumn, contactClosureInterfaceIo.Sensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, contactClosureInterfaceIo, Fixed8RowGridMaker.MaxRowsForColumnWrapInESN, false);

            if (noOfColumnsAdded == 0)
            {
                noOfColumnsAdded++;
            }

            return noOfColumnsAdded;
        }

        /// <summary>
        /// Arranges an ESN: the zones of every enclosure loop, then sensors, the emergency lighting
        /// interface, ballast zone sensors and finally the setup kit. Each set goes in the columns
        /// after the previous one, wrapping at six rows. Returns at least 1.
        /// </summary>
        private static int ArrangeItemsConnectedToESN(IGrid grid, int insertAtColumn, IOneLineESN esn)
        {
            var noOfColumnsAdded = 0;
            var row = 0;
            var deviceInsertedAtColumn = insertAtColumn;

            grid.Connections.Add(new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, grid));

            // Each loop's zones continue in the columns after the previous loop's zones.
            for (var index = 0; index < esn.EnclosureLoops.Count; index++)
            {
                var enclosureLoop = esn.EnclosureLoops[index];
                ArrangeZonesInGrid(grid, insertAtColumn, enclosureLoop.Zones, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, false, Fixed8RowGridMaker.MaxRowsForColumnWrapInESN);
                if (enclosureLoop.Zones.Count > 0)
                {
                    row = 0;
                }
            }

            PlaceSensorsInGrid(grid, insertAtColumn, esn.Sensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, esn, Fixed8RowGridMaker.MaxRowsForColumnWrapInESN, false);
            if (esn.EmergencyLightingInterfaceSensor != null)
            {
                PlaceEmergencyLightingInterface(grid, insertAtColumn, ref noOfColumnsAdded, esn.EmergencyLightingInterfaceSensor, deviceInsertedAtColumn);
            }

            PlaceSensorsInGrid(grid, insertAtColumn, esn.BallastZoneSensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, esn, Fixed8RowGridMaker.MaxRowsForColumnWrapInESN, true);

            // The setup kit takes the column after everything else and is joined to the ESN's own
            // column.
            if (esn.OneLineSetupKit != null)
            {
                Fixed8RowGridMaker.PlaceSetupKitInGrid(grid, deviceInsertedAtColumn + noOfColumnsAdded, deviceInsertedAtColumn, esn.OneLineSetupKit, esn);
                noOfColumnsAdded = noOfColumnsAdded + 1;
            }

            if (noOfColumnsAdded == 0)
            {
                noOfColumnsAdded++;
            }

            return noOfColumnsAdded;
        }

        /// <summary>
        /// Same layout as the ESN, but with zones read from the concrete
        /// OneLineESNZeroToTenSwicthed type and with no ballast zone sensors or setup kit. The
        /// as-cast yields null for any other type, and reading Zones then throws.
        /// </summary>
        private static int ArrangeItemsConnectedToESNZeroToTenSwitched(IGrid grid, int insertAtColumn, IOneLineESNZeroToTenSwitched esn)
        {
            var noOfColumnsAdded = 0;
            var row = 0;
            var deviceInsertedAtColumn = insertAtColumn;

            grid.Connections.Add(new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, grid));
            var switchedEsn = esn as OneLineESNZeroToTenSwicthed;
            ArrangeZonesInGrid(grid, insertAtColumn, switchedEsn.Zones, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, false, Fixed8RowGridMaker.MaxRowsForColumnWrapInESN);

            PlaceSensorsInGrid(grid, insertAtColumn, esn.Sensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, esn, Fixed8RowGridMaker.MaxRowsForColumnWrapInESN, false);
            if (esn.EmergencyLightingInterfaceSensor != null)
            {
                PlaceEmergencyLightingInterface(grid, insertAtColumn, ref noOfColumnsAdded, esn.EmergencyLightingInterfaceSensor, deviceInsertedAtColumn);
            }

            if (noOfColumnsAdded == 0)
            {
                noOfColumnsAdded++;
            }

            return noOfColumnsAdded;
        }

        /// <summary>
        /// Places a power pack's zones and then its sensors, both wrapping at six rows, and returns
        /// at least one column.
        /// </summary>
        private static int ArrangeItemsConnectedToPowPakAndStairwell(IGrid grid, int insertAtColumn, IOneLineStandalonePowerPack oneLinePowPak)
        {
            var noOfColumnsAdded = 0;
            var row = 0;
            var deviceInsertedAtColumn = insertAtColumn;

            ArrangeZonesInGrid(grid, insertAtColumn, oneLinePowPak.Zones, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, false, Fixed8RowGridMaker.MaxRowsForColumnWrapInESN);
            PlaceSensorsInGrid(grid, insertAtColumn, oneLinePowPak.Sensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, oneLinePowPak, Fixed8RowGridMaker.MaxRowsForColumnWrapInESN, false);
            if (noOfColumnsAdded == 0)
            {
                noOfColumnsAdded++;
            }

            return noOfColumnsAdded;
        }

        /// <summary>
        /// Only the first available option is drawn, at the given row of the zone's column, joined
        /// to row 7 of that column.
        /// </summary>
        private static void ArrangeAvailableOptionsInGrid(IGrid grid, int availableOptionRow, ReadOnlyCollection<IOneLineAvailableOptions> availableOptions, int insertAtColumn)
        {
            if (availableOptions != null && availableOptions.Count > 0)
            {
                grid.AddItemInCellContent(availableOptions[0], availableOptionRow, insertAtColumn);
                grid.Connections.Add(new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, insertAtColumn, availableOptionRow, insertAtColumn, grid, LineType.Solid));
            }
        }

        /// <summary>
        /// Places a stairwell fixture's sensors from its column at six rows per column, and returns
        /// at least one column.
        /// </summary>
        private static int ArrangeItemsConnectedToStairwellFixtureDevice(IGrid grid, int insertAtColumn, IOneLineStairwellFixtureDevice oneLineStairwellDevice)
        {
            var noOfColumnsAdded = 0;
            var row = 0;
            var deviceInsertedAtColumn = insertAtColumn;

            PlaceSensorsInGrid(grid, insertAtColumn, oneLineStairwellDevice.Sensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, oneLineStairwellDevice, Fixed8RowGridMaker.MaxRowsForColumnWrapInESN, false);
            if (noOfColumnsAdded == 0)
            {
                noOfColumnsAdded++;
            }

            return noOfColumnsAdded;
        }

        /// <summary>
        /// Arranges a control station gang by gang: each active, non-slider gang's zones, then its
        /// companions. After that it may add one spacing column, then places every gang's sensors,
        /// and finally widens the result through GetAddedColumnsCount. All steps share
        /// noOfColumnsAdded and row.
        /// </summary>
        private static int ArrangeItemsConnectedToControlStation(IGrid grid, int insertAtColumn, IOneLineControlStation controlStation)
        {
            var noOfColumnsAdded = 0;
            var row = 0;
            var deviceInsertedAtColumn = insertAtColumn;
            Fixed8RowGridMaker.totalPartitionSensorsPlacedforDevice = 0;
            List<IOneLineZone> zoneArray = new List<IOneLineZone>();
            foreach (var device in controlStation.ControlStationDevices)
            {
                zoneArray.AddRange(device.Zones);
                {
                    // zoneArray holds only the current gang's zones, because it is cleared at the
                    // end of every iteration.
                    if (zoneArray.Count > 0 && !(device is IOneLineSliderControlStationDevice) && device.IsActive)
                    {
                        ArrangeZonesInGrid(grid, insertAtColumn, zoneArray.AsReadOnly(), ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, false, MaxRowsForColumnWrapInESN);
                    }
                }

                if (device.Companions.Count > 0)
                {
                    if (row < MaxLoadsForColumnWrap && noOfColumnsAdded > 0)
                    {
                        noOfColumnsAdded--;
                    }

                    // When a device has both companions and zones, the computation of noOfColumnsAdded reaches max. Hence this condition check helps to place companion in the right columns.
                    PlaceCompanionsInGrid(grid, insertAtColumn, device.Companions, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, device, Fixed8RowGridMaker.MaxRowsForColumnWrapInESN);
                    noOfColumnsAdded++;
                }
                else if (device.IsDimmerOrSwitch() && ((IOneLineControlStationDevice)device).GangPosition == 0)
                {
                    // A dimmer or switch in gang position 0 with no zones still reserves a column.
                    if (zoneArray.Count == 0)
                    {
                        noOfColumnsAdded++;
                    }
                }

                zoneArray.Clear();
            }

            // Below if condition is added to ensure a little white space is left when there is only one CSD in the control staiton.
            if ((controlStation.ControlStationDevices.Count > 1 && controlStation.ControlStationDevices[0].Sensors.Count == 0) || !controlStation.ControlStationDevices[0].IsActive)
            {
                // The condition reads gang 0, so a station must have at least one gang.
                noOfColumnsAdded++;
            }

            // Sensors of all gangs are placed after the zones and companions, wrapping at seven
            // rows.
            foreach (var device in controlStation.ControlStationDevices)
            {
                PlaceSensorsInGrid(grid, insertAtColumn, device.Sensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, device, Fixed8RowGridMaker.MaxLoadsForColumnWrap, false);
            }

            noOfColumnsAdded = GetAddedColumnsCount(grid, noOfColumnsAdded, insertAtColumn, controlStation);
            return noOfColumnsAdded;
        }

        // Note: Use only for GRAFIK T Control station.
        private static int ArrangeItemsConnectedToGrafikTSlider(IGrid grid, int insertAtColumn, IOneLineControlStation controlStation)
        {
            // Places each active gang's zones starting from the station column. The zone list is
            // reset after every gang, and each gang continues in the columns after the previous one.
            var addedColumnCount = 0;
            var row = 0;
            var deviceInsertedAtColumn = insertAtColumn;
            List<IOneLineZone> zones = new List<IOneLineZone>();
            foreach (var device in controlStation.ControlStationDevices)
            {
                zones.AddRange(device.Zones);
                if (device.IsActive)
                {
                    ArrangeZonesInGrid(grid, insertAtColumn, zones.AsReadOnly(), ref addedColumnCount, ref row, deviceInsertedAtColumn, false, MaxRowsForColumnWrapInESN);
                }

                zones.Clear();
            }
            
            return Math.Max(addedColumnCount, 1); // The columns the gangs' zones took, and at least the station's own.
        }

        // Work around code added to support Reference generation (in crease no. of column if we fall with in range) of question with prelaoded dimmer LBag2LG
        private static int GetAddedColumnsCount(IGrid grid, int noOfColumnsAdded, int insertAtColumn, IOneLineControlStation controlStation)
        {
            // A station always takes at least one column. Stations with three or four gangs take
            // at least two columns and stations with five or six at least three, and those columns
            // are grouped; other gang counts keep the count as given. Example: five gangs and a
            // count of 1 return 3, and the station column and the two after it are grouped.
            if (noOfColumnsAdded == 0)
            {
                noOfColumnsAdded++;
            }

            var columnToAddUpto = 0;

            if (controlStation.ControlStationDevices.Count > 2 && controlStation.ControlStationDevices.Count <= 6)
            {
                columnToAddUpto = 2;

                if (controlStation.ControlStationDevices.Count > 4)
                {
                    columnToAddUpto = 3;
                }
            }

            if ((noOfColumnsAdded < 3) && (columnToAddUpto > 1))
            {
                noOfColumnsAdded = columnToAddUpto;
            }

            if (columnToAddUpto > 0)
            {
                Group group = new Group(GroupType.StringGroup);
                for (var groupCol = insertAtColumn; groupCol < insertAtColumn + columnToAddUpto; groupCol++)
                {
                    group.AddAssociatedGroupItem(groupCol);
                }

                grid.ColumnGroups.Add(group);
            }

            return noOfColumnsAdded;
        }

        /// <summary>
        /// Places a QSM's wired sensors, then its wireless ones, then records its ganged sensors
        /// for later, wrapping at seven rows; returns at least one column.
        /// </summary>
        private static int ArrangeItemsConnectedToQSM(IGrid grid, int insertAtColumn, IOneLineQSM oneLineQSM)
        {
            var noOfColumnsAdded = 0;
            var row = 0;
            var deviceInsertedAtColumn = insertAtColumn;

            // first place wired sensors
            var wiredSensors = GetFilteredSensor(oneLineQSM.Sensors, false, false);
            // insertAtColumn is passed by ref, but these helpers never change it; positions move
            // only through noOfColumnsAdded.
            PlaceWiredSensorsInGrid(grid, ref insertAtColumn, wiredSensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, oneLineQSM, MaxLoadsForColumnWrap);

            // place wireless sensors
            var wirelesSensors = GetFilteredSensor(oneLineQSM.Sensors, true, false);
            PlaceWirelessSensorsInGrid(grid, ref insertAtColumn, wirelesSensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, oneLineQSM, MaxLoadsForColumnWrap);

            PlaceGangedSensorsInGrid(grid, insertAtColumn, oneLineQSM.Sensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, oneLineQSM, MaxLoadsForColumnWrap);

            if (noOfColumnsAdded == 0)
            {
                noOfColumnsAdded++;
            }

            return noOfColumnsAdded;
        }

        /// <summary>
        /// Places one device's sensor groups: wireless first, then wired, then records the ganged
        /// sensors of multi-gang stations to be drawn at the end. When nothing has been added yet
        /// for a GrafikEye, ESN, ESNZeroToTenSwitched, PakInSwitchingUnit, SeeTouchLED or PowPak
        /// device, a column is skipped so the sensors start to the right of the device. The flag
        /// selects ballast zone sensors or ordinary ones.
        /// </summary>
        private static void PlaceSensorsInGrid(IGrid grid, int insertAtColumn, ReadOnlyCollection<List<IOneLineSensor>> sensors, ref int noOfColumnsAdded, ref int row, int deviceInsertedAtColumn, IOneLineItem parentDevice, int maxSensorsInColumn, bool isBallastSensor)
        {
            if (noOfColumnsAdded == 0)
            {
                if (parentDevice.OneLineItemType == OneLineItemType.GRAFIKEye || parentDevice.OneLineItemType == OneLineItemType.ESN ||
                    parentDevice.OneLineItemType == OneLineItemType.ESNZeroToTenSwitched || parentDevice.OneLineItemType == OneLineItemType.PakInSwitchingUnit || parentDevice.OneLineItemType == OneLineItemType.SeeTouchLED ||
                    parentDevice.OneLineItemType.IsPowPakOneLineItem())
                {
                    noOfColumnsAdded++;
                }
            }

            // Rows always restart at 0 here, whatever rows the zones left behind.
            row = 0;

            var grouped_WirelessSensors = GetFilteredSensor(sensors, true, isBallastSensor);
            PlaceWirelessSensorsInGrid(grid, ref insertAtColumn, grouped_WirelessSensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, parentDevice, maxSensorsInColumn);

            // Above code block will preempt the position of the next sensor by adding 1 more row by assuming that wire less sensor requires only one column. Assumption will fail in special cases like PowPak. It writes sensors at 3,4.
            // This supersilon overrides the position of next sensor (wired).
            if (parentDevice.OneLineItemType == OneLineItemType.PowPakOutdoorPhotoCellPackage)
            {
                // Under an outdoor photo cell package that has zones, one column is given back
                // before the wired sensors, and they start at row 3.
                if ((parentDevice as IOneLineStandalonePowerPack).Zones.Count != 0)
                {
                    noOfColumnsAdded--;
                }

                row = 3;
            }

            var grouped_WiredSensors = GetFilteredSensor(sensors, false, isBallastSensor);
            PlaceWiredSensorsInGrid(grid, ref insertAtColumn, grouped_WiredSensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, parentDevice, maxSensorsInColumn);

            PlaceGangedSensorsInGrid(grid, insertAtColumn, sensors, ref noOfColumnsAdded, ref row, deviceInsertedAtColumn, parentDevice, maxSensorsInColumn);
        }

        /// <summary>
        /// Places wired sensor groups, each as a unit. Before each group the row is checked: it
        /// wraps at maxSensorsInColumn, or one row earlier for a ControlStation parent. Partition
        /// sensors also wrap at row 6, and under a control station device in gang position 3 or
        /// higher they move off the device's own column. A partly used final column is closed
        /// before returning.
        /// </summary>
        private static void PlaceWiredSensorsInGrid(IGrid grid, ref int insertAtColumn, IEnumerable<List<IOneLineSensor>> wiredSensors, ref int noOfColumnsAdded, ref int row, int deviceInsertedAtColumn, IOneLineItem parentDevice, int maxSensorsInColumn)
        {
            foreach (var sensorCollections in wiredSensors)
            {
                foreach (var sensor in sensorCollections)
                {
                    if ((parentDevice.OneLineItemType == OneLineItemType.ControlStation && row > maxSensorsInColumn - 2) || ShouldWrapLoadToNextColumn(row, maxSensorsInColumn))
                    {
                        row = 0;
                        noOfColumnsAdded++;
                    }

                    if (sensor.SensorType == SensorTypes.PartitionSensor)
                    {
                        // Trying to place a partition sensor with already ongoing device sensors
                        if (row >= MaxRowsForColumnWrapForPartitionSensor)
                        {
                            row = 0;
                            noOfColumnsAdded++;
                        }

                        // IsActive for sensors are implemented for GRafik T. Code snippet is added to wrap the loads part only for GRAFIK T sensor when its a scene wide partition
                        var controlStation = parentDevice as IOneLineControlStationDevice;
                        if (controlStation != null && controlStation.GangPosition >= 3 && deviceInsertedAtColumn == insertAtColumn + noOfColumnsAdded)
                        {
                            row = 0;
                            noOfColumnsAdded++;
                        }
                    }
                }

                row = PlaceOneLineSensorsInGrid(sensorCollections, parentDevice, grid, row, insertAtColumn, ref noOfColumnsAdded, deviceInsertedAtColumn);
            }

            // A partly used column is closed, so the next set starts at row 0 of a fresh column.
            if (row > 0)
            {
                row = 0;
                noOfColumnsAdded++;
            }
        }

        /// <summary>
        /// Same as the wired variant, except that a group of more than one sensor that would start
        /// on row 6 or later moves to a new column.
        /// </summary>
        private static void PlaceWirelessSensorsInGrid(IGrid grid, ref int insertAtColumn, IEnumerable<List<IOneLineSensor>> wireLessSensors, ref int noOfColumnsAdded, ref int row, int deviceInsertedAtColumn, IOneLineItem parentDevice, int maxSensorsInColumn)
        {
            foreach (var sensorCollections in wireLessSensors)
            {
                if ((parentDevice.OneLineItemType == OneLineItemType.ControlStation && row > maxSensorsInColumn - 2) || ShouldWrapLoadToNextColumn(row, maxSensorsInColumn))
                {
                    row = 0;
                    noOfColumnsAdded++;
                }

                if (row >= MaxLoadsForColumnWrap - 1 && sensorCollections.Count > 1)
                {
                    row = 0;
                    noOfColumnsAdded++;
                }

                row = PlaceOneLineSensorsInGrid(sensorCollections, parentDevice, grid, row, insertAtColumn, ref noOfColumnsAdded, deviceInsertedAtColumn);
            }

            if (row > 0)
            {
                row = 0;
                noOfColumnsAdded++;
            }
        }

        /// <summary>
        /// Places nothing. For each sensor that is an EcoWallControl IR sensor, a PSFP or a pico
        /// wall mount, and whose control station has several gangs and is not yet placed, it
        /// records the sensor and its gang index under that station in
        /// ControlStationsToBeAddedAtLinkEnd. The station is looked up by ID, and each sensor ID is
        /// recorded only once. The sensor's gang is marked active, which lets later control station
        /// layouts draw it.
        /// </summary>
        private static void PlaceGangedSensorsInGrid(IGrid grid, int insertAtColumn, ReadOnlyCollection<List<IOneLineSensor>> sensorCollections, ref int noOfColumnsAdded, ref int row, int deviceInsertedAtColumn, IOneLineItem parentDevice, int maxSensorsInColumn)
        {
            foreach (var sensors in sensorCollections)
            {
                foreach (var sensor in sensors)
                {
                    if (sensor.IsEcoWallControlIRSensor || sensor.SensorType == SensorTypes.PSFP || sensor.IsPicoWallMount)
                    {
                        var controlStation = sensor.OneLineControlStationDevice.Parent;
                        if (controlStation.ControlStationDevices.Count > 1 && !ControlStationsPlacedInGrid.ContainsKey(controlStation.ID))
                        {
                            var clientControlStations = ControlStationsToBeAddedAtLinkEnd.Keys.Where(cs => cs.ID == controlStation.ID).FirstOrDefault();
                            if (clientControlStations == null)
                            {
                                ControlStationsToBeAddedAtLinkEnd.Add(controlStation, new List<KeyValuePair<IOneLineItem, int>>());
                                clientControlStations = controlStation;
                            }

                            if (sensor.DevicesConnectedTo.Count > 0 && ControlStationsToBeAddedAtLinkEnd[clientControlStations].Where(item => item.Key.ID == sensor.ID).Count() == 0)
                            {
                                var deviceColumn = controlStation.ControlStationDevices.IndexOf(sensor.OneLineControlStationDevice);
                                ControlStationsToBeAddedAtLinkEnd[clientControlStations].Add(new KeyValuePair<IOneLineItem, int>(sensor, deviceColumn));
                                clientControlStations.ControlStationDevices[deviceColumn].IsActive = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the groups filtered to one combination of the wireless and ballast flags,
        /// keeping group order and dropping groups that become empty.
        /// </summary>
        private static IEnumerable<List<IOneLineSensor>> GetFilteredSensor(ReadOnlyCollection<List<IOneLineSensor>> sensorCollections, bool isWireless, bool isBallastSensor)
        {
            var newCollection = new List<List<IOneLineSensor>>();
            foreach (var sensors in sensorCollections)
            {
                var newSensors = sensors.Where(sensor => sensor.IsWireLess == isWireless && sensor.IsBallastZoneSensor == isBallastSensor);
                if (newSensors.Count() > 0)
                {
                    newCollection.Add(newSensors.ToList());
                }
            }

            return newCollection;
        }

        /// <summary>
        /// Draws a shade power panel's supply outputs and returns the items to defer; the panel
        /// takes one column more than its outputs used.
        /// </summary>
        private static IList<IOneLineItem> ArrangeItemsConnectedToShadePowerPanel(IGrid grid, int insertAtColumn, IOneLineShadePowerPanel shadePowerPanel, ref int noOfColumnsAdded)
        { 
            var powerSupplyOutputs = shadePowerPanel.OneLinePowerSupplyOutputs.AsEnumerable();
            IList<IOneLineItem> oneLinePowerSupplyOutputsToBeAddedAtEndOfLink = Fixed8RowGridMaker.ArrangeShadePowerPanelPowerDrawingDevicesOnPowerSupply(grid, insertAtColumn, powerSupplyOutputs, ref noOfColumnsAdded);
            noOfColumnsAdded++;
            return oneLinePowerSupplyOutputsToBeAddedAtEndOfLink;
        }

        /// <summary>
        /// Walks the supply outputs, drawing from row 1 at two rows per entry and wrapping at row 6
        /// to row 1 of the next column. For an output whose items can all sit directly over it,
        /// each item is drawn with a line to the panel. An output with any other item gets a single
        /// GeneralNote1 with no line, and all its items are deferred. Example: three direct items
        /// fill rows 1, 3 and 5, and a fourth wraps to row 1 of the next column. Returns the
        /// deferred items in output order.
        /// </summary>
        private static IList<IOneLineItem> ArrangeShadePowerPanelPowerDrawingDevicesOnPowerSupply(IGrid grid, int insertAtColumn, IEnumerable<IOneLinePowerSupplyOutput> powerSupplyOutputs, ref int noOfColumnsAdded)
        {
            IDictionary<IOneLinePowerSupplyOutput, IList<IOneLineItem>> oneLinePowerSupplyOutputsToBeAddedAtEndOfLink = new Dictionary<IOneLinePowerSupplyOutput, IList<IOneLineItem>>();
            int insertAtRow = 1;
            var referenceInformationColumn = insertAtColumn;
            foreach (var powerSupply in powerSupplyOutputs)
            {
                // For this power supply, should reference item placed boolean.
                var isReferenceItemPlaced = false;
                IList<IOneLineItem> oneLinePowerSupplyDeviceToReferenceToAtTheEndOfLink = new List<IOneLineItem>();
                // An output is deferred as a whole as soon as one of its items cannot sit directly
                // over it.
                bool hasGroupableOptions = powerSupply.OneLinePowerDrawingItems.Any(item => !Fixed8RowGridMaker.CanPlaceItemDirectlyOverPowerSupply(item));
                foreach (var drawingItem in powerSupply.OneLinePowerDrawingItems)
                {
                    if (hasGroupableOptions)
                    {
                        if (!oneLinePowerSupplyDeviceToReferenceToAtTheEndOfLink.Contains(drawingItem))
                        {
                            oneLinePowerSupplyDeviceToReferenceToAtTheEndOfLink.Add(drawingItem);
                        }

                        if (isReferenceItemPlaced == false)
                        {
                            if (Fixed8RowGridMaker.ShouldWrapLoadToNextColumn(insertAtRow, MaxRowsForColumnWrapInESN))
                            {
                                insertAtRow = MaxRowsShadePowerPanelPowerDrawingItem - 1;
                                noOfColumnsAdded = noOfColumnsAdded + 1;
                            }

                            var columnsTaken = Fixed8RowGridMaker.PlaceOneLineItemInGrid(new OneLineInformationItem(OneLineItemType.GeneralNote1), grid, insertAtRow, insertAtColumn + noOfColumnsAdded, referenceInformationColumn, false);
                            // The note takes two rows, the same as each item drawn directly.
                            insertAtRow = insertAtRow + (columnsTaken * MaxRowsShadePowerPanelPowerDrawingItem);
                            isReferenceItemPlaced = true;
                        }
                    }
                    else
                    {
                        if (Fixed8RowGridMaker.ShouldWrapLoadToNextColumn(insertAtRow, MaxRowsForColumnWrapInESN))
                        {
                            insertAtRow = MaxRowsShadePowerPanelPowerDrawingItem - 1;
                            noOfColumnsAdded = noOfColumnsAdded + 1;
                        }

                        var columnsTaken = Fixed8RowGridMaker.PlaceOneLineItemInGrid(drawingItem, grid, insertAtRow, insertAtColumn + noOfColumnsAdded, referenceInformationColumn);

                        insertAtRow = insertAtRow + columnsTaken + MaxRowsShadePowerPanelPowerDrawingItem - 1;
                    }
                }

                if (oneLinePowerSupplyDeviceToReferenceToAtTheEndOfLink.Count > 0)
                {
                    oneLinePowerSupplyOutputsToBeAddedAtEndOfLink.Add(new KeyValuePair<IOneLinePowerSupplyOutput, IList<IOneLineItem>>(powerSupply, oneLinePowerSupplyDeviceToReferenceToAtTheEndOfLink));
                }
            }

            return new List<IOneLineItem>(oneLinePowerSupplyOutputsToBeAddedAtEndOfLink.SelectMany(item => item.Value));
        }

        /// <summary>
        /// Only a GraniteSystem, or a control station with one gang, no sensors on that gang and
        /// IsSingleTTapDevice false, may sit directly over a supply. Gang 0 is read before the
        /// count check, so a station needs at least one gang.
        /// </summary>
        private static bool CanPlaceItemDirectlyOverPowerSupply(IOneLineItem item)
        {
            bool canPlaceItemDirectlyOver = false;
            switch (item.OneLineItemType)
            {
                case OneLineItemType.GraniteSystem:
                    canPlaceItemDirectlyOver = true;
                    break;
                case OneLineItemType.ControlStation:
                    var cs = (IOneLineControlStation)item;
                    var gang = cs.ControlStationDevices[0];
                    if (cs.ControlStationDevices.Count == 1 && gang.Sensors.Count == 0 && !((IOneLineDevice)cs).IsSingleTTapDevice)
                    {
                        canPlaceItemDirectlyOver = true;
                    }

                    break;
            }

            return canPlaceItemDirectlyOver;
        }

        /// <summary>
        /// Stacks the items of the first supply output only, from row 0 of the supply's column with
        /// a line to each, wrapping at six rows. When there are outputs, the result is the number
        /// of wraps plus one: eight items fill rows 0 to 5, then rows 0 and 1 of the next column,
        /// giving 2 columns. With no outputs it returns 0.
        /// </summary>
        private static int ArrangeItemsConnectedToQSPowerSupply(IGrid grid, int insertAtColumn, IOneLinePlugInPowerSupply powerSupply)
        {
            var noOfColumsAdded = 0;
            if (powerSupply.OneLinePowerSupplyOutputs.Any())
            {
                var insertAtRow = 0;
                var deviceInsertedAtColumn = insertAtColumn;
                foreach (var drawingItem in powerSupply.OneLinePowerSupplyOutputs[0].OneLinePowerDrawingItems)
                {
                    if (ShouldWrapLoadToNextColumn(insertAtRow, MaxRowsForColumnWrapInESN))
                    {
                        insertAtRow = 0;
                        noOfColumsAdded++;
                    }

                    var columnsTaken = PlaceOneLineItemInGrid(drawingItem, grid, insertAtRow, insertAtColumn + noOfColumsAdded, deviceInsertedAtColumn);
                    insertAtRow = insertAtRow + columnsTaken;
                }

                if (noOfColumsAdded == 0 || powerSupply.OneLinePowerSupplyOutputs[0].OneLinePowerDrawingItems.Count > 0)
                {
                    noOfColumsAdded++;
                }
            }

            return noOfColumsAdded;
        }

        /// <summary>
        /// Starts the companions in a new column when the row is already at or past
        /// maxSensorsInColumn.
        /// </summary>
        private static void PlaceCompanionsInGrid(IGrid grid, int insertAtColumn, ReadOnlyCollection<IOneLineCompanion> companions, ref int noOfColumnsAdded, ref int row, int deviceInsertedAtColumn, IOneLineItem parentDevice, int maxSensorsInColumn)
        {
            if (row > maxSensorsInColumn - 1 || ShouldWrapLoadToNextColumn(row, maxSensorsInColumn))
            {
                row = 0;
                noOfColumnsAdded++;
            }

            row = PlaceOneLineCompanionInGrid(companions, parentDevice, grid, row, insertAtColumn, ref noOfColumnsAdded, deviceInsertedAtColumn);
        }

        /// <summary>
        /// Stacks companions from the given row, each joined to the device, and moves to row 0 of
        /// the next column before any companion that would start on row 6 or later; returns the
        /// next free row.
        /// </summary>
        private static int PlaceOneLineCompanionInGrid(ReadOnlyCollection<IOneLineCompanion> companions, IOneLineItem connectedDevice, IGrid grid, int insertAtRow, int insertAtColumn, ref int noOfColumnsAdded, int deviceInsertedAtColumn)
        {
            insertAtColumn = insertAtColumn + noOfColumnsAdded;
            if (companions != null && companions.Count > 0)
            {
                for (var index = 0; index < companions.Count; index++)
                {
                    if (insertAtRow > (MaxLoadsForColumnWrap - 2))
                    {
                        insertAtRow = 0;
                        insertAtColumn = insertAtColumn + 1;
                        noOfColumnsAdded = noOfColumnsAdded + 1;
                    }

                    grid.AddItemInCellContent(companions[index], insertAtRow, insertAtColumn);
                    var lineType = LineType.Solid;
                    ConnectionLine conn = new ConnectionLine(Fixed8RowGridMaker.DeviceInsertionRow, deviceInsertedAtColumn, insertAtRow, insertAtColumn, grid, lineType, 0);
                    grid.Connections.Add(conn);
                    insertAtRow = insertAtRow + 1;
                }
            }

            return insertAtRow;
        }

        /// <summary>
        /// True only when the source is a OneLineProcessor and the destination is the first device
        /// of that processor's first link that is not CCO and has devices; such a device gets no
        /// reference number.
        /// </summary>
        private static bool IsDestinationLoadFirstDeviceOnProcessor(IOneLineItem sourceDevice, IOneLineItem destinationLoad)
        {
            var retVal = false;
            var processor = sourceDevice as OneLineProcessor;
            if (processor != null)
            {
                var workingLink = processor.Links.FirstOrDefault(link => link.LinkType != LinkType.CCO && link.Devices.Count > 0);
                if (workingLink != null && workingLink.Devices[0] == destinationLoad)
                {
                    retVal = true;
                }
            }

            return retVal;
        }
    }
}
