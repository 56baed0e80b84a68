/*
 * Lays out the one-line wiring report as a grid of eight fixed rows that grows to the right,
 * moving a shared column cursor (currentGridColumn, passed by ref) across the grid as items are
 * placed. CreateGrid adds the notes, then hands the project's root area to AddSubsystems. Networks
 * go into their own column after a page break, with computer systems and processor references
 * stacked under them. Processors and touch screens each open a new parent column. Their emergency
 * lighting interfaces, CCX connectables, links and ecosystem loops are then placed to the right,
 * so the cursor always ends past the widest thing placed. Ecosystem loop numbering draws on the
 * shared reportReference counter, which the processor code reserves before loops are placed.
 */

namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.Interfaces;
    using Belridor.Gulliver.DomainObjects.OneLine;
    using Belridor.Gulliver.DomainObjects.Reports.OneLine;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.InfoObjects;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    internal static partial class Dynamic8RowGridMaker
    {
        /// <summary>
        /// Adds the processor in grid.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="currentGridColumn">The current grid column.</param>
        /// <param name="oneLineHubs">The one line processors.</param>
        /// <param name="parentDeviceColumnColumn">ParentDeviceColumnColumn</param>
        private static void AddProcessorInGrid(IGrid grid, ref int currentGridColumn, IEnumerable<IOneLineProcessor> oneLineHubs, ref int parentDeviceColumnColumn)
        {
            // Each processor opens its own parent column, and every item hanging off it is laid
            // out to the right before the next processor starts, so the order of oneLineHubs is
            // the left-to-right order in the report.
            foreach (IOneLineProcessor oneLineProcessor in oneLineHubs)
            {
                // Moves the cursor to a fresh column before the processor is placed;
                // parentDeviceColumnColumn then records that column for every child placed below.
                currentGridColumn++;
                parentDeviceColumnColumn = currentGridColumn;
                grid.AddItemInCellContent(oneLineProcessor, (int)SystemReportCellPathSM.ProcessorRow, parentDeviceColumnColumn);

                // Only the exact QSD_In_Rail_Panel enclosure gets a column group, covering just
                // the processor's own column; the broader IsQSDinRailPanel test below decides the
                // layout of connected items separately.
                if (oneLineProcessor.EnclosureType == EnclosureType.QSDinRailPanel)
                {
                    grid.ColumnGroups.Add(CreateColumnGroup(parentDeviceColumnColumn, parentDeviceColumnColumn));
                }

                // For in-rail panels, the digital IO devices are arranged next to the processor
                // and the cursor advances by the width ArrangeItemsConnectedToQSPanel returns. Any
                // other processor simply steps one column past itself.
                if (oneLineProcessor.EnclosureType.IsQSDinRailPanel())
                {
                    currentGridColumn += ArrangeItemsConnectedToQSPanel(grid, currentGridColumn, oneLineProcessor, oneLineProcessor.DigitialIODevices);
                }
                else
                {
                    currentGridColumn++;
                }

                // Set through the ref parameter by each PlaceEmergencyLightingInterface call; the
                // cursor then advances by the width of the interface just placed, so consecutive
                // interfaces sit side by side.
                int widthForDummyLink = 0;

                if (oneLineProcessor.EmergencyLightingInterfaceSensors != null)
                {
                    foreach (IOneLineEmergencyLightingInterface oneLineEmergencyLightingInterface in oneLineProcessor.EmergencyLightingInterfaceSensors)
                    {
                        PlaceEmergencyLightingInterface(grid, currentGridColumn, ref widthForDummyLink, oneLineEmergencyLightingInterface, parentDeviceColumnColumn);
                        currentGridColumn += widthForDummyLink;
                    }
                }

                // Reserves one report reference for each ecosystem loop that has zones, before the
                // CCX connectables and links are placed. Example: counter at 10 with three loops,
                // two of them with zones, gives start 10 and counter 12. Anything that draws from
                // the counter before the loops are placed continues from 12, and AddEcosystemLoops
                // rewinds to 10 to number the loops.
                int startReportReferenceForEcosystemLoops = 0;

                if (oneLineProcessor.EcosystemLoops.Count > 0)
                {
                    startReportReferenceForEcosystemLoops = reportReference;
                    reportReference += oneLineProcessor.EcosystemLoops.Count(loop => loop.Zones.Count > 0);
                }

                // The CCX connectables come before the links, so they occupy the columns nearest
                // the processor and the links start after them.
                AddCCXConnectables(oneLineProcessor, grid, parentDeviceColumnColumn, ref currentGridColumn);

                AddLinksToGrid(grid, ref currentGridColumn, oneLineProcessor.Links, parentDeviceColumnColumn);
                // oneLineHubs.Count() > 1 becomes isReferenceRequired. With several processors,
                // the loop information items are stacked over a different range of rows than with
                // a single processor.
                AddEcosystemLoops(oneLineProcessor, grid, parentDeviceColumnColumn, oneLineHubs.Count() > 1, startReportReferenceForEcosystemLoops, ref currentGridColumn);
            }
        }

        /// <summary>
        /// Adds the touch screens in grid.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="currentGridColumn">The current grid column.</param>
        /// <param name="oneLineDevice">The one line links.</param>
        /// <param name="parentDeviceColumnColumn">ParentDeviceColumnColumn</param>
        private static void AddAthenaTouchScreenInGrid(IGrid grid, ref int currentGridColumn, IEnumerable<IOneLineLink> oneLineDevice, ref int parentDeviceColumnColumn)
        {
            // Each touch-screen link opens its own parent column in the processor row, the same
            // way a processor does, but nothing further is placed for it here.
            foreach (IOneLineLink oneLineLink in oneLineDevice)
            {
                // Only the first device placed directly on the link is taken as the control
                // station shown for that link.
                var touchScreen = GetDevicesToPlaceDirectlyOnLink(oneLineLink).FirstOrDefault()
                    .GetObjectOfType<IOneLineControlStation>();
                currentGridColumn++;
                parentDeviceColumnColumn = currentGridColumn;
                grid.AddItemInCellContent(touchScreen, (int)SystemReportCellPathSM.ProcessorRow, parentDeviceColumnColumn);
            }
        }

        /// <summary>
        /// Creates the grid.
        /// </summary>
        /// <returns>The grid.</returns>
        public static IGrid CreateGrid()
        {
            // The grid has a fixed eight rows and unbounded columns; the cursor starts at column 0
            // and every Add call below advances it by ref.
            IGrid grid = new Grid(GridType.Fixed8RowInfiniteColumn);
            int currentGridColumn = 0;

            // Notes are added first, so they occupy the leftmost columns and the subsystems start
            // wherever the notes leave the cursor.
            AddNotesToGrid(ref grid, ref currentGridColumn);

            // In a processor-system-based hierarchy, the root is the first child processor system
            // of the first domain; otherwise it is the first domain itself. Both paths index [0],
            // so the project needs at least one domain (and, in the first case, one processor
            // system).
            IRootAreaParent rootAreaParentForGulliverArea = GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy() ? Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0] : Project.Fetch().GetDomains()[0];
            // AddSubsystems receives the grid by ref and continues from the column the notes ended
            // on.
            AddSubsystems(new OneLineRootAreaParent(rootAreaParentForGulliverArea), ref grid, ref currentGridColumn);

            return grid;
        }

        /// <summary>
        /// Populate all touch screen items
        /// </summary>
        /// <param name="oneLineLinks">The one line links.</param>
        private static void PopulateAllTouchScreenItems(IList<IOneLineLink> oneLineLinks)
        {
            // touchScreenItems is shared state for the class; it is cleared so that it only ever
            // holds the touch-screen links of the latest call.
            touchScreenItems.Clear();

            // Iterates over a copy made by ToList() because matching links are removed from
            // oneLineLinks inside the loop. Removing from the list being enumerated would throw.
            // The caller's list is changed in place: afterwards it no longer contains any
            // touch-screen links.
            foreach (IOneLineLink oneLineLink in oneLineLinks.ToList())
            {
                if (oneLineLink.IsAthenaTouchScreenDevice())
                {
                    touchScreenItems.Add(oneLineLink);
                    oneLineLinks.Remove(oneLineLink);
                }
            }
        }

        /// <summary>
        /// Checks if the link contains touchscreen or not.
        /// </summary>
        /// <param name="oneLineLink">The one line link.</param>
        /// <returns></returns>
        public static bool IsAthenaTouchScreenDevice(this IOneLineLink oneLineLink)
        {
            // Starts false, so a link with no devices, or with a first device that is not a
            // control station, is not treated as a touch screen.
            var isAthenaTouchScreenDeviceOnLink = false;

            var touchScreen = GetDevicesToPlaceDirectlyOnLink(oneLineLink).FirstOrDefault()
                         .GetObjectOfType<IOneLineControlStation>();

            // Requires the control station to have at least one ControlStationDevices entry, since
            // First() throws on an empty sequence. Only the first entry's type is checked against
            // CCTTouchScreen.
            if (touchScreen != null && touchScreen.ControlStationDevices.First().ControlStationDeviceType == ControlStationDeviceType.CCTTouchScreen)
            {
                isAthenaTouchScreenDeviceOnLink = true;
            }

            return isAthenaTouchScreenDeviceOnLink;
        }

        /// <summary>
        /// Place ecosystem loops in grid.
        /// </summary>
        /// <param name="processor">One line Processor.</param>
        /// <param name="grid">The grid.</param>
        /// <param name="parentDeviceColumnColumn">The Parent Device Column</param>
        /// <param name="isReferenceRequired">Is Reference Required</param>
        /// <param name="startReportReferenceForEcosystemLoops">The start report reference for ecosystem loops.</param>
        /// <param name="currentGridColumn">Current grid column.</param>
        private static void AddEcosystemLoops(IOneLineProcessor processor, IGrid grid, int parentDeviceColumnColumn, bool isReferenceRequired, int startReportReferenceForEcosystemLoops, ref int currentGridColumn)
        {
            // A processor without ecosystem loops leaves both the grid and the reference counter
            // untouched.
            if (processor.EcosystemLoops.Count > 0)
            {
                // Saves the counter as it stands after the reservation and any references taken
                // since, then rewinds to the reserved start. Loop references are therefore
                // numbered inside the block AddProcessorInGrid set aside.
                int lastReportReference = reportReference;
                reportReference = startReportReferenceForEcosystemLoops;

                // With several processors, the information items fill down to just above
                // ConceptualMapRow; with one processor, to just above ReferenceRow. The loop below
                // places one item per row from CCXConnectableRow downward, stopping before
                // startRow.
                int startRow = isReferenceRequired ? (int)SystemReportCellPathSM.ConceptualMapRow : (int)SystemReportCellPathSM.ReferenceRow;
                for (int i = (int)SystemReportCellPathSM.CCXConnectableRow; i > startRow; i--) // Placing one line informations item from sub processor row to individual row
                {
                    PlaceOneLineItemInGrid(new OneLineInformationItem(OneLineItemType.EcosystemLoops), grid, i, parentDeviceColumnColumn, parentDeviceColumnColumn, false);
                }

                // The loop index i is also used to pick the matching BallastZoneSensors entry and
                // to tag the dummy connection line, so the order of EcosystemLoops must line up
                // with those lists.
                for (int i = 0; i < processor.EcosystemLoops.Count; i++)
                {
                    IOneLineLoop loop = processor.EcosystemLoops[i];

                    AddDummyConnectionLines(i, grid, parentDeviceColumnColumn, loop);

                    AddZonesAndSensors(grid, loop, parentDeviceColumnColumn, processor, i, ref currentGridColumn);
                }

                // Restores the saved counter. Each loop with zones has moved the counter forward
                // once from the rewound start, so references placed after this processor do not
                // reuse the reserved block.
                reportReference = lastReportReference;
            }
        }

        /// <summary>
        /// Adds CCX connectables in the grid to the right hand side of the ESN comm connectables
        /// </summary>
        /// <param name="processor">One line Processor.</param>
        /// <param name="grid">The grid.</param>
        /// <param name="parentDeviceColumnColumn">The Parent Device Column</param>
        /// <param name="currentGridColumn">Current grid column.</param>
        private static void AddCCXConnectables(IOneLineProcessor processor, IGrid grid, int parentDeviceColumnColumn, ref int currentGridColumn)
        {
            // With no CCX connectables, nothing is placed and the cursor does not move.
            if (processor.CCXConnectables.Count > 0)
            {
                /* Items to manage columns of Grid */
                int rowNumber = 0;
                int columnNumber = 0;

                // A reference item heads the CCX connectables in the parent column. Its row comes
                // from SystemReportCellPathESN, while the rest of this file uses
                // SystemReportCellPathSM.
                PlaceOneLineItemInGrid(new OneLineReference(OneLineItemType.CCXConnectables), grid, (int)SystemReportCellPathESN.CCXConnectableRow, parentDeviceColumnColumn, parentDeviceColumnColumn, false);

                // Connectables fill rows downward from rowNumber 0 in the parent column and wrap
                // into the next column after MaxRowsForColumnWrapInESN rows.
                foreach (OneLineCCXConnectable oneLineCommConnectable in processor.CCXConnectables)
                {
                    PlaceCCXConnectableInGrid(oneLineCommConnectable, grid, parentDeviceColumnColumn, rowNumber, parentDeviceColumnColumn + columnNumber);
                    rowNumber++;

                    // Wrap to new column
                    if (rowNumber >= MaxRowsForColumnWrapInESN)
                    {
                        // With a limit of 4, six connectables take rows 0 to 3 of the parent
                        // column and rows 0 to 1 of the next, leaving columnNumber at 1. Exactly
                        // four also leave it at 1, because the wrap happens after the fourth is
                        // placed.
                        columnNumber++;
                        rowNumber = 0;
                    }
                }

                // Advances the cursor by the number of wraps only, not by the count of
                // connectables.
                currentGridColumn += columnNumber;
            }
        }

        /// <summary>
        /// Adds zones & sensors to the grid.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="loop">The loop.</param>
        /// <param name="parentDeviceColumnColumn">Parent device column column of the ESN.</param>
        /// <param name="processor">One line processors</param>
        /// <param name="ecosystemLoopIndex">The ecosystem loop index.</param>
        /// <param name="currentGridColumn">Current grid column.</param>
        private static void AddZonesAndSensors(IGrid grid, IOneLineLoop loop, int parentDeviceColumnColumn, IOneLineProcessor processor, int ecosystemLoopIndex, ref int currentGridColumn)
        {
            // Row and column counters start at zero for each loop; ArrangeZonesInGrid updates both
            // through ref.
            int rowNumber = 0;
            int columnNumber = 0;

            // Arranging zones in the grid.
            ArrangeZonesInGrid(grid, currentGridColumn, loop.Zones, ref rowNumber, ref columnNumber, parentDeviceColumnColumn, false, MaxRowsForColumnWrapInESN, loop);

            // Each loop that has zones takes one report reference; zone-less loops take none. This
            // matches the count reserved in AddProcessorInGrid.
            if (loop.Zones.Count > 0)
            {
                reportReference++;
            }

            // The cursor advances by the rowNumber value that ArrangeZonesInGrid leaves behind.
            currentGridColumn += rowNumber;

            // Resets both counters so the sensors start their own layout instead of continuing
            // from where the zones ended. The sensors come from the BallastZoneSensors entry at
            // the loop's own index, so that list needs an entry for every loop.
            columnNumber = 0;
            rowNumber = 0;

            // Arranging ballast zone sensors in the grid
            PlaceSensorsInGrid(grid, currentGridColumn, processor.BallastZoneSensors[ecosystemLoopIndex].AsReadOnly(), ref rowNumber, ref columnNumber, parentDeviceColumnColumn, processor, MaxRowsForColumnWrapInESN, true);

            // As with the zones, the cursor advances by the rowNumber left by PlaceSensorsInGrid.
            currentGridColumn += rowNumber;
        }

        /// <summary>
        /// Adds the dummy connection lines.
        /// </summary>
        /// <param name="ecosystemLoopIndex">Index of the ecosystem loop.</param>
        /// <param name="grid">The grid.</param>
        /// <param name="parentDeviceColumnColumn">Parent device column column of the ESN.</param>
        /// <param name="loop">The loop.</param>
        private static void AddDummyConnectionLines(int ecosystemLoopIndex, IGrid grid, int parentDeviceColumnColumn, IOneLineLoop loop)
        {
            // Only zone-less loops get this line. It draws a solid connection in the parent column
            // from the processor row to the CCX connectable row, tagged with the loop index.
            if (loop.Zones.Count == 0)
            {
                var connecion = new ConnectionLine((int)SystemReportCellPathSM.ProcessorRow, parentDeviceColumnColumn, (int)SystemReportCellPathSM.CCXConnectableRow, parentDeviceColumnColumn, grid, LineType.Solid, 0, ecosystemLoopIndex);
                grid.Connections.Add(connecion);
            }
        }

        /// <summary>
        /// Adds the athena network to grid.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="currentGridColumn">The current grid column.</param>
        /// <param name="oneLineGulliverNetwork">The one line Gulliver Network.</param>
        /// <returns>Returns whether network is added or not</returns>
        private static bool AddAthenaNetworkToGrid(IGrid grid, ref int currentGridColumn, IOneLineGulliverNetwork oneLineGulliverNetwork)
        {
            // The Athena network is shown only when the network has at least one computer system.
            // The cursor is not moved here even though it is passed by ref.
            bool isAthenaNetworkPresent = false;
            if (oneLineGulliverNetwork.ComputerSystemList.Count > 0)
            {
                grid.AddItemInCellContent(oneLineGulliverNetwork, (int)SystemReportCellPathSM.AthenaNetworkDeviceRow, currentGridColumn);
                // The break is placed after the column before the network, so the network begins a
                // new page.
                grid.AddPageBreak(PageBreakType.AfterColumn, currentGridColumn - 1);
                isAthenaNetworkPresent = true;
            }

            return isAthenaNetworkPresent;
        }

        /// <summary>
        /// Adds the gulliver network to grid.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="currentGridColumn">The current grid column.</param>
        /// <param name="oneLineGulliverNetwork">The one line Gulliver Network.</param>
        /// <returns>Returns whether network is added or not</returns>
        private static bool AddGulliverNetworkToGrid(IGrid grid, ref int currentGridColumn, IOneLineGulliverNetwork oneLineGulliverNetwork)
        {
            bool isGulliverNetworkPresent = false;

            // True when the network has computer systems or BACnet management enabled. Together
            // with a processor count above zero, this decides whether the network counts as
            // present.
            bool isNoDirectProcessorHubsAndPanelsInProject = oneLineGulliverNetwork.ComputerSystemList.Count > 0 || oneLineGulliverNetwork.IsToBacNETManagementNetworkEnabled;
            if (oneLineGulliverNetwork.Processors.Count > 0 || isNoDirectProcessorHubsAndPanelsInProject)
            {
                // When DoesNetowrkExist is false, nothing is drawn, yet the method still reports
                // the network as present if the test above passed.
                if (oneLineGulliverNetwork.DoesNetowrkExist)
                {
                    int computerSystemRowNumber = 0;

                    // The network item goes in row 0, the top row of its column.
                    grid.AddItemInCellContent(oneLineGulliverNetwork, computerSystemRowNumber, currentGridColumn);
                    if (oneLineGulliverNetwork.ComputerSystemList.Count > 0 || oneLineGulliverNetwork.IsToBacNETManagementNetworkEnabled)
                    {
                        ArrangeComputerSystemsInNetworkDiagram(grid, currentGridColumn, oneLineGulliverNetwork);
                    }

                    if (oneLineGulliverNetwork.Processors.Count > 0)
                    {
                        // The reference item carries the total device count: each processor's
                        // ProcessorCount times its AreaMultiplier. Example: counts 1 and 2 with
                        // multipliers 3 and 1 give 1×3 + 2×1 = 5. Each entry must be a concrete
                        // OneLineProcessor, because the cast with as feeds AreaMultiplier
                        // directly.
                        IOneLineDeviceReferenceItem oneLineDeviceReferenceItem = new OneLineDeviceReferenceItem(oneLineGulliverNetwork.Processors.Sum(p => p.ProcessorCount * (p as OneLineProcessor).AreaMultiplier));
                        oneLineDeviceReferenceItem.AssociatedNetwork = oneLineGulliverNetwork;
                        grid.AddItemInCellContent(oneLineDeviceReferenceItem, (int)SystemReportCellPathSM.ESN, currentGridColumn);

                        int deviceIndex = 0;
                        // Numbers the processors 1, 2, 3… in list order and links each one back to
                        // this network, which later placement can use for its device references.
                        foreach (OneLineProcessor processor in oneLineGulliverNetwork.Processors)
                        {
                            deviceIndex++;
                            processor.DeviceReferenceIndex = deviceIndex;
                            processor.AssociatedNetwork = oneLineGulliverNetwork;
                        }

                        // A single Ethernet switch item stands for all the Ethernet devices and
                        // shares the ESN row cell with the processor reference.
                        if (oneLineGulliverNetwork.EthernetDevices.Count > 0)
                        {
                            IOneLineEthernetDevice ethernetDevice = new OneLineEthernetDevice(OneLineItemType.EthernetSwitch, oneLineGulliverNetwork);
                            grid.AddItemInCellContent(ethernetDevice, (int)SystemReportCellPathSM.ESN, currentGridColumn);                            
                        }
                    }

                    // As with the Athena network, the break before this column starts the network
                    // on a new page.
                    grid.AddPageBreak(PageBreakType.AfterColumn, currentGridColumn - 1);
                }

                isGulliverNetworkPresent = true;
            }

            return isGulliverNetworkPresent;
        }

        /// <summary>
        /// Arranges the Computer Systems in the Network Adapter in the grid.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="currentGridColumn">The current grid column.</param>
        /// <param name="iOneLineGulliverNetwork"></param>
        private static void ArrangeComputerSystemsInNetworkDiagram(IGrid grid, int currentGridColumn, IOneLineGulliverNetwork iOneLineGulliverNetwork)
        {
            // Every computer system except SingleWorkstationTouch is added to row 1 of the
            // network's column, one cell holding several items in the order of the calls below.
            int rowNumberForCommunicatorSystem = 1;

            // Only the first computer system of each kind is placed; any further entries of the
            // same kind are not shown. The three workbench types count as one kind here.
            var iOneLineWorkbench = iOneLineGulliverNetwork.ComputerSystemList.FirstOrDefault(computerSystem => computerSystem.OneLineItemType == OneLineItemType.Workbench
                                                                                                            || computerSystem.OneLineItemType == OneLineItemType.WorkbenchEnterprise
                                                                                                            || computerSystem.OneLineItemType == OneLineItemType.VivoWorkbench);           

            if (iOneLineWorkbench != null)
            {
                grid.AddItemInCellContent(iOneLineWorkbench, rowNumberForCommunicatorSystem, currentGridColumn);
            }

            var iOneLineGulliverDesigner = iOneLineGulliverNetwork.ComputerSystemList.FirstOrDefault(computerSystem => computerSystem.OneLineItemType == OneLineItemType.GulliverDesigner);
            if (iOneLineGulliverDesigner != null)
            {
                grid.AddItemInCellContent(iOneLineGulliverDesigner, rowNumberForCommunicatorSystem, currentGridColumn);
            }

            var iOneLineMobileDebugger = iOneLineGulliverNetwork.ComputerSystemList.FirstOrDefault(computerSystem => computerSystem.OneLineItemType == OneLineItemType.MobileDebugger);
            if (iOneLineMobileDebugger != null)
            {
                grid.AddItemInCellContent(iOneLineMobileDebugger, rowNumberForCommunicatorSystem, currentGridColumn);
            }

            var iOneLinePersonalComputer = iOneLineGulliverNetwork.ComputerSystemList.FirstOrDefault(computerSystem => computerSystem.OneLineItemType == OneLineItemType.PersonalComputer);
            if (iOneLinePersonalComputer != null)
            {
                grid.AddItemInCellContent(iOneLinePersonalComputer, rowNumberForCommunicatorSystem, currentGridColumn);
            }

            // The BACnet interface is not taken from ComputerSystemList; a new item is created
            // whenever BACnet management is enabled.
            if (iOneLineGulliverNetwork.IsToBacNETManagementNetworkEnabled)
            {
                IOneLineComputerSystem backNetInterface = new OneLineComputerSystem(OneLineItemType.BacNetInterface);
                grid.AddItemInCellContent(backNetInterface, rowNumberForCommunicatorSystem, currentGridColumn);
            }

            // SingleWorkstationTouch goes in row 0, the same cell as the network item, unlike the
            // Vivo variant below.
            var iOneLineSingleWorkstationTouch = iOneLineGulliverNetwork.ComputerSystemList.FirstOrDefault(computerSystem => computerSystem.OneLineItemType == OneLineItemType.SingleWorkstationTouch);
            if (iOneLineSingleWorkstationTouch != null)
            {
                grid.AddItemInCellContent(iOneLineSingleWorkstationTouch, 0, currentGridColumn);
            }

            var iOneLineVivoSingleWorkstationTouch = iOneLineGulliverNetwork.ComputerSystemList.FirstOrDefault(computerSystem => computerSystem.OneLineItemType == OneLineItemType.VivoSingleWorkstationTouch);
            if (iOneLineVivoSingleWorkstationTouch != null)
            {
                grid.AddItemInCellContent(iOneLineVivoSingleWorkstationTouch, rowNumberForCommunicatorSystem, currentGridColumn);
            }

            // The three Communicator variants count as one kind, so at most one of them is placed.
            var iOneLineCommunicatorSystems = iOneLineGulliverNetwork.ComputerSystemList.FirstOrDefault(computerSystem => computerSystem.OneLineItemType == OneLineItemType.CommunicatorFull
                                                                                                            || computerSystem.OneLineItemType == OneLineItemType.CommunicatorLimited
                                                                                                            || computerSystem.OneLineItemType == OneLineItemType.CommunicatorLimitedLessOPC);
            if (iOneLineCommunicatorSystems != null)
            {
                grid.AddItemInCellContent(iOneLineCommunicatorSystems, rowNumberForCommunicatorSystem, currentGridColumn);
            }

            var iOneLineTridiumStation = iOneLineGulliverNetwork.ComputerSystemList.FirstOrDefault(computerSystem => computerSystem.OneLineItemType == OneLineItemType.TridiumStation);
            if (iOneLineTridiumStation != null)
            {
                grid.AddItemInCellContent(iOneLineTridiumStation, rowNumberForCommunicatorSystem, currentGridColumn);
            }
        }

        /// <summary>
        /// Adds the devices and device associated objects (links, engines) to grid.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="currentGridColumn">The current grid column.</param>
        /// <param name="oneLineLinks">The one line links.</param>
        /// <returns> True, if device is added in grid else false.</returns>
        private static bool AddLinksToGrid(IGrid grid, ref int currentGridColumn, IList<IOneLineLink> oneLineLinks)
        {
            // Passes -1 as the parent column for links that have no parent device column.
            return AddLinksToGrid(grid, ref currentGridColumn, oneLineLinks, -1);
        }

        /// <summary>
        /// Adds the devices and device associated objects (links, engines) to grid.
        /// </summary>
        /// <param name="grid">Instance of IGrid.</param>
        /// <param name="currentGridColumn">Denotes column in the grid at which the items will be added.</param>
        /// <param name="oneLineLinks">The one line links.</param>
        /// <param name="parentDeviceColumnColumn">ParentDeviceColumnColumn</param>
        /// <returns> True, if device is added in grid else false.</returns>
        private static bool AddLinksToGrid(IGrid grid, ref int currentGridColumn, IList<IOneLineLink> oneLineLinks, int parentDeviceColumnColumn)
        {
            // Stays true until the first link that has devices has been placed. It tells the
            // column rule below whether any devices have been laid out yet in this call.
            bool isProcessorHub = true;
            IDictionary<int, IList<IOneLineItem>> itemsToPlaceAtEndOfLink = null;
            var isDevicesLinks = false;

            foreach (IOneLineLink oneLineLink in oneLineLinks)
            {
                // Links with no devices placed directly on them are skipped entirely: they do not
                // move the cursor or count towards the return value.
                var devicesToPlace = GetDevicesToPlaceDirectlyOnLink(oneLineLink);
                if (devicesToPlace.Count() > 0)
                {
                    // Moves one column right except in two cases. One is the first real link of a
                    // processor, since AddProcessorInGrid has already stepped past the processor.
                    // The other is a dummy link whose parent is not a processor, once devices have
                    // been placed.
                    isDevicesLinks = true;
                    //Increment while migrating from processor to panel or panel to panel.
                    if (oneLineLink.IsDummyLink && isProcessorHub || (oneLineLink.Parent is IOneLineProcessor) && !isProcessorHub || !(oneLineLink.Parent is IOneLineProcessor) && !oneLineLink.IsDummyLink)
                    {
                        currentGridColumn++;
                    }

                    // Reset for each link, so AddDevicesInGrid starts without a previous device
                    // column.
                    int previousDeviceColumn = -1;

                    // A programming link puts a jack in the processor row, in its own column. A
                    // solid line runs from the jack to the next column, where the first device on
                    // the link will be placed, and the cursor moves there.
                    if (oneLineLink.LinkType == LinkType.InterfaceDevicesProgrammingLink)
                    {
                        IOneLineItem programmingJack = new OneLineProgrammingJack(OneLineItemType.InterfaceDevicesProgrammingLink, 0, DevicePositionOnLink.Default, false, false, oneLineLink, devicesToPlace.FirstOrDefault());
                        grid.AddItemInCellContent(programmingJack, (int)SystemReportCellPathSM.ProcessorRow, currentGridColumn);
                        // Makes sure the column to the right of the jack exists before the
                        // connection line refers to it.
                        grid.ExtendfRequired((int)SystemReportCellPathSM.ProcessorRow, currentGridColumn + 1);

                        var connecion = new ConnectionLine((int)SystemReportCellPathSM.ProcessorRow, currentGridColumn, (int)SystemReportCellPathSM.ProcessorRow, currentGridColumn + 1, grid, LineType.Solid);
                        connecion.ToDestination = devicesToPlace.FirstOrDefault();
                        grid.Connections.Add(connecion);

                        currentGridColumn++;
                    }

                    // When the first device is a QP4 shade power panel, the second device (if
                    // there is one) is flagged. Otherwise the first device itself is flagged as
                    // the first non-default device on the link.
                    if (oneLineLink.IsShadePowerLink && devicesToPlace.Count() > 0)
                    {
                        List<IOneLineItem> itemsConnectedOnShadePowerLink = devicesToPlace.ToList();
                        if (itemsConnectedOnShadePowerLink[0] is IOneLineShadePowerPanel shadePowerPanel && shadePowerPanel.IsShadePowerPanelOfQP4)
                        {
                            if (devicesToPlace.Count() > 1)
                            {
                                itemsConnectedOnShadePowerLink[1].IsSecondDeviceOnShadePowerLink = true;
                            }
                        }
                        else
                        {
                            itemsConnectedOnShadePowerLink[0].IsFirstNonDefaultDeviceOnShadePowerLink = true;
                        }
                    }

                    // AddDevicesInGrid returns items that belong at the end of the link, grouped
                    // by an int key. That key is later passed as the parent column when those
                    // items are placed.
                    itemsToPlaceAtEndOfLink = AddDevicesInGrid(grid, ref currentGridColumn, parentDeviceColumnColumn, devicesToPlace, ref previousDeviceColumn);
                    // After the first link with devices, later processor-parented links always
                    // take a new column under the rule above.
                    isProcessorHub = false;

                    // End-of-link items are placed right after this link's devices, before the
                    // next link moves the cursor.
                    PlaceItemsAtTheEndOfLink(grid, ref currentGridColumn, itemsToPlaceAtEndOfLink, ref previousDeviceColumn);
                }
            }

            // True if at least one link had devices placed on it.
            return isDevicesLinks;
        }

        /// <summary>
        /// Places the items at the end of link.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="currentGridColumn">The current grid column.</param>
        /// <param name="itemsToPlaceAtEndOfLink">The items to place at end of link.</param>
        /// <param name="previousDeviceColumn">The previous device column.</param>
        private static void PlaceItemsAtTheEndOfLink(IGrid grid, ref int currentGridColumn, IDictionary<int, IList<IOneLineItem>> itemsToPlaceAtEndOfLink, ref int previousDeviceColumn)
        {
            // Collects every further set of end-of-link items that the placements below produce,
            // so they can be placed in the next round.
            IDictionary<int, IList<IOneLineItem>> recursiveItemsToPlaceAtEndOfLink = new Dictionary<int, IList<IOneLineItem>>();
            foreach (int key in itemsToPlaceAtEndOfLink.Keys)
            {
                // Each group of end-of-link items skips two columns before it is placed. Example:
                // with the cursor at 7, two groups start at columns 9 and then at least 11.
                currentGridColumn += 2;
                previousDeviceColumn = -1;
                // The groups are merged with Concat and ToDictionary, which throws if two groups
                // return the same key; keys must be distinct across one round.
                recursiveItemsToPlaceAtEndOfLink = recursiveItemsToPlaceAtEndOfLink.Concat(AddDevicesInGrid(grid, ref currentGridColumn, key, itemsToPlaceAtEndOfLink[key], ref previousDeviceColumn)).ToDictionary(x => x.Key, x => x.Value);
            }

            // Recurses until a round produces no new end-of-link items, so nested items are placed
            // further right, level by level.
            if (recursiveItemsToPlaceAtEndOfLink != null && recursiveItemsToPlaceAtEndOfLink.Count > 0)
            {
                PlaceItemsAtTheEndOfLink(grid, ref currentGridColumn, recursiveItemsToPlaceAtEndOfLink, ref previousDeviceColumn);
            }
        }
    }
}
